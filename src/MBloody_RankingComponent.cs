/*
 * Holds the label and sprite references for one ranking row;
 * MBloody_RankingSystem.SetSingleRankingObj fills them in.
 */
using UnityEngine;

public class MBloody_RankingComponent : MonoBehaviour {
	
	#region Public - Editor Referance
	public UILabel m_PlayerRanking;
	public UILabel m_PlayerName;
	public UILabel m_PlayerBattleScore;
	public UISprite m_SpritePlayerMark;
	#endregion
	
	#region Public - Normal Variable
	#endregion
	
	#region MonoBehaviour
	#endregion
	
} // Class_End
