/// <summary>
/// 混合驗證戰鬥 (主協定 16) 的子協定, Move ~ DeleteStatus 與 Protocol_016_101 ~ 108 對應
/// </summary>
public enum ServerVerifyProtocal : byte
{
	Move = 101,
	Attack = 102,
	BeAttack = 103,
	BeAttackOfStatus = 104,
	Vampire = 105,
	CounterDamage = 106,
	AddStatus = 107,
	DeleteStatus = 108,
	FightVerify = 109,	//數值驗證: 戰鬥結果與擊殺記錄
}
