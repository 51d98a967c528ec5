/*
 * Drives the login screen: it picks the login path (first run, stored accounts, typed account,
 * guest, Facebook), keeps the chosen server, fills the two last-server slots and the scrolling
 * server grid, and starts the socket connection. Opening the screen runs OnOpenUI, which refreshes
 * levels, rebuilds the account list through UpdateUI and UpdateAccount, and schedules the
 * proclamation texture and first-login page with timed Invoke calls. The guest, typed-account and
 * reconnect paths run UpdateChoosed first, which settles m_CurrentServer and resets ClientSocket's
 * server list to that one server. Role fields set in the click handlers carry the account kind,
 * credentials and login kind into the connection.
 */
#define DEBUG_LEVEL_LOG

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILogin : UIController
{
    public GameObject m_UILogin;
    public Transform m_UILoginAlpha;
    public UIPopupList m_PopupList_Account;
    public UISprite m_Spr_LoginKind;
    public UISprite m_Spr_ChooseAccount;

    public UILabel m_Lab_VerNum;

    public UILabel m_Lab_FBLogin;
    public UILabel m_Lab_QuickLogin;
    public UILabel m_Lab_ChangeAccount;
    public UILabel m_Lab_ChangeServer;

    public UISprite m_Spr_Quick;
    public UISprite m_Spr_Facebook;

    public UILabel m_Lab_Quick;
    public UILabel m_Lab_Facebook;

    public UIInput m_Inp_Account;
    public UIInput m_Inp_Password;
    public UISprite m_Spr_Voice;
    public UIEventTrigger[] m_Trigger_LastServer = new UIEventTrigger[2];
    public UILabel[] m_Lab_LastServerName = new UILabel[2];
    public UISprite[] m_Spr_LastServerCareer = new UISprite[2];
    public UILabel[] m_Lab_LastServerLevel = new UILabel[2];
    public UILabel[] m_Lab_LastServerRoleName = new UILabel[2];
    public UIWaiting m_UiWaiting;
    public UILabel m_Lab_Proclamation;

    public GameObject m_ServerList;
    public UISprite m_Spr_ServerBG;
    public UIScrollView m_ScrollView_Server;
    public UIScrollController m_ScrollController;
    /// <summary>
    /// Cache of child components for each grid cell, indexed [line, item] like the scroll
    /// controller's item grid, and built once in ScrollController_OnInit.
    /// </summary>
    ServerItem[,] m_ServerItems;
    private class ServerItem
    {
        public UIEventTrigger trigger_Server;
        public UILabel         label_Name;
        public UILabel         label_Level;
        public UILabel         label_RoleName;
        public UISprite        sprite_Full;
        public GameObject      sprite_New;
    }

    /// <summary>
    /// 推薦版本（154）起 ，帳號列表加入最高玩家資料（名稱，等級）
    /// </summary>
    public static Dictionary<int, ServerAccountData> serverAccountData = new Dictionary<int, ServerAccountData>();
    /// <summary>
    /// 紀錄目前選擇的帳號
    /// </summary>
    private AccountData m_CurrentAccount;
    /// <summary>
    /// ID of the server that connect paths use; 0 means none is chosen yet, and UpdateChoosed
    /// replaces any ID that is missing from serverData.
    /// </summary>
    private ushort m_CurrentServer = 0x0000;
    /// <summary>
    /// 第一次遊戲選擇
    /// </summary>
    public GameObject m_Login1;
    /// <summary>
    /// 以後進遊戲選擇
    /// </summary>
    public GameObject m_Login2;
    /// <summary>
    /// 遊戲內選擇區 Object
    /// </summary>
    public GameObject m_ServerList_Group;
    public UILabel m_Lab_ServerName;

    /// <summary>
    /// 記錄登入的類型
    /// </summary>
    private ELoginType m_CurrentType;
    /// <summary>
    /// Set after an account is deleted, so that UpdateAccount clears the inputs instead of falling
    /// back to the first-run layout when no accounts remain.
    /// </summary>
    bool IsDeleteAccount = false;
    /// <summary>
    /// When true, picking a server in the list logs in again with ELogin.Login. It is set by
    /// ReOpenSeverList and cleared on each open.
    /// </summary>
    bool IsReBackAccount = false;

    bool m_Isopne = false;

    #region  UITextuter
    public UITexture m_TextureLogo;

    public TweenColor m_BackgroundTweenColor;
    #endregion UITextuter

    #region TW登入
    public GameObject m_TWLoginObj;
    public UIButton m_TWLoginBtn;
    public UILabel m_TWLoginLabel;
    #endregion
    public bool m_IsPlayWhiteBG = true;

    private void ScrollController_OnInit(GameObject[,] items)
    {
        // Component lookups by child name happen once here, so ScrollController_OnUpdate only
        // writes to cached references.
        m_ServerItems = new ServerItem[items.GetLength(0), items.GetLength(1)];
        for (int line = 0; line < items.GetLength(0); ++line)
        {
            for (int item = 0; item < items.GetLength(1); ++item)
            {
                m_ServerItems[line, item] = new ServerItem();
                m_ServerItems[line, item].trigger_Server = items[line, item].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
                m_ServerItems[line, item].label_Name = items[line, item].transform.FindChild("Label_Name").GetComponent<UILabel>();
                m_ServerItems[line, item].label_RoleName = items[line, item].transform.FindChild("Label_RoleName").GetComponent<UILabel>();
                m_ServerItems[line, item].label_Level = items[line, item].transform.FindChild("Label_Level").GetComponent<UILabel>();
                m_ServerItems[line, item].sprite_Full = items[line, item].transform.FindChild("Sprite_Full").GetComponent<UISprite>();
                m_ServerItems[line, item].sprite_New = items[line, item].transform.FindChild("Sprite_New").gameObject;
            }
        }
    }
    /// <summary>
    /// Maps a scroll slot to a server: dataIndex indexes ServerIdAy, and the value found there is
    /// the server ID used for serverData and serverAccountData. Returning false tells the
    /// controller the slot has no data, for example past the array end or with an ID missing from
    /// serverData.
    /// </summary>
    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // 超出範圍，或没資料
        if (Singleton<Data>.Inst.ServerIdAy == null || dataIndex >= Singleton<Data>.Inst.ServerIdAy.Length || dataIndex < 0)
        {
            return false;
        }
        dataIndex = Singleton<Data>.Inst.ServerIdAy[dataIndex];
        ServerData serverData;
        if (Singleton<Data>.Inst.serverData == null || !Singleton<Data>.Inst.serverData.TryGetValue(dataIndex, out serverData))
        {
            return false;
        }

        // The trigger carries the server ID so that Server_OnClick can read it back from
        // UIEventTrigger.current.
        m_ServerItems[lineIndex, itemIndex].trigger_Server.triggerInfo = serverData.Id;
        m_ServerItems[lineIndex, itemIndex].label_Name.text = serverData.name;
        // Role name and level show only when the account has a character on this server; otherwise
        // they are hidden and blanked.
        m_ServerItems[lineIndex, itemIndex].label_RoleName.gameObject.SetActive(serverAccountData.ContainsKey(dataIndex));
        m_ServerItems[lineIndex, itemIndex].label_RoleName.text = serverAccountData.ContainsKey(dataIndex) ? serverAccountData[dataIndex].Name.ToString() : string.Empty;
        m_ServerItems[lineIndex, itemIndex].label_Level.gameObject.SetActive(serverAccountData.ContainsKey(dataIndex));
        m_ServerItems[lineIndex, itemIndex].label_Level.text = serverAccountData.ContainsKey(dataIndex) ? "LV." + serverAccountData[dataIndex].level.ToString() : string.Empty;
        m_ServerItems[lineIndex, itemIndex].sprite_Full.gameObject.SetActive(serverData.isHot);
        m_ServerItems[lineIndex, itemIndex].sprite_New.gameObject.SetActive(serverData.isNew);

        return true;
    }
    /// <summary>
    /// Copies the current role level into the serverAccountData entry of the server logged into, so
    /// a reopened list shows the current level.
    /// </summary>
    public void ServerScrollViweUpdate()
    {
        foreach (var sAccountData in serverAccountData)
        {
            if (serverAccountData.Count > 0)
            {
                UInt16 LoginServerID = sAccountData.Value.Id;
                if (LoginServerID == Singleton<Role>.Inst.loginServerId)
                {
                    sAccountData.Value.level = Singleton<Role>.Inst.roleData.level;
                }
            }

        }
    }

    /// <summary>
    /// 元件綁訂
    /// </summary>
    protected override void OnLoadComplete()
    {
        m_Lab_Proclamation.text = Text.Get(568u);
        m_UiWaiting = UIs.GetUI<UIWaiting>();
        // Both callbacks are assigned before Initialize so the item cache is built and rows can be
        // filled.
        m_ScrollController.OnInitializeEnd = ScrollController_OnInit;
        m_ScrollController.OnItemUpdate = ScrollController_OnUpdate;
        m_ScrollController.Initialize();
        m_PopupList_Account.onDelete = Account_OnDelete;
        if (m_PopupList_Account.ambigiousFont == null)
            m_PopupList_Account.ambigiousFont = UIs.current.m_NotoSansHantFont;
    }
    /// <summary>
    /// 更新伺服器列表
    /// </summary>
    private void UpdateServerList()
    {
        // Fills the two last-server slots from the account's serverList in order. A slot gets ID 0
        // when there is no current account, fewer than i+1 servers, or an ID not in serverData,
        // and then it shows an empty name.
        for (int i = 0; i < 2; ++i)
        {
            UInt16 sid =
                (this.m_CurrentAccount != null)
                && (i < this.m_CurrentAccount.serverList.Count)
                && Singleton<Data>.Inst.serverData.ContainsKey(this.m_CurrentAccount.serverList[i])
                ? this.m_CurrentAccount.serverList[i] : (UInt16)0;

            m_Trigger_LastServer[i].triggerInfo = sid;
            m_Lab_LastServerName[i].text = Singleton<Data>.Inst.serverData.ContainsKey(sid) ? Singleton<Data>.Inst.serverData[sid].name : string.Empty;
            m_Lab_LastServerLevel[i].gameObject.SetActive(serverAccountData.ContainsKey(sid));
            m_Lab_LastServerLevel[i].text = serverAccountData.ContainsKey(sid) ? "LV " + serverAccountData[sid].level.ToString() : string.Empty;
        }
        // Scrolls the grid back to its first item and resets the view after the data may have
        // changed.
        m_ScrollController.UpdateTo(0, 0);
        m_ScrollView_Server.ResetPosition();
    }

    /// <summary>
    /// 啟用登入介面
    /// </summary>
    /// <param name="callByPrevius"></param>
    /// <param name="paramList"></param>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        UIs.CloseUI<UIContract>();

        if(m_TextureLogo.mainTexture == null)
        {
            TextureManager.ResourcesLoad(@"Texture/CaldeRaHero_Logo", m_TextureLogo);
        }

        UIChat m_Chat = UIs.GetUI<UIChat>();
        if (m_Chat != null) UIs.FreeUI<UIChat>();

        // Get9001Texture runs two seconds after opening and may chain WhenFirstLogin three seconds
        // after that.
        Invoke("Get9001Texture", 2f);

        ServerScrollViweUpdate();
        // paramList[0], when present, is read as the isLogin flag; an empty list means false.
        UpdateUI(paramList.Length >= 1 && (bool)paramList[0]);
        IsReBackAccount = false;
        m_TWLoginBtn.isEnabled = true;
        base.OnOpenUI(callByPrevius, paramList);
    }

    public void UpdateUI(bool isLogin)
    {
        // m_Spr_Voice is shown while music is off and hidden while it is on.
        if (Singleton<Setting>.Inst.musicEnable)
        {
            this.m_Spr_Voice.SetActive(false);
        }
        else
        {
            this.m_Spr_Voice.SetActive(true);
        }
        if (isLogin)
        {
            // On a fresh login the socket and the Facebook session are reset. Every known server
            // is then added to the socket's server list before the account list is rebuilt.
            MonoSingleton<ClientSocket>.Inst.Reset();
            Singleton<FBs>.Inst.Logout();
            
            if (Singleton<Data>.Inst.serverData != null)
            {
                foreach (ServerData data in Singleton<Data>.Inst.serverData.Values)
                {
                    MonoSingleton<ClientSocket>.Inst.serverList.Add(data);
                }
            }
            UpdateAccount();
        }
        else
        {
            D.Log("Here is Login_UpdateUI");
        }
    }

    /// <summary>
    /// 公告初始化，和啟用右下角跑馬燈
    /// </summary>
    public void OpenProclamation_OnClick()
    {
        UIWaiting page = UIs.GetUI<UIWaiting>();
        page.ShowAndUnshow_OnClick();
    }
    //恢復聲音設定
    public void VoiceSetting_Onclick()
    {
        if (Singleton<Setting>.Inst.musicEnable)
        {
            Singleton<Setting>.Inst.musicEnable = !Singleton<Setting>.Inst.musicEnable;
            this.m_Spr_Voice.SetActive(true);
        }
        else
        {
            Singleton<Setting>.Inst.musicEnable = !Singleton<Setting>.Inst.musicEnable;
            this.m_Spr_Voice.SetActive(false);
        }
    }

    /// <summary>
    /// 再開啟伺服器列表
    /// </summary>
    public void ReOpenSeverList()
    {
        //判斷帳號清單中 有沒有當前輸入的帳號
        D.Log(serverAccountData);
        int InputState = 0;
        string AccountCheck = string.Empty;
        //如果是TW的使用者。。。Check一定要用@gf來檢查帳號是否有重複建立。
        if (Singleton<Role>.Inst.accountKind == EAccount.GOOGLE)
        {
            AccountCheck = Singleton<Role>.Inst.loginAccount + "@gf";
        }
        else
        {
            AccountCheck = Singleton<Role>.Inst.loginAccount;
        }
        for (int i = 0; i < Singleton<Setting>.Inst.accounts.Count; i++)
        {
            if (AccountCheck == Singleton<Setting>.Inst.accounts[i].account)
            {
                InputState++;
            }
        }
        // With no saved match, the server list opens when the server reported characters or the
        // account is Google. Otherwise the code reconnects right away with ELogin.Login.
        if (InputState == 0)//若無帳號,如果伺服器有,則要進入選要登入的頁面
        {
            //伺服器如果有帳號的話 
            if (serverAccountData.Count > 0)
            {
                UpdateServerList();
                m_ServerList.gameObject.SetActive(true);
                m_Spr_ServerBG.gameObject.SetActive(true);
                IsReBackAccount = true;
            }
            else//就直接登入遊戲
                if (Singleton<Role>.Inst.accountKind == EAccount.GOOGLE)
            {
                UpdateServerList();
                m_ServerList.gameObject.SetActive(true);
                m_Spr_ServerBG.gameObject.SetActive(true);
                IsReBackAccount = true;

            }
            else//正常帳號或是一面使用
            {
                //異帳戶 伺服器到真帳戶伺服器 需重新 CONNECT
                UpdateChoosed();
                Singleton<Role>.Inst.loginKind = ELogin.Login;
                CoroutineMgr.StartCoroutineEx(MonoSingleton<ClientSocket>.Inst.ConnectAfterSocketReset(true));
            }
        }
        else
        {
            //用目前選取server的帳號登入，登入到那個伺服器
            //異帳戶 伺服器到真帳戶伺服器 需重新 CONNECT
            UpdateChoosed();
            Singleton<Role>.Inst.loginKind = ELogin.Login;
            CoroutineMgr.StartCoroutineEx(MonoSingleton<ClientSocket>.Inst.ConnectAfterSocketReset(true));
        }
    }
    /// <summary>
    /// 更新帳號列表
    /// </summary>
    public void UpdateAccount()
    {
        // The choose-account sprite shows only when accounts are saved. The loop adds each account
        // and sets the popup value on every pass, so the last saved account ends up selected.
        m_Spr_ChooseAccount.gameObject.SetActive(Singleton<Setting>.Inst.accounts.Count > 0);
        m_PopupList_Account.Clear();
        for (int i = 0; i < Singleton<Setting>.Inst.accounts.Count; ++i)
        {
            this.m_PopupList_Account.AddItem(Singleton<Setting>.Inst.accounts[i].account, Singleton<Setting>.Inst.accounts[i]);
            this.m_PopupList_Account.value = Singleton<Setting>.Inst.accounts[i].account;
            
        }

        if (Singleton<Setting>.Inst.accounts.Count > 0)
        {
            AccountInData();
        }
        else
        {
            if (!IsDeleteAccount)
            {
                FirstLogin();
            }
            else
            {
                m_Inp_Account.label.text = string.Empty;
                m_Inp_Password.label.text = string.Empty;
            }
        }
        // Empty input labels get the placeholder texts 109 and 110.
        if (string.IsNullOrEmpty(m_Inp_Account.label.text))
        {
            m_Inp_Account.label.text = Text.Get(109);
        }
        if (string.IsNullOrEmpty(m_Inp_Password.label.text))
        {
            m_Inp_Password.label.text = Text.Get(110);
        }
        this.m_Lab_Quick.text = Text.Get(108);
        this.m_Lab_Facebook.text = Text.Get(106);
        this.m_Lab_ChangeServer.text = Text.Get(126);
        m_Lab_VerNum.text = "1.0.2";
    }
    /// <summary>
    /// 在初次進遊戲使用
    /// </summary>
    private void FirstLogin()
    {
        m_CurrentType = ELoginType.First;
        m_TWLoginObj.SetActive(false);
        m_Login1.gameObject.SetActive(true);
        m_Login2.gameObject.SetActive(false);
        m_ServerList.gameObject.SetActive(true);
        m_ServerList_Group.gameObject.SetActive(false);
        m_Spr_ServerBG.gameObject.SetActive(false);
        this.m_Lab_FBLogin.text = Text.Get(106);
        this.m_Lab_QuickLogin.text = Text.Get(105);
        this.m_Lab_ChangeAccount.text = Text.Get(124);
        UpdateChoosed();
    }
    /// <summary>
    /// 帳號資料有設定才使用
    /// </summary>
    private void AccountInData()
    {
        m_CurrentType = ELoginType.ChangeAccount;
        m_TWLoginObj.SetActive(false);
        m_Login2.gameObject.SetActive(true);
        m_ServerList_Group.gameObject.SetActive(true);
        m_ServerList.gameObject.SetActive(false);
        m_Login1.gameObject.SetActive(false);
        // The current account is matched by the input label text. Its first server present in
        // serverData becomes the current server; otherwise m_CurrentServer stays 0 and
        // UpdateChoosed picks one.
        m_CurrentAccount = null;
        m_CurrentServer = 0;
        for (int i = 0; i < Singleton<Setting>.Inst.accounts.Count; ++i)
        {
            if (Singleton<Setting>.Inst.accounts[i].account == m_Inp_Account.label.text)
            {
                m_CurrentAccount = Singleton<Setting>.Inst.accounts[i];
                for (int j = 0; j < m_CurrentAccount.serverList.Count; j++)
                {
                    if (Singleton<Data>.Inst.serverData.ContainsKey(m_CurrentAccount.serverList[j]))
                    {
                        m_CurrentServer = m_CurrentAccount.serverList[j];
                        ShowServerName();
                        break;
                    }
                }
                break;
            }
        }
        UpdateChoosed();
    }
    /// <summary>
    /// 伺服器列表的伺服器選擇
    /// </summary>
    public void Choose_OnClick()
    {
        m_ServerList.gameObject.SetActive(true);
        m_Spr_ServerBG.gameObject.SetActive(true);
        UpdateServerList();
    }
    /// <summary>
    /// 伺服器選擇區domo
    /// </summary>
    private void UpdateChoosed()
    {
        // When the current server is unknown, a recommended server is picked at random. Integer
        // Random.Range excludes its upper bound, so any index from 0 to Count-1 can come out. With
        // no recommended server, the last key enumerated stays chosen.
        if (Singleton<Data>.Inst.serverData.ContainsKey(m_CurrentServer) == false)
        {
            List<UInt16> recommendList = new List<UInt16>();
            foreach (UInt16 id in Singleton<Data>.Inst.serverData.Keys)
            {
                m_CurrentServer = id;
                if (Singleton<Data>.Inst.serverData[id].isRecommend)
                {
                    recommendList.Add(id);
                }
            }
            if (recommendList.Count > 0)
                m_CurrentServer = recommendList[UnityEngine.Random.Range(0, recommendList.Count)];
        }

        // An empty serverData leaves nothing to choose, so the label and the socket are left
        // untouched.
        if (!Singleton<Data>.Inst.serverData.ContainsKey(m_CurrentServer))
            return;
        ShowServerName();

        // The socket's server list is reset to hold only the chosen server before any connect.
        MonoSingleton<ClientSocket>.Inst.Reset();
        MonoSingleton<ClientSocket>.Inst.serverList.Add(Singleton<Data>.Inst.serverData[m_CurrentServer]);
    }

    public void Login_OnClick()
    {
        // Both inputs empty starts a quick guest login; an empty account with a typed password
        // does nothing.
        if (string.IsNullOrEmpty(this.m_Inp_Account.value))
        {
            if (string.IsNullOrEmpty(this.m_Inp_Password.value))
            {
                Quick_OnClick();
            }
        }
        else
        {
            // Accounts shorter than 4 characters show message 2009. Passwords are checked with a
            // word-character pattern and the bounds 6 and 20, and failing shows message 2004. The
            // account is lower-cased before it is stored.
            if (this.m_Inp_Account.value.Length < 4)
            {
                UIs.AddCenterMessage(Text.Get(2009), false);
            }
            else if (!TextChecker.Check(this.m_Inp_Password.value, @"^\w*$", 6, 20))
            {
                UIs.AddCenterMessage(Text.Get(2004), false);
            }
            else
            {
                Singleton<Role>.Inst.accountKind = EAccount.CALDERA;
                Singleton<Role>.Inst.loginAccount = this.m_Inp_Account.value.ToLower();
                Singleton<Role>.Inst.loginPassword = this.m_Inp_Password.value;
                Singleton<Role>.Inst.loginKind = ELogin.ServerList;
                Singleton<Role>.Inst.loginCheckCode = 0;
                UpdateChoosed();
                MonoSingleton<ClientSocket>.Inst.Connect();
            }
        }
    }

    public void Quick_OnClick()
    {
        // With stored accounts, guest registration starts at once. On first run the server list
        // opens instead, and Server_OnClick performs the registration after a server is picked.
        if (this.m_CurrentType == ELoginType.ChangeAccount)
        {
            UpdateChoosed();
            Singleton<Role>.Inst.accountKind = EAccount.GUESTS;
            Singleton<Role>.Inst.loginAccount = string.Empty;
            Singleton<Role>.Inst.loginPassword = string.Empty;
            Singleton<Role>.Inst.loginKind = ELogin.Rigister;
            Singleton<Role>.Inst.loginCheckCode = 0;
            MonoSingleton<ClientSocket>.Inst.Connect();
        }
        else if (m_CurrentType == ELoginType.First)
        {
            this.m_ServerList.SetActive(true);
            this.m_Spr_ServerBG.SetActive(true);
        }
    }

    public void Facebook_OnClick()
    {
        Singleton<FBs>.Inst.Login(FBLoginCallback);
    }

    private void FBLoginCallback(bool result)
    {
        // A failed Facebook login leaves the Role fields untouched. On success the Facebook user
        // ID and access token serve as the account and password.
        if (!result)
            return;       

        Singleton<Role>.Inst.accountKind = EAccount.FB;
        Singleton<Role>.Inst.loginAccount = Singleton<FBs>.Inst.UserId;
        Singleton<Role>.Inst.loginPassword = Singleton<FBs>.Inst.AccessToken;
        Singleton<Role>.Inst.loginKind = ELogin.ServerList;
        Singleton<Role>.Inst.loginCheckCode = 0;
        MonoSingleton<ClientSocket>.Inst.Connect();
    }

    public void Server_OnClick()
    {
        // triggerInfo must be a UInt16 ID known to serverData; anything else makes the click do
        // nothing.
        if (UIEventTrigger.current == null)
            return;
        if (UIEventTrigger.current.triggerInfo == null)
            return;
        if (!(UIEventTrigger.current.triggerInfo is UInt16))
            return;
        if (!Singleton<Data>.Inst.serverData.ContainsKey((UInt16)UIEventTrigger.current.triggerInfo))
            return;

        this.m_CurrentServer = (UInt16)UIEventTrigger.current.triggerInfo;
        ShowServerName();

        // Both branches below can run on one click, one after the other.
        if (this.IsReBackAccount)
        {
            //用目前選取server的帳號登入，登入到那個伺服器
            //異帳戶 伺服器到真帳戶伺服器 需重新 CONNECT
            UpdateChoosed();
            Singleton<Role>.Inst.loginKind = ELogin.Login;
            CoroutineMgr.StartCoroutineEx(MonoSingleton<ClientSocket>.Inst.ConnectAfterSocketReset(true));
        }

        // On first run, a pick made by an account that is neither Facebook nor Google registers a
        // new guest account on that server.
        if ((m_CurrentType == ELoginType.First) && (Singleton<Role>.Inst.accountKind != EAccount.FB ) && (Singleton<Role>.Inst.accountKind != EAccount.GOOGLE))
        {
            UpdateChoosed();
            Singleton<Role>.Inst.accountKind = EAccount.GUESTS;
            Singleton<Role>.Inst.loginAccount = string.Empty;
            Singleton<Role>.Inst.loginPassword = string.Empty;
            Singleton<Role>.Inst.loginKind = ELogin.Rigister;
            Singleton<Role>.Inst.loginCheckCode = 0;
            MonoSingleton<ClientSocket>.Inst.Connect();            
        }

        this.m_ServerList.gameObject.SetActive(false);

    }

    public void ChangeAccount_OnClick()
    {
        this.m_CurrentType = ELoginType.ChangeAccount;
        this.m_Login1.gameObject.SetActive(false);
        this.m_Login2.gameObject.SetActive(true);
        this.m_ServerList_Group.gameObject.SetActive(true);
    }

    public void Account_OnChange()
    {
        if (UIPopupList.current == null)
            return;
        if (UIPopupList.current.data == null)
            return;
        if (!(UIPopupList.current.data is AccountData))
            return;
        // Copies the picked account's name and password into the inputs and shows the sprite for
        // its login kind.
        AccountData data = (AccountData)UIPopupList.current.data;

        this.m_Inp_Account.value = data.account;
        this.m_Inp_Password.value = data.password;
        m_Spr_LoginKind.spriteName = data.GetLoginPicture();
    }

    public void Account_OnDelete(string value)
    {

        D.Log("-----------刪除" + value + "-------------");
        // Removes the per-hero skill-frame preferences saved under the deleted account's name and
        // each hero ID before the account itself is removed.
        HeroData[] HeroList = new HeroData[Singleton<Data>.Inst.m_HeroData.Count];
        Singleton<Data>.Inst.m_HeroData.Values.CopyTo(HeroList, 0);
        for (int i = 0; i < HeroList.Length; i++)
        {
            if (PlayerPrefs.HasKey(value + "_SkillFrame_" + HeroList[i].ID.ToString()))
            {
                PlayerPrefs.DeleteKey(value + "_SkillFrame_" + HeroList[i].ID.ToString());
            }
        }
        Singleton<Setting>.Inst.RemoveAccount(value);
        IsDeleteAccount = true;
        m_Inp_Account.value = string.Empty;
        m_Inp_Password.value = string.Empty;     
        UpdateAccount();
        
       
    }

    public void InputAccount_OnChange()
    {
        this.m_Spr_LoginKind.spriteName = "login_icon07";
        // Clearing the password keeps a stored password from staying paired with a newly typed
        // account name.
        this.m_Inp_Password.value = string.Empty;
    }

    private void ShowServerName()
    {
        string serverName = Singleton<Data>.Inst.serverData[m_CurrentServer].name;
        // The label shows the name without its first 8 and last 3 characters, so a 20-character
        // name yields 9 characters.
        m_Lab_ServerName.text = serverName.Substring(8, serverName.Length - 11);

    }
    public IEnumerator PlayWhiteBG(float iTime)
    {
        // After a 2-second wait, fades a white background to transparent over iTime, then fades
        // the login widgets in from alpha 0 over 1.5 seconds. When m_IsPlayWhiteBG is false it
        // only enables the button.
        m_TWLoginBtn.isEnabled = true;
        if (m_IsPlayWhiteBG == false)
        {
            yield break;
        }
        CameraController.Inst.m_WanPathTweenPos.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.4f, 0.4f, 3, 3), new Keyframe(1, 1));
        CameraController.Inst.m_WanPathTweenRot.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.4f, 0.4f, 3, 3), new Keyframe(1, 1));
        m_UILoginAlpha.GetComponent<UIWidget>().alpha = 0;
        m_BackgroundTweenColor.GetComponent<UISprite>().color = Color.white ;

        yield return new WaitForSeconds(2f);
        m_BackgroundTweenColor.ResetToBeginning();
        TweenColor.Begin(m_BackgroundTweenColor.gameObject, 1f, Color.white);
        //前台白色淡入效果
        m_BackgroundTweenColor.duration = iTime;
        m_BackgroundTweenColor.from = Color.white;
        m_BackgroundTweenColor.to = new Color(1, 1, 1, 0);
        m_BackgroundTweenColor.enabled = true;

        // iTime + (3f - iTime) adds up to 3 seconds whatever iTime is, for example 1.2 + 1.8.
        yield return new WaitForSeconds(iTime + (3f-iTime));
        //阿波羅場景淡入
        TweenAlpha _TweenAlpha = TweenAlpha.Begin(m_UILoginAlpha.gameObject, 1.5f, 0);
        _TweenAlpha.ResetToBeginning();
        _TweenAlpha.from = 0;
        _TweenAlpha.to = 1;
        _TweenAlpha.enabled = true;
    }

    void Get9001Texture()
    {
        m_UiWaiting.Get9901Texture();
        // CancelInvoke stops every pending Invoke on this component. WhenFirstLogin is then
        // scheduled only while m_IsFirstLogin is false.
        CancelInvoke();
        if (!m_IsFirstLogin)
        {
            Invoke("WhenFirstLogin", 3f);
        }
    }

    bool m_IsProclamation = false;
    bool m_IsFirstLogin = false;

    void WhenFirstLogin()
    {
        m_UiWaiting.OpenInLogin();
        // Setting the flag makes later openings skip WhenFirstLogin for the life of this
        // component.
        m_IsFirstLogin = true;
    }
}
