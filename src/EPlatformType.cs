/// <summary>
/// Android through IOS_Submittal are zero to three; Max is four, the member count.
/// </summary>
public enum EPlatformType
{
	Android,
	Android_Submittal,
	IOS,
	IOS_Submittal,
	Max
}
