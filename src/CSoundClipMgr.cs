/// <summary>
/// Sound clips by what plays them.
/// </summary>
public class CSoundClipMgr
{
	/// <summary>
	/// A sound that goes with a weapon's action, such as a sword's swing.
	/// </summary>
	public class CSoundClip
	{
	}
}
