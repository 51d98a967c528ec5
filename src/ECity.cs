/// <summary>
/// City square requests.
/// </summary>
public enum ECity : ushort
{
	Enter
}
