public enum EStatusSpecEffect : byte
{
	/// <summary>
	/// Each unlisted member counts on from the last explicit value, e.g. ImmuneDOT is 202 and
	/// Ignore is 215.
	/// </summary>
	Extend = 201,   //持续时间延长
	ImmuneDOT,      //免疫流血伤害
	InterInjury,    //内伤
	Weak,           //虚弱
	Crazy,          //疯狂
	Chain,          //连带伤害
	Imprison,       //禁锢
	CounterDamage,  //反弹伤害
	BeCritTrigger = 211, //被暴击后触发一个技能
	Absorb = 214,   //吸收一定的伤害
	Ignore,         //忽略
	Vampire,        //一定几率吸收伤害
	ShortenCD,      //技能冷却时间减少
	MustCrit,       //必定暴击
	ImmuneDebuff,   //免疫负面buff
	Suction = 247,  //吸取敌人生命
	Taunt = 251,    //嘲讽
	Dizzy = 253,    //眩晕
	KnockBack = 255 //击飞
}
