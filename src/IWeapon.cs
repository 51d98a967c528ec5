/// <summary>
/// A weapon mesh part cloned for a player model (CObject_Equipment).
/// </summary>
public interface IWeapon
{
}
