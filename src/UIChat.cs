#region UsingDirectives

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

#endregion

public class UIChat : UIController
{
  private const int m_WhisperListCount = 9;
  private const int m_ChannelMax = 4;

  public const int m_StrCount22 = 22;
  public const int m_ChatSpecing = 15;
  public const int m_WordSpecing = 2;

  // 2.1.2 後，文字高度固定為4個，一個高度為 20所以84=20*4+4數字調整間距
  // 3個版型 84(不反白版)/110(反白單行)/136(反白2行)
  private const int m_ChatSize_S = 84;
  private const int m_ChatSize_M = 110;

  //public
  public List<MChatData> ScrollViewList = new List<MChatData>();  //滑動框架
  public List<GameObject> ChatDataPosList = new List<GameObject>();
  public GameObject m_ChatUI;
  public GameObject m_ChatInMain;
  public GameObject m_MainVoice;
  public UILabel m_Lab_MainName;
  public UILabel m_Lab_MainSec;
  public UILabel m_Lab_WorldChat;
  public EChannel m_ChannelType;
  public EChatTypr m_ChatType;
  public GameObject m_DragUI;
  public UIPanel m_ChatPanel;
  public UISprite m_Spr_MainChannelType;
  public UIScrollViewEx m_PlayerListScrollView;
  public UIScrollView m_ChatScrollView;
  public GameObject m_ChatObjTmp;
  public UILabel m_Lab_TipMsg;
  public UILabel m_Lab_TipMsg2;
  public GameObject m_ChannelKind;
  public GameObject m_PlayerMsgObj;
  public GameObject m_ChatObj;
  private UIHeroFrame m_HeroFrame;
  private UIHeroFrame m_WhisperFrame;
  public UIInput m_Inp_Message;
  public GameObject m_EmojiObj;
  public GameObject m_EmojiUI;
  public GameObject m_SendObj;
  public GameObject m_BagShowObj;
  public UIButton m_Btn_VoiceInpStart;
  public UISprite m_Spr_Voice;
  public GameObject m_DragChatUI;
  public UILabel m_Lab_ChatPlayerName;
  public UILabel m_Lab_ChatMsg;
  public UILabel m_Lab_ChatTime;
  public SpringPanel m_SpringPanel;
  public GameObject m_FriendObj;
  private bool m_Init = false;
  private bool m_IsScrollInit = false;
  private bool m_IsItemOnly = false;
  private bool m_IsEmojiUIOpen = false;
  public bool m_IsUIOpen = false;
  private bool m_IsTimeup = false;
  private bool m_IsTalkCD = false;
  private bool m_IsVoiceCD = false;
  public uint m_CurrentWhisperId;
  public GameObject m_VoiceRecordObj;

  //private
  public static List<WhisperData> ChatWhisperList = new List<WhisperData>();
  private bool m_IsMainChat = false;
  private bool m_IsRecording = false;
  private bool m_IsChatInMain = false;
  private List<string> ChannelBtneList = new List<string>();
  private List<GameObject> ChannelMaxList = new List<GameObject>();
  private List<UIPlayAnimation> PlayAnimationList = new List<UIPlayAnimation>();

  private List<byte> MsgCountList = new List<byte>();
  private List<EmojiData> EmojiDataList = new List<EmojiData>();
  public List<WhisperData> WhisperMsgCountList = new List<WhisperData>();
  private ItemSaveData chooseItem = new ItemSaveData();
  private List<ItemSaveInfo> ItemSaveInfoList = new List<ItemSaveInfo>();
  private PlayerDetailInfo RoleDetailInfo = new PlayerDetailInfo();

  protected override void OnLoadComplete()
  {
    ChannelKind();
    InitChannelColor();
    InitWhisperFrameObj();

    UpDateAllMaxTag();
    m_Inp_Message.keyboardType = UIInput.KeyboardType.Default;

    m_VoiceRecordObj = MVoiceRecordingMgr.Self.gameObject;

    // 顯示還剩幾個字
    FindChild(m_EmojiUI, "Object1/Label1").GetComponent<UILabel>().text = Text.Get(147);
  }

  //開啟介面
  protected override void OnOpenUI(bool callByPrevius, object[] paramList)
  {
    m_ChannelType = EChannel.Max;
    InitEmoji();
    InitTagCount();
    UpDateTag();
    base.OnOpenUI(callByPrevius, paramList);
  }

  //關閉介面
  protected override bool OnCloseUI(object[] paramList)
  {
    if (m_IsUIOpen)
    {
      Close_OnClick();
    }

    VoiceRecordEnable(false);

    return base.OnCloseUI(paramList);
  }

  public void UpdateUI()
  {
    if (!m_Init)
    {
      m_DragUI = this.FindChild("Contents2/Drag").gameObject;
      Transform SrollPosObj = m_DragUI.FindChild("Object1").transform;
      m_PlayerListScrollView.InitGetComponent<MChatData>(1, m_WhisperListCount,
      new Vector2(0f, 90f), new Vector3(SrollPosObj.transform.localPosition.x,
      SrollPosObj.transform.localPosition.y, 0f), ChatWhisperList.Count, SrollPosObj, OnSetData, ref ScrollViewList, iClick);

      for (int i = 0; i < ScrollViewList.Count; i++)
      {
        ScrollViewList[i].Init(m_ChannelType);
      }

      m_IsScrollInit = true;
      m_Init = true;
    }

    if (m_ChannelType == EChannel.Max)
    {
      m_ChannelType = EChannel.Whisper;
      m_ChatType = EChatTypr.MsgType;

      m_Inp_Message.value = string.Empty;
      GameObject Whisperobj = this.FindChild("BackplaneObject1/Slide/Object01/GUI/Btn_Tab1").gameObject;
      ChannelType_OnClick(Whisperobj);
      m_PlayerMsgObj.SetActive(true);
    }

    m_PlayerListScrollView.RsInit(ChatWhisperList.Count);

    LabMsgTip_SetActive();
    UpDateAllMaxTag();
    UpDateTag();
  }

  public void OnSetData(int iDataIndex, int iObjIndex)
  {
    if (!m_IsScrollInit)
    {
      return;
    }

    if (iDataIndex < ChatWhisperList.Count)
    {
      ScrollViewList[iObjIndex].SetData(ChatWhisperList[iDataIndex]);
      ScrollViewList[iObjIndex].gameObject.SetActive(true);
    }
    else
    {
      ScrollViewList[iObjIndex].gameObject.SetActive(false);
    }
  }

  //接收資料 更新訊息數量
  public void UpdateWhisperMsgCount(ChatData _Data)
  {
    bool isFound = false;

    WhisperData WData = new WhisperData();

    // An empty count list skips the search and falls through to creating a new entry for the
    // talker.
    if (WhisperMsgCountList.Count > 0)
    {
      //自己 跟對方
      if (_Data.TalkRoleId == Singleton<Role>.Inst.roleId)
      {
        for (int i = 0; i < WhisperMsgCountList.Count; i++)
        {
          if (WhisperMsgCountList[i].RoleId == _Data.RecRoleId)
          {
            isFound = true;
            // Returning here ends the method as soon as an entry matches, so the isFound flag is
            // only read when no entry matched.
            return;
          }
          else
          {
            isFound = false;
          }
        }
      }
      else
      {
        for (int i = 0; i < WhisperMsgCountList.Count; i++)
        {
          //找到這筆資料 加一
          if (WhisperMsgCountList[i].RoleId == _Data.TalkRoleId && _Data.TalkRoleId != Singleton<Role>.Inst.roleId)
          {
            // The unread count is not raised for the contact whose conversation is currently open.
            if (_Data.TalkRoleId != m_CurrentWhisperId)
            {
              WhisperMsgCountList[i].RoleMsgCount += 1;
            }

            D.Log("MsgCount " + WhisperMsgCountList[i].RoleName + WhisperMsgCountList[i].RoleMsgCount);
            //找到了
            isFound = true;
            return;
          }
          else
          {
            isFound = false;
          }
        }
      }
    }
    else
    {
      isFound = false;
    }

    //沒找到 新增資料
    if (!isFound)
    {
      WData = new WhisperData();
      WData.RoleId = _Data.TalkRoleId;
      WData.RoleName = _Data.TalkRoleName;
      // A message sent by this client starts its new entry at zero unread.
      if (WData.RoleId != Singleton<Role>.Inst.roleId)
      {
        WData.RoleMsgCount += 1;
      }

      WhisperMsgCountList.Add(WData);
    }
  }

