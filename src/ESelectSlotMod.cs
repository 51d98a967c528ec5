/// <summary>
/// AutoSelect is zero and the default; Resident is one.
/// </summary>
public enum ESelectSlotMod
{
	AutoSelect,
	Resident
}
