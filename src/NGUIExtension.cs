/// <summary>
/// Sets a progress bar's foreground sprite and tint from a rank. The enum's integer value indexes
/// two parallel six-entry tables, so only values 0 to 5 are valid, and the foreground widget must
/// be a UISprite.
/// </summary>
public static class NGUIExtension
{
	public static void BarSyncC(this UIProgressBar iBar, ERankColor iRank)
	{
		string[] _SpriteNames = new string[]
		{
			"Bar_00F",
			"Bar_00D",
			"Bar_00E",
			"Bar_00F",
			"Bar_00C",
			"Bar_00A"
		};
		UnityEngine.Color32[] _Colors = new UnityEngine.Color32[]
		{
			new UnityEngine.Color32(255, 255, 255, 255),
			new UnityEngine.Color32(255, 255, 255, 255),
			new UnityEngine.Color32(255, 255, 255, 255),
			new UnityEngine.Color32(222, 105, 242, 255),
			new UnityEngine.Color32(255, 255, 255, 255),
			new UnityEngine.Color32(255, 255, 255, 255)
		};
		UISprite _Sprite = iBar.foregroundWidget as UISprite;
		_Sprite.spriteName = _SpriteNames[(int)iRank];
		_Sprite.color = _Colors[(int)iRank];
	}
}