  public void iClick(GameObject iObj)
  {
    // The clicked list item's name is used as the index into ScrollViewList, so items must be
    // named by their slot index.
    int i = int.Parse(iObj.name);
    MChatData ii = new MChatData();
    ii = iObj.GetComponent<MChatData>();

    int IconID = int.Parse(ii.m_HeroFrame.m_IconSprite.spriteName);
    m_WhisperFrame.SetActive(true);
    m_WhisperFrame.SetWhisperRoleInfo((ushort)IconID, RoleDetailInfo.VipLv, RoleDetailInfo.Level, ii.m_HeroVIPFrame);
    m_WhisperFrame.m_LVLabel.text = ScrollViewList[i].m_HeroFrame.m_LVLabel.text;
    m_WhisperFrame.m_VIPLabel.text = ScrollViewList[i].m_HeroFrame.m_VIPLabel.text;
    m_WhisperFrame.m_IconSprite.spriteName = ScrollViewList[i].m_HeroFrame.m_IconSprite.spriteName;
    ScrollViewList[i].m_Spr_MsgTip.SetActive(false);
    m_CurrentWhisperId = ScrollViewList[i].m_RoleId;
    FindChild(m_FriendObj, "Lab_Title1").GetComponent<UILabel>().text = ScrollViewList[i].m_Lab_PlayerName.text;

    //更新總數量
    for (int j = 0; j < WhisperMsgCountList.Count; j++)
    {
      if (WhisperMsgCountList[j].RoleId == m_CurrentWhisperId)
      {
        // The cleared contact's unread count is handed to Chat before being zeroed, so the total
        // can be reduced by that amount.
        Singleton<Chat>.Inst.GetNewWehisperCount(WhisperMsgCountList[j].RoleMsgCount);
        WhisperMsgCountList[j].RoleMsgCount = 0;
      }
    }

    //清除私訊要顯示的數字
    for (int j = 0; j < ChatWhisperList.Count; j++)
    {
      if (ChatWhisperList[j].RoleId == m_CurrentWhisperId)
      {
        ChatWhisperList[j].RoleMsgCount = 0;
      }
    }

    //人物清單顯示符號
    for (int j = 0; j < m_WhisperListCount; j++)
    {
      if (ScrollViewList[j].m_RoleId == m_CurrentWhisperId)
      {
        GameObject SprTipObj = ScrollViewList[j].FindChild("Animation/ICON1/Sprite_ChatTip").gameObject;
        SprTipObj.SetActive(false);
      }
    }

    m_ChatType = EChatTypr.MsgType;
    Singleton<Chat>.Inst.WhisperMessage(m_CurrentWhisperId);
    Whisper_PanelChange();
    UpdateChannel();

    // Whisper history is requested from the server only when none is cached, and never for a
    // blacklisted contact.
    if (Singleton<Chat>.Inst.whisperMessage.Count == 0)
    {
      if (Singleton<Friends>.Inst.IsBlack(m_CurrentWhisperId)) { return; }
      Packet rPacket = Packet.GetTemp();
      rPacket.Add(m_ChannelType);
      rPacket.Add((uint)0);
      rPacket.Add((uint)m_CurrentWhisperId);
      ClientSocket.Send(9, 12, rPacket);
    }

    InitTagCount();
    UpdateTagCount();
    UpDateTag();
  }

  //對話
  public void StartChat(PlayerDetailInfo iData)
  {
    RoleDetailInfo = iData;
    m_IsUIOpen = true;
    m_ChatType = EChatTypr.MsgType;
    m_ChannelType = EChannel.Whisper;
    m_CurrentWhisperId = iData.RoleId;

    VoiceRecordEnable(true);

    // 如果打開UI的時候，開啟別的UI;要關
    UIs.CloseUI<UIFriends>();

    m_Lab_TipMsg.SetActive(false);
    m_Lab_TipMsg2.SetActive(false);
    m_ChatInMain.SetActive(false);
    m_ChannelKind.SetActive(true);
    UpdateColor(0);

    Singleton<Chat>.Inst.WhisperMessage(m_CurrentWhisperId);
    Whisper_PanelChange();
    UpdateChannel();

    if (Singleton<Chat>.Inst.whisperMessage.Count == 0)
    {
      Packet rPacket = Packet.GetTemp();
      rPacket.Add(m_ChannelType);
      rPacket.Add((uint)0);
      rPacket.Add((uint)iData.RoleId);
      ClientSocket.Send(9, 12, rPacket);
    }

    FindChild(m_ChatObj, "Object1/Background2/Lab_Title1").GetComponent<UILabel>().text = iData.Name;
    m_WhisperFrame.SetChatRoleInfo(iData.HeadId, iData.VipLv, iData.Level, (byte)5);
  }

  //私訊時面板位置改變
  private void Whisper_PanelChange()
  {
    m_DragChatUI.transform.localPosition = new Vector3(-207f, -50f, 0f);
    m_ChatScrollView.GetComponent<UIPanel>().SetRect(-10f, 30f, 450f, 400f);
    m_SpringPanel.enabled = true;
    m_SpringPanel.target.y = 130f;
    m_BagShowObj.SetActive(true);
    m_Inp_Message.SetActive(true);
    m_EmojiObj.SetActive(true);
    m_SendObj.SetActive(true);
    m_ChatObj.SetActive(true);
    m_FriendObj.SetActive(true);
    m_Btn_VoiceInpStart.SetActive(true);
    m_PlayerMsgObj.SetActive(false);
  }

  #region OnClick

  public void ChatInMain_OnClick()
  {
    if (Singleton<Stage>.Inst.kind.IsFightScene())
    {
      UIs.AddCenterMessage(Text.Get(552));
      return;
    }

    m_ChatType = EChatTypr.MsgType;
    m_IsUIOpen = true;

    VoiceRecordEnable(true);

    m_ChatInMain.SetActive(false);
    m_ChannelKind.SetActive(true);
    m_PlayerMsgObj.SetActive(true);
    m_BagShowObj.SetActive(false);
    m_ChatInMain.FindChild("Btn_Chat/Animation/Sprite_ChatTip").gameObject.SetActive(false);
    m_ChatInMain.FindChild("Btn_Chat/Label_Digital").gameObject.SetActive(false);
    m_ChatInMain.FindChild("Background").gameObject.SetActive(false);

    InitTagCount();

    if (!m_IsChatInMain)
    {
      // With no recent preview on the main screen, tabs are tried in the order whisper, world,
      // guild, system; the first with unread messages or already selected wins.
      if (Singleton<Chat>.Inst.whisperMessageCount > 0 || m_ChannelType == EChannel.Max || m_ChannelType == EChannel.Whisper)
      {
        ChannelType_OnClick(ChannelMaxList[0]);
      }
      else
      {
        if (Singleton<Chat>.Inst.worldMessageCount > 0 || m_ChannelType == EChannel.World)
        {
          ChannelType_OnClick(ChannelMaxList[1]);
        }
        else if (Singleton<Chat>.Inst.guildMessageCount > 0 || m_ChannelType == EChannel.Guild)
        {
          ChannelType_OnClick(ChannelMaxList[2]);
        }
        else if (Singleton<Chat>.Inst.systemMessageCount > 0 || m_ChannelType == EChannel.System)
        {
          ChannelType_OnClick(ChannelMaxList[3]);
        }

        // The contact list only belongs to the whisper tab, so it is hidden when another tab is
        // picked.
        m_PlayerListScrollView.SetActive(false);
      }
    }

    else
    {
      // When a preview was showing, the tab of the previewed message, set by UpDateMain_WorldChat,
      // is reopened and m_IsMainChat forces that tab to reload.
      if (m_ChannelType == EChannel.Whisper)
      {
        ChannelType_OnClick(ChannelMaxList[0]);
      }
      else if (m_ChannelType == EChannel.World)
      {
        ChannelType_OnClick(ChannelMaxList[1]);
      }
      else if (m_ChannelType == EChannel.Guild)
      {
        ChannelType_OnClick(ChannelMaxList[2]);
      }
      else if (m_ChannelType == EChannel.System)
      {
        ChannelType_OnClick(ChannelMaxList[3]);
      }
      m_IsMainChat = true;
    }

    if (m_ChannelType == EChannel.System)
    {
      m_Inp_Message.SetActive(false);
      m_SendObj.SetActive(false);
      m_EmojiObj.SetActive(false);
    }
    else
    {
      m_Inp_Message.SetActive(true);
      m_SendObj.SetActive(true);
      m_EmojiObj.SetActive(true);
    }

    SetPanelPos();
    InitTagCount();
    UpDateTag();
    UpdateChannel();

    Singleton<RookieMissionMgr>.Inst.SetMissionVisible(false);
  }

  //資料更新通知
  private void UpDateWhisperData()
  {
    Packet packet = Packet.GetTemp();
    ClientSocket.Send(9, 13, packet);
  }

