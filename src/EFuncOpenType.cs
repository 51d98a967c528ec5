/// <summary>
/// Function screens that trigger rookie guide lessons.
/// </summary>
public enum EFuncOpenType
{
	FOT_Map
}
