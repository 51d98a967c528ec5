/// <summary>
/// Cloth resource ids.
/// </summary>
public enum ECLOTH_ID
{
}