  public void Send_Enter()
  {
    // An empty text message is dropped silently; voice messages skip this check.
    if (m_ChatType == EChatTypr.MsgType && string.IsNullOrEmpty(m_Inp_Message.value))
    {
      return;
    }

    if (m_IsTalkCD)
    {
      UIs.AddCenterMessage(Text.Get(197));
      return;
    }

    switch (m_ChannelType)
    {
      case EChannel.System:
        break;
      case EChannel.World:
        // The first voice message in world chat asks for confirmation; after the player accepts,
        // the setting is turned off in WorldChatCheckCallback.
        if (Singleton<Setting>.Inst.worldChennelCheck && m_ChatType == EChatTypr.VoiceType)
        {
          UIs.OpenUI<UICheckBox>(Text.Get(178), string.Format(Text.Get(198)), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(WorldChatCheckCallback), null, null, false);
        }
        else
        {
          if (m_ChatType == EChatTypr.VoiceType)
          {
            // World voice messages need item 33001 in the bag; without it the purchase prompt
            // opens instead of sending.
            var chatHornItemExist = Singleton<Bag>.Inst.IsBagHasItem(33001);
            if (!chatHornItemExist)
            {
              CheckBox_OnClick();
            }
            else
            {
              SendProto();
            }
          }
          else if (m_ChatType == EChatTypr.MsgType)
          {
            SendProto();
          }
        }

        break;
      case EChannel.Whisper:
        // Sending to a contact on this client's blacklist is refused before any packet is built.
        for (int i = 0; i < Singleton<Friends>.Inst.m_BlackList.Count; i++)
        {
          if (m_CurrentWhisperId == Singleton<Friends>.Inst.m_BlackList[i].roleId)
          {
            UIs.AddCenterMessage(Text.Get(2234));
            return;
          }
        }

        SendProto();
        break;
      case EChannel.Guild:
        if (!Singleton<Society>.Inst.m_IsHaveGuild)
        {
          UIs.AddCenterMessage(Text.Get(191));
          return;
        }

        SendProto();

        break;
    }
  }

  //訊息cd
  public void ChatTime()
  {
    m_IsTalkCD = true;
    // A 3-second talk cooldown.
    Invoke("ChatTime_OK", 3f);
  }

  public void ChatTime_OK()
  {
    m_IsTalkCD = false;
    CancelInvoke("ChatTime_OK");
  }

  //語音訊息CD
  public void VoiceTime()
  {
    m_IsVoiceCD = true;
    D.Log("開始計時");
    // Same 3-second pattern for voice playback.
    Invoke("VoiceTime_OK", 3f);
  }

  public void VoiceTime_OK()
  {
    m_IsVoiceCD = false;
    CancelInvoke("VoiceTime_OK");
    D.Log("計時結束");
  }

  private void WorldChatCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
  {
    UIs.CloseUI<UICheckBox>();

    if (result == UICheckBox.ECheckResult.False)
    {
      return;
    }

    Singleton<Setting>.Inst.worldChennelCheck = false;
    var chatHornItemExist = Singleton<Bag>.Inst.IsBagHasItem(33001);
    if (!chatHornItemExist)
    {
      CheckBox_OnClick();
    }
    else
    {
      SendProto();
    }
  }

  private void CheckBox_OnClick()
  {
    UIs.OpenUI<UICheckBox>(Text.Get(351), string.Format(Text.Get(204)), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(ByeItemCheckCallback), null, null, false);
  }

  //消耗MCoin購物
  private void ByeItemCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
  {
    UIs.CloseUI<UICheckBox>();

    if (result == UICheckBox.ECheckResult.False)
    {
      return;
    }
    else
    {
      D.Log("這邊買道具囉～～～～～～～～～～～～");
      Singleton<Mall>.Inst.Send_UIConsume(EUISell.WolrdChat, 10);
    }
  }

  public void SendProto()
  {
    Packet rPacket = Packet.GetTemp();
    // Packet layout: channel byte, then the receiver id for whispers only, then the chat type
    // byte, then either the text with an item flag or the encoded voice data.
    rPacket.Add((byte)m_ChannelType);   //EChannel  數值1 世界 2 私訊
    D.Log("//////////////m_ChannelType " + m_ChannelType);

    switch (m_ChannelType)
    {
      case EChannel.World:
        break;
      case EChannel.Whisper:
        if (ChatWhisperList.Exists(Item => Item.RoleId == m_CurrentWhisperId))
        {
          WhisperData tmpData = new WhisperData();
          tmpData = ChatWhisperList.Find(Item => Item.RoleId == m_CurrentWhisperId);
          // A contact whose RoleOnline is 2 is refused before the receiver id is written, so no
          // packet is sent.
          if (tmpData.RoleOnline == 2)
          {
            UIs.AddCenterMessage(Text.Get(2420));
            return;
          }

          rPacket.Add((uint)m_CurrentWhisperId);
        }
        else
        {
          D.Log("該玩家不在清單中");
          rPacket.Add((uint)m_CurrentWhisperId);
        }

        break;
      case EChannel.Guild:
        break;
    }

    rPacket.Add((byte)m_ChatType);

    if (m_ChatType == EChatTypr.MsgType)
    {
      rPacket.Add(m_Inp_Message.value);
      // The item is attached only while its bracketed name is still in the text; if the player
      // deleted it, the flag is false and the chosen item is reset.
      if (Singleton<Data>.Inst.itemData.ContainsKey(chooseItem.itemId))
      {
        if (m_Inp_Message.text.Contains("【" + chooseItem.name + "】"))
        {
          rPacket.Add(true);
          rPacket.Add(chooseItem);
          D.Log(chooseItem.itemId);
          D.Log(chooseItem.name);
        }
        else
        {
          rPacket.Add(false);
          chooseItem = new ItemSaveData();
        }
      }
      else
      {
        rPacket.Add(false);
      }

      ClientSocket.Send(9, 10, rPacket);
      ChatTime();
      m_Inp_Message.value = string.Empty;
      m_IsItemOnly = false;
    }
    else
    {
      if (Singleton<TVoiceRecordingData>.Inst.IsHoldDataLegal())
      {
        Singleton<TVoiceRecordingData>.Inst.EncodePacket(ref rPacket);
        ClientSocket.Send(9, 10, rPacket);
        ChatTime();
        // The chat type is set back to text after a voice send, whether it succeeded or not, so
        // the next Enter sends text.
        m_ChatType = EChatTypr.MsgType;
      }
      else
      {
        UIs.AddCenterMessage(Text.Get(2235));
        m_ChatType = EChatTypr.MsgType;
      }
    }
  }
  #endregion

  #region Set
  //產生button
  public void UpDataChatData(List<ChatData> _MsgList)
  {
    int CreateChatCount = 0;
    /// 刪除過多訊息
    if (_MsgList.Count >= ChatDataPosList.Count)
    {
      CreateChatCount = _MsgList.Count - ChatDataPosList.Count;
      // This loop only runs when the two counts are equal, since its start value is then not above
      // the list length, so in the growing branch it does nothing.
      for (int i = ChatDataPosList.Count; i > _MsgList.Count; i--)
      {
        ChatDataPosList[i - 1].gameObject.SetActive(true);
      }
    }
    else
    {
      for (int i = ChatDataPosList.Count; i > _MsgList.Count; i--)
      {
        ChatDataPosList[i - 1].gameObject.SetActive(false);
      }
    }

    // New rows are named "Chat" + i for now; ReSetPosAndData renames every visible row to its
    // message index afterwards.
    for (int i = 0; i < CreateChatCount; i++)
    {
      GameObject ChatDataPos = Instantiate(m_ChatObjTmp) as GameObject;
      ChatDataPos.transform.parent = m_ChatScrollView.transform;
      ChatDataPos.transform.localPosition = new Vector3(0f, 0f, 0f);
      ChatDataPos.transform.localScale = Vector3.one;
      ChatDataPos.name = "Chat" + i;
      ChatDataPos.SetActive(true);
      ChatDataPosList.Add(ChatDataPos);
      UIFrame UI = UIs.GetUI<UIFrame>();

      GameObject HeroFrmaeObj = UI.GetHeroFrameObj();
      HeroFrmaeObj.transform.parent = ChatDataPos.FindChild("Animation").transform;
      HeroFrmaeObj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
      HeroFrmaeObj.transform.localPosition = new Vector3(150f, -38f, 0f);
      HeroFrmaeObj.SetActive(true);

      m_HeroFrame = HeroFrmaeObj.GetComponent<UIHeroFrame>();
      m_HeroFrame.name = "Chat_HeroFrameObj";
      UIEventListener.Get(m_HeroFrame.gameObject).onClick = RoleFrame_OnClick;
    }

    m_ChatObjTmp.SetActive(false);
    // The template is hidden after cloning so that clones made later start from an inactive
    // template and are switched on explicitly.
    ReSetPosAndData(_MsgList);
  }

