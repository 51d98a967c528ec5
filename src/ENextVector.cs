/// <summary>
/// Two directions: Left is zero and the default, Right is one.
/// </summary>
public enum ENextVector
{
	Left,
	Right
}
