/// <summary>
/// Equipment slot a weapon prefab is made for.
/// </summary>
public enum EEquipItem
{
}