  //改變順序
  //玩家 之前的格式 y 自動 -90 每个间隔 15
  private void ReSetPosAndData(List<ChatData> _MsgList)
  {
    Vector2 BgL;  //backgorund左邊
    int _IntHigh = 0;
    // Rows are laid out from the newest message (last index) upward, because each earlier row is
    // placed relative to the row after it, so position i + 1 must already be set.
    for (int i = _MsgList.Count - 1; i >= 0; i--)
    {
      GameObject Background = ChatDataPosList[i].FindChild("Animation/Background1").gameObject;
      GameObject ObjName = ChatDataPosList[i].FindChild("Animation/Background1/Lab_Title1").gameObject;
      GameObject ObjChat = ChatDataPosList[i].FindChild("Animation/Background1/Lab_Title2").gameObject;
      GameObject ObjTime = ChatDataPosList[i].FindChild("Animation/Background1/Lab_Date").gameObject;
      GameObject ICONObj = ChatDataPosList[i].FindChild("Animation/Background1/ICON").gameObject;
      GameObject HeroFrameObj = ChatDataPosList[i].FindChild("Animation/Chat_HeroFrameObj").gameObject;
      GameObject Lab_VoiceSecObj = ChatDataPosList[i].FindChild("Animation/Background1/Lab_VoiceSec").gameObject;
      BoxCollider _Box = ChatDataPosList[i].GetComponent<BoxCollider>();
      UIHeroFrame _HeroFrame = HeroFrameObj.GetComponent<UIHeroFrame>();
      UISprite _BackgroundSprite = Background.GetComponent<UISprite>();
      UILabel _UName = ObjName.GetComponent<UILabel>();
      UILabel _UChat = ObjChat.GetComponent<UILabel>();
      UILabel _UTime = ObjTime.GetComponent<UILabel>();
      UISprite _VoiceICON = ICONObj.GetComponent<UISprite>();

      string _Time_Min = _MsgList[i].RoleChat_Min.ToString();
      if (_Time_Min.Length == 1)
      {
        _Time_Min = "0" + _Time_Min;
      }

      if (_MsgList[i].channel != EChannel.System)
      {
        if (_MsgList[i].RoleMessageType == 1)
        {
          if (_MsgList[i].RoleitemSaveData != null && _MsgList[i].RoleitemSaveData.itemId > 0)
          {
            _UChat.text = "【" + ItemUtil.SetItemNameAndColor(_MsgList[i].RoleitemSaveData.itemId) + "】";
          }
          else
          {
            _UChat.text = _MsgList[i].RoleMessage;
          }
        }
        else
        {
          _UChat.text = string.Empty;
        }
      }
      else
      {
        _UChat.text = _MsgList[i].RoleMessage;
      }

      _HeroFrame.m_RoleId = _MsgList[i].TalkRoleId;
      _UName.text = _MsgList[i].TalkRoleName;
      _UTime.text = _MsgList[i].RoleChat_Hour + ":" + _Time_Min;

      if (i == _MsgList.Count - 1)
      {
        if (m_ChannelType == EChannel.Whisper)
        {
          // A label taller than m_StrCount22 is treated as needing the taller bubble layout; that
          // same threshold picks m_ChatSize_M over m_ChatSize_S further down.
          if (_UChat.height > m_StrCount22)
          {
            ChatDataPosList[i].transform.localPosition = new Vector3(228f, -180f, 0f);
          }
          else
          {
            ChatDataPosList[i].transform.localPosition = new Vector3(228f, -210f, 0f);
          }
        }
        else if (m_ChannelType == EChannel.System)
        {
          ChatDataPosList[i].transform.localPosition = new Vector3(235f, -410f, 0f);
        }
        else
        {
          ChatDataPosList[i].transform.localPosition = new Vector3(235f, -375f, 0f);
        }

        SetChatRoleInfo(_HeroFrame, _MsgList[i].TalkRoleIcon, _MsgList[i].TalkRoleVIP
            , _MsgList[i].TalkRoleLv, _MsgList[i].TalkRoleVIPFrame);
      }
      else
      {
        // Each earlier row sits above the next one by its bubble height plus spacing: a
        // single-line row adds 84 + 15 = 99 and a taller row adds 110 + 15 = 125 to the y of the
        // row below.
        Vector2 last = (Vector2)ChatDataPosList[i + 1].transform.localPosition;

        if (_UChat.height > m_StrCount22)
        {
          ChatDataPosList[i].transform.localPosition = new Vector2(last.x, last.y + m_ChatSize_M + m_ChatSpecing);
        }
        else
        {
          ChatDataPosList[i].transform.localPosition = new Vector2(last.x, last.y + m_ChatSize_S + m_ChatSpecing);
        }

        SetChatRoleInfo(_HeroFrame, _MsgList[i].TalkRoleIcon, _MsgList[i].TalkRoleVIP
            , _MsgList[i].TalkRoleLv, _MsgList[i].TalkRoleVIPFrame);
      }

      if (m_ChannelType != EChannel.System)
      {
        //如果是語音訊息顯示語音圖示及秒數
        if (_MsgList[i].RoleMessageType == 2)
        {
          _VoiceICON.SetActive(true);
          Lab_VoiceSecObj.SetActive(true);
          Lab_VoiceSecObj.GetComponent<UILabel>().text = _MsgList[i].VoiceSec + "s";
        }
        else
        {
          _VoiceICON.SetActive(false);
          Lab_VoiceSecObj.SetActive(false);
        }
      }

      //系統訊息不能collider
      ChatDataPosList[i].GetComponent<UIButton>().enabled = _MsgList[i].RoleitemSaveData != null || _MsgList[i].RoleChat_VoiceId != 0;

      ChatDataPosList[i].name = "Chat" + i;
      _IntHigh = _UChat.height;
      // Messages from others are left-aligned with one bubble tint and offsets, this client's own
      // messages are right-aligned with another.
      if (_MsgList[i].TalkRoleId != Singleton<Role>.Inst.roleId)
      {
        ObjName.GetComponent<UILabel>().alignment = NGUIText.Alignment.Left;
        _BackgroundSprite.color = new Color(1, 1, 0.9f, 1);

        if (m_ChannelType == EChannel.System)
        {
          HeroFrameObj.SetActive(false);
          Lab_VoiceSecObj.SetActive(false);
          _VoiceICON.SetActive(false);
        }

        BgL = ChatDataPosList[i].FindChild("Animation").transform.localPosition;

        if (_IntHigh > m_StrCount22)
        {
          Background.GetComponent<UISprite>().height = m_ChatSize_M;
          Background.transform.localPosition = new Vector2(BgL.x + 35f, BgL.y);
          HeroFrameObj.transform.localPosition = new Vector2(BgL.x - 155f, BgL.y - 36f);
          ObjName.transform.localPosition = new Vector2(BgL.x - 140f, BgL.y - 10f);
          ObjChat.transform.localPosition = new Vector2(BgL.x - 140f, BgL.y - 40f);
          ObjTime.transform.localPosition = new Vector2(BgL.x + 93f, BgL.y - 86f);
          _Box.size = new Vector3(314f, 110f, 0f);
          _Box.center = new Vector3(35f, -55f, 0f);
        }
        else
        {
          Background.GetComponent<UISprite>().height = m_ChatSize_S;
          Background.transform.localPosition = new Vector2(BgL.x + 35f, BgL.y);
          HeroFrameObj.transform.localPosition = new Vector2(BgL.x - 155f, BgL.y - 33f);
          ObjName.transform.localPosition = new Vector2(BgL.x - 140f, BgL.y - 10f);
          ObjChat.transform.localPosition = new Vector2(BgL.x - 140f, BgL.y - 42f);
          ObjTime.transform.localPosition = new Vector2(BgL.x + 93f, BgL.y - 64f);
          ICONObj.transform.localPosition = new Vector2(BgL.x + 108f, BgL.y - 30f);
          Lab_VoiceSecObj.transform.localPosition = new Vector2(BgL.x + 50f, BgL.y - 20f);
          _Box.size = new Vector3(314f, 84f, 0f);
          _Box.center = new Vector3(35f, -42f, 0f);
        }
      }
      else
      {
        ObjName.GetComponent<UILabel>().alignment = NGUIText.Alignment.Right;
        BgL = ChatDataPosList[i].FindChild("Animation").transform.localPosition;
        _BackgroundSprite.color = new Color(1, 0.95f, 0.75f, 1);

        if (_IntHigh > m_StrCount22)
        {
          Background.GetComponent<UISprite>().height = m_ChatSize_M;
          Background.transform.localPosition = new Vector2(BgL.x - 25f, BgL.y);
          HeroFrameObj.transform.localPosition = new Vector2(BgL.x + 165f, BgL.y - 45f);
          ObjName.transform.localPosition = new Vector2(BgL.x - 145f, BgL.y - 8f);
          ObjChat.transform.localPosition = new Vector2(BgL.x - 135f, BgL.y - 38f);
          ObjTime.transform.localPosition = new Vector2(BgL.x - 135f, BgL.y - 83f);
          _Box.size = new Vector3(314f, 110f, 0f);
          _Box.center = new Vector3(-27f, -55f, 0f);
        }
        else
        {
          Background.GetComponent<UISprite>().height = m_ChatSize_S;
          // In this case the bubble y is half of the anchor y rather than the anchor y itself.
          Background.transform.localPosition = new Vector2(BgL.x - 25f, BgL.y / 2);
          HeroFrameObj.transform.localPosition = new Vector2(BgL.x + 165f, BgL.y - 45f);
          ObjName.transform.localPosition = new Vector2(BgL.x - 145f, BgL.y - 7);
          ObjChat.transform.localPosition = new Vector2(BgL.x - 135f, BgL.y - 34f);
          ObjTime.transform.localPosition = new Vector2(BgL.x - 135f, BgL.y - 63f);
          ICONObj.transform.localPosition = new Vector2(BgL.x - 108f, BgL.y - 27f);
          Lab_VoiceSecObj.transform.localPosition = new Vector2(BgL.x - 80f, BgL.y - 18f);
          _Box.size = new Vector3(314f, 84f, 0f);
          _Box.center = new Vector3(-27.4f, -42f, 0f);
        }
      }

      ChatDataPosList[i].SetActive(true);
      SetScrollView_Move(ChatDataPosList[i]);
    }
  }

