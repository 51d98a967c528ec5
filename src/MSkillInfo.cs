/*
 * Drives a hero's skill page. It builds fourteen skill frames once and fills seven skill slots
 * from hero and warrior data: a special skill at index 0 and regular skills at 1 to 6. It shows
 * the selected skill's details and upgrade costs, and lets the player assign skills to three
 * fighting slots. OnUISkillInfo calls UpdateRoleSkill before UpdateFightingSkill because the
 * latter reads the m_RoleData the former loads. Clicking a fighting slot sets m_FightingSkill,
 * which puts OnClickSkill into swap mode until OnClock_OK saves the slots to the last account's
 * settings or OnClock_Cancel reloads them. Upgrades are checked locally, then sent as request 8/5
 * for one skill or 8/9 for all.
 */
using UnityEngine;
using System.Collections.Generic;

public class MSkillInfo : MonoBehaviour
{
    //======================================================================
    // Data structure
    //======================================================================
    public UIRoleMoreInfo m_UIRoleMoreInfo = null;

    // Skill GameObjects
    public Transform m_BigMove = null;
    /// <summary>
    /// Holds the detail labels UpdateSkill writes: Label_8 gets the name, Label_1 the cooldown
    /// text, Label_2 the active or passive tag and Label_3 the description.
    /// </summary>
    public Transform m_SkillExplanation = null;
    /// <summary>
    /// Parent of the index-0 skill slot; its child path Skill/Btn_Skill is the frame InitSet
    /// creates, and OnUISkillInfo treats that child's absence as a sign that InitSet has not run
    /// yet.
    /// </summary>
    public Transform m_GreatJediParent = null;
    /// <summary>
    /// Six parents for skill indices 1 to 6, so skill index n lives under m_SkillParent[n-1].
    /// </summary>
    public Transform[] m_SkillParent = null;
    /// <summary>
    /// Three fighting slots; each holds its frame named Btn_Skill directly, without the Skill child
    /// the skill slots use.
    /// </summary>
    public Transform[] m_FightingSkillParent = null;
    /// <summary>
    /// Shown only when m_UIRoleMoreInfo.m_IsRole is true.
    /// </summary>
    public Transform m_FightingSkillBtn = null;


    /// <summary>
    /// Upgrade panel parts addressed by position in UpdateSkill: 0 has an Animation/Label caption,
    /// 3 the money have/need text, 4 a caption and 5 the item have/need text, so at least six
    /// entries are needed.
    /// </summary>
    public Transform[] m_SkillUpgradeGroup;

    // 技能資料
    public ushort m_SkillID = 0;
    /// <summary>
    /// Index 0 to 6 of the selected skill; OnClickSkill and OnClickFightingSkill set it together
    /// with m_SkillID and m_SkillFrame, and only when the clicked skill ID is nonzero.
    /// </summary>
    public int m_SkillIndex = 0;
    public UISkillFrame m_SkillFrame = null;
   
    // 戰鬥技能
    public ushort[]	m_FightingSkillID = new ushort[3];
    /// <summary>
    /// Fighting slot chosen for a swap; non-null means swap mode, where OnClickSkill rejects some
    /// skills and writes the clicked skill into this slot. OnClock_OK, OnClock_Cancel and
    /// OnUISkillInfo clear it.
    /// </summary>
    public UISkillFrame m_FightingSkill = null;

    // 技能確認更換
    public Transform[] m_SkillSelectGroup = null;

    // Check Skill LVUP
    ushort[] m_RoleLVRestrictions = new ushort[] { 1, 1, 1 };
    /// <summary>
    /// Warrior record last loaded here; several methods read it without reloading, so whichever ran
    /// last decides which warrior it holds. For a hero the player does not own, UpdateSkill loads
    /// warrior 0.
    /// </summary>
    WarriorSaveData m_RoleData = new WarriorSaveData();
    /// <summary>
    /// Skill levels kept by OnClock_OnceUpgrade before sending 8/9, for ParticleShow to compare
    /// against.
    /// </summary>
    private ushort[] m_OldSkillLv;
    private string	_SequenceID = string.Empty;

    //======================================================================
    // Function
    //======================================================================
    public void InitSet()
    {
        // Creates the fourteen frames once: i 0 goes to the special slot, 1 to 6 to
        // m_SkillParent[0..5], 7 to 9 to the fighting slots and 10 to 13 to
        // m_SkillSelectGroup[1..4], leaving group 0 for the confirm panel. Only the first seven
        // get a click handler here, with payload {frame, i}; UpdateFightingSkill and
        // SkillSelectGroupUpgrade wire the rest.
        for(int i=0; i<14; i++)
        {            
            GameObject Obj = UIs.GetUI<UIFrame>().GetSkillFrameObj();

            object[] iObj = new object[2]{Obj.GetComponent<UISkillFrame>(), i};

            if(i==0)
            {
                Obj.transform.parent = m_GreatJediParent.FindChild("Skill");
            }
            else if(i>=1 && i<7)
            {
                Obj.transform.parent = m_SkillParent[i-1].FindChild("Skill");
            }
            else if(i>=7 && i<10)
            {
                Obj.transform.parent = m_FightingSkillParent[i-7];
            }
            else
            {
                // Example: i 12 lands in m_SkillSelectGroup[3].
                Obj.transform.parent = m_SkillSelectGroup[i-9];
            }
            
            Obj.transform.localScale = Vector3.one;
            Obj.transform.localPosition = Vector3.zero;
            // The name must be Btn_Skill because every later lookup finds frames by the paths
            // Skill/Btn_Skill or Btn_Skill.
            Obj.name = "Btn_Skill";            
            Obj.GetComponent<UISkillFrame>().SetSkillBtn(0, true, false, 0, 0);            
            
			if(i < 7)
			{
            	Obj.GetComponent<UISkillFrame>().SetFashion(OnClickSkill, iObj);
			}            
        }
    }     

