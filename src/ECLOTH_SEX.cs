/// <summary>
/// Sex a cloth is made for; 0 is the other sex.
/// </summary>
public enum ECLOTH_SEX
{
	CS_GIRL = 1
}
