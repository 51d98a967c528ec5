/// <summary>
/// Byte values: Hide is zero and default, Phase one, Enemy two.
/// </summary>
public enum EStageBattleInfo : byte
{
	Hide,
	Phase,
	Enemy
}
