/// <summary>
/// Kinds of role model.
/// </summary>
public enum ERoleType
{
	Hero
}