    // 開啟角色技能資訊UI
    public void OnUISkillInfo(int iIndex=0)
    {         
        // Opens the page for m_UIRoleMoreInfo.m_RoleID. iIndex picks the skill selected first: 6
        // selects the special frame and any other value selects m_SkillParent[iIndex]. So 0
        // selects skill index 1, not the special skill, and valid values are 0 to 6.
        D.Log ("---------角色技能----------");      

        m_UIRoleMoreInfo.SetTopLabelData(
            ERoleMoreInfo.UISkillInfo, 
            Text.Get(20435), 
            m_UIRoleMoreInfo.m_RoleID, 
            false);

        m_UIRoleMoreInfo.CloseUI();

        // Hides the hero model while this page is shown; OffUISkillInfo shows it again.
        m_UIRoleMoreInfo.m_RoleTraf.gameObject.SetActive(false);

        // 顯示/隱藏技能更換按鈕和倒數按鈕
        m_FightingSkillBtn.gameObject.SetActive(m_UIRoleMoreInfo.m_IsRole);
        // The page always opens with the swap confirm panel closed.
        SkillSelectGroupUpgrade(false);

        gameObject.SetActive(true); 

        // 設置技能btn                
        if(m_GreatJediParent.FindChild("Skill/Btn_Skill") == null)
        {                        
            // Runs only on first open; after it the special slot has its Btn_Skill child and this
            // check no longer passes.
            InitSet();
        }        

        // 刷新角色技能           
        UpdateRoleSkill(m_UIRoleMoreInfo.m_RoleID);

        // 刷新角色技能圖示
        if(iIndex == 6)
        {
            m_GreatJediParent.GetComponent<UISkillFrame>("Skill/Btn_Skill").OnClickFashion();

        }
        else
        {
            m_SkillParent[iIndex].GetComponent<UISkillFrame>("Skill/Btn_Skill").OnClickFashion();

        }
        // 戰鬥技能圖示 	
        m_FightingSkill = null;
        // Clearing m_FightingSkill leaves swap mode. Fighting slots are filled only for an owned
        // warrior (nonzero warrior index), and UpdateFightingSkill relies on the m_RoleData that
        // UpdateRoleSkill just loaded.
        if(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID) != 0)
        {
            UpdateFightingSkill();
        }
        
