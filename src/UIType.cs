/// <summary>
/// Screen ids of the rookie guide's RGC_UI lessons (the numbered screens use 3 to 24).
/// </summary>
public enum UIType
{
	Sophisticated = 25,
}