  #region Move

  //設定滑動範圍
  private void SetScrollView_Move(GameObject iObj)
  {
    float Screen = m_ChatScrollView.GetComponent<UIPanel>().height;
    float Spec = ((UISprite)iObj.FindChild("Animation/Background1").GetComponent<UISprite>()).height + m_ChatSpecing;
    float ObjY = iObj.transform.localPosition.y;

    // World and guild lists scroll once a row sits above y = 0; system uses 410 minus the panel
    // height, and whispers use 80.
    if (m_ChannelType == EChannel.World || m_ChannelType == EChannel.Guild)
    {
      if (ObjY > 0f)
      {
        // When scrolling is already enabled the rest of the rows leave it on; this early return
        // keeps later rows from switching it off again.
        if (m_ChatScrollView.enabled)
        {
          return;
        }

        m_ChatScrollView.enabled = true;
      }
      else
      {
        m_ChatScrollView.enabled = false;
      }
    }
    else if (m_ChannelType == EChannel.System)
    {
      float panelHeight = m_ChatPanel.height;
      //到底
      if (ObjY > 410f - panelHeight)
      {
        if (m_ChatScrollView.enabled)
        {
          return;
        }

        m_ChatScrollView.enabled = true;
      }
      else
      {
        m_ChatScrollView.enabled = false;
      }
    }
    else
    {
      if (ObjY > 80f)
      {
        if (m_ChatScrollView.enabled)
        {
          return;
        }

        m_ChatScrollView.enabled = true;
      }
      else
      {
        m_ChatScrollView.enabled = false;
      }
    }
  }

  #endregion

  #endregion
  #region Button

  public void Voice_OnPress()
  {
    if (!Singleton<Chat>.Inst.m_IsVoicePlaying)
    {
      m_IsRecording = true;
      MVoiceRecordingMgr.Self.Speak();
    }
    else
    {
      UIs.AddCenterMessage(Text.Get(2380));
    }
  }

  public void Voice_OnRelease()
  {
    // Release without a matching press (e.g. the press was refused because voice was playing) does
    // nothing.
    if (!m_IsRecording) { return; }
    m_IsRecording = false;
    MVoiceRecordingMgr.Self.Stop();
    UIs.OpenUI<UICheckBox>(Text.Get(378), string.Format(Text.Get(2236)), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(VoiceChatCheckCallback), null, null, false);
  }

  private void VoiceChatCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
  {
    UIs.CloseUI<UICheckBox>();

    if (result == UICheckBox.ECheckResult.False)
    {
      m_ChatType = EChatTypr.MsgType;
      return;
    }

    m_ChatType = EChatTypr.VoiceType;
    Send_Enter();
  }

  //類別
  public void ChannelType_OnClick(GameObject iObj)
  {
    switch (iObj.name)
    {
      case "Btn_Tab1": //私訊
        // Entering a tab reloads it only when it changes or when opened from the main-screen
        // preview.
        if (m_ChannelType != EChannel.Whisper || m_IsMainChat)
        {
          m_ChannelType = EChannel.Whisper;
          m_FriendObj.SetActive(true);
          m_BagShowObj.SetActive(false);
        }

        UpDateWhisperData();
        LabMsgTip_SetActive();
        m_SpringPanel.enabled = true;
        m_SpringPanel.target.y = 110f;
        m_ChatObj.SetActive(false);
        m_PlayerMsgObj.SetActive(true);
        break;

      case "Btn_Tab2": //世界

        if (m_ChannelType != EChannel.World || m_IsMainChat)
        {
          m_ChannelType = EChannel.World;
          Singleton<Chat>.Inst.worldMessageCount = 0;
          UpDataChatData(Singleton<Chat>.Inst.worldMessage);
          UpDateChannelTip(iObj);
        }

        LabMsgTip_SetActive();
        break;

      case "Btn_Tab3": //公會
        if (m_ChannelType != EChannel.Guild || m_IsMainChat)
        {
          m_ChannelType = EChannel.Guild;
          Singleton<Chat>.Inst.guildMessageCount = 0;
          UpDataChatData(Singleton<Chat>.Inst.guildMessage);
          UpDateChannelTip(iObj);
        }

        // From the main-screen preview the guild list is rebuilt again after the branch above.
        if (m_IsMainChat)
        {
          UpDataChatData(Singleton<Chat>.Inst.guildMessage);
        }

        if (!Singleton<Society>.Inst.m_IsHaveGuild)
        {
          m_Lab_TipMsg.text = Text.Get(191);
          m_Lab_TipMsg.SetActive(true);
          m_Lab_TipMsg2.text = Text.Get(2321);
          m_Lab_TipMsg2.SetActive(true);
        }
        else
        {
          if (Singleton<Chat>.Inst.guildMessage.Count == 0)
          {
            UpdateGuildChat();
          }
          else
          {
            LabMsgTip_SetActive();
          }
        }

        break;

      case "Btn_Tab4": //系統
        m_Lab_TipMsg.SetActive(false);
        m_Lab_TipMsg2.SetActive(false);

        if (m_ChannelType != EChannel.System)
        {
          m_ChannelType = EChannel.System;
          m_Inp_Message.SetActive(false);
          m_EmojiObj.SetActive(false);
          m_SendObj.SetActive(false);
          m_BagShowObj.SetActive(false);
          Singleton<Chat>.Inst.systemMessageCount = 0;
          UpDataChatData(Singleton<Chat>.Inst.systemMessage);
          UpDateChannelTip(iObj);
        }

        if (m_IsMainChat)
        {
          UpDataChatData(Singleton<Chat>.Inst.systemMessage);
        }

        m_ChatObj.SetActive(true);
        m_PlayerMsgObj.SetActive(false);
        break;
    }

    if (m_ChannelType != EChannel.Whisper)
    {
      m_FriendObj.SetActive(false);
      m_Btn_VoiceInpStart.SetActive(true);
    }

    if (m_ChannelType == EChannel.World || m_ChannelType == EChannel.Guild)
    {
      m_PlayerMsgObj.SetActive(false);
      m_FriendObj.SetActive(false);
      m_BagShowObj.SetActive(true);
      m_ChatObj.SetActive(true);
      m_Inp_Message.SetActive(true);
      m_EmojiObj.SetActive(true);
      m_SendObj.SetActive(true);
    }

    // The tab index comes from the eighth character of the button name, so "Btn_Tab3" gives 3 and
    // highlights button index 2; this holds only while every tab keeps the "Btn_Tab" prefix and a
    // single-digit suffix.
    string _cC = iObj.name.Substring(7, 1);
    UpdateColor(int.Parse(_cC) - 1);
    m_IsMainChat = false;
    SetPanelPos();
    // Switching tabs always leaves any open conversation, so the whisper id is cleared and the
    // contact frame hidden.
    m_CurrentWhisperId = 0;
    m_WhisperFrame.SetActive(false);

    UpdateTagCount();
    UpDateTag();
  }

  //面板位置改變
  private void SetPanelPos()
  {
    if (m_ChannelType == EChannel.Whisper)
    {
      m_ChatScrollView.GetComponent<UIPanel>().SetRect(-10f, 30f, 450f, 450f);
    }
    else
    {
      if (m_ChannelType == EChannel.System)
      {
        m_DragChatUI.transform.localPosition = new Vector3(-207f, 0f, 0f);
        m_ChatScrollView.GetComponent<UIPanel>().SetRect(0, -35f, 450f, 475f);
        m_Btn_VoiceInpStart.SetActive(false);
      }
      else
      {
        m_DragChatUI.transform.localPosition = new Vector3(-207f, 0f, 0f);
        m_ChatScrollView.GetComponent<UIPanel>().SetRect(-10f, 10f, 450f, 475f);
      }

      m_SpringPanel.enabled = true;
      m_SpringPanel.target.y = 265f;
    }
  }