        m_UIRoleMoreInfo.m_State = ERoleMoreInfo.UISkillInfo;      
    }

    // 關閉角色技能資訊UI
    public void OffUISkillInfo()
    {       
        // Reverses OnUISkillInfo: shows the hero model again, rebuilds it with the role's animator
        // data and star, then hands the view back to the more-info page.
        m_UIRoleMoreInfo.m_RoleTraf.gameObject.SetActive(true);  

        m_UIRoleMoreInfo.m_RoleTraf.GetComponent<MNewRoleManager>().Init(
            m_UIRoleMoreInfo.m_RoleID, 
            EModelKind.Hero, 
            m_UIRoleMoreInfo.m_RoleTraf, 
            5, 
            m_UIRoleMoreInfo.m_AnimatorData,
            m_UIRoleMoreInfo.m_RoleStar,
            false);       

        m_UIRoleMoreInfo.m_UIMoreInfo.OnUIMoreInfo();     
    }   

    // 技能圖示
    public void UpdateSkill()
    {       
        // Fills the detail area for m_SkillID at m_SkillIndex and picks one of three upgrade panel
        // states. SkillText holds the name, level, type tag and cooldown line in that order.
        // Cooldown and cost figures come from a SkillSaveData built from the skill ID and the
        // warrior's current level of that skill, or level 0 when the hero is not owned.
        List<string> SkillText = new List<string>();
        SkillSaveData SkillData;
        Dictionary<ushort, SkillData> _SkillStaticData = Singleton<Data>.Inst.m_SkillData;

        SkillText.Add(Text.Get(_SkillStaticData[m_SkillID].name));

		if(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID) != 0)
        {
            m_RoleData = Singleton<Warrior>.Inst.GetWarrior(
			Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID));

	        SkillText.Add(m_RoleData.skillLv[m_SkillIndex].ToString());

            SkillData = new SkillSaveData((ushort)m_SkillID, (int)m_RoleData.skillLv[m_SkillIndex]);
        }
        else
        {
            // An unowned hero reads warrior 0, so the star and skill level checks below read that
            // record.
            m_RoleData = Singleton<Warrior>.Inst.GetWarrior(0);

            SkillText.Add("0");

            SkillData = new SkillSaveData((ushort)m_SkillID, 0);
        }

        // 主動技能才有CD時間
        if(_SkillStaticData[m_SkillID].ActiveType == ESkillActiveType.Active)
        {
            SkillText.Add("【" + Text.Get(283) + "】");
            SkillText.Add(Text.Get(20892) + SkillData.CoolDownSecs.ToString() + Text.Get(20893));  
        }   
        else
        {
            SkillText.Add("[ffb996]【" + Text.Get(284) + "】");
            // Passive skills get an empty fourth entry, so Label_1 is cleared instead of keeping
            // an earlier skill's cooldown.
            SkillText.Add(string.Empty);
        }

        m_SkillExplanation.GetComponent<UILabel>("Label_8").text = SkillText[0];
        m_SkillExplanation.GetComponent<UILabel>("Label_1").text = SkillText[3];   
        m_SkillExplanation.GetComponent<UILabel>("Label_2").text = SkillText[2];
        m_SkillExplanation.GetComponent<UILabel>("Label_3").text = SkillData.Description;

		// Upgrade state: the skill is open by star rank and already at level 1 or more. Group 1
		// stays hidden while the player's role level is below 1. Groups 3 and 5 show have/need
		// pairs; for example 1200 money against a cost of 500 reads 1200/500.
		if(m_RoleData.star >= (byte)_SkillStaticData[m_SkillID].OpenRank && m_RoleData.skillLv != null && m_RoleData.skillLv[m_SkillIndex] >= 1)
		{
			for(int i=0; i<m_SkillUpgradeGroup.Length; i++)
			{
				m_SkillUpgradeGroup[i].gameObject.SetActive(true);

				if(i == 1 && Singleton<Role>.Inst.roleData.level < 1)
				{
					m_SkillUpgradeGroup[i].gameObject.SetActive(false);
				}

			}

			m_SkillUpgradeGroup[0].GetComponent<UILabel>("Animation/Label").text = Text.Get(440);

			// Index 6 gets its own caption in group 4; every other index shares one.
			switch(m_SkillIndex)
			{
				case 6:
					m_SkillUpgradeGroup[4].GetComponent<UILabel>().text = Text.Get(444);
					
					break;
				default:
					m_SkillUpgradeGroup[4].GetComponent<UILabel>().text = Text.Get(445);					
					
					break;
			}

			m_SkillUpgradeGroup[3].GetComponent<UILabel>().text = Singleton<Role>.Inst.roleData.money.ToString() + "/" + SkillData.UpgradeCostMoney.ToString();
			m_SkillUpgradeGroup[5].GetComponent<UILabel>().text = Singleton<Bag>.Inst.GetItemCount(_SkillStaticData[m_SkillID].UpgradeCond.CostItemID).ToString() + "/" + SkillData.UpgradeCostItemNum.ToString();

		} 
		else if(m_SkillIndex == 6 && m_RoleData.skillLv != null && m_RoleData.skillLv[m_SkillIndex] == 0 && m_RoleData.npcId != 0)
        {   
            // Unlock state for index 6: the skill is at level 0 and the warrior's npcId is
            // nonzero. Only groups 0, 4 and 5 show, and the item need comes from formula 285 with
            // argument 1, the same figure OnClock_SkillLVUP checks in this case.
            m_SkillUpgradeGroup[0].gameObject.SetActive(true);

			m_SkillUpgradeGroup[0].GetComponent<UILabel>("Animation/Label").text = Text.Get(439);
			
            m_SkillUpgradeGroup[1].gameObject.SetActive(false);
            m_SkillUpgradeGroup[2].gameObject.SetActive(false);
            m_SkillUpgradeGroup[3].gameObject.SetActive(false);
            m_SkillUpgradeGroup[4].gameObject.SetActive(true);
            m_SkillUpgradeGroup[5].gameObject.SetActive(true);

			m_SkillUpgradeGroup[4].GetComponent<UILabel>().text = Text.Get(444);
			m_SkillUpgradeGroup[5].GetComponent<UILabel>().text = Singleton<Bag>.Inst.GetItemCount(_SkillStaticData[m_SkillID].UpgradeCond.CostItemID).ToString() + "/" + Function.GetFormulaResult(285 , new int[]{1});
            
		}
		else
		{
			// Neither state applies, for example a skill below its open rank, so the whole upgrade
			// panel is hidden.
			for(int i=0; i<m_SkillUpgradeGroup.Length; i++)
			{
				m_SkillUpgradeGroup[i].gameObject.SetActive(false);
			}
		}
    }

    // 戰鬥技能圖示
    private void UpdateFightingSkill()
    {        
        // Rebuilds the three fighting slots from the warrior's stored fighting skills. Each slot's
        // click payload is {source frame, skill index, slot frame}, which OnClickFightingSkill
        // unpacks.
        m_FightingSkillID = Singleton<Warrior>.Inst.GetFightingSkillData((ushort)m_UIRoleMoreInfo.m_RoleID);
       
        for(int i=0; i<3; i++)
        {
			// Stops at the first slot whose level requirement m_RoleData does not meet and leaves
			// that slot and all later ones as they were, so with nondecreasing requirements every
			// later slot stays locked too.
			if(m_RoleData.level < m_RoleLVRestrictions[i])
			{
				return;
			}

            D.Log("--------解鎖技能" + i + "---------");

            UISkillFrame Skill = m_FightingSkillParent[i].GetComponent<UISkillFrame>("Btn_Skill");            
            
            object[] iObj = null;
            int SkillIndex = 0;

            // An empty slot's payload points at the first regular skill frame with index 1 and
            // carries a fourth element; the slot itself shows skill ID 0.
            if(m_FightingSkillID[i] == 0)
            {
                iObj = new object[4]
                {
                    m_SkillParent[0].GetComponent<UISkillFrame>("Skill/Btn_Skill"), 
                    1,      
                    Skill,                   
                    1  
                };                

                Skill.SetSkillBtn(
                0, 
                false, 
                false, 
                2, 0);
            }
            else
            {            
                UISkillFrame FightingSkill = null;

                // Finds which of the hero's seven skills the slot holds: j 0 checks the special
                // skill, and j 1 to 6 check SkillIDs[j-1]. The loop does not stop on a match, so a
                // later match overrides an earlier one. With no match, FightingSkill stays null
                // and SkillIndex 0, and clicking the slot then takes the removal path in
                // OnClickFightingSkill.
                for(int j=0; j<7; j++)
                {
                    if(j == 0)
                    {
                        if(m_FightingSkillID[i] == Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].SpecialSkillID)
                        {
                            SkillIndex = j;

                            FightingSkill = m_GreatJediParent.GetComponent<UISkillFrame>("Skill/Btn_Skill");
                        }
                    }
                    else
                    {
                        if(m_FightingSkillID[i] == Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].SkillIDs[j-1])
                        {
                            SkillIndex = j;

                            FightingSkill = m_SkillParent[SkillIndex-1].GetComponent<UISkillFrame>("Skill/Btn_Skill");
                        }

                    }
                }

                iObj = new object[3]{FightingSkill, SkillIndex, Skill}; 

                Skill.SetSkillBtn(
                m_FightingSkillID[i], 
                false, 
                false, 
                2, SkillIndex);
            }      

            // Slots start unselected; OnClickFightingSkill turns the selection box on.
            Skill.m_ChooseBox.SetActive(false);

            Skill.SetFashion(OnClickFightingSkill, iObj);
        }
    }

    // 更新角色技能
    public void UpdateRoleSkill(int iID)
    {
        // Fills the seven skill slots for hero iID. skillIDs[0] is the special skill and
        // skillIDs[1..6] are SkillIDs[0..5]. AttributeBool[i] is true only for an owned warrior
        // whose star reaches the skill's OpenRank and whose level of that skill is at least 1.
        Dictionary<ushort, SkillData> _SkillStaticData = 
            Singleton<Data>.Inst.m_SkillData;

        bool[] AttributeBool = new bool[7];
        ushort[] skillIDs = new ushort[7];
        
        D.Log ("-----------更新角色技能------------");
       
        for(int i=0; i<7; i++)
        {            
            if(i == 0)
            {
                skillIDs[i] = Singleton<Data>.Inst.m_HeroData[(byte)iID].SpecialSkillID;
            }
            else
            {
                skillIDs[i] = Singleton<Data>.Inst.m_HeroData[(byte)iID].SkillIDs[i-1];
            }                 

             // Reloads m_RoleData on every pass; for an unowned hero m_RoleData is left as it was
             // and every flag stays false.
             if(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)iID) != 0)
             {
                m_RoleData = Singleton<Warrior>.Inst.GetWarrior(
                Singleton<Warrior>.Inst.GetWarriorIndex((ushort)iID));

                if(m_RoleData.star >= (byte)_SkillStaticData[skillIDs[i]].OpenRank
                   && m_RoleData.skillLv[i] >= 1)
                {
                    AttributeBool[i] = true;
                }
                else
                {
                    AttributeBool[i] = false;
                }
             }
             else
             {
                AttributeBool[i] = false;
             }

			 
        }
               
        m_GreatJediParent.GetComponent<UISkillFrame>("Skill/Btn_Skill").SetSkillBtn(
            skillIDs[0],
            !AttributeBool[0],
            false, 
            2, 0);

		// The special slot's sprite gets one tint when unlocked and an opaque one when locked. Its
		// Label_2 shows a level only when unlocked, and that flag also guarantees m_RoleData
		// belongs to this hero.
		m_GreatJediParent.GetComponent<UISprite>("Sprite_1").color = (AttributeBool[0] == true) ? new Color32(58, 229, 249, 150) : new Color32(112, 89, 60, 255);
		m_GreatJediParent.GetComponent<UILabel>("Label_1").text = Text.Get(448) + "  [ff5555]" + Text.Get(_SkillStaticData[skillIDs[0]].name);
        m_GreatJediParent.GetComponent<UILabel>("Label_2").text = (AttributeBool[0] == false) ? Text.Get(20449) : Text.Get(500039) + ": [fbef66]" + m_RoleData.skillLv[0];
	
        // Frame i of m_SkillParent shows skill index i+1, hence the i+1 offsets.
        for(int i=0; i<6; i++)
        {
            m_SkillParent[i].GetComponent<UISkillFrame>("Skill/Btn_Skill").SetSkillBtn(
            skillIDs[i+1],
            !AttributeBool[i+1],
            false, 
            2, 0);
            
            m_SkillParent[i].GetComponent<UILabel>("Label_1").text = "[ff5555]" + Text.Get(_SkillStaticData[skillIDs[i+1]].name);
 

            if(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)iID) != 0)
            {
                // Slots 2 and 5 (skill indices 3 and 6) show their own text at level 0 instead of
                // a level. For an unowned hero they always do, and the other slots read level 0.
                if(i == 2 && m_RoleData.skillLv[i+1] == 0)
                {
                    m_SkillParent[i].GetComponent<UILabel>("Label_2").text = Text.Get(20450);
                }
                else if(i == 5 && m_RoleData.skillLv[i+1] == 0)
                {
                    m_SkillParent[i].GetComponent<UILabel>("Label_2").text = Text.Get(447);
                }
                else
                {
                    m_SkillParent[i].GetComponent<UILabel>("Label_2").text = "[fcfad2]" + Text.Get(500039) + " [fbef66]" + m_RoleData.skillLv[i+1];   
                }    
            }
            else
            {
                if(i == 2 )
                {
                    m_SkillParent[i].GetComponent<UILabel>("Label_2").text = Text.Get(20450);
                }
                else if(i == 5 )
                {
                    m_SkillParent[i].GetComponent<UILabel>("Label_2").text = Text.Get(447);
                }
                else
                {
                    m_SkillParent[i].GetComponent<UILabel>("Label_2").text = "[fcfad2]" + Text.Get(500039) + " [fbef66]" + 0;  
                }   
            }
        }
    }

    // 點擊技能
    void OnClickSkill(object[] iObj = null)
    {
        // Handles a click on a skill frame with payload {frame, skill index}. Outside swap mode it
        // only changes the selection and refreshes the details. In swap mode it puts the clicked
        // skill into m_FightingSkill. If another fighting slot already held that skill, that slot
        // receives the swapped-out skill, so the slots end up exchanging skills.
        UISkillFrame _ClickSkill = (UISkillFrame)iObj[0];
        UISkillFrame _OldClickSkill = m_SkillFrame;
        int _SkillIndex = (int)iObj[1];

        _ClickSkill.m_ChooseBox.SetActive(true);

        if(m_FightingSkill != null)
        {
            // In swap mode, locked skills and indices 0, 5 and 6 cannot go into a fighting slot;
            // the selection box just turned on is turned off again before returning.
            if(_ClickSkill.m_IsLock || _SkillIndex == 0 || _SkillIndex == 5 || _SkillIndex == 6)
            {
                if(_ClickSkill.m_IsLock)
                {
                    UIs.AddCenterMessage(Text.Get(455), false); 
                }
                else if(_SkillIndex == 0 || _SkillIndex == 5 || _SkillIndex == 6)
                {
                    UIs.AddCenterMessage(Text.Get(454), false); 
                }

                _ClickSkill.m_ChooseBox.SetActive(false);

                return;
            }
        }

        D.Log ("-----------按下技能: " + _ClickSkill.m_SkillID + " ; 技能順序: " + _SkillIndex + "------------");
        
        // 上一個開啟SkillBox 關閉
        if(_SkillIndex != m_SkillIndex)
        {
            // The previous selection box is cleared only when both the old and the new skill IDs
            // are nonzero, since m_SkillFrame is set only for nonzero IDs.
            if(m_SkillID != 0 && _ClickSkill.m_SkillID != 0)
            {
                m_SkillFrame.m_ChooseBox.SetActive(false);
            }
        }
            
        if(_ClickSkill.m_SkillID != 0)
        {
            m_SkillID = _ClickSkill.m_SkillID;
            m_SkillIndex = _SkillIndex; 
            
            m_SkillFrame = _ClickSkill;
        }
        
        UpdateSkill();
        
        if(m_FightingSkill == null)
        {
            return;
        }

        object[] FightingSkillObj = null; 

        for(int i=0; i<3; i++)
        {
            // Compares against the newly selected m_SkillID. The matching slot takes
            // m_FightingSkill's current skill and a payload built from _OldClickSkill, the frame
            // selected before this click.
            if(m_SkillID == m_FightingSkillParent[i].GetComponent<UISkillFrame>("Btn_Skill").m_SkillID)
            {
                m_FightingSkillParent[i].GetComponent<UISkillFrame>("Btn_Skill").SetSkillBtn(
                    m_FightingSkill.m_SkillID, 
                    false,
                    false, 
                    2, 
                    m_FightingSkill.m_SkillIndex);

                FightingSkillObj = new object[3]
                {
                    _OldClickSkill, 
                    _OldClickSkill.m_SkillIndex,
                    m_FightingSkillParent[i].GetComponent<UISkillFrame>("Btn_Skill")
                };
                
                m_FightingSkillParent[i].GetComponent<UISkillFrame>("Btn_Skill").SetFashion(OnClickFightingSkill, FightingSkillObj); 
            }  
        }

        m_FightingSkill.SetSkillBtn(
                m_SkillID, 
                false,
                false, 
                2, 
                m_SkillIndex);

        FightingSkillObj = new object[3]
        {
            m_SkillFrame, 
            m_SkillFrame.m_SkillIndex,
            m_FightingSkill
        };
        
        m_FightingSkill.SetFashion(OnClickFightingSkill, FightingSkillObj);

        // If the confirm panel is open, picking a skill in swap mode commits at once through
        // OnClock_OK, which saves the slots and leaves swap mode.
        if(m_SkillSelectGroup[0].gameObject.activeSelf == true)
        {
            SkillSelectGroupUpgrade(false);

            OnClock_OK();
        }
    }

    // 點擊戰鬥技能
    void OnClickFightingSkill(object[] iObj = null)
    {
        // Handles a click on a fighting slot with payload {source skill frame, skill index, slot
        // frame}. It selects the slot's skill, enters swap mode with the slot as m_FightingSkill,
        // hides the switching buttons and opens the confirm panel.
        UISkillFrame _ClickFightingSkill = (UISkillFrame)iObj[0];
        int _SkillIndex = (int)iObj[1];     
        UISkillFrame _ClickFighting = (UISkillFrame)iObj[2];

        // A null source frame comes from a slot whose stored ID matched none of the hero's skills
        // in UpdateFightingSkill; the warrior's saved entry is then removed and the slots are
        // rebuilt.
        if(_ClickFightingSkill == null)
        {
            // Settings key is the login server ID times 1000 plus the role ID, cast to ushort;
            // server 3 and role 12 give 3012. The last account in the list is the one used.
            int RID = Singleton<Setting>.Inst.accounts.Count - 1;
            ushort WarriorID = (ushort)(Singleton<Role>.Inst.loginServerId * 1000 + m_UIRoleMoreInfo.m_RoleID);

            // 刪除Json檔戰鬥技能
            Singleton<Setting>.Inst.accounts[RID].m_WarriorsFightingSkill.Remove(WarriorID);

            UpdateFightingSkill();

            UIs.AddCenterMessage(Text.Get(2196), false);

            return;
        }

        D.Log ("-----------按下戰鬥技能: " + _ClickFightingSkill.m_SkillID + " ; 技能順序: " + _SkillIndex + "------------");

        // 關閉戰鬥技能切換按扭
        for(int i=0; i<m_UIRoleMoreInfo.m_SwitchingBtn.Length; i++)
        {
            m_UIRoleMoreInfo.m_SwitchingBtn[i].gameObject.SetActive(false);
        }

        // 上一個開啟SkillBox 關閉
        if(_SkillIndex != m_SkillIndex)
        {
            if(m_SkillID != 0 && _ClickFightingSkill.m_SkillID != 0)
            {
                m_SkillFrame.m_ChooseBox.SetActive(false);
            }
        }

        // 上一個戰鬥技能開啟checkbox 關閉
        if(_ClickFighting != m_FightingSkill && m_FightingSkill != null)
        {
            m_FightingSkill.m_ChooseBox.SetActive(false);
        }            

        // 技能選取開啟技能開關     
        if(_ClickFightingSkill.m_SkillID != 0)
        {
            m_SkillID = _ClickFightingSkill.m_SkillID;
            m_SkillIndex = _SkillIndex;
            m_SkillFrame = _ClickFightingSkill;

            m_SkillFrame.m_ChooseBox.SetActive(true);

            m_FightingSkill = _ClickFighting;
        }

        // 戰鬥技能 解鎖
        if(_ClickFighting.m_SkillID == 0)
        {
            // An empty slot shows the selected skill at once, so OnClock_OK reads it back from the
            // slot frame.
            _ClickFighting.SetSkillBtn(
            m_SkillID, 
            false,
            false, 
            2, 
            m_SkillIndex);
        }

        UpdateSkill();

        // 開啟確認
        SkillSelectGroupUpgrade(true);        
    }

    // 技能確認停止數值變化
    public void OnClock_OK()
    {
        // Commits swap mode and needs m_FightingSkill set. It copies the three slot frames' skill
        // IDs into m_FightingSkillID, stores that array under the warrior's key and saves. The
        // settings entry then refers to the same array object as the field.
        D.Log ("-----------技能更換確定-----------");

        // 技能圖示數值變化關閉
        m_FightingSkill.m_ChooseBox.SetActive(false);
        m_RoleData = Singleton<Warrior>.Inst.GetWarrior(
            Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID));

        // 變更技能
        for(int i=0; i<3; i++)
        {
            m_FightingSkillID[i] = m_FightingSkillParent[i].GetComponent<UISkillFrame>("Btn_Skill").m_SkillID;                      
        }

        int RID = Singleton<Setting>.Inst.accounts.Count - 1;
        // Same key formula as in OnClickFightingSkill.
        ushort WarriorID = (ushort)(Singleton<Role>.Inst.loginServerId * 1000 + m_UIRoleMoreInfo.m_RoleID);

        Singleton<Setting>.Inst.accounts[RID].m_WarriorsFightingSkill[WarriorID].m_FightingSkill = m_FightingSkillID;
        Singleton<Setting>.Inst.Save();

        m_FightingSkill = null;

        // 關閉確認視窗
        SkillSelectGroupUpgrade(false);

        // 開啟戰鬥技能切換ui按扭
        for(int i=0; i<m_UIRoleMoreInfo.m_SwitchingBtn.Length; i++)
        {
            m_UIRoleMoreInfo.m_SwitchingBtn[i].gameObject.SetActive(true);
        }

        UIs.AddCenterMessage(Text.Get(202), false);
    }

    // 技能取消更換
    public void OnClock_Cancel()
    {
        // Leaves swap mode without saving and needs m_FightingSkill set. UpdateFightingSkill
        // reloads the slots from the stored data, so any slot changes made during the swap are
        // dropped.
        D.Log ("-----------技能取消更換-----------");

        // 技能圖示數值變化關閉
        m_FightingSkill.m_ChooseBox.SetActive(false);
        
        m_FightingSkill = null;

        UpdateFightingSkill();

        // 關閉確認視窗
        SkillSelectGroupUpgrade(false);

        // 開啟戰鬥技能切換ui按扭
        for(int i=0; i<m_UIRoleMoreInfo.m_SwitchingBtn.Length; i++)
        {
            m_UIRoleMoreInfo.m_SwitchingBtn[i].gameObject.SetActive(true);
        }
    }

    // 技能升級 單一
    public void OnClock_SkillLVUP()
    {
        // Checks one skill locally before sending 8/5. The skill level must stay below the
        // warrior's level, money must cover the cost unless the skill is at level 0, and items
        // must cover the cost. For index 6 at level 0, the item need is formula 285 with argument
        // 1 instead of the level cost. Example: warrior level 20 with skill level 20 is refused at
        // the first check.
        D.Log ("-----------技能升級-----------");
        m_RoleData = Singleton<Warrior>.Inst.GetWarrior(
            Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID));

        SkillSaveData SkillData = new SkillSaveData((ushort)m_SkillID, (int)m_RoleData.skillLv[m_SkillIndex]);
        Dictionary<ushort, SkillData> _SkillStaticData = Singleton<Data>.Inst.m_SkillData;

        // 角色等級
        if(m_RoleData.skillLv[m_SkillIndex] >= m_RoleData.level)
        {
            UIs.AddCenterMessage(Text.Get(2195), false); 

            return;
        }
        
        // 物品是否足夠      
        if(m_RoleData.skillLv[m_SkillIndex] != 0 && (int)Singleton<Role>.Inst.roleData.money < SkillData.UpgradeCostMoney)
        {
            UIs.AddCenterMessage(Text.Get(5133), false);  

            return;
        }
        else if((m_SkillIndex == 6 && m_RoleData.skillLv[m_SkillIndex] == 0) ? 
                Singleton<Bag>.Inst.GetItemCount(_SkillStaticData[m_SkillID].UpgradeCond.CostItemID) < Function.GetFormulaResult(285, new int[]{1}) :          
                Singleton<Bag>.Inst.GetItemCount(_SkillStaticData[m_SkillID].UpgradeCond.CostItemID) < SkillData.UpgradeCostItemNum)
        {   
            if(UIs.GetUI<UIRoleMoreInfo>().m_UISkillInfo.m_SkillIndex == 6)
                UIs.AddCenterMessage(Text.Get(2396), false);
            else
                UIs.AddCenterMessage(Text.Get(2191), false);

            return;
        }

        // Request indices run 1 to 7, so skill index 0 goes out as 1 and index 6 as 7.
        SendSkillLVUP((ushort)m_UIRoleMoreInfo.m_RoleID, (byte)(m_SkillIndex + 1));        
    }

	// 技能升級 二次確認 單一
    private void SendSkillLVUP(ushort iID, byte iIndex)
    {
        D.Log ("------------送8_5協定--------------");

        // Field order, the ushort ID then the byte index, is the layout sent as 8/5.
        Packet packet = new Packet();

        packet.Add(iID);      // Warrior.id
        packet.Add(iIndex);       // 技能編號 (1~7)

        ClientSocket.Send(8, 5, packet);
    }

    // 技能升級  particle
    public void ParticleShow(bool ibool = false)
    {
        // Plays the level-up effect and sound. With ibool true, it walks indices 0 to
        // m_SkillParent.Length-1 and marks each skill at level 1 or more whose level in
        // m_RoleData.skillLv differs from m_OldSkillLv. So m_OldSkillLv must already be set by
        // OnClock_OnceUpgrade. With ibool false, it marks only m_SkillIndex.
        if(ibool)
        {
            for(int i=0; i<m_SkillParent.Length; i++)
            {
                if(m_RoleData.skillLv[i] >= 1 && m_OldSkillLv[i] != m_RoleData.skillLv[i])
                {
                    // Index 0 maps to the special slot's Skill child and index n to
                    // m_SkillParent[n-1].
                    Transform Sign = (i == 0) ? m_GreatJediParent.FindChild("Skill") : m_SkillParent[i - 1];
                    
                    if(i!=0)
                    {
                        // The level label scales from 1.5 down to 1 over one second; the special
                        // slot gets no such tween.
                        TweenScale fromScale = TweenScale.Begin(Sign.FindChild("Label_2").gameObject, 1.0f, Vector3.one);
                        fromScale.to = Vector3.one;
                        fromScale.from = new Vector3(1.5f, 1.5f, 1.5f);
                        fromScale.animationCurve = new AnimationCurve(
                                new Keyframe(0.0f, 0f, 0.0f, 0.0f),
                                new Keyframe(1f, 1.0f),
                                new Keyframe(0.0f, 0f, 0.0f, 0.0f));        
                        fromScale.enabled = true; 
                    }
                    
                    // The effect call passes 2 for the special slot and 1 for the others in the
                    // same argument position.
                    Effect.Play(5108, false, 5, Sign, Vector3.zero,Vector3.zero, (i==0)?2f:1f, 1.0f, 0.0f, 0.0f, null, (uint)5108, false, 3);
                    Audio.PlaySound(5108, null, 0.0f);
                }
            }
        }
        else
        {     
            // 單一提升特效   
            Transform Sign = (m_SkillIndex == 0) ? m_GreatJediParent.FindChild("Skill") : m_SkillParent[m_SkillIndex - 1];

            if(m_SkillIndex != 0)
            {
                TweenScale fromScale = TweenScale.Begin(Sign.FindChild("Label_2").gameObject, 1.0f, Vector3.one);
                fromScale.to = Vector3.one;
                fromScale.from = new Vector3(1.5f, 1.5f, 1.5f);
                fromScale.animationCurve = new AnimationCurve(
                        new Keyframe(0.0f, 0f, 0.0f, 0.0f),
                        new Keyframe(1f, 1.0f),
                        new Keyframe(0.0f, 0f, 0.0f, 0.0f));        
                fromScale.enabled = true; 
            }        
    
            Effect.Play(5108, false, 5, Sign, Vector3.zero,Vector3.zero, (m_SkillIndex==0)?2f:1f, 1.0f, 0.0f, 0.0f, null, (uint)5108, false, 3);
            Audio.PlaySound(5108, null, 0.0f);
        }
    }

    // 技能升級 二次確認 全體
    public void OnClock_OnceUpgrade()
    {   
        // Checks every skill before sending 8/9 and counts blocks separately for the regular
        // indices (all but 6) and for index 6. A regular skill counts as level-blocked when capped
        // at the warrior's level or still at 0. Index 6 counts only when capped, since at level 0
        // it is waiting to be unlocked. Money is not counted for skills at level 0.
        int oneLvCheck = 0;
        int oneMoneyCheck = 0;
        int oneItemCheck = 0;
        uint oneMesssageIndex = 0;

        int oneLvCheckDerived = 0;
        int oneMoneyCheckDerived = 0;
        int oneItemCheckDerived = 0;
        uint oneMesssageIndexDerived = 0;
        ushort skillID = 0;

        m_RoleData = Singleton<Warrior>.Inst.GetWarrior(
            Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID));

        for(int i=0; i<m_RoleData.skillLv.Length; i++)
        {
            if(i == 0)
            {
                skillID = Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].SpecialSkillID;
            }
            else
            {
                skillID = Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].SkillIDs[i-1];
            }

            SkillSaveData SkillData = new SkillSaveData((ushort)skillID, (int)m_RoleData.skillLv[i]);
            Dictionary<ushort, SkillData> _SkillStaticData = Singleton<Data>.Inst.m_SkillData;
            
            if((i == 6 && m_RoleData.skillLv[i] == 0) ? 
                Singleton<Bag>.Inst.GetItemCount(_SkillStaticData[skillID].UpgradeCond.CostItemID) < Function.GetFormulaResult(285 , new int[]{1}) :
               Singleton<Bag>.Inst.GetItemCount(_SkillStaticData[skillID].UpgradeCond.CostItemID) < SkillData.UpgradeCostItemNum)
            {
                if(i == 6)
                    oneItemCheckDerived++;
                else
                    oneItemCheck++;
            }
            
            // 填滿技能或者技能未解鎖跳過
            if(m_RoleData.skillLv[i] >= m_RoleData.level || m_RoleData.skillLv[i] == 0)
            {          
                if(i == 6)
                {
                    if(m_RoleData.skillLv[i] != 0)
                        oneLvCheckDerived++;
                }
                else 
                    oneLvCheck++;
            }

            // 加保護 money/ 以免刷數值
			if(m_RoleData.skillLv[i] != 0 && (int)Singleton<Role>.Inst.roleData.money < SkillData.UpgradeCostMoney)
            {  
                if(i == 6)
                    oneMoneyCheckDerived++;
                else
                    oneMoneyCheck++;
            }
        }

        // With skillLv.Length 7 there are six regular skills, so Length-1 means every one of them
        // is level-blocked; together with index 6 capped, no skill can rise.
        if(oneLvCheck == m_RoleData.skillLv.Length - 1 && oneLvCheckDerived == 1)
        {
            UIs.AddCenterMessage(Text.Get(2195), false);
            return;
        }
        else if(oneLvCheck == m_RoleData.skillLv.Length - 1)
        {
            oneMesssageIndex = 2194;
        }
        else if(oneItemCheck >= m_RoleData.skillLv.Length - 1 - oneLvCheck)
        {
            // Example: two regular skills level-blocked leaves four, and four or more item blocks
            // pick the item message. The item and money counts include level-blocked skills too.
            oneMesssageIndex = 2191;
        }
        else if(oneMoneyCheck >= m_RoleData.skillLv.Length - oneLvCheck - 1)
        {
            oneMesssageIndex = 5133;
        }

        // Index 6 picks its own message the same way: level first, then items, then money.
        if(oneLvCheckDerived == 1)
        {
            oneMesssageIndexDerived = 2194;
        }
        else 
        if(oneItemCheckDerived == 1)
        {
            oneMesssageIndexDerived = 2396;
        }
        else 
        if(oneMoneyCheckDerived == 1)
        {
            oneMesssageIndexDerived = 5133;
        }

        // The request is held back only when both the regular skills and index 6 have a blocking
        // message. Matching messages are shown once, and the pair of item messages is replaced by
        // a single combined one.
        if(oneMesssageIndex != 0 && oneMesssageIndexDerived != 0)
        {	
			if(oneMesssageIndex == 2191 && oneMesssageIndexDerived == 2396)
			{
				UIs.AddCenterMessage(Text.Get(2397), false);
			}
			else if(oneMesssageIndex == oneMesssageIndexDerived)
			{
            	UIs.AddCenterMessage(Text.Get(oneMesssageIndex), false);
			}
			else
			{
				UIs.AddCenterMessage(Text.Get(oneMesssageIndex), false);
            	UIs.AddCenterMessage(Text.Get(oneMesssageIndexDerived), false);
			}

            return;
        }

        // Kept for ParticleShow to compare with the levels after the batch upgrade.
        m_OldSkillLv = m_RoleData.skillLv;

        D.Log ("------------送8_9協定--------------");

        // The 8/9 request carries only the role ID; none of the checks above are sent.
        Packet packet = new Packet();    

        packet.Add((ushort)m_UIRoleMoreInfo.m_RoleID);     

        ClientSocket.Send(8, 9, packet);
    }

    // 技能驗證視窗開啟
    public void SkillSelectGroupUpgrade(bool _bool)
    {
        // Opens or closes the swap confirm panel, group 0 with its Btn_Cancel. When opening, each
        // group i from 1 to Length-1 mirrors m_SkillParent[i-1], that is skill index i, and shows
        // only if m_RoleData has that skill at level 1 or more. Clicking one goes through
        // OnClickSkill with {source frame, i}, so a pick here acts like a pick in the main list.
        m_SkillSelectGroup[0].SetActive(_bool);
        m_SkillSelectGroup[0].FindChild("Btn_Cancel").SetActive(_bool);

        if(_bool == false)
        {
            return;
        }

        for(int i=1; i<m_SkillSelectGroup.Length; i++)
        {
            if(m_RoleData.skillLv[i] >= 1)
            {
                m_SkillSelectGroup[i].SetActive(true);

                UISkillFrame SkillGet = m_SkillParent[i - 1].GetComponent<UISkillFrame>("Skill/Btn_Skill");
                UISkillFrame SkillSet = m_SkillSelectGroup[i].GetComponent<UISkillFrame>("Btn_Skill");

                object[] iObj = null;
                iObj = new object[2]{SkillGet, i};

                SkillSet.SetSkillBtn(
                SkillGet.m_SkillID, 
                false, 
                false, 
                0, i);

                SkillSet.SetFashion(OnClickSkill, iObj);
            }
            else
            {
                m_SkillSelectGroup[i].SetActive(false);
            }
        }
    }
}
