/// <summary>
/// Byte values: Hide is zero and default, Show one, Battle two.
/// </summary>
public enum EStageWarrior : byte
{
	Hide,
	Show,
	Battle
}