  //上方頻道按鈕顏色效果
  private void UpdateColor(int iInt)
  {
    string _NormalStr;
    GameObject _Btn;
    GameObject _Spr;
    UILabel _Lab;
    for (int i = 0; i < m_ChannelMax; i++)
    {
      _NormalStr = ChannelMaxList[i].GetComponent<UIButton>().normalSprite;
      _Btn = ChannelMaxList[i].FindChild("Animation/Label").gameObject;
      _Spr = ChannelMaxList[i].FindChild("Animation/Sprite_ChatTip").gameObject;
      _Lab = _Btn.GetComponent<UILabel>();

      if (i == iInt)
      {
        if (Singleton<Chat>.Inst.IsSpriteName(_NormalStr))
        {
          // The highlighted state drops the two-character suffix that the unselected state appends
          // ("_A"), so the sprite pair is name and name + "_A".
          _NormalStr = _NormalStr.Substring(0, _NormalStr.Length - 2);
          ChannelMaxList[i].GetComponent<UIButton>().normalSprite = _NormalStr;
          ChannelMaxList[i].GetComponent<UIButton>().hoverSprite = _NormalStr;
          _Lab.fontSize = 24;
          _Btn.transform.localPosition = new Vector3(-31f, -3.8f, 0f);
          _Spr.transform.localPosition = new Vector3(10f, -3f, 0f);
        }
      }
      else
      {
        // Only buttons that are not already in the suffixed state get "_A" appended, which keeps
        // repeated calls from stacking the suffix.
        if (!Singleton<Chat>.Inst.IsSpriteName(_NormalStr))
        {
          ChannelMaxList[i].GetComponent<UIButton>().normalSprite = _NormalStr + "_A";
          _Lab.fontSize = 20;
          _Btn.transform.localPosition = new Vector3(-45f, -3.8f, 0f);
          _Spr.transform.localPosition = new Vector3(-9f, -3f, 0f);
        }
      }
    }
  }

  //公會聊天
  //創公會沒有聊天訊息'沒送'
  private void UpdateGuildChat()
  {
    Packet rPacket = Packet.GetTemp();

    if (m_ChannelType == EChannel.Guild)
    {
      rPacket.Add((byte)m_ChannelType);
      rPacket.Add((uint)0);
      ClientSocket.Send(9, 12, rPacket);
    }
  }

  //更新頻道資料
  public void UpdateChannel()
  {
    if (m_ChannelType == EChannel.System) //系統
    {
      UpDataChatData(Singleton<Chat>.Inst.systemMessage);
    }
    else if (m_ChannelType == EChannel.World)//世界
    {
      LabMsgTip_SetActive();
      UpDataChatData(Singleton<Chat>.Inst.worldMessage);
    }
    else if (m_ChannelType == EChannel.Whisper)//私訊
    {
      UpDataChatData(Singleton<Chat>.Inst.whisperMessage);
    }
    else if (m_ChannelType == EChannel.Guild)//公會
    {
      UpDataChatData(Singleton<Chat>.Inst.guildMessage);
      LabMsgTip_SetActive();
    }
  }

  //更新對話數量
  public void UpdateWhisperCount(ChatData iData)
  {
    if (m_ChannelType == EChannel.Whisper && m_CurrentWhisperId == iData.TalkRoleId)
    {
      for (int i = 0; i < WhisperMsgCountList.Count; i++)
      {
        if (WhisperMsgCountList[i].RoleId == iData.TalkRoleId)
        {
          WhisperMsgCountList[i].RoleMsgCount = 0;
        }
      }
    }
  }

  public void WhisperCount()
  {
    byte TmpCount = 0;
    for (int i = 0; i < WhisperMsgCountList.Count; i++)
    {
      // The sum is kept in a byte, so a total above 255 unread whispers wraps around.
      TmpCount += WhisperMsgCountList[i].RoleMsgCount;
      D.Log(WhisperMsgCountList[i].RoleName);
      D.Log(WhisperMsgCountList[i].RoleMsgCount);
      D.Log(TmpCount);
    }

    Singleton<Chat>.Inst.whisperMessageCount = TmpCount;
  }

  //文字提示框
  public void LabMsgTip_SetActive()
  {
    if (m_ChannelType == EChannel.Whisper)
    {
      if (ChatWhisperList.Count > 0)
      {
        m_Lab_TipMsg.SetActive(false);
        m_Lab_TipMsg2.SetActive(false);
        m_PlayerListScrollView.SetActive(true);
      }
      else
      {
        if (m_CurrentWhisperId != 0)
        {
          m_Lab_TipMsg.SetActive(false);
          m_Lab_TipMsg2.SetActive(false);
        }
        else
        {
          m_Lab_TipMsg.SetActive(true);
          m_Lab_TipMsg.text = Text.Get(2172);
          m_Lab_TipMsg2.SetActive(false);
          m_PlayerListScrollView.SetActive(false);
        }
      }
    }
    else if (m_ChannelType == EChannel.World)
    {
      if (Singleton<Chat>.Inst.worldMessage.Count > 0)
      {
        m_Lab_TipMsg.SetActive(false);
        m_Lab_TipMsg2.SetActive(false);
      }
      else
      {
        m_Lab_TipMsg.SetActive(true);
        m_Lab_TipMsg.text = Text.Get(2173);
        m_Lab_TipMsg2.SetActive(false);
      }
    }
    else if (m_ChannelType == EChannel.Guild)
    {
      if (!Singleton<Society>.Inst.m_IsHaveGuild)
      {
        m_Lab_TipMsg.text = Text.Get(191);
        m_Lab_TipMsg.SetActive(true);
        m_Lab_TipMsg2.text = Text.Get(2321);
        m_Lab_TipMsg2.SetActive(true);
      }
      else
      {
        if (Singleton<Chat>.Inst.guildMessage.Count > 0)
        {
          m_Lab_TipMsg.SetActive(false);
          m_Lab_TipMsg2.SetActive(false);
        }
        else
        {
          m_Lab_TipMsg.SetActive(true);
          m_Lab_TipMsg.text = Text.Get(5137);
          m_Lab_TipMsg2.SetActive(false);
        }
      }
    }
  }

  //抓出顏色，改變用
  private void InitChannelColor()
  {
    string _NormalStr;
    for (int i = 0; i < m_ChannelMax; i++)
    {
      _NormalStr = ChannelMaxList[i].GetComponent<UIButton>().normalSprite;
      ChannelBtneList.Add(_NormalStr);
    }
  }

  public void UpDateMain_WorldChat(ChatData iData)
  {
    m_IsChatInMain = true;
    m_ChatInMain.FindChild("Background").gameObject.SetActive(true);
    m_ChatInMain.FindChild("Btn_Chat/Label_Digital").gameObject.SetActive(true);
    //更換頻道顯示
    if (iData.channel == EChannel.System)
    {
      m_Spr_MainChannelType.spriteName = "Backplane_032";
      m_ChannelType = EChannel.System;
    }
    else if (iData.channel == EChannel.World)
    {
      m_Spr_MainChannelType.spriteName = "Backplane_030";
      m_ChannelType = EChannel.World;
    }
    else if (iData.channel == EChannel.Guild)
    {
      m_Spr_MainChannelType.spriteName = "Backplane_029";
      m_ChannelType = EChannel.Guild;
    }
    else if (iData.channel == EChannel.Whisper)
    {
      m_Spr_MainChannelType.spriteName = "Backplane_031";
      m_ChannelType = EChannel.Whisper;
    }

    if (iData.RoleMessageType == 1)
    {
      m_Lab_MainName.text = string.Empty;
      m_Lab_MainSec.text = string.Empty;
      m_MainVoice.SetActive(false);

      if (iData.RoleitemSaveData != null && iData.RoleitemSaveData.itemId > 0)
      {
        m_Lab_WorldChat.text = "【" + ItemUtil.SetItemNameAndColor(iData.RoleitemSaveData.itemId) + "】";
      }
      else
      {
        m_Lab_WorldChat.text = iData.RoleMessage;
      }
    }
    else
    {
      if (iData.channel != EChannel.System)
      {
        m_Lab_WorldChat.text = string.Empty;
        m_Lab_MainName.SetActive(true);
        m_Lab_MainSec.SetActive(true);
        m_MainVoice.SetActive(true);

        m_Lab_MainName.text = iData.TalkRoleName;
        m_Lab_MainSec.text = iData.VoiceSec + "s";
      }
      else
      {
        if (iData.RoleMessageType == 2)
        {
          m_Lab_WorldChat.text = iData.RoleMessage;
          m_MainVoice.SetActive(false);
          m_Lab_MainName.SetActive(false);
          m_Lab_MainSec.SetActive(false);
        }
      }
    }

    GameObject BackGround = m_ChatInMain.FindChild("Background").gameObject;

    BackGround.SetActive(true);

    // Each new preview restarts the 15-second timer, so the preview hides 15 seconds after the
    // latest message.
    if (m_IsTimeup)
    {
      CancelInvoke("InvokeChatShow");
      Invoke("InvokeChatShow", 15f);
    }
    else
    {
      m_IsTimeup = true;
      Invoke("InvokeChatShow", 15f);
    }
  }

