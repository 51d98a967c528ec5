/// <summary>
/// 武林長征 (主協定 10) 的子協定
/// </summary>
public enum EActivityRealmPath : byte
{
	ResetStage = 70,		//重置關卡
	FightReady = 71,		//要求進行武林長征關卡
	VictoryFight = 72,		//要求結算武林長征關卡
	HeroInformation = 73,	//要求俠客資料
	Reward = 74,			//領取獎勵
	HeroHP = 75,			//俠客生命
}
