/// <summary>
/// Re-exposes EActionFlag.hp under the same numeric value, typed as ushort.
/// </summary>
public enum ActionFlags : ushort
{
	hp = (ushort)EActionFlag.hp,
}
