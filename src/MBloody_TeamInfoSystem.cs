/*
 * Shows the player's team as hero frames and handles the edit-team button. Init creates one hero
 * frame per editor icon position, child-named TeamHero_1, TeamHero_2 and so on, and sets each one
 * empty. UpdateSystem then fills each frame from m_UsedTeam by index. CloseSystem and
 * OnClick_EditTeam both clear the world map's popup records; the edit button also closes the
 * octagon UI and records it there before resetting the team.
 */
using UnityEngine;

public class MBloody_TeamInfoSystem : MonoBehaviour {

	#region Public - Const 
	const string TeamHeroObjName_Prefix = "TeamHero_";
	#endregion

	#region Public - Editor Referance
	public UILabel m_LabelTeamBattlePowerValue;
	public GameObject[] m_TeamHeroIconPos;
	#endregion

	#region Private - Normal Variable
	uint[] m_UsedTeam;
	UIHeroFrame[] m_TeamHeroFrame;
	#endregion

	#region Public Function
	public void Init()
	{
		D.LogWarning("MBloody_TeamInfoSystem Init.");
		InitTeamHero();
	}

	public void UpdateSystem()
	{
		D.LogWarning("MBloody_TeamInfoSystem - UpdateUI.");
		UpdateTeamInfo();
	}

	public void CloseSystem()
	{
		UIs.GetUI<UIWorldMap>().Popup_Clear();
	}
	
	public void OnClick_EditTeam()
	{
		/* UI開關 */
		D.LogWarning("OnClick_EditTeam.");
		UIs.CloseUI<UIBloody_Octagon>();

		UIs.GetUI<UIWorldMap>().Popup_Clear();
		UIs.GetUI<UIWorldMap>().Popup_AddRecord<UIBloody_Octagon>();
		Singleton<Team>.Inst.FireAyReset();
	}

	#endregion

	#region Private, Protected Function
	void InitTeamHero()
	{
		// One frame per icon position; the frame count sets how many m_UsedTeam entries
		// UpdateTeamInfo reads.
		m_TeamHeroFrame = new UIHeroFrame[m_TeamHeroIconPos.Length];
		
		for(int i = 0; i < m_TeamHeroFrame.Length; ++i)
		{
			GameObject teamObjPos = m_TeamHeroIconPos[i];
			GameObject heroFrameObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
			heroFrameObj.FollowParent(teamObjPos, string.Format("{0}{1}", TeamHeroObjName_Prefix, i + 1));
			
			m_TeamHeroFrame[i] = heroFrameObj.GetComponent<UIHeroFrame>();
			m_TeamHeroFrame[i].SetActive(true);
			m_TeamHeroFrame[i].SetEmpty();
			
			// The position object is deactivated after its frame is parented under it.
			teamObjPos.SetActive(false);
		}
	}
	
	void UpdateTeamInfo()
	{
		for(int i = 0; i < m_TeamHeroFrame.Length; ++i)
		{
			// m_UsedTeam must hold at least as many IDs as there are frames, or the index throws.
			uint heroID = m_UsedTeam[i];
			UIHeroFrame teamHeroFrame = m_TeamHeroFrame[i];

			teamHeroFrame.SetWorldBossTeamHero(heroID);
		}
	}
	#endregion
} // Class_End