  //呼叫停止訊息
  private void InvokeChatShow()
  {
    m_ChatInMain.FindChild("Background").gameObject.SetActive(false);
    m_ChatInMain.FindChild("Btn_Chat/Label_Digital").gameObject.SetActive(false);

    CancelInvoke("InvokeChatShow");
    m_IsTimeup = false;
    m_IsChatInMain = false;
  }

  //開始執行計算未讀取訊息數量
  public void InitTagCount()
  {
    MsgCountList.Clear();
    MsgCountList.Add(Singleton<Chat>.Inst.whisperMessageCount);
    D.Log("InitTagCount _ whisper" + Singleton<Chat>.Inst.whisperMessageCount);
    MsgCountList.Add(Singleton<Chat>.Inst.worldMessageCount);
    MsgCountList.Add(Singleton<Chat>.Inst.guildMessageCount);
    MsgCountList.Add(Singleton<Chat>.Inst.systemMessageCount);
  }

  //未讀取訊息符號提示
  public void UpDateTag()
  {
    GameObject MsgTipObj;
    for (int i = 0; i < MsgCountList.Count; i++)
    {
      MsgTipObj = ChannelMaxList[i].FindChild("Animation/Sprite_ChatTip").gameObject;

      // The whisper badge reads the live count; index 1 (world) is skipped and never shows a badge
      // here.
      if (i == 0)
      {
        if (Singleton<Chat>.Inst.whisperMessageCount > 0)
        {
          MsgTipObj.SetActive(true);
        }
        else
        {
          MsgTipObj.SetActive(false);
        }
      }
      else if (i == 1)
      {
        continue;
      }
      else
      {
        if (MsgCountList[i] > 0)
        {
          MsgTipObj.SetActive(true);
        }
        else
        {
          MsgTipObj.SetActive(false);
        }
      }
    }
  }

  //點擊私訊角色icon後消除提示型號
  public void WehisperRole(ChatData iData)
  {
    if (iData.TalkRoleId == Singleton<Role>.Inst.roleId)
    {
      for (int i = 0; i < WhisperMsgCountList.Count; i++)
      {
        if (WhisperMsgCountList[i].RoleId == iData.RecRoleId)
        {
          WhisperMsgCountList[i].RoleMsgCount = 0;
        }

        D.Log(WhisperMsgCountList[i].RoleName + WhisperMsgCountList[i].RoleMsgCount);
      }
    }
  }

  public void UpDateAllMaxTag()
  {
    int TagCountForJudge = 0;
    // The main-screen badge counts only whisper and guild unread messages, not world or system.
    TagCountForJudge = Singleton<Chat>.Inst.whisperMessageCount + Singleton<Chat>.Inst.guildMessageCount;

    GameObject _Obj = m_ChatInMain.FindChild("Btn_Chat/Animation/Sprite_ChatTip").gameObject;
    UISprite _Spr = _Obj.GetComponent<UISprite>();
    if (TagCountForJudge > 0)
    {
      _Obj.SetActive(true);
      _Spr.alpha = 1f;
    }
    else
    {
      _Obj.SetActive(false);
    }
  }

  public void UpDateWhisperListTag(uint iId)
  {
    // The unread tick on the contact list is raised only while the list itself is visible, with no
    // conversation open.
    if (m_ChannelType == EChannel.Whisper && m_CurrentWhisperId == 0)
    {
      int CheckCount = 0;
      for (int i = 0; i < ChatWhisperList.Count; i++)
      {
        if (ChatWhisperList[i].RoleId == iId)
        {
          ChatWhisperList[i].RoleMsgCount += 1;
          for (int j = 0; j < m_WhisperListCount; j++)
          {
            if (ScrollViewList[j].m_RoleId == iId)
            {
              GameObject SprTipObj = ScrollViewList[j].FindChild("Animation/ICON1/Sprite_ChatTip").gameObject;
              SprTipObj.SetActive(true);
            }
          }
        }
        else
        {
          CheckCount++;
        }
      }

      // If the sender is not in the contact list at all, the list is asked to refresh from the
      // server.
      if (CheckCount == ChatWhisperList.Count)
      {
        UpDateWhisperData();
      }
    }
  }

  //世界公會點擊後消除頻道符號
  private void UpDateChannelTip(GameObject iObj)
  {
    for (int i = 0; i < m_ChannelMax; i++)
    {
      if (iObj.name == ChannelMaxList[i].name)
      {
        GameObject _Obj = ChannelMaxList[i].FindChild("Animation/Sprite_ChatTip").gameObject;
        _Obj.SetActive(false);
      }
    }
  }

  // 進入聊天UI時,清掉未讀數量
  public void UpdateTagCount()
  {
    switch (m_ChannelType)
    {
      case EChannel.System:
        Singleton<Chat>.Inst.systemMessageCount = 0;
        break;
      case EChannel.World:
        Singleton<Chat>.Inst.worldMessageCount = 0;
        break;
      case EChannel.Whisper:
        // Whisper unread counts are per contact and are cleared when a conversation opens, not
        // here.
        break;
      case EChannel.Guild:
        Singleton<Chat>.Inst.guildMessageCount = 0;
        break;
    }
    InitTagCount();
  }

  ///表情符號
  public void EmojiUI_OnClick()
  {
    if (!m_IsEmojiUIOpen)
    {
      m_EmojiUI.SetActive(true);
      m_IsEmojiUIOpen = true;
    }
    else
    {
      m_EmojiUI.SetActive(false);
      m_IsEmojiUIOpen = false;
    }
  }

  public void EmojiIcon_OnClick(GameObject iObj)
  {
    string _Value = m_Inp_Message.value;
    string _Str = "[img=" + iObj.name + "]";
    int _StrLength = _Value.Length;
    // The combined text including the emoji tag must stay under 25 characters; the tag alone is
    // "[img=" + name + "]", so a 5-character name costs 11.
    if (_Value.Length + _Str.Length < 25)
    {
      // The tag is appended only if the clicked name matches a loaded emoji entry.
      for (int i = 0; i < EmojiDataList.Count; i++)
      {
        if (EmojiDataList[i].name == iObj.name)
        {
          m_Inp_Message.value = _Value + "[img=" + iObj.name + "]";
        }
      }
    }
    else
    {
      UIs.AddCenterMessage(Text.Get(5136));
    }
  }

  private void InitEmoji()
  {
    // Entries are appended on every open without clearing, so the list grows with duplicates;
    // lookups still find a match.
    foreach (KeyValuePair<int, EmojiData> pair in Singleton<Data>.Inst.emojiData)
    {
      EmojiDataList.Add(pair.Value);
    }
  }

  public void OpenBagUI()
  {
    //點過就不能跳出去現在
    if (!m_IsItemOnly)
    {
      OpenBag_CloseChat();
    }
    else
    {
      // While an item link is pending the bag stays closed unless the player removed the link
      // text.
      if (!m_Inp_Message.text.Contains("【" + chooseItem.name + "】"))
      {
        m_IsItemOnly = false;
        OpenBag_CloseChat();
      }
      else
      {
        UIs.AddCenterMessage(Text.Get(2419));
        m_IsItemOnly = true;
      }
    }

    UISociety ui1 = UIs.GetUI<UISociety>();

    //如果要開背包的話 把公會的UI關掉
    if (ui1 != null && ui1.isVisible)
    {
      UIs.CloseUI<UISociety>();
      Singleton<Society>.Inst.m_IsOpenBagFromGuild = true;
    }
  }

  private void OpenBag_CloseChat()
  {
    UIs.OpenUI<UIBag>(true);
    m_ChatInMain.SetActive(true);
    m_ChannelKind.SetActive(false);
    m_PlayerMsgObj.SetActive(false);
    m_ChatObj.SetActive(false);
  }

  public void Chat_ItemInfo(ItemSaveData _Data)
  {
    m_ChatInMain.SetActive(false);
    m_ChannelKind.SetActive(true);
    m_ChatObj.SetActive(true);
    chooseItem = _Data;
    m_Inp_Message.value += "【" + _Data.name + "】";
    m_IsItemOnly = true;
  }

  //點擊聊天中的文字 是物品，顯示物品訊息


