/// <summary>
/// Weapon numbers of the weapon model notification.
/// </summary>
public enum EWeaponAttribute
{
}
