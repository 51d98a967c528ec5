/*
 * Drives a character info panel with two layouts: a full view for heroes the player owns and a
 * simplified view for heroes they don't. OnUIMoreInfo picks the layout by whether the warrior
 * index for the shared m_UIRoleMoreInfo.m_RoleID is nonzero, sets flags on that shared panel,
 * hides every section, then enables one layout and fills it through UpdateShowRoleData or
 * UpdateShowEasyRoleData, both of which draw progress bars with Article. OffUIMoreInfo hides the
 * sections and resets the shared state to Zero. SendSetCaptain sends a reordered first team to the
 * server, and SwitchingDesignationWarrior rewrites the shared role and index fields before asking
 * UIRoleMoreInfo to refresh. Every method reads or writes m_UIRoleMoreInfo, so it and its m_RoleID
 * must be set before OnUIMoreInfo runs.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;

public class MMoreInfo : MonoBehaviour
{
    //直接引
    public UIRoleMoreInfo m_UIRoleMoreInfo;
    
    //角色情報側
    public Transform m_ContentsUI;
    /// <summary>
    /// Parent of the Btn_1, Btn_2, Btn_3 and Btn_5 children that get red-dot hints in the full
    /// view.
    /// </summary>
    public Transform m_Button;
    public Transform m_Additional;
    /// <summary>
    /// Article expects this and m_Exp to have a "Progress_Bar" slider child and a "Label_2" label
    /// child.
    /// </summary>
    public Transform m_Fragment;
    /// <summary>
    /// Shown only when the owned hero's star is 6.
    /// </summary>
    public Transform m_CloseInfo;
    public Transform m_Exp;
    public Transform m_BtnExp;
    public Transform m_Numerical;
    public UILabel m_RoleExplanation;
    public Transform m_ContentsNumerical;
    public UILabel m_CaptainSkill;
    public UILabel m_LabelCaptain;

    //角色簡易資訊側
    public Transform m_EasyUI;
    public Transform m_EasyFragment;
    public Transform m_EasyCloseInfo;
    public Transform m_EasyStickers;
    public Transform m_EasyNumerical;
    public UILabel m_EasyRoleExplanation;


    /// <summary>
    /// Parent under which the Effects1 and Effects2 nodes are created or reused.
    /// </summary>
    public UIButton m_BtnConnection;

    /// <summary>
    /// 初始化 開啟 詳細資訊(角色) OR 角色簡易資訊 UI
    /// </summary>
    public void OnUIMoreInfo()
    {
        m_UIRoleMoreInfo.m_3DRoleTraf.SetActive(true);
        m_UIRoleMoreInfo.m_AnimatorData.m_IdleType = 2f;
        // A warrior index of 0 means the player does not own this hero, which selects the
        // simplified layout.
        if (Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID) != 0)
        {
            m_UIRoleMoreInfo._IsSonUI = false;
            m_UIRoleMoreInfo.m_IsRole = true;
        }
        else
        {
            m_UIRoleMoreInfo._IsSonUI = true;
            m_UIRoleMoreInfo.m_IsRole = false;
        }

		if(m_UIRoleMoreInfo.m_IsRole)
			D.Log("---------角色詳細資訊----------");
		else
			D.Log("---------角色簡易資訊----------");
		
        // Every section is hidden first so nothing from a previous layout stays visible; m_BtnExp
        // is turned back on only by the item check in UpdateShowRoleData.
        m_UIRoleMoreInfo.CloseUI();
        m_Button.gameObject.SetActive(false);
        m_Additional.gameObject.SetActive(false);
        m_ContentsUI.gameObject.SetActive(false);
        m_EasyUI.gameObject.SetActive(false);
        m_BtnExp.SetActive(false);

        gameObject.SetActive(true);
        if (m_UIRoleMoreInfo.m_IsRole == true)
        {
            m_UIRoleMoreInfo.SetTopLabelData(ERoleMoreInfo.UIMoreInfo, Text.Get(242), m_UIRoleMoreInfo.m_RoleID, false);

            //--------------------
            //update data 需求
            m_UIRoleMoreInfo.m_Fighting.SetActive(true);
            // The full view places the fighting panel and name label at fixed positions and tints
            // the fighting base sprite red.
            m_UIRoleMoreInfo.m_Fighting.localPosition = new Vector3(-150, 0, -800);
            m_UIRoleMoreInfo.m_Fighting.FindChild("Basemap").GetComponent<UISprite>().color = new Color32(255, 0, 0, 255);
            m_UIRoleMoreInfo.m_RoleName.FindChild("Label_1").transform.localPosition = new Vector3(-455, -60, 0);
            //--------------------
            
            //-管理道具使用紅點提示
            Singleton<RedDotMessage>.Inst.SetRedDot(m_Button.FindChild("Btn_1/Animation/Background/Sprite_ChatTip"), ERedDotInfo.RoleMoreInfoUpgrade, false, m_UIRoleMoreInfo.m_RoleID);
            Singleton<RedDotMessage>.Inst.SetRedDot(m_Button.FindChild("Btn_2/Animation/Background/Sprite_ChatTip"), ERedDotInfo.RoleMoreInfoEquipment, false, m_UIRoleMoreInfo.m_RoleID);
            Singleton<RedDotMessage>.Inst.SetRedDot(m_Button.FindChild("Btn_3/Animation/Background/Sprite_ChatTip"), ERedDotInfo.WarriorSkill, false, m_UIRoleMoreInfo.m_RoleID);
            Singleton<RedDotMessage>.Inst.SetRedDot(m_Button.FindChild("Btn_5/Animation/Background/Sprite_ChatTip"), ERedDotInfo.PermanentRed, false, m_UIRoleMoreInfo.m_RoleID);

            m_Button.gameObject.SetActive(true);
            m_Additional.gameObject.SetActive(true);
            m_ContentsUI.gameObject.SetActive(true);


            // On the first open, nodes named Effects1 and Effects2 are created under the
            // connection button and each starts a different looping effect. Later opens reuse the
            // nodes and restart an effect only when its node has no children left, so effects are
            // not stacked.
            Transform[] Effects = new Transform[2];
            for (int effector = 1; effector < 3; effector++)
            {
                Effects[effector - 1] = m_BtnConnection.FindChild("Effects" + effector);
                if (Effects[effector - 1] == null)
                {
                    GameObject getMastershipsTF = new GameObject();
                    getMastershipsTF.transform.parent = m_BtnConnection.transform;
                    getMastershipsTF.transform.localPosition = Vector3.zero;
                    getMastershipsTF.transform.localScale = Vector3.one;
                    getMastershipsTF.name = "Effects" + effector;
                    Effects[effector - 1] = getMastershipsTF.transform;
                    if (effector == 1)
                        Effect.Play((ushort)5108, true, 5, Effects[effector - 1], Vector3.zero, Vector3.zero, 1, 1, 0, 0, null, 5108, true, 3);
                    else
                        Effect.Play((ushort)5106, true, 5, Effects[effector - 1], Vector3.zero, Vector3.zero, 1, 1, 0, 0, null, 5106, true, 3);

                }
                else
                {
                    if (Effects[effector - 1].childCount == 0)
                    {
                        if (effector == 1)
                            Effect.Play((ushort)5108, true, 5, Effects[effector - 1], Vector3.zero, Vector3.zero, 1, 1, 0, 0, null, 5108, true, 3);
                        else
                            Effect.Play((ushort)5106, true, 5, Effects[effector - 1], Vector3.zero, Vector3.zero, 1, 1, 0, 0, null, 5106, true, 3);
                    }
                }
            }

            // The active relation count picks the ring: 0 hides both, 1 or 2 shows Effects1 only,
            // 3 shows Effects2 only, and any other value leaves both as they were.
            switch (Function.GetHeroRelationActiveNum((byte)m_UIRoleMoreInfo.m_RoleID))      //查看是否有武將連攜，藍圈跟金圈表示中
            {
                case 0:
                    Effects[0].SetActive(false);
                    Effects[1].SetActive(false);
                    break;
                case 1:
                case 2:
                    Effects[0].SetActive(true);
                    Effects[1].SetActive(false);
                    break;
                case 3:
                    Effects[0].SetActive(false);
                    Effects[1].SetActive(true);
                    break;
            }

            // Same create-or-reuse pattern as above, for a single "Effects" node under the
            // experience button.
            Transform m_Effects;
            m_Effects = m_BtnExp.FindChild("Effects");
            if (m_Effects == null)
            {
                GameObject getExpTF = new GameObject();
                getExpTF.transform.parent = m_BtnExp;
                getExpTF.transform.localPosition = Vector3.zero;
                getExpTF.transform.localScale = Vector3.one;
                getExpTF.name = "Effects";
                m_Effects = getExpTF.transform;
                Effect.Play((ushort)5047, true, 5, m_Effects, Vector3.zero, Vector3.zero, 1, 1, 0, 0, null, 5047, true, 3);
            }
            else
            {
                if (m_Effects.childCount == 0)
                {
                    Effect.Play((ushort)5047, true, 5, m_Effects, Vector3.zero, Vector3.zero, 1, 1, 0, 0, null, 5047, true, 3);
                }
            }
            // Filling runs after the sections are enabled, and it may switch m_BtnExp back on.
            UpdateShowRoleData();
        }
        else
        {
            m_UIRoleMoreInfo.SetTopLabelData(ERoleMoreInfo.UIMoreInfo, Text.Get(242), m_UIRoleMoreInfo.m_RoleID, false);
            UpdateShowEasyRoleData();
            m_EasyUI.gameObject.SetActive(true);
        }
        // The state is set only at the end, after the chosen layout has been shown and filled.
        m_UIRoleMoreInfo.m_State = ERoleMoreInfo.UIMoreInfo;
    }
    /// <summary>
    /// 關閉 詳細資訊 Or 角色簡易資訊 UI
    /// </summary>
    public void OffUIMoreInfo()
    {
        // Closing leaves the experience button, this object and the 3D role model as they are;
        // only the four layout sections and the state change.
        m_Button.gameObject.SetActive(false);
        m_Additional.gameObject.SetActive(false);
        m_ContentsUI.gameObject.SetActive(false);
        m_EasyUI.gameObject.SetActive(false);

        m_UIRoleMoreInfo.m_State = ERoleMoreInfo.Zero;
    }
    /// <summary>
    /// Update 詳細資訊(角色) 介面上的 UI
    /// </summary>
    void UpdateShowRoleData()
    {
        //戰士上陣資料
        WarriorSaveData iWarriorSaveData = new WarriorSaveData();
        // Nothing here checks ownership, because the only caller reaches this path just when the
        // warrior index is nonzero.
        iWarriorSaveData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID));

        uint Exp = 0;
        string CaptainSkill = string.Empty;
        #region 戰鬥力
        m_UIRoleMoreInfo.m_Fighting.GetComponent<UILabel>("Label_2").text = iWarriorSaveData.Fighting.ToString();
        #endregion

        #region 隊長技能
        // The hero counts as captain when it is the first hero ID of the first team, which picks
        // between two label texts.
        if (m_UIRoleMoreInfo.m_RoleID == Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0])
        {
            m_LabelCaptain.text = Text.Get(380);
        }
        else
        {
            m_LabelCaptain.text = Text.Get(381);
        }

        // Star maps to CaptainEffect entries: stars 1 to 3 use index star−1, star 4 joins 3 and 4,
        // star 5 joins 5 and 6, star 6 joins 7 and 8, with " ; " between them. For example, star 5
        // shows CaptainEffect[5] + " ; " + CaptainEffect[6]; a star above 6 leaves the text empty.
        if (iWarriorSaveData.star < 4)
        {
            CaptainSkill = Extension.GetAttributeText(
                            Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].CaptainEffect[iWarriorSaveData.star - 1], "[FCFAD2]");
        }
        else if (iWarriorSaveData.star == 4)
        {
            CaptainSkill = Extension.GetAttributeText(
                            Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].CaptainEffect[3], "[FCFAD2]");
            CaptainSkill = CaptainSkill + " ; " + Extension.GetAttributeText(
                            Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].CaptainEffect[4], "[FCFAD2]");
        }
        else if (iWarriorSaveData.star == 5)
        {
            CaptainSkill = Extension.GetAttributeText(
                            Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].CaptainEffect[5], "[FCFAD2]");
            CaptainSkill = CaptainSkill + " ; " + Extension.GetAttributeText(
                            Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].CaptainEffect[6], "[FCFAD2]");
        }
        else if (iWarriorSaveData.star == 6)
        {
            CaptainSkill = Extension.GetAttributeText(
                            Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].CaptainEffect[7], "[FCFAD2]");
            CaptainSkill = CaptainSkill + " ; " + Extension.GetAttributeText(
                            Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].CaptainEffect[8], "[FCFAD2]");
        }

        m_CaptainSkill.text = CaptainSkill;
        #endregion

        #region 角色卡
        // The fragment bar shows shards held over shards needed.
        Article(m_Fragment, (uint)Function.Query_ShardNum((ushort)m_UIRoleMoreInfo.m_RoleID), (uint)Function.Query_NeedShardNum((ushort)m_UIRoleMoreInfo.m_RoleID));
        // At star 6 the close info is shown and the count text is blanked; the bar keeps the value
        // Article just set.
        if (iWarriorSaveData.star == 6)
        {
            m_CloseInfo.gameObject.SetActive(true);
            m_Fragment.GetComponent<UILabel>("Label_2").text = string.Empty; ;
        }
        else
        {
            m_CloseInfo.gameObject.SetActive(false);
        }

        #endregion

        #region 屬性條

        // Below max level the bar shows exp against the next level's requirement; at max level
        // Article(0,0) hides the count label.
        if (iWarriorSaveData.level + 1 <= Consts.Role_LvMax)
        {
            Article(m_Exp, iWarriorSaveData.exp, Singleton<Data>.Inst.lvData[(ushort)(iWarriorSaveData.level + 1)].m_KnightExp);
        }
        else
        {
            Article(m_Exp, 0, 0);
        }
	
        // iIsBool decides whether the experience button may show. It turns false when exp equals
        // the next level's requirement or the hero is at max level, then turns true again whenever
        // the hero's level is below the player's role level. For example, hero level 30 with full
        // exp under player level 40 still gives true.
        bool iIsBool = true;
        if (m_UIRoleMoreInfo.m_IsRole == true)
        {
            //-判斷經驗單
            if (iWarriorSaveData.level + 1 <= Consts.Role_LvMax)
            {
                if (iWarriorSaveData.exp == Singleton<Data>.Inst.lvData[(ushort)(iWarriorSaveData.level + 1)].m_KnightExp)
                {
                    iIsBool = false;
                }
            }
            else
            {
                iIsBool = false;
            }
            if (iWarriorSaveData.level < Singleton<Role>.Inst.roleData.level)
            {
                iIsBool = true;
            }
            //---
            #region 道具有經驗單顯示經驗道具

            //---判斷顯示Button經驗---
            if (Function.CheckItemArray(Consts.Permanent_ExpPill_Item_Array) > 0 && iIsBool)
            {
                m_BtnExp.SetActive(true);
            }
            else
            {
                m_BtnExp.SetActive(false);
            }
            //------------------------
            #endregion
        }

        
        m_RoleExplanation.text = Text.Get(Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].ExplainStrIndex);

        #endregion

        #region 數值顯示
        // Base and current arrays hold five stats; the advanced array holds 14, where index 0
        // feeds the first numeric label and indices 1 to 13 feed the content labels.
        int[] iNumericalBase = new int[5];
        int[] iNumerical = new int[5];
        int[] iNumericalAdvance = new int[14];
        uint[] NumText = new uint[6] { 20505,
                                       1002,
                                       1003,
                                       1004,
                                       1005,
                                       1006
                                     };

        FightFormula.GetOriBaseAttribute(iWarriorSaveData, ref iNumericalBase);
        FightFormula.GetBaseAttribute(iWarriorSaveData, ref iNumerical);
        FightFormula.GetAdvAttribute(iWarriorSaveData, ref iNumericalAdvance);

        // Label_1 shows advanced[0] alone; Label_2 to Label_6 show the original base value, then
        // the current value in green parentheses. For example, i=2 writes Label_3 from NumText[2],
        // base[1] and current[1].
        for (int i = 0; i < 6; i++)
        {
            if (i == 0)
            {
                m_Numerical.GetComponent<UILabel>("Label_" + (i + 1)).text = "[fcfad2]" + Text.Get(NumText[i]) + " : [-][6cff00]" + iNumericalAdvance[0];             
            }
            else
            {
                m_Numerical.GetComponent<UILabel>("Label_" + (i + 1)).text = "[fcfad2]" + Text.Get(NumText[i]) + " : [-]" + iNumericalBase[i - 1] + "[6cff00](" + iNumerical[i - 1] + ")";             
            }
        }
        string iValue;
        // Attribute i+1 is shown as a rate when flagged, scaled by 0.01, so a stored 1250 shows as
        // 12.5; otherwise the raw integer is shown.
        for (int i = 0; i < 13; i++)
        {
            if (Extension.IsShowRate((EAdvAttribute)(byte)(i + 1)))
            {
                iValue = (iNumericalAdvance[i + 1] * 0.01).ToString();
            }
            else
            {
                iValue = iNumericalAdvance[i + 1].ToString();
            }
            m_ContentsNumerical.GetComponent<UILabel>("Label_" + (i + 1)).text = "[fbef66]" + iValue;
        }

        #endregion
    }
    /// <summary>
    /// Update 角色簡易資訊 介面上的 UI
    /// </summary>
    void UpdateShowEasyRoleData()
    {
        //戰士上陣資料
        WarriorSaveData iWarriorSaveData = new WarriorSaveData();

        // An unowned hero gets a placeholder record with its ID, star 1 and level 1, so the stat
        // formulas still have input.
        bool iisBool = false;
        if (Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID) != 0)
        {
            iisBool = true;
        }
        if (iisBool == true)
        {
            //已擁有此戰士
            iWarriorSaveData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID));
        }
        else
        {//沒有擁有此戰士 
            iWarriorSaveData.npcId = (ushort)m_UIRoleMoreInfo.m_RoleID;
            iWarriorSaveData.star = 1;
            iWarriorSaveData.level = 1;                                
        }

        #region 角色卡

        Article(m_EasyFragment, 
                (uint)Function.Query_ShardNum((ushort)m_UIRoleMoreInfo.m_RoleID),              //會回傳背包與角色卡片的總數
                (uint)Function.Query_NeedShardNum((ushort)m_UIRoleMoreInfo.m_RoleID));

        // This view uses star 5 as its threshold for the close info and blank count.
        if (iWarriorSaveData.star == 5)
        {
            m_EasyCloseInfo.gameObject.SetActive(true);
            m_EasyFragment.GetComponent<UILabel>("Label_2").text = string.Empty; ;
        }
        else
        {
            m_EasyCloseInfo.gameObject.SetActive(false);
        }
        // Stickers are shown exactly when the close info is.
        m_EasyStickers.gameObject.SetActive(m_EasyCloseInfo.gameObject.activeSelf);

        #endregion

        #region 數值顯示
        int[] iNumerical = null;
        uint[] NumText = new uint[5] {
                                        1002,
                                        1003,
                                        1004,
                                        1005,
                                        1006
                                     };
        int[] iNumericalBase = new int[5];

        FightFormula.GetOriBaseAttribute(iWarriorSaveData, ref iNumerical);
        // Current stats are computed only for an owned hero; an unowned hero's labels below show
        // just the original base value, with no green bracket.
        if (iisBool == true)
        {
            FightFormula.GetBaseAttribute(iWarriorSaveData, ref iNumericalBase);
        }
        

        for (int i = 0; i < 5; i++)
        {
            if (iisBool == true)
            {
                m_EasyNumerical.GetComponent<UILabel>("Label_" + (i + 1)).text = "[fcfad2]" + Text.Get(NumText[i]) + " : [-]" + iNumerical[i] + "[6cff00](" + iNumericalBase[i] + ")";
            }
            else
            {
                m_EasyNumerical.GetComponent<UILabel>("Label_" + (i + 1)).text = "[fcfad2]" + Text.Get(NumText[i]) + " : [-]" + iNumerical[i] + "";
            }

        }
        #endregion

        #region 屬性條
        m_EasyRoleExplanation.text = Text.Get(Singleton<Data>.Inst.m_HeroData[(byte)m_UIRoleMoreInfo.m_RoleID].ExplainStrIndex);

        #endregion
    }
    /// <summary>
    /// 角色屬性條update
    /// </summary>
    /// <param name="iTransform">角色UITransform</param>
    /// <param name="iExp">角色經驗</param>
    /// <param name="IExpMax">角色等級需求經驗</param>
    void Article(Transform iTransform, uint iExp, uint IExpMax)
    {
        // The slider fills by the held-to-needed ratio, for example 30 of 120 gives 0.25.
        iTransform.GetComponent<UISlider>("Progress_Bar").value = (float)iExp / (float)IExpMax;
        iTransform.GetComponent<UILabel>("Label_2").text = "[ffb996]" + iExp.ToString() + "/" + IExpMax.ToString();

        // The count label is hidden whenever the maximum is 0, which is how the max-level and
        // unset cases show an empty bar.
        iTransform.GetComponent<UILabel>("Label_2").SetActive(((IExpMax == 0) ? false : true));
    }
    /// <summary>
    /// 查看經驗道具介面
    /// </summary>
    public void OnColickExp()
    {
		D.Log ("------------經驗單介面--------------");

        // Opens the team hero UI for using experience items.
        UIs.OpenUI<UITeamHero>();
    }
    /// <summary>
    /// 設置隊長
    /// </summary>
    public void SendSetCaptain()
    {
        D.Log("------------送8_10協定--------------");

        Packet iPacket = new Packet();
        // This is the live team array, so the new order is built in Ay, leaving saved data
        // unchanged until the server answers.
        uint[] idAyCopy = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy;
        uint[] Ay = new uint[idAyCopy.Length];
        // When the hero is already captain, a center message is shown and nothing is sent.
        if (idAyCopy[0] == m_UIRoleMoreInfo.m_RoleID)
        {
            UIs.AddCenterMessage(Text.Get(2233), false);
            return;
        }


        // The chosen hero's old slot receives the current captain, then slot 0 gets the chosen
        // hero. For example, [7,12,3] with hero 3 becomes [7,12,7], then [3,12,7]. A hero not in
        // the team, such as 9, gives [9,12,3], and the old captain drops out.
        for (int i = 0; i < idAyCopy.Length; i++)
        {
            Ay[i] = idAyCopy[i];
            if (Ay[i] == m_UIRoleMoreInfo.m_RoleID)
            {
                Ay[i] = Ay[0];
            }
        }
        Ay[0] = (uint)m_UIRoleMoreInfo.m_RoleID;

        // The payload is team number 1 followed by the first three hero IDs, whatever the array
        // length.
        iPacket.Add((byte)1);               //插入隊伍
        for (int i = 0; i < 3; i++)
        {
            iPacket.Add(Ay[i]);       //插入 戰士ID
            D.Log("隊伍" + (byte)1 + " ; 隊員" + i + " ; ID: " + Ay[i]);
        }      
        // Sends the packet as main code 8, sub code 10.
        ClientSocket.Send((byte)8, (byte)10, iPacket, true, true);
    }

    /// <summary>
    /// 切換所指定的戰士
    /// </summary>
    /// <param name="iBool">true:跳轉 | false : 母目錄回退切換</param>
    /// <param name="iERoleMoreInfo"></param>
    /// <param name="iID">戰士ID</param>
    /// <param name="iIndex">當前中介所在的編號DataIndex</param>
    /// <param name="iDataIndex">切換到的角色所所在的DataIndex + 轉換的角色指針處理</param>
    public void SwitchingDesignationWarrior(bool iBool, ERoleMoreInfo iERoleMoreInfo, int iID, int iIndex, int iDataIndex)
    {
        // Role ID and both indices are written first so the shared panel holds the target hero
        // before the refresh call below.
        m_UIRoleMoreInfo.m_RoleID = iID;
        m_UIRoleMoreInfo.m_DataInx = iIndex;
        m_UIRoleMoreInfo.m_RoleDataInx = iDataIndex;
        // When jumping while the panel is not in its sub-UI mode, an open UIMyRoles panel is
        // returned first.
        if (iBool == true && 
            m_UIRoleMoreInfo._IsSonUI == false &&
            m_UIRoleMoreInfo._IsSonUI == false)
        {//先關閉情報介面//尚未初始化中介面
            if (UIs.GetUI<UIMyRoles>() != null)
            {//_IsSonUI => false:指戰士  true:戰士media
                UIs.GetUI<UIMyRoles>().ReturnUI();
            }
        }
        // The sub-UI flag takes the jump value, and m_IsOpenUISetValue is raised before DataUpdate
        // is called with the target ID and data index.
        m_UIRoleMoreInfo._IsSonUI = iBool;
        m_UIRoleMoreInfo.m_IsOpenUISetValue = true;
        UIs.GetUI<UIRoleMoreInfo>().DataUpdate(true, iBool, iERoleMoreInfo, iID, iDataIndex);
    }
}
