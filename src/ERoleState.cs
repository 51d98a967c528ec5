/// <summary>
/// Byte states None through Dead are zero to thirteen and ActionCanCut fourteen; Unknow is 100,
/// KnockBack through KnockBackByStatus 101 to 107, and Static 255, the byte maximum.
/// </summary>
public enum ERoleState : byte
{
	None,
	Spell,
	StartAction,
	EndAction,
	Rush,
	FreezeLoopAttack,
	FreezeRemoteAttack,
	LoopAttack,
	ReviveWake,
	Approach,
	ChangeScene,
	FreezeLoopAttack2,
	Reviving,
	Dead,
	ActionCanCut = 0x0e,
	Unknow = 0x64,
	KnockBack,
	Dizzy,
	KnockDownWake,
	KnockDown,
	KnockUp,
	Suction,
	KnockBackByStatus,
	Static = 255
}
