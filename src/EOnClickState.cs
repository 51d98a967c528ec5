/// <summary>
/// Three states: Zero is the default, Addition one, Subtraction two.
/// </summary>
public enum EOnClickState
{
	Zero,
	Addition,
	Subtraction
}