  /// ///////語音
  public void ChatFrame_OnClick(GameObject iObj)
  {

    UIButton btn = iObj.GetComponent<UIButton>();
    int _ItemId = 0;
    // Rows are named "Chat" + index in ReSetPosAndData, so Substring(4) recovers the message index
    // into the current channel list; "Chat12" gives 12.
    string SObjName = iObj.name.Substring(4);
    int ObjName = 0;
    ObjName = int.Parse(SObjName);

    if (m_ChannelType == EChannel.Whisper)
    {
      if (Singleton<Chat>.Inst.whisperMessage[ObjName].RoleMessageType == 2)
      {
        if (Singleton<Chat>.Inst.m_IsVoicePlaying)
        {
          UIs.AddCenterMessage(Text.Get(2380));
        }
        else if (!m_IsVoiceCD)
        {
          D.Log("m_IsVoiceCD = " + m_IsVoiceCD);
          uint iChatID = Singleton<Chat>.Inst.whisperMessage[ObjName].RoleChatId;
          uint iTalkID = Singleton<Chat>.Inst.whisperMessage[ObjName].TalkRoleId;
          uint iRecID = Singleton<Chat>.Inst.whisperMessage[ObjName].RecRoleId;
          Send_GetVoicePlayData(iChatID, iTalkID, iRecID);
          VoiceTime();
        }
        else
        {
          UIs.AddCenterMessage(Text.Get(622460));
        }
      }
      else
      {
        if (Singleton<Chat>.Inst.whisperMessage[ObjName].RoleitemSaveData == null) { return; }
        if (Singleton<Chat>.Inst.whisperMessage[ObjName].RoleitemSaveData.itemId > 0)
        {
          _ItemId = Singleton<Chat>.Inst.whisperMessage[ObjName].RoleitemSaveData.itemId;
          UIs.current.OpenPropsHint(iObj, _ItemId);
        }
      }
    }
    else if (m_ChannelType == EChannel.World)
    {
      if (Singleton<Chat>.Inst.worldMessage[ObjName].RoleMessageType == 2)
      {
        if (Singleton<Chat>.Inst.m_IsVoicePlaying)
        {
          UIs.AddCenterMessage(Text.Get(2380));
        }
        else if (!m_IsVoiceCD)
        {
          uint iChatID = Singleton<Chat>.Inst.worldMessage[ObjName].RoleChatId;
          uint iTalkID = Singleton<Chat>.Inst.worldMessage[ObjName].TalkRoleId;
          Send_GetVoicePlayData(iChatID, iTalkID, 0);
          VoiceTime();
        }
        else
        {
          UIs.AddCenterMessage(Text.Get(622460));
        }
      }
      else
      {
        if (Singleton<Chat>.Inst.worldMessage[ObjName].RoleitemSaveData == null) { return; }
        if (Singleton<Chat>.Inst.worldMessage[ObjName].RoleitemSaveData.itemId > 0)
        {
          _ItemId = Singleton<Chat>.Inst.worldMessage[ObjName].RoleitemSaveData.itemId;
          UIs.current.OpenPropsHint(iObj, _ItemId);
        }
      }
    }
    else if (m_ChannelType == EChannel.Guild)
    {
      if (Singleton<Chat>.Inst.guildMessage[ObjName].RoleMessageType == 2)
      {
        if (Singleton<Chat>.Inst.m_IsVoicePlaying)
        {
          UIs.AddCenterMessage(Text.Get(2380));
        }
        else if (!m_IsVoiceCD)
        {
          uint iChatID = Singleton<Chat>.Inst.guildMessage[ObjName].RoleChatId;
          uint iTalkID = Singleton<Chat>.Inst.guildMessage[ObjName].TalkRoleId;
          Send_GetVoicePlayData(iChatID, iTalkID, 0);
          VoiceTime();
        }
        else
        {
          UIs.AddCenterMessage(Text.Get(622460));
        }
      }
      else
      {
        if (Singleton<Chat>.Inst.guildMessage[ObjName].RoleitemSaveData == null) { return; }
        if (Singleton<Chat>.Inst.guildMessage[ObjName].RoleitemSaveData.itemId > 0)
        {
          _ItemId = Singleton<Chat>.Inst.guildMessage[ObjName].RoleitemSaveData.itemId;
          UIs.current.OpenPropsHint(iObj, _ItemId);
        }
      }
    }
    // System 只有物品可以點
    else if (m_ChannelType == EChannel.System)
    {
      if (Singleton<Chat>.Inst.systemMessage[ObjName].RoleitemSaveData == null)
      {
        btn.enabled = false;
        return;
      }

      if (Singleton<Chat>.Inst.systemMessage[ObjName].RoleitemSaveData.itemId > 0)
      {
        _ItemId = Singleton<Chat>.Inst.systemMessage[ObjName].RoleitemSaveData.itemId;
        UIs.current.OpenPropsHint(iObj, _ItemId);
      }
    }
  }

  //發送語音請求
  private void Send_GetVoicePlayData(uint iChatID, uint iTalkID, uint iRecID)
  {
    if (Singleton<Chat>.Inst.m_IsVoicePlaying)
    {
      UIs.AddCenterMessage(Text.Get(2380));
      return;
    }

    // A clip that matches the last played record replays locally, and one the manager already
    // holds plays without a request.
    if (MVoiceRecordingMgr.Self.m_OldRecordID == iChatID)
    {
      MVoiceRecordingMgr.Self.m_OldRecord.Play();
      return;
    }

    if (MVoiceRecordingMgr.Self.Play(iChatID))
    {
      return;
    }

    Packet rPacket = Packet.GetTemp();
    rPacket.Add((byte)m_ChannelType);
    rPacket.Add(iChatID);
    rPacket.Add(iTalkID);
    // The receiver id is part of the voice request only in whisper chat.
    if (m_ChannelType == EChannel.Whisper)
    {
      rPacket.Add(iRecID);
    }
    D.Log("==================================9_14啦");
    ClientSocket.Send(9, 14, rPacket);

  }
  #endregion
  #region Private
  //抓出頻道種類
  private void ChannelKind()
  {
    GameObject ChannelKindList;
    GameObject _OrganObj = FindChild("BackplaneObject1/Slide/Object01/GUI").gameObject;
    for (int i = 0; i < m_ChannelMax; i++)
    {
      // Tabs must be named Btn_Tab1 to Btn_Tab4 in order; index 0 is whisper, 1 world, 2 guild, 3
      // system throughout this class.
      ChannelKindList = _OrganObj.FindChild("Btn_Tab" + (i + 1)).gameObject;
      ChannelMaxList.Add(ChannelKindList);
    }

    ChannelMaxList[0].FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(175);
    ChannelMaxList[1].FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(178);
    ChannelMaxList[2].FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(181);
    ChannelMaxList[3].FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(183);

  }

  //拿資料開友在聊天室中
  private void RoleFrame_OnClick(GameObject iObj)
  {
    uint iRoleID = iObj.GetComponent<UIHeroFrame>().m_RoleId;
    Singleton<Friends>.Inst.SendGetDetailInfo(iRoleID, EOpeningUI.Chat, ETeamKind.Non, false);
  }

  //關閉
  public void Close_OnClick()
  {
    D.Log("m_ChannelType" + m_ChannelType);

    m_Inp_Message.value = string.Empty;
    m_CurrentWhisperId = 0;
    m_ChatInMain.SetActive(true);
    m_ChannelKind.SetActive(false);
    m_PlayerMsgObj.SetActive(false);
    m_ChatObj.SetActive(false);
    UpDateAllMaxTag();
    m_IsUIOpen = false;

    VoiceRecordEnable(false);

    Singleton<RookieMissionMgr>.Inst.SetMissionVisible(true);
  }

  public void SetChatRoleInfo(UIHeroFrame iFrame, byte iIcon, byte iVIP
     , ushort iLV, byte iBoxId)
  {
    iFrame.SetChatRoleInfo(iIcon, iVIP, iLV, iBoxId);
  }

  //給兩個對話框 一個是聊天位置 一個是私聊列表位置
  private void InitWhisperFrameObj()
  {
    UIFrame UI = UIs.GetUI<UIFrame>();

    GameObject HeroFrmaeObj = UI.GetHeroFrameObj();
    HeroFrmaeObj.transform.parent = m_PlayerMsgObj.FindChild("Drag/Object1/Animation").transform;
    HeroFrmaeObj.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
    HeroFrmaeObj.transform.localPosition = new Vector3(-145f, 0f, 0f);

    GameObject HeroFrmaeObj2 = UI.GetHeroFrameObj();
    HeroFrmaeObj2.transform.parent = m_ChatObj.FindChild("Object1").transform;
    HeroFrmaeObj2.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
    HeroFrmaeObj2.transform.localPosition = new Vector3(-364f, 215f, 0f);

    m_WhisperFrame = HeroFrmaeObj2.GetComponent<UIHeroFrame>();
  }

  #region TeamSetp3ForFuture
  private void ForTeamChat()
  {
    ChannelMaxList[3].SetActive(false);

    Vector3 lastChannel = ChannelMaxList[3].transform.localPosition;
    ChannelMaxList[4].transform.localPosition = new Vector3(lastChannel.x
      , lastChannel.y, lastChannel.z);
  }

  #endregion

  public void UILinkOpenWord(EUILink iType)
  {
    ChatInMain_OnClick();
    if (iType == EUILink.UIChat)
    {
      ChannelType_OnClick(ChannelMaxList[1]);
    }
  }

  private void VoiceRecordEnable(bool iEnable)
  {
    m_VoiceRecordObj.SetActive(iEnable);
  }

  #endregion
}
