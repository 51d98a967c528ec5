/*
 * Drives a guild panel with five tabs: join requests, guild info with member list, message board,
 * server guild ranking and guild-challenge ranking. Each list is a recycling UIScrollViewEx. An
 * Init method gives the loop its row spacing, start position, row callback and pooled row list. An
 * Update method then resets the row count, and the loop calls the matching OnSetDataTo method with
 * a data position and a pooled row index. Data is read from the Society and
 * GuildChallengeSingleton singletons. User actions either build a Packet for ClientSocket or call
 * Society's send methods. One popup container shows one eFrameType panel at a time, and
 * m_CurOpenFrame remembers which one so Cancel can act on it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MGuildInfoUI : MonoBehaviour {

    public GameObject m_ApplyUIObj;
    public GameObject m_InfoUIObj;
    public GameObject m_BoardUIObj;
    public GameObject m_RankUIObj;
	public GameObject m_GuildChallengeRankUIObj;
    /// <summary>
    /// SetOpenTab indexes these content roots by the eGuildInfoTab byte value, so element order
    /// must follow that enum (Apply at 0, Info at 1, and so on).
    /// </summary>
    public GameObject[] m_UIObjAry;

    /// <summary>
    /// Indexed by tab value in SetTabBtnState, and m_TabLabelAry is read with the same index, so it
    /// must be at least as long as this array.
    /// </summary>
    public UIButton[] m_TabBtnAry;
    public UILabel[] m_TabLabelAry;

    /// <summary>
    /// Indexed by eFrameType value in SetOpenFrame, so element order must match that enum.
    /// </summary>
    public GameObject[] m_FrameAry;
    /// <summary>
    /// SetInfoBtn turns all of these on or off together, on only when the player is boss or second
    /// boss.
    /// </summary>
    public GameObject[] m_ShowBtns;
    /// <summary>
    /// Set only by SetOpenFrame; CloseFrame does not reset it, so it keeps the last frame shown.
    /// </summary>
    eFrameType m_CurOpenFrame;

    public UILabel m_MyGuildName;
    public UILabel m_MyGuildLv;
    public UILabel m_MyGuildRep;
    public UILabel m_MyMemberCount;
    public UILabel m_MyGuildAnnce;

    public UILabel m_FrameAnnce;
    public UILabel m_FrameInfo;
    public UIInput m_InputAnnce;
    public UIInput m_InputInfo;

    public UILabel m_LabLeaveWord;
    public UILabel m_LabReadWord;


    public UIScrollViewEx m_MembrtLoop;
    public GameObject m_MemberTable;
    public UISprite m_SpriteMember;
    /// <summary>
    /// Pooled row components for the member loop, passed by ref into the loop's Init.
    /// </summary>
    public List<MGuildData> m_MemberData_List = new List<MGuildData>();
    /// <summary>
    /// Member keys from Society, in display order. OnSetDataToMember maps a row position to a key
    /// through this list.
    /// </summary>
    public List<byte> m_MemberIndexList = new List<byte>();
    /// <summary>
    /// Recomputed in InitMemberLoop as sprite height plus 5, so any Inspector value is replaced.
    /// </summary>
    public int MAX_MEMBER_TABLE_H;

    public GameObject m_FrameObj;
    public GameObject m_PlusObj;

    public UILabel m_LabCurLv;
    public UILabel m_LabCurMaxSecBoss;
    public UILabel m_LabNextLv;
    public UILabel m_LabNextMaxSecBoss;
    public UILabel m_LabNeedDevelope;

    public UIInput m_InputContent;
    public UIScrollViewEx m_MessageLoop;
    public GameObject m_MessageTable;
    public UISprite m_SpriteMessage;
    public List<MGuildData> m_MessageDataList = new List<MGuildData>();
    public List<int> m_MessageIndexList = new List<int>();
    public int MAX_MESSAGE_TABLE_H;

    public GameObject m_ApplyRedDot;
    public GameObject m_UpgradRedDot;
    public UIScrollViewEx m_ApplyLoop;
    public GameObject m_ApplyTable;
    public UISprite m_SpriteApply;
    /// <summary>
    /// Pooled row components for the join-request loop, passed by ref into its Init.
    /// </summary>
    public List<MGuildData> m_m_ApplyDataList = new List<MGuildData>();
    /// <summary>
    /// Request keys from Society. Its count drives both the loop size and the request red dot.
    /// </summary>
    public List<byte> m_ApplygeIndexList = new List<byte>();
    public int MAX_APPLY_TABLE_H;

    public UIScrollViewEx m_RankLoop;
    public GameObject m_RankTable;
    public UISprite m_SpriteRank;
    public List<MGuildData> m_RankDataList = new List<MGuildData>();
    /// <summary>
    /// Read by OnSetDataToRank. InitRankLoop registers OnSetDataToRank2, which reads m_RankList
    /// instead.
    /// </summary>
    public List<ushort> m_RankIndexList = new List<ushort>();
    /// <summary>
    /// Points at Society's own rank list after UpdateRankList. Its count sets the rank loop size.
    /// </summary>
    public List<ServerGuildRankData> m_RankList = new List<ServerGuildRankData>();
	public string RANK_UP_PIC = "ICON_039";
	public string RANK_DOWN_PIC = "ICON_038";
    public int MAX_RANK_TABLE_H;
    public UILabel m_LabCurRank;
    public UILabel m_LabRankDiff;
    public UISprite m_SpriteRankDiff;

    public UIInput m_InputSearch;

	//幫會戰
	public UIScrollViewEx m_GC_RankScrollViewEx;
	public GameObject m_GC_RankTableBase;
	public UISprite m_GC_Sprite_TableBack;
	public List<MGuildChallengeRankTable> m_GC_RankTableList = new List<MGuildChallengeRankTable> ();
	public List<GuildChallengeRankData> m_GC_RankDataList = new List<GuildChallengeRankData>();
	public string GC_RANK_UP_PIC = "ICON_039";
	public string GC_RANK_DOWN_PIC = "ICON_038";
	/// <summary>
	/// Set in InitGCRankLoop as row sprite height plus 5 and used as the vertical row step.
	/// </summary>
	public int m_GC_RankTableInterval;

	public UILabel m_GC_Label_MyRank;
	public UILabel m_GC_Label_RankChange;
	public UISprite m_GC_Sprite_RankChange;
    /// <summary>
    /// Each value is also the index of its panel in m_FrameAry.
    /// </summary>
    public enum eFrameType : byte
    {
        LeaveGuild = 0,
        EditAnnc = 1,
        EditInfo = 2,
        ReadAnnc = 3,
        Upgrade = 4,

    }

    /// <summary>
    /// Each value is also the index into m_UIObjAry, m_TabBtnAry and m_TabLabelAry.
    /// </summary>
    public enum eGuildInfoTab : byte
    {
        Apply = 0,
        Info = 1,
        Board = 2,
        Rank = 3,
		GuildChallengRank = 4,
    }
    public void InitMemberLoop()
    {
        // Row step is the row sprite height plus a 5 px gap, so an 80 px sprite gives 85.
        MAX_MEMBER_TABLE_H = m_SpriteMember.height + 5;
        // The starting count is whatever the member index list holds now, which may be zero before
        // the first UpdateMemberList.
        m_MembrtLoop.Init(1, 7
            , new Vector2(0f, MAX_MEMBER_TABLE_H)
            , m_MemberTable.transform.localPosition
            , m_MemberIndexList.Count
            , m_MemberTable.transform
            , OnSetDataToMember
            , ref m_MemberData_List);
    }
    /// <summary>
    /// 更新 成員 名單
    /// </summary>
    /// <param name="iIsArrange"></param>
    public void UpdateMemberList(bool iIsArrange=true)
    {
        // Clear empties the previous list object. The field is then pointed at the list Society
        // returns.
        m_MemberIndexList.Clear();
        m_MemberIndexList = Singleton<Society>.Inst.GetMemberIndexList();
        // The flag selects between the loop's RsInit and ReSetDataCount. UpdateTabUI uses the
        // default of true.
        if (iIsArrange)
        {
            m_MembrtLoop.RsInit(m_MemberIndexList.Count);
        }
        else 
        {
            m_MembrtLoop.ReSetDataCount(m_MemberIndexList.Count);
        }
        
    }
    /// <summary>
    /// 更新幫會資訊
    /// </summary>
    public void UpdateGuildInfo()
    {
        // Fallback cap used only when organizeData has no entry for the guild level. For example,
        // 12 members at an unlisted level show "12/45" and log an error.
        UInt16 GuildMemberNum = 45;
        PlayerGuildInfo PlayerGuildData = Singleton<Society>.Inst.m_PlayerGuildData;
        m_MyGuildName.text = PlayerGuildData.GuildName;
        m_MyGuildLv.text = PlayerGuildData.GuildLv.ToString();
        m_MyGuildRep.text = PlayerGuildData.GuildReputation.ToString();

		// Both branches write the same "count/cap" text; only where the cap comes from differs.
		if (Singleton<Data>.Inst.organizeData.ContainsKey(PlayerGuildData.GuildLv)){
			GuildMemberNum = Singleton<Data>.Inst.organizeData[PlayerGuildData.GuildLv].GuildMemberNum;
			m_MyMemberCount.text = PlayerGuildData.GuildMemberCount.ToString() + "/" + GuildMemberNum;
		}
		else{
			D.LogError("organizeData查無幫會串檔資料, 幫會等級 = " + PlayerGuildData.GuildLv);
			m_MyMemberCount.text = PlayerGuildData.GuildMemberCount.ToString() + "/" + GuildMemberNum;
		}
        
        // Also refreshes the announcement and info labels, so one call updates the whole info
        // header.
        UpdateAnnce();
        UpdateInfo();
    }
    /// <summary>
    /// 更新幫會通告
    /// </summary>
    public void UpdateAnnce() 
    {
        // The same announcement text goes to the main panel label and the read-frame label.
        m_MyGuildAnnce.text = Singleton<Society>.Inst.GetGuildAnnce();
        m_FrameAnnce.text = Singleton<Society>.Inst.GetGuildAnnce();
    }
    /// <summary>
    /// 更新幫會資訊
    /// </summary>
    public void UpdateInfo()
    {
        m_FrameInfo.text = Singleton<Society>.Inst.GetGuildInfo();
    }
    /// <summary>
    /// 更新幫會Exp
    /// </summary>
    public void UpdateReputation()
    {
        m_MyGuildRep.text = Singleton<Society>.Inst.GetReputation();
        // The upgrade red dot compares reputation to the next level's requirement, so it is
        // re-evaluated whenever reputation changes.
        UpdateUpgradRedDot();
    }

    public void UpdateGuildLv()
    {
        m_MyGuildLv.text = Singleton<Society>.Inst.GetGuildLv();
    }

    /// <summary>
    /// 設定按鈕 是否亮起
    /// </summary>
    private void InfoBtnControll(bool iIsOpen)
    {
        for (int i = 0; i < m_ShowBtns.Length; i++)
        {
            m_ShowBtns[i].SetActive(iIsOpen);
        }
    }

    public void SetInfoBtn()
    {
        // Three separate role checks. Action buttons and the read-frame label depend on boss or
        // second boss; the leave label depends on boss alone.
        if (Singleton<Society>.Inst.IsBossOrSecBoss())
        {
            InfoBtnControll(true);
        }
        else 
        {
            InfoBtnControll(false);
        }

        if (Singleton<Society>.Inst.IsBoss())
        {
            m_LabLeaveWord.text = Text.Get(510108);
        }
        else
        {
            m_LabLeaveWord.text = Text.Get(510078);
        }

        if (Singleton<Society>.Inst.IsBossOrSecBoss())
        {
            m_LabReadWord.text = Text.Get(510063);
        }
        else 
        {
            m_LabReadWord.text = Text.Get(510064);
        }

        
    }

    public void SetUpgradeData(UInt16 iCurGuildLv)
    {
        // The next level is the current level plus one in UInt16. A level of 65535 would wrap to
        // 0.
        UInt16 NextLv = (UInt16)(iCurGuildLv + 1);
        OrganizeData CurData = Singleton<Society>.Inst.GetOrganizeData(iCurGuildLv);
        OrganizeData NextData = Singleton<Society>.Inst.GetOrganizeData(NextLv);
        m_LabCurLv.text = CurData.GuildLv.ToString();
        m_LabCurMaxSecBoss.text = CurData.GuildSecBossNum.ToString();
        m_LabNextLv.text = NextData.GuildLv.ToString();
        m_LabNextMaxSecBoss.text = NextData.GuildSecBossNum.ToString();
        // Shows current reputation against the next level's requirement, such as "350/500".
        m_LabNeedDevelope.text = Singleton<Society>.Inst.GetReputation() + "/" + NextData.GuildDevelope;
    }

    /// <summary>
    /// iIndex is the data position and iAyID the pooled row. A row whose name label is still null
    /// has not been set up, so InitMember runs on first use.
    /// </summary>
    public void OnSetDataToMember(int iIndex, int iAyID)
    {
        MGuildData MemberData = m_MembrtLoop.GetObject(iAyID).GetComponent<MGuildData>();
        if (MemberData.m_LabName == null)
        {
            MemberData.InitMember();
        }

        // Rows past the end of the data are hidden, not filled.
        if (iIndex < m_MemberIndexList.Count)
        {
            GuildMemberData Data = Singleton<Society>.Inst.GetGuildMemberData
                (m_MemberIndexList[iIndex]);
            MemberData.SetMemberData(Data);
            MemberData.gameObject.SetActive(true);
        }
        else
        {
            MemberData.gameObject.SetActive(false);
        }
    }

    public void CloseFrame()
    {
        m_FrameObj.SetActive(false);
    }

    /// <summary>
    /// Shows the container and activates only the child whose array position equals the frame's
    /// enum value.
    /// </summary>
    public void SetOpenFrame(eFrameType iType)
    {
        m_FrameObj.SetActive(true);
        m_CurOpenFrame = iType;
        for (int i = 0; i < m_FrameAry.Length; i++)
        {
            if (i == (byte)iType)
            {
                m_FrameAry[i].SetActive(true);
            }
            else
            {
                m_FrameAry[i].SetActive(false);
            }
        }
    }

    public void OnClick_MemberData(GameObject iObj)
    {
        MGuildData MemberData = iObj.GetComponent<MGuildData>();
		// The clicked role ID stays in Society. OnClick_GiveWayTo, OnClick_Appoint, OnClick_Demote
		// and OnClick_GetOut all act on it later.
		Singleton<Society>.Inst.m_IsOpenGui = true;
		Singleton<Society>.Inst.m_CurClickRoleID = MemberData.m_RoleID;

		Singleton<Friends>.Inst.SendGetDetailInfo(MemberData.m_RoleID,EOpeningUI.Guild,ETeamKind.Non,false);
    }

    public void OnClick_UpgradeGuild()
    {
        SetOpenFrame(eFrameType.Upgrade);
        // Fills the upgrade frame using the current guild level as the base.
        SetUpgradeData(Singleton<Society>.Inst.m_PlayerGuildData.GuildLv);
    }

    public void OnClick_GoUpgradeGuild()
    {
        Singleton<Society>.Inst.SendUpgradeGuild();
    }

    public void OnClick_ReadAnnc()
    {
        SetOpenFrame(eFrameType.ReadAnnc);
    }
    public void OnClick_EditAnnc()
    {
        SetOpenFrame(eFrameType.EditAnnc);
    }

    public void OnClick_GoEditAnnc()
    {
        // Empty input is ignored with no message.
        if (string.IsNullOrEmpty(m_InputAnnce.value))
        {
            return;
        }
        else
        {

			// Text over 40 by TextChecker.GetLength shows a warning and is not sent. The frame
			// stays open in both cases.
			if (TextChecker.GetLength(m_InputAnnce.value) > 40)
            {
				UIs.AddCenterMessage(Text.Get(510115), false);
                return;
            }
            // The packet carries only the announcement string, under the Guild command with the
            // EditAnnce sub-command.
            Packet SendPack = new Packet();
            SendPack.Add(m_InputAnnce.value);
            ClientSocket.Send((byte)Command.Guild, (byte)Guild.EditAnnce, SendPack);
        }
    }

    public void OnClick_EditInfo()
    {
        SetOpenFrame(eFrameType.EditInfo);
    }

    public void OnCLick_GoEditInfo()
    {
        if (string.IsNullOrEmpty(m_InputInfo.value))
        {
            return;
        }
        else
        {

			// The info text limit is 20 by TextChecker.GetLength, stricter than the 40 used for
			// announcements and messages.
			if (TextChecker.GetLength(m_InputInfo.value) > 20)
            {
				UIs.AddCenterMessage(Text.Get(510023), false);
                return;
            }
            Packet SendPack = new Packet();
            SendPack.Add(m_InputInfo.value);
            ClientSocket.Send((byte)Command.Guild, (byte)Guild.EditInfo, SendPack);
        }
    }

    public void OnClick_LeaveGuild()
    {
        // Opens a confirmation dialog. The leave request is sent only from CheckLeaveCallback on a
        // True result.
        UICheckBox.CheckCallback callback = CheckLeaveCallback;
		UIs.OpenUI<UICheckBox>(Text.Get(510078), string.Format(Text.Get(510092)), Text.Get(640005), Text.Get(640004), string.Empty, callback);
        
    }

    void CheckLeaveCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                Singleton<Society>.Inst.SendLeaveGuild();
                break;

            case UICheckBox.ECheckResult.False:
                break;
        }
        // Every result, including False, closes the dialog.
        UIs.CloseUI<UICheckBox>();
    }

    public void OnClick_LeaveGuildYes()
    {
        // Sends the leave request directly, with no confirmation dialog.
        Singleton<Society>.Inst.SendLeaveGuild();
    }

    public void OnClick_Cancel()
    {
        switch (m_CurOpenFrame)
        {
            // Cancelling an edit goes back to the read frame and clears both edit inputs. Any
            // other frame closes the whole container.
            case eFrameType.EditAnnc:
            case eFrameType.EditInfo:
                SetOpenFrame(eFrameType.ReadAnnc);
                m_InputAnnce.value = string.Empty;
                m_InputInfo.value = string.Empty;
                break;
            default:
                m_FrameObj.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 指派給他
    /// </summary>
    public void OnClick_GiveWayTo()
    {
        // The change kind is stored on Society before sending, and the target is the member last
        // clicked in OnClick_MemberData. The three handlers use kinds 1, 2 and 3.
        Singleton<Society>.Inst.m_CurChangeKind = 1;
        Singleton<Society>.Inst.SendCareerChange(Singleton<Society>.Inst.m_CurChangeKind
																				,Singleton<Society>.Inst.m_CurClickRoleID);
    }

    /// <summary>
    /// 升職
    /// </summary>
    public void OnClick_Appoint()
    {
        Singleton<Society>.Inst.m_CurChangeKind = 2;
        Singleton<Society>.Inst.SendCareerChange(Singleton<Society>.Inst.m_CurChangeKind
                                                                        , Singleton<Society>.Inst.m_CurClickRoleID);
    }

    /// <summary>
    /// 降職
    /// </summary>
    public void OnClick_Demote()
    {
        Singleton<Society>.Inst.m_CurChangeKind = 3;
        Singleton<Society>.Inst.SendCareerChange(Singleton<Society>.Inst.m_CurChangeKind
                                                                        , Singleton<Society>.Inst.m_CurClickRoleID);
    }

    /// <summary>
    /// 開除
    /// </summary>
    public void OnClick_GetOut()
    {
        // Uses the same stored role ID set by the last member click.
        Singleton<Society>.Inst.SendGetOutMyGuild(Singleton<Society>.Inst.m_CurClickRoleID);
    }

    public void InitMassageLoop()
    {
        // Message rows use a 7 px gap on top of the sprite height.
        MAX_MESSAGE_TABLE_H = m_SpriteMessage.height + 7;
        m_MessageLoop.Init(1, 7
            , new Vector2(0f, MAX_MESSAGE_TABLE_H)
            , m_MessageTable.transform.localPosition
            , m_MessageIndexList.Count
            , m_MessageTable.transform
            , OnSetDataToMessage
            , ref m_MessageDataList);
    }
    public void UpdateMassageList()
    {
        m_MessageIndexList.Clear();
        m_MessageIndexList = Singleton<Society>.Inst.GetMessageIndexList();
        // Unlike UpdateMemberList, this always calls RsInit.
        m_MessageLoop.RsInit(m_MessageIndexList.Count);
    }

    public void OnSetDataToMessage(int iIndex, int iAyID)
    {
        MGuildData MessageData = m_MessageLoop.GetObject(iAyID).GetComponent<MGuildData>();
        if (MessageData.m_LabName == null)
        {
            MessageData.InitMessage();
        }
        if (iIndex < m_MessageIndexList.Count)
        {
            // GetMessageData gets the row position directly. The message index list here only
            // supplies the count.
            GuildMessageBoardData Data = Singleton<Society>.Inst.GetMessageData(iIndex);
            MessageData.SetMessageData(Data);
            MessageData.gameObject.SetActive(true);
        }
        else
        {
            MessageData.gameObject.SetActive(false);
        }
    }

    public void OnClick_SendMessage()
    {
        if (string.IsNullOrEmpty(m_InputContent.value))
        {
            return;
        }
        else
        {

			// Messages over 40 by TextChecker.GetLength show a warning. The input is cleared only
			// after a send.
			if (TextChecker.GetLength(m_InputContent.value) > 40)
            {
				UIs.AddCenterMessage(Text.Get(510116), false);
                return;
            }
            Packet SendPack = new Packet();
            SendPack.Add(m_InputContent.value);
            ClientSocket.Send((byte)Command.Guild, (byte)Guild.SendMessageBoard, SendPack);
            m_InputContent.value = string.Empty;
        }
    }

    public void UpdateAppllyRedDot()
    {
        // Reads the list held now, so the dot is current only after UpdataApplyList has replaced
        // it.
        if (m_ApplygeIndexList.Count != 0)
        {
            m_ApplyRedDot.SetActive(true);
        }
        else 
        {
            m_ApplyRedDot.SetActive(false);
        }
    }

    /// <summary>
    /// 升級的紅點
    /// </summary>
    public void UpdateUpgradRedDot()
    {
        // Leaves the dot off for non-officers and at max level. The next-level lookup below is
        // therefore reached only when a next level exists.
        if (!Singleton<Society>.Inst.IsBossOrSecBoss() || Singleton<Society>.Inst.IsGuildMaxLv())
        {
            m_UpgradRedDot.SetActive(false);
            return;
        }

        UInt16 NextLv = (UInt16)(Singleton<Society>.Inst.m_PlayerGuildData.GuildLv + 1);
        OrganizeData NextData = Singleton<Society>.Inst.GetOrganizeData(NextLv);
        // The comparison is strict, so reputation equal to the requirement (500 against 500)
        // leaves the dot off.
        if (Singleton<Society>.Inst.GetReputationNum() > NextData.GuildDevelope)
        {
            m_UpgradRedDot.SetActive(true);
        }
        else
        {
            m_UpgradRedDot.SetActive(false);
        }
    }

    public void InitApplyLoop()
    {
        // Request rows use the raw sprite height with no gap.
        MAX_APPLY_TABLE_H = m_SpriteApply.height;
        m_ApplyLoop.Init(1, 6
            , new Vector2(0f, MAX_APPLY_TABLE_H)
            , m_ApplyTable.transform.localPosition
            , m_ApplygeIndexList.Count
            , m_ApplyTable.transform
            , OnSetDataToApply
            , ref m_m_ApplyDataList);
    }

    public void UpdataApplyList()
    {
        m_ApplygeIndexList.Clear();
        m_ApplygeIndexList = Singleton<Society>.Inst.GetApplyIndexList();
        m_ApplyLoop.RsInit(m_ApplygeIndexList.Count);

        // The red dot is refreshed from the newly fetched list.
        UpdateAppllyRedDot();

    }

    public void OnSetDataToApply(int iIndex, int iAyID)
    {
        MGuildData ApplyGuildData = m_ApplyLoop.GetObject(iAyID).GetComponent<MGuildData>();
        if (ApplyGuildData.m_LabName == null)
        {
            ApplyGuildData.InitApply();
        }
        if (iIndex < m_ApplygeIndexList.Count)
        {
            // The request key stored at this position, not the position itself, is passed to
            // Society.
            GuildCheckApplyData Data = Singleton<Society>.Inst.GetApplyData(m_ApplygeIndexList[iIndex]);
            ApplyGuildData.SetApplyData(Data);
            ApplyGuildData.gameObject.SetActive(true);
        }
        else
        {
            ApplyGuildData.gameObject.SetActive(false);
        }
    }

    public void OnClick_Agree(GameObject iObj)
    {
        // With the guild full, nothing is agreed; a warning shows and the request list is fetched
        // again.
        if (Singleton<Society>.Inst.IsMemberFull())
        {
			UIs.AddCenterMessage(Text.Get(510045), false);
            Singleton<Society>.Inst.SendApplyList();
            return;
        }
        MGuildData ChoosedData = iObj.GetComponent<MGuildData>();

        // The packet holds the request index, then the role ID. OnClick_Deny sends the same layout
        // under DenyApply.
        Packet SendPack = new Packet();
        SendPack.Add(ChoosedData.m_ApplyIndex);
        SendPack.Add(ChoosedData.m_RoleID);
        ClientSocket.Send((byte)Command.Guild, (byte)Guild.AgreeApply, SendPack);
    }

    public void OnClick_Deny(GameObject iObj)
    {
        MGuildData BeDeny = iObj.GetComponent<MGuildData>();
        Packet SendPack = new Packet();
        SendPack.Add(BeDeny.m_ApplyIndex);
        SendPack.Add(BeDeny.m_RoleID);
        ClientSocket.Send((byte)Command.Guild, (byte)Guild.DenyApply, SendPack);
    }

    private void InitRankLoop()
    {
        MAX_RANK_TABLE_H = m_SpriteRank.height + 7;
        // Registers OnSetDataToRank2 and sizes the loop by m_RankList, not m_RankIndexList.
        m_RankLoop.Init(1, 6
            , new Vector2(0f, MAX_RANK_TABLE_H)
            , m_RankTable.transform.localPosition
            , m_RankList.Count
            , m_RankTable.transform
            , OnSetDataToRank2
            , ref m_RankDataList);

    }

    public void UpdateRankList()
    {
        // Holds the same list object as Society, not a copy.
        m_RankList = Singleton<Society>.Inst.m_GuildRankList;
        m_RankLoop.RsInit(m_RankList.Count);
    }

    /// <summary>
    /// Comparator: higher level first, then more members, then lower guild ID. If either guild's
    /// data is missing, it returns 0. For example, level 5 against level 3 returns -1, so the
    /// level-5 guild sorts first.
    /// </summary>
    private int SortByGuild(UInt16 iIndexa, UInt16 iIndexb)
    {
        ServerGuildData GuildDataa = Singleton<Society>.Inst.GetServerGuildData(iIndexa);
        ServerGuildData GuildDatab = Singleton<Society>.Inst.GetServerGuildData(iIndexb);
        if (GuildDataa == null || GuildDatab == null)
        {
            return 0;
        }
        if (GuildDataa.GuildLv > GuildDatab.GuildLv)
        {
            return -1;
        }
        else if (GuildDataa.GuildLv < GuildDatab.GuildLv)
        {
            return 1;
        }

        if (GuildDataa.MemberNum > GuildDatab.MemberNum)
        {
            return -1;
        }
        else if (GuildDataa.MemberNum < GuildDatab.MemberNum)
        {
            return 1;
        }

        if (GuildDataa.GuildID < GuildDatab.GuildID)
        {
            return -1;
        }
        else if (GuildDataa.GuildID > GuildDatab.GuildID)
        {
            return 1;
        }

        return 0;
    }

    public void OnSetDataToRank(int iIndex, int iAyID)
    {
        MGuildData RankData = m_RankLoop.GetObject(iAyID).GetComponent<MGuildData>();
        if (RankData.m_LabName == null)
        {
            RankData.InitServerGuild();
        }
        if (iIndex < m_RankIndexList.Count)
        {
            ServerGuildData Data = Singleton<Society>.Inst.GetServerGuildData(m_RankIndexList[iIndex]);
            RankData.SetGuildData(Data);
            // The displayed rank is the zero-based position plus one, so position 0 shows rank 1.
            RankData.m_RankNum = (iIndex + 1);
            RankData.gameObject.SetActive(true);
        }
        else
        {
            RankData.gameObject.SetActive(false);
        }
    }

    public void OnSetDataToRank2(int iIndex, int iAyID)
    {
        MGuildData RankData = m_RankLoop.GetObject(iAyID).GetComponent<MGuildData>();
        if (RankData.m_LabName == null)
        {
            RankData.InitServerGuild();
        }
        if (iIndex < m_RankList.Count)
        {
            // Reads the server rank entry straight from the list, with no lookup through Society.
            ServerGuildRankData Data = m_RankList[iIndex];
            RankData.SetRankData(Data);
            RankData.m_RankNum = (iIndex + 1);
            RankData.gameObject.SetActive(true);
        }
        else
        {
            RankData.gameObject.SetActive(false);
        }
    }

    public void SetRank(string iCurRank)
    {

    }

	//幫會戰
	private void InitGCRankLoop() 
	{	
		// Rows step by the background sprite height plus 5 px.
		m_GC_RankTableInterval = m_GC_Sprite_TableBack.height + 5;

		// The starting count comes from the current challenge rank data, which may be empty before
		// UpdateGCRankList runs.
		m_GC_RankScrollViewEx.Init( 1, 6
								, new Vector2( 0f, m_GC_RankTableInterval)
								, m_GC_RankTableBase.transform.localPosition
								, m_GC_RankDataList.Count
								, m_GC_RankTableBase.transform
								, OnSetDataToGCRank
								, ref m_GC_RankTableList);
	}

	// 更新 幫會戰 排行榜 TableList
	public void UpdateGCRankList () {
		// Shares the singleton's list object, so the loop reads whatever that list holds.
		m_GC_RankDataList = Singleton<GuildChallengeSingleton>.Inst.m_RankDataList;
		m_GC_RankScrollViewEx.RsInit( m_GC_RankDataList.Count );
        // A rank of 0 is shown as "---"; any other rank, such as 3, is put into the format text as
        // its number.
        m_GC_Label_MyRank.text = string.Format(Text.Get(518115) , ((Singleton<GuildChallengeSingleton>.Inst.m_MyRank == 0) ? "---" : Singleton<GuildChallengeSingleton>.Inst.m_MyRank.ToString()) );
	}

	// 當 幫會戰 排行榜 TableList 顯示時 的執行函數
	public void OnSetDataToGCRank( int iDataIndex ,int iTableIndex )
	{
		MGuildChallengeRankTable RankTable = m_GC_RankScrollViewEx.GetObject( iTableIndex ).GetComponent<MGuildChallengeRankTable>();
		// First-use setup is detected by a null rank icon, not a name label as in the other lists.
		if( RankTable.m_RankIcon == null ) {
			RankTable.InitComponent();
		}
		
		if( iDataIndex < m_GC_RankDataList.Count ) {
			GuildChallengeRankData RankData = m_GC_RankDataList[iDataIndex];
			RankTable.SetTableData( RankData );
			// Stores the one-based rank on the row, so position 0 becomes rank 1.
			RankTable.m_Rank = (iDataIndex + 1);

			RankTable.gameObject.SetActive( true );
		}
		else {
			RankTable.gameObject.SetActive( false );
		}
	}

    //更新Info畫面
    public void UpdateUI()
    {
        // SetOpenTab(Info) already runs UpdateGuildInfo and UpdateMemberList through UpdateTabUI,
        // so both refresh again on the next lines.
        SetOpenTab(eGuildInfoTab.Info);
        UpdateGuildInfo();
        UpdateMemberList(true);
        UpdataApplyList();
        UpdateRankList();
		UpdateGCRankList();
        // 更新 幫會訊息看板
        UpdateMassageList();
        SetInfoBtn();
        /// 判斷 是否為已經為最高等 的幫會 是的話 關閉按鈕
        if (!Singleton<Society>.Inst.IsGuildMaxLv())
        {
            m_PlusObj.SetActive(true);
        }
        else 
        {
			if(m_PlusObj != null){
				m_PlusObj.SetActive(false);
			}
        }
        // Runs last, after SetInfoBtn and the data refreshes, and rechecks officer role and level.
        UpdateUpgradRedDot();
    }

    public void InitAllTabLoop()
    {
        // Sets up all five loops with spacing, start position and row callback, so the Update
        // methods have a configured loop to reset.
        InitMemberLoop();
        InitMassageLoop();
        InitRankLoop();
        InitApplyLoop();
		InitGCRankLoop();	//幫會戰
    }

    public void SetOpenTab(eGuildInfoTab iTab)
    {
        // Styles the tab buttons first, then activates only the matching content root, then
        // refreshes that tab's data.
        SetTabBtnState(iTab);
        for (int i = 0; i < m_UIObjAry.Length; i++)
        {
            if (i == (byte)iTab)
            {
                m_UIObjAry[i].SetActive(true);
            }
            else 
            {
                m_UIObjAry[i].SetActive(false);
            }
        }

        UpdateTabUI(iTab);
    }

    public void SetTabBtnState(eGuildInfoTab iTab)
    {
        for (int i = 0; i < m_TabBtnAry.Length; i++)
        {
            if (i == (byte)iTab)
            {
                // The selected tab is fully opaque. Its TweenColor is turned off so the sprite
                // stays white instead of tweening.
                m_TabBtnAry[i].defaultColor = new Color(1f, 1f, 1f, 1f);
                m_TabBtnAry[i].hover = new Color(1f, 1f, 1f, 1f);
                m_TabBtnAry[i].tweenTarget.GetComponent<TweenColor>().enabled = false;
                m_TabBtnAry[i].tweenTarget.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
                m_TabLabelAry[i].color = Color.white;
            }
            else 
            {
                // Unselected tabs get transparent default and hover colours and a fixed brown
                // label colour.
                m_TabBtnAry[i].defaultColor = new Color(1f, 1f, 1f, 0f);
                m_TabBtnAry[i].hover = new Color(1f, 1f, 1f, 0f);
                m_TabLabelAry[i].color = new Color32(139,109,79,255);
            }
        }
    }

    public void UpdateTabUI(MGuildInfoUI.eGuildInfoTab iTab)
    {
        switch (iTab)
        {
            case eGuildInfoTab.Info:
				UpdateGuildInfo();
				UpdateMemberList();
                break;
            case eGuildInfoTab.Apply:
				UpdataApplyList();
                break;
            case eGuildInfoTab.Board:
				UpdateMassageList();
                break;

            // The rank tabs refresh nothing here; their click handlers only send a data request.
            case eGuildInfoTab.Rank:
                break;
				
			case eGuildInfoTab.GuildChallengRank:
				break;
        }
    }

    public void OnClick_TabApply()
    {
        SetOpenTab(eGuildInfoTab.Apply);
    }
    public void OnClick_TabInfo()
    {
        SetOpenTab(eGuildInfoTab.Info);
    }
    public void OnClick_TabBorad()
    {
        SetOpenTab(eGuildInfoTab.Board);
        // The tab first shows cached board data, then asks the server for the board.
        Singleton<Society>.Inst.SendGetMessageBoard();
    }
    public void OnClick_TabRank()
    {
        SetOpenTab(eGuildInfoTab.Rank);
        // The ranking is requested after the tab opens; UpdateRankList is not called here.
        Singleton<Society>.Inst.Send_GuildRank();
    }

	public void OnClick_TabGuildChallengeRank() 
	{
		SetOpenTab(eGuildInfoTab.GuildChallengRank);
		// Challenge ranking data is requested after switching tabs, as with the server rank tab.
		Singleton<Society>.Inst.Send_GuildChallengeRank();
	}

    public void OnClick_SearchGuild()
    {
        // An empty search box sends nothing.
        if (string.IsNullOrEmpty(m_InputSearch.value))
        {
            return;
        }
        Singleton<Society>.Inst.SendSearchGuild(m_InputSearch.value);
    }
}
