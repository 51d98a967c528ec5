/*
 * Holds relation data whose extra effect is an array of attribute effects, tagged with
 * ArrayLenCtrl naming Consts.Hero_RelationExtraEffect_Num.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR


public class GreenData
{
    public byte ID;
    public byte RelationIndex;
    public byte RankSum;
    public RelationExtraEffect m_Effect;
}

public class RelationExtraEffect
{
	[ArrayLenCtrl(new string[] { "Consts.Hero_RelationExtraEffect_Num" })]
	public AttributeEffect[] m_AttrEffects;
}
