/*
 * Drives a waiting and loading overlay whose look is chosen by an EWaiting kind passed as the
 * first parameter when the UI opens. The overlay stays open until every kind that opened it has
 * been closed. OnOpenUI records the kind in a set and sets up masks, tips and textures. Update
 * then either polls progress from resource download, data load, UI load or stage load, or runs
 * spinner and disconnect timers for network waits. OnCloseUI removes a kind, and while others
 * remain it picks the next one and refuses the close. Alongside this it runs a repeating fade over
 * hero pictures, a three-tab proclamation panel fed by text split from Data.Inst.FTP_Word, and a
 * pair of guidance textures where one is shown while the next is preloaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWaiting : UIController
{
    public enum EWaiting
    {
        None,
        Data,
        Protocol,
        Stage,
        Connect,
        AllowLogin,
        ExternalSDK,
        FacebookSDK,
        IxmetorURL,
        ForceClose,
        LoadUI,
        DelayLoadUI,
    }
    public GameObject m_WaitMask;
    public UISprite m_Spr_Wait;
    public GameObject m_ProgressMask;
    public UISprite m_Sprite_Background2;
    public UILabel m_Lab_LoadingTips;
    public UIProgressBar m_ProgressBar_Loading;
    public UILabel m_Lab_LoadingInfo;
    public GameObject m_ProclamationUI;
    public GameObject m_Btn_GameProclamation;
    public UILabel m_Lab_GameProclamation;
    public GameObject m_Btn_Activities;
    public UILabel m_Lab_Activities;
    public GameObject m_Btn_Explain;
    public UILabel m_Lab_Explain;
    public GameObject m_Btn_Voice_Contral;
    public UISprite m_Spr_Voice;
    public GameObject m_Btn_Proclamation;
    public UILabel m_Lab_Proclamation;
    public GameObject m_ScrollView;
    public UILabel m_Lab_ScrollView;
    public BoxCollider m_BoxCollider;
    public GameObject m_Btn_Close;
    /// <summary>
    /// Set by InitTexture so its texture loads happen only once per instance.
    /// </summary>
    bool m_IsInit = false;
    /// <summary>
    /// Guards the one-time default tab highlight in OnOpenUI.
    /// </summary>
    bool m_IsBtnInit = false;
    /// <summary>
    /// Tracks whether ShowAndUnshow_OnClick currently has the proclamation panel open while no
    /// login UI exists.
    /// </summary>
    private bool IsProclamationShow;
    /// <summary>
    /// Set by LoadTextWord; Mask_OnClick refreshes the tip in Data mode only once this is true.
    /// </summary>
    private bool m_IsText = false;
    /// <summary>
    /// Set when a Connect or AllowLogin wait opens and consumed by the next Stage open, which then
    /// keeps the current guidance texture instead of loading or swapping one.
    /// </summary>
    private bool m_Login = false;
    private bool m_IsInGame = false;
    /// <summary>
    /// False until the first Stage open outside the login path loads BG_9901; later Stage opens
    /// swap in the preloaded texture instead.
    /// </summary>
    public bool m_IsFTPTexture = false;
    string m_Str_Word;
    /// <summary>
    /// Number of proclamation tabs; loops that index m_WaitingList by this count assume InitBtn has
    /// added all three.
    /// </summary>
    private const int m_BtnCount = 3;
    /// <summary>
    /// Proclamation text sections from WordSplit, indexed the same as the m_WaitingList tabs; while
    /// null, the tab handlers do nothing.
    /// </summary>
    private string[] m_StrAy;
    /// <summary>
    /// Tab button objects in the order Proclamation, Activities, Explain, filled by InitBtn.
    /// </summary>
    List<GameObject> m_WaitingList = new List<GameObject>();
    /// <summary>
    /// Every wait kind currently holding the overlay open; OnCloseUI lets the UI close only when
    /// this set is empty.
    /// </summary>
    HashSet<UIWaiting.EWaiting> m_HashSetWaiting = new HashSet<EWaiting>();
    public SpringPanel springPanel;
    private Color m_Color;
    public GameObject m_BackGround;

    public UITexture m_GuidanceTexture1;
    public UITexture m_GuidanceTexture2;
    public UIWaiting.EWaiting kind { get { return this.waitingKind; } }

    private EGameState lastGameState = EGameState.None;
    /// <summary>
    /// The kind whose visuals Update drives; the latest opened kind, a kind picked from the set by
    /// OnCloseUI, or None after the last close.
    /// </summary>
    private UIWaiting.EWaiting waitingKind = EWaiting.None;
    /// <summary>
    /// Message numbers recorded by a Protocol open; a Protocol close must present the same pair to
    /// remove that wait.
    /// </summary>
    private byte msgNo;
    private byte subNo;
    /// <summary>
    /// Last progress value shown; reset to -1 on open so the first frame always differs from real
    /// progress and redraws the label.
    /// </summary>
    private float latestProgress;
    private float currentProgress;
    /// <summary>
    /// Time.time after which the spinner appears; 0 means it was already shown or never armed.
    /// </summary>
    private float showWaitTime;
    /// <summary>
    /// Time.time after which Update opens the disconnect check box.
    /// </summary>
    private float disconnectTime;
    /// <summary>
    /// Time.time of the next socket check during Stage loading; pushed 10 seconds ahead each time
    /// it fires.
    /// </summary>
    private float loadingTime;
    public GameObject m_HeroTextureObj;
    public UITexture m_HeroTexture;
    private int lastBeautyIndex = -1;
    public TweenAlpha m_TweenAlpha;
    /// <summary>
    /// Seconds per fade and the interval of the repeating OnTweenFinish call.
    /// </summary>
    private const float m_PlaySec = 3.5f;
    /// <summary>
    /// m_IsPlay becomes true after a fade-in finishes, so the next OnTweenFinish fades out; this
    /// flag marks a running fade-out so its finish resets both.
    /// </summary>
    private bool m_IsHeroTextureLoop = false;
    /// <summary>
    /// True while OpenInLogin's panel is shown over a login UI; ShowAndUnshow_OnClick uses it to
    /// toggle that panel.
    /// </summary>
    private bool m_IsLoginOpen = false;
    /// <summary>
    /// Makes the scroll collider get centered only on the first panel opening, whether from
    /// ShowAndUnshow_OnClick or OpenInLogin.
    /// </summary>
    private bool m_IsFirst = false;
    private bool m_IsPlay = false;
    #region MonoScript
    /// <summary>
    /// Acts only for Data, Stage, Protocol, Connect and AllowLogin; other kinds keep the static
    /// visuals set at open.
    /// </summary>
    void Update()
    {
        switch (this.waitingKind)
        {
            case UIWaiting.EWaiting.Data:
                {
                    switch (Main.Loadstate)
                    {
                        // Resource download phase: bar and label follow the resource-management
                        // state, not the RMS.loadProgress value tracked just below.
                        case EGameState.LoadAssets:
                            currentProgress = RMS.loadProgress;
                            if (latestProgress != currentProgress)
                            {
                                latestProgress = currentProgress;
                            }
                            switch (RMSGlobal.m_RMSState)
                            {
                                case ERMSState.Checking:
                                    {
                                        m_Lab_LoadingInfo.text = string.Format("{0} {1}", Text.RMSCheck, RMSGlobal.m_CurFileProgressStr);
                                        m_ProgressBar_Loading.value = RMSGlobal.m_CurFilePercent;
                                    }
                                    break;
                                case ERMSState.DLingZip:
                                    {
                                        // Bytes received over total bytes, e.g. 5,000,000 of
                                        // 20,000,000 gives 0.25.
                                        float percentage = (float)RMSGlobal.CurFlow_Size / (float)RMSGlobal.Total_Size;
                                        m_Lab_LoadingInfo.text = RMS.loadText;
                                        m_ProgressBar_Loading.value = percentage;
                                    }
                                    break;
                                case ERMSState.DLAssetsBundle:
                                    {
                                        // Files downloaded over files expected; 30 of 120 gives
                                        // 0.25 and the label shows 25.0%.
                                        var percent = (float)RMSGlobal.m_CurDownLoadCount / RMSGlobal.m_AllDownLoadCount;
                                        m_Lab_LoadingInfo.text = string.Format("{0} {1}%", Text.RMSDownload, (percent * 100).ToString("F1"));
                                        m_ProgressBar_Loading.value = percent;
                                    }
                                    break;
                                case ERMSState.DeCompressing:
                                    {
                                        var percent = (float)RMSGlobal.CurFlow_Size / RMSGlobal.Total_Size;
                                        m_Lab_LoadingInfo.text = string.Format("{0} {1}%", Text.RMSCompress, (percent * 100).ToString("F1"));
                                        m_ProgressBar_Loading.value = percent;
                                    }
                                    break;
                            }
                        break;
                        // Data loading fills only the first quarter of the bar: progress 1 maps to
                        // 0.25, shown as 25%.
                        case EGameState.LoadData:
                        {
                            currentProgress = Data.Inst.loadProgress;
                            if (latestProgress != currentProgress)
                            {
                                //进度条
								m_ProgressBar_Loading.gameObject.SetActive(true);
                                // For progress between 0 and 1 the clamp leaves the value
                                // unchanged, so label and bar agree.
                                m_Lab_LoadingInfo.text = string.Format("{0} {1}", Text.Get(2024) + "-Data", Mathf.Clamp(currentProgress * 0.25F, 0, 0.5F).ToString("P0"));
                                m_ProgressBar_Loading.value = currentProgress * 0.25F;
                                latestProgress = currentProgress;
                            }
                        }
                        break;
                        // UI loading fills the remaining three quarters as 0.25 + p * 0.75, so p =
                        // 0.4 gives 0.55, shown as 55%, and p = 1 fills the bar.
                        case EGameState.LoadUI:
                        {
                            currentProgress = UIs.loadProgress;
                            if (latestProgress != currentProgress)
                            {
                                m_ProgressBar_Loading.gameObject.SetActive(true);
                                m_Lab_LoadingInfo.text = string.Format("{0} {1}", Text.Get(2024) + "-LoadUI", Mathf.Clamp(0.25F + (currentProgress * 0.75F), 0, 1F).ToString("P0"));
                                m_ProgressBar_Loading.value = 0.25F + (currentProgress * 0.75F);
                                latestProgress = currentProgress;
                            }
                        }
                        break;
                    }
                    lastGameState = Main.Loadstate;

                }
                break;
            case UIWaiting.EWaiting.Stage:
                {
                    m_ProgressMask.SetActive(true);
                    currentProgress = PlantController.loadProgress;
                    if (latestProgress != currentProgress)
                    {
                        m_ProgressBar_Loading.gameObject.SetActive(true);
                        m_Lab_LoadingInfo.text = string.Format("{0} {1}", Text.Get(2025) + "-Stage", currentProgress.ToString("P0"));
                        m_ProgressBar_Loading.value = currentProgress;
                        latestProgress = currentProgress;
                    }
                }
                // Every 10 seconds while a stage loads, a socket that is not Connected is reset
                // and reconnected in a coroutine; the first check comes 10 seconds after the Stage
                // open.
                if (loadingTime > 0 && Time.time > loadingTime)
                {
                    loadingTime = Time.time + 10;
                    if(ClientSocket.Inst.asyncState != ENetStatus.Connected)
                    {
                        CoroutineMgr.StartCoroutineEx(ClientSocket.Inst.ConnectAfterSocketReset(true));
                    }
                }
                break;
            // Network waits hide the bar; the spinner appears only if the wait lasts past one
            // second, and from the 15-second mark each frame calls OpenDisconnectChckBox(true),
            // since the deadline stays set.
            case UIWaiting.EWaiting.Protocol:
	        case UIWaiting.EWaiting.Connect:
            case UIWaiting.EWaiting.AllowLogin:
            {
                m_ProgressBar_Loading.gameObject.SetActive(false);
                if (showWaitTime > 0 && Time.time > showWaitTime)
                {
                    showWaitTime = 0;
                    m_Spr_Wait.gameObject.SetActive(true);
                }
                if(disconnectTime > 0 && Time.time > disconnectTime)
                {
                    ClientSocket.Inst.OpenDisconnectChckBox(true);
                }
            }
                break;
        }
    }

    /// <summary>
    /// Hides the progress and proclamation panels, splits the FTP text if present and not yet
    /// split, starts the hero fade cycle and collects the tab buttons before the base class runs.
    /// </summary>
    protected override void OnLoadComplete()
    {
        m_ProgressMask.SetActive(false);
        m_ProclamationUI.SetActive(false);
        if (m_StrAy == null && Data.Inst.FTP_Word != null)
        {
            WordSplit();
        }

        StartRepeatTween();

        this.InitBtn();

        base.OnLoadComplete();
    }

    /// <summary>
    /// Each open adds its kind to the active set and makes it the current kind, even if other waits
    /// are active, then sets up the overlay for that kind.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        //声音开关的初始化
        if(Setting.Inst.musicEnable)
        {
            // The voice sprite is shown when music is off and hidden when on, matching
            // VoiceSetting_Onclick.
            m_Spr_Voice.SetActive(false);
        }
        else
        {
            m_Spr_Voice.SetActive(true);
        }

        // Highlights the Activities tab, index 1, the first time, matching WordSplit's default
        // text m_StrAy[1]; needs m_WaitingList already filled by InitBtn.
        if(!m_IsBtnInit)
        {
            //初始化button选择按钮。
            m_WaitingList[1].GetComponent<UIButton>().normalSprite = "button_001_D";
            m_IsBtnInit = true;
        }

        m_Lab_ScrollView.collider.enabled = true;

        // Without parameters the kind is None, which matches no case below and leaves the overlay
        // layout as it was.
        this.waitingKind = (EWaiting)(paramList.Length >= 1 ? (int)paramList[0] : 0);
        D.Log(waitingKind.ToString());
        this.latestProgress = -1;
        this.currentProgress = 0;
        if (!m_HashSetWaiting.Contains(waitingKind))
        {
            m_HashSetWaiting.Add(waitingKind);
            D.Log("Add = "+ waitingKind.ToString());
        }
        
        m_Sprite_Background2.alpha = 0.038F;
        switch (this.waitingKind)
        {
            // Data wait: shows a fixed hero picture with the progress panel, the bar at 0 and the
            // label at the check text until Update takes over.
            case UIWaiting.EWaiting.Data:
                {
                    m_HeroTexture.SetActive(true);
                    m_HeroTexture.mainTexture = Resources.Load("Texture/Ftp_Texture/BG_9920") as Texture;
                    D.Log(" m_HeroTexture.mainTexture = " + m_HeroTexture.mainTexture);
                    m_WaitMask.SetActive(false); 
                    m_ProgressMask.SetActive(true);
                    m_ProclamationUI.SetActive(false);
                    m_BackGround.SetActive(false);
                    m_Sprite_Background2.SetActive(false);
                    m_Lab_LoadingTips.SetActive(true);

                    m_Lab_LoadingTips.text = Text.FirstDownload;

                    m_Lab_LoadingInfo.gameObject.SetActive(true);
                    m_Lab_LoadingInfo.text = Text.RMSCheck;
                    m_ProgressBar_Loading.gameObject.SetActive(true);
                    m_ProgressBar_Loading.value = 0f;
                }
                break;
            case UIWaiting.EWaiting.Stage:
                {
                    m_ProgressMask.SetActive(true);
                    m_WaitMask.SetActive(false);
                    m_ProclamationUI.SetActive(false);
                    m_Btn_Voice_Contral.SetActive(false);
                    m_Btn_Close.SetActive(false);
                    m_Btn_Proclamation.SetActive(false);
                    m_BackGround.SetActive(false);
                    m_HeroTexture.SetActive(false);
                    m_Sprite_Background2.SetActive(false);
                    m_GuidanceTexture1.gameObject.SetActive(true);

                    m_Color = m_GuidanceTexture1.color;
                    m_GuidanceTexture1.color = new Color(m_Color.r, m_Color.g, m_Color.b, 1f);
                    m_Sprite_Background2.SetActive(false);

                    string s = paramList.Length >= 2 ? (string)(paramList[1]) : string.Empty;
                    m_Lab_LoadingTips.SetActive(true);
                    // Uses the caller's tip from paramList[1] if given, otherwise a random text id
                    // from 440015 to 440034, since the int overload of Random.Range excludes its
                    // maximum.
                    m_Lab_LoadingTips.text = string.IsNullOrEmpty(s) ? Text.Get((uint)UnityEngine.Random.Range(440015, 440035)) : s;
                    D.Log(m_Lab_LoadingTips.gameObject);
                    m_Lab_LoadingInfo.text = string.Empty;
                    // Three cases: right after a Connect or AllowLogin wait the current guidance
                    // texture is kept; the first other Stage open loads BG_9901; later ones swap
                    // in the texture preloaded into m_GuidanceTexture2 and start the next preload.
                    if (m_Login)
                    {
                        m_GuidanceTexture1.SetActive(true);
                        m_Login = false;
                    }
                    else if(!m_IsFTPTexture)
                    {
                        Get9901Texture();
                        m_IsFTPTexture = true;
                    }
                    else
                    {
                        ExchangeGuidanceTexture();
                        m_ProgressBar_Loading.gameObject.SetActive(true);
                        m_ProgressBar_Loading.value = 0f;
                    }

                    loadingTime = Time.time + 10F;
                }
                break;
            case UIWaiting.EWaiting.Protocol:
                m_WaitMask.SetActive(true);
                m_ProgressBar_Loading.gameObject.SetActive(false);
                m_Spr_Wait.gameObject.SetActive(false);
                m_ProgressMask.SetActive(false);
                showWaitTime = Time.time + 1F;
                disconnectTime = Time.time + 15F;
                // These numbers must arrive as boxed bytes, because unboxing a boxed int to byte
                // throws InvalidCastException.
                this.msgNo = paramList.Length >= 2 ? (byte)paramList[1] : (byte)0;
                this.subNo = paramList.Length >= 3 ? (byte)paramList[2] : (byte)0;
                break;
            case UIWaiting.EWaiting.Connect:
            case UIWaiting.EWaiting.AllowLogin:
                {
                    
                    // m_Login makes the following Stage open keep the current guidance texture.
                    m_Login = true;
                    m_IsInGame = true;
                    m_WaitMask.SetActive(true);
                    m_Spr_Wait.gameObject.SetActive(false);
                    m_ProgressMask.SetActive(false);
                    m_ProgressBar_Loading.gameObject.SetActive(false);
                    showWaitTime = Time.time + 1F;
                    disconnectTime = Time.time + 15F;
                }
                break;
            case EWaiting.LoadUI:
            case EWaiting.DelayLoadUI:
                {
                    m_WaitMask.SetActive(false);
                    m_Spr_Wait.gameObject.SetActive(false);
                    // These arm the same timers as the network waits, but Update acts on them only
                    // while the current kind is Protocol, Connect or AllowLogin.
                    showWaitTime = Time.time + 1F;
                    disconnectTime = Time.time + 15F;
                }
                break;
            // SDK waits show the spinner at once and arm no timers.
            case UIWaiting.EWaiting.ExternalSDK:
                m_WaitMask.SetActive(true);
                m_ProgressMask.SetActive(false);
                m_Spr_Wait.gameObject.SetActive(true);
                break;
            case UIWaiting.EWaiting.FacebookSDK:
                m_WaitMask.SetActive(true);
                m_ProgressMask.SetActive(false);
                m_Spr_Wait.gameObject.SetActive(true);
                break;
        }

        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// Completion handler for guidance texture loads, with parameter as the target UITexture. A
    /// null texture starts a new load of another random name into m_GuidanceTexture2; otherwise the
    /// target's previous texture is released by name before the new one is assigned.
    /// </summary>
    void Callback(Texture texture, object parameter)
    {
        if(parameter == null)
            return;

        if(!(parameter is UITexture))
            return;

        if(texture == null)
        {
            TextureManager.Load(GetRandomTextureName(), Callback, m_GuidanceTexture2, ResourceManagement.ResAllocKind.Fixed);
            return;
        }
        var targetTexture = parameter as UITexture;
        if (targetTexture.mainTexture != null)
        {
            TextureManager.GetSingleton().ReleaseAsset(targetTexture.mainTexture.name);
        }

        ((UITexture)parameter).mainTexture = texture;
    }

    /// <summary>
    /// Returns false to keep the overlay open; only when no wait kinds remain does it reset the
    /// kind to None and defer to the base close.
    /// </summary>
    protected override bool OnCloseUI(params object[] paramList)
    {
        if (paramList == null)
            return false;

        EWaiting closeKind = (EWaiting)(paramList.Length >= 1 ? (int)paramList[0] : 0);
        switch (closeKind)
        {
            case UIWaiting.EWaiting.Protocol:
                if (m_HashSetWaiting.Contains(closeKind))
                {
                    // A Protocol close is ignored unless its message numbers match those from the
                    // Protocol open, so a reply to another request cannot remove the wait; missing
                    // numbers count as 0.
                    if (this.msgNo != (paramList.Length >= 2 ? (byte)paramList[1] : (byte)0) || this.subNo != (paramList.Length >= 3 ? (byte)paramList[2] : (byte)0))
                    {
                        return false;
                    }
                }
                break;
        }
        // ForceClose empties the set, so the UI closes whatever waits were pending.
        if(closeKind == EWaiting.ForceClose)
        {
            this.m_HashSetWaiting.Clear();
        }
        if (m_HashSetWaiting.Contains(closeKind))
        {
            m_HashSetWaiting.Remove(closeKind);
            D.Log("Remove = "+ closeKind.ToString());
        }

        if (m_HashSetWaiting.Count != 0)
        {
            // Protocol takes priority as the next kind; otherwise the first kind the HashSet
            // enumerates is used, which has no defined order.
            if(m_HashSetWaiting.Contains(EWaiting.Protocol))
            {
                waitingKind = EWaiting.Protocol;
            }
            else
            {
                foreach (var kind in m_HashSetWaiting)
                {
                    waitingKind = kind;
                    break;
                }
            }
            // UpdateShow only toggles the masks for the new kind; timers and textures from earlier
            // opens stay as they were.
            this.UpdateShow();
            return false;
        }
        waitingKind = EWaiting.None;
        return base.OnCloseUI(paramList);
    }
    #endregion

    #region UI Button Script
    /// <summary>
    /// The clicked button, matched by object name, gets the pressed sprite and its text from
    /// m_StrAy at the same index; the others get the normal sprite. m_StrAy needs an entry for each
    /// tab index, and scrolling then resets to the top.
    /// </summary>
    public void Proclamation_OnClick(GameObject iObj)
    {
        if (m_StrAy == null)
            return;

        for (int i = 0; i < m_WaitingList.Count; i++)
        {
            if (iObj.name == m_WaitingList[i].name)
            {
                m_WaitingList[i].GetComponent<UIButton>().normalSprite = "button_001_D";
                m_WaitingList[i].GetComponent<UIButton>().hoverSprite = "button_001_D";
                m_Lab_ScrollView.text = m_StrAy[i];
            }
            else
            {
                m_WaitingList[i].GetComponent<UIButton>().normalSprite = "button_001_N";
                m_WaitingList[i].GetComponent<UIButton>().hoverSprite = "button_001_N";
            }
        }

        // The collider height read here is used to re-center it after the text change.
        Vector3 vector = m_BoxCollider.size;

        for (int i = 0; i < m_BtnCount; i++)
        {
            string sprName = iObj.name == m_WaitingList[i].name ? m_WaitingList[i].GetComponent<UIButton>().normalSprite : m_WaitingList[i].GetComponent<UIButton>().normalSprite;
            
        }

        ReSetBoxCollider(vector.y);
    }

    /// <summary>
    /// Same behavior as Proclamation_OnClick; the tab chosen depends on the clicked object's name,
    /// not on which handler ran.
    /// </summary>
    public void Activities_OnClick(GameObject iObj)
    {
        if (m_StrAy == null)
            return;

        for (int i = 0; i < m_WaitingList.Count; i++)
        {
            if (iObj.name == m_WaitingList[i].name)
            {
                m_WaitingList[i].GetComponent<UIButton>().normalSprite = "button_001_D";
                m_WaitingList[i].GetComponent<UIButton>().hoverSprite = "button_001_D";
                m_Lab_ScrollView.text = m_StrAy[i];
            }
            else
            {
                m_WaitingList[i].GetComponent<UIButton>().normalSprite = "button_001_N";
                m_WaitingList[i].GetComponent<UIButton>().hoverSprite = "button_001_N";
            }
        }
        Vector3 vector = m_BoxCollider.size;

        for (int i = 0; i < m_BtnCount; i++)
        {
            string sprName = iObj.name == m_WaitingList[i].name ? m_WaitingList[i].GetComponent<UIButton>().normalSprite : m_WaitingList[i].GetComponent<UIButton>().normalSprite;
           
        }

        ReSetBoxCollider(vector.y);
    }

    /// <summary>
    /// Same behavior as Proclamation_OnClick, selecting by the clicked object's name.
    /// </summary>
    public void Explain_OnClick(GameObject iObj)
    {
        if (m_StrAy == null)
            return;

        for (int i = 0; i < m_WaitingList.Count; i++)
        {
            if (iObj.name == m_WaitingList[i].name)
            {
                m_WaitingList[i].GetComponent<UIButton>().normalSprite = "button_001_D";
                m_WaitingList[i].GetComponent<UIButton>().hoverSprite = "button_001_D";
                m_Lab_ScrollView.text = m_StrAy[i];
            }
            else
            {
                m_WaitingList[i].GetComponent<UIButton>().normalSprite = "button_001_N";
                m_WaitingList[i].GetComponent<UIButton>().hoverSprite = "button_001_N";
            }
        }

        Vector3 vector = m_BoxCollider.size;

        for (int i = 0; i < m_BtnCount; i++)
        {
            string sprName = iObj.name == m_WaitingList[i].name ? m_WaitingList[i].GetComponent<UIButton>().normalSprite : m_WaitingList[i].GetComponent<UIButton>().normalSprite;
            
        }

        ReSetBoxCollider(vector.y);
    }

    /// <summary>
    /// BoxCollider的操作
    /// </summary>
    /// <param name="iY"></param>

    private void ReSetBoxCollider(float iY)
    {
        // Targets y = 0 and enables the spring panel so the scroll view springs back to the top,
        // then centers the collider half its height below the top: height 600 gives center y -300,
        // spanning 0 down to -600.
        springPanel.target.y = 0;    //强制回到顶部
        springPanel.enabled = true;

        m_Lab_ScrollView.collider.enabled = true;

        m_BoxCollider.center = new Vector3(390F, -iY / 2, 0F);
    }

    /// <summary>
    /// Finds the three tab buttons under m_ProclamationUI by name and appends them in the fixed
    /// order Proclamation, Activities, Explain; that index order ties each button to its m_StrAy
    /// section. Each call appends three more entries.
    /// </summary>
    private void InitBtn()
    {
        for (int i = 0; i < m_BtnCount; i++)
        {
            GameObject iObj;
            if (i == 0)
            {
                iObj = m_ProclamationUI.FindChild("Proclamation_Btn").gameObject;
            }
            else if (i == 1)
            {
                iObj = m_ProclamationUI.FindChild("Activities_Btn").gameObject;
            }
            else
            {
                iObj = m_ProclamationUI.FindChild("Explain_Btn").gameObject;
            }
            m_WaitingList.Add(iObj);
        }
    }

    /// <summary>
    /// Flips the music setting; the voice sprite marks the muted state.
    /// </summary>
    public void VoiceSetting_Onclick()
    {
        if (Singleton<Setting>.Inst.musicEnable)
        {
            Singleton<Setting>.Inst.musicEnable = !Singleton<Setting>.Inst.musicEnable;
            m_Spr_Voice.SetActive(true);
        }
        else
        {
            Singleton<Setting>.Inst.musicEnable = !Singleton<Setting>.Inst.musicEnable;
            m_Spr_Voice.SetActive(false);
        }
    }

    /// <summary>
    /// Four-way toggle: with no login UI it opens or closes the proclamation panel over the loading
    /// screen, tracked by IsProclamationShow; with a login UI it closes the panel or opens it
    /// through OpenInLogin, tracked by m_IsLoginOpen.
    /// </summary>
    public void ShowAndUnshow_OnClick()
    {
     
        UILogin login = UIs.GetUI<UILogin>();
        if (login == null && !IsProclamationShow)
        {
            m_ProclamationUI.SetActive(true);
            m_Btn_Proclamation.SetActive(false);

            //解决一进来的时候显示loading界面进度条为0的状态
            m_ProgressMask.SetActive(true);
            m_Btn_Close.SetActive(true);
            m_HeroTexture.SetActive(false);
            m_BackGround.SetActive(true);
            m_Sprite_Background2.SetActive(true);
            if (!m_IsFirst)
            {
                // Puts the collider's top at y = 0, the same rule as ReSetBoxCollider, only on the
                // first opening.
                m_BoxCollider.center = new Vector3(390F, -m_BoxCollider.size.y / 2, 0f);
                m_IsFirst = true;
            }
            this.IsProclamationShow = true;
        }
        else if (login == null && IsProclamationShow)
        {
            m_ProclamationUI.SetActive(false);
            m_ProgressMask.SetActive(false);
            m_Btn_Proclamation.SetActive(true);
            m_Btn_Close.SetActive(false);
            m_HeroTexture.SetActive(true);

            this.IsProclamationShow = false;
        }
        else if (login != null && m_IsLoginOpen)
        {
            m_ProclamationUI.SetActive(false);
            m_Btn_Close.SetActive(false);
            m_IsLoginOpen = false;

        }
        else if (login != null && !m_IsLoginOpen)
        {
            OpenInLogin();
        }
    }
    #endregion

    #region UI Script For External Word
    /// <summary>
    /// Splits the second FTP text entry into tab sections. The separator is a backslash followed by
    /// n standing on its own line, wrapped in the line ending Function.GetNewLineSymbol reports for
    /// the text. Empty pieces are dropped. The Activities section, index 1, is shown by default, so
    /// at least two sections are expected.
    /// </summary>
    public void WordSplit()
    {
        string[] sepStr = new string[] { "\\n" }; ;
        string str = Data.Inst.FTP_Word[1];
        if(str == null)
        {
            return;
        }

        string newLineSymbol = Function.GetNewLineSymbol(str);

        sepStr[0] = newLineSymbol + sepStr[0] + newLineSymbol;
        m_StrAy = str.Split(sepStr, StringSplitOptions.RemoveEmptyEntries);

        m_Lab_ScrollView.text = m_StrAy[1];
    }

    /// <summary>
    /// Fills tab titles, the panel button label and the default tip from the text table, and marks
    /// text as loaded for Mask_OnClick.
    /// </summary>
    public void LoadTextWord()
    {
        m_IsText = true;
        m_Lab_GameProclamation.text = Text.Get(121);
        m_Lab_Activities.text = Text.Get(122);
        m_Lab_Explain.text = Text.Get(123);
        string str = Text.Get(121);
        m_Lab_Proclamation.text = Text.Get(568);
        m_Lab_LoadingTips.text = Text.Get(125);
        // The scroll label's collider takes the label's size at the moment of this call.
        m_Lab_ScrollView.GetComponent<BoxCollider>().size = m_Lab_ScrollView.gameObject.GetComponent<UILabel>().localSize;
    }
    #endregion


    /// <summary>
    /// Progress-style kinds hide the wait mask; network and SDK waits show it and hide the progress
    /// panel; any other kind changes nothing.
    /// </summary>
    private void UpdateShow(bool bInit = false)
    {
        switch (this.waitingKind)
        {
            case UIWaiting.EWaiting.Data:
            case UIWaiting.EWaiting.Stage:
            case UIWaiting.EWaiting.AllowLogin:
            case UIWaiting.EWaiting.LoadUI:
            case UIWaiting.EWaiting.DelayLoadUI:
                this.m_WaitMask.SetActive(false);
                break;
            case UIWaiting.EWaiting.Protocol:
            case UIWaiting.EWaiting.Connect:
            case UIWaiting.EWaiting.ExternalSDK:
            case UIWaiting.EWaiting.FacebookSDK:
                this.m_WaitMask.SetActive(true);
                this.m_ProgressMask.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// One-time setup of the guidance texture pair: BG_9901 goes into the shown texture and a
    /// random name is preloaded into m_GuidanceTexture2 through Callback.
    /// </summary>
    public void InitTexture()
    {
        if (!m_IsInit)
        {
            m_IsInit = true;
            {
                Get9901Texture();
                TextureManager.Load(GetRandomTextureName(), Callback, m_GuidanceTexture2, ResourceManagement.ResAllocKind.Fixed);
            }
        }
    }

    public void EndInvoke()
    {
        // CancelInvoke with no argument stops every Invoke on this component, including the
        // repeating OnTweenFinish.
        this.CancelInvoke();
    }

    private string GetRandomTextureName()
    {
        // The int overload of Random.Range excludes the upper bound, so names run from BG_9901 to
        // BG_9910.
        return string.Format("BG_{0}", UnityEngine.Random.Range(9901, 9911));
    }

    public void Get9901Texture()
    {
        // The old asset is released by name before BG_9901 replaces it.
        if (m_GuidanceTexture1.mainTexture != null)
        {
            TextureManager.GetSingleton().ReleaseAsset(m_GuidanceTexture1.mainTexture.name);
        }
        TextureManager.Load("BG_9901", m_GuidanceTexture1, ResourceManagement.ResAllocKind.Fixed);
    }

    private void StartRepeatTween()
    {
        // First call after 3.5 seconds, then every 3.5 seconds, the same length as one fade.
        this.InvokeRepeating("OnTweenFinish", m_PlaySec, m_PlaySec);
    }

    /// <summary>
    /// Alternates two steps: when m_IsPlay is false it loads the next hero picture and fades it in
    /// from 0 to 1; otherwise it plays that fade in reverse. The one-shot finish handler
    /// TweenDelete flips the flags so the next call takes the other step.
    /// </summary>
    public void OnTweenFinish() 
    {
        if (!m_IsPlay)
        {
            LoadHeroTexture();
            // Registered as one-shot, so TweenDelete runs once, after this fade.
            EventDelegate.Add(m_TweenAlpha.onFinished, TweenDelete, true);

            m_TweenAlpha.duration = m_PlaySec;
            m_TweenAlpha.from = 0;
            m_TweenAlpha.to = 1f;
            m_TweenAlpha.style = UITweener.Style.Once;
            m_TweenAlpha.Play();
        }
        else if (m_IsPlay)
        {
            EventDelegate.Add(m_TweenAlpha.onFinished, TweenDelete, true);
            m_TweenAlpha.style = UITweener.Style.Once;
            m_TweenAlpha.duration = m_PlaySec;
            m_TweenAlpha.PlayReverse();
            m_IsHeroTextureLoop = true;
        }
    }

    public void TweenDelete()
    {
        // After a fade-in m_IsPlay becomes true; after a fade-out, which set m_IsHeroTextureLoop,
        // both reset so the next call loads a new picture.
        if (m_IsHeroTextureLoop)
        {
            m_IsPlay = false;
            m_IsHeroTextureLoop = false;
        }
        else
        {
            m_IsPlay = true;
        }
    }

    void OnGUI()
    {
    }

    private void LoadHeroTexture()
    {
        // Loads synchronously from Resources under Texture/Ftp_Texture.
        m_HeroTexture.mainTexture = Resources.Load("Texture/Ftp_Texture/" + GetRandomHeroTextureName()) as Texture;
    }


    private int m_CurrentID = 9919;
     
    /// <summary>
    /// Steps through names in order: starting from 9919, calls give BG_9920, BG_9921, up to
    /// BG_9929, then wrap back to BG_9920.
    /// </summary>
    private string GetRandomHeroTextureName()
    {
        if (m_CurrentID == 9929)
        {
            m_CurrentID = 9920;
            return "BG_" + m_CurrentID.ToString();
        }
        else
        {
            ++m_CurrentID;
            D.Log(m_CurrentID);
            return "BG_" + m_CurrentID.ToString();
        }
    }

    /// <summary>
    /// Restarts the fade cycle at once: pending repeats are cancelled, flags reset so OnTweenFinish
    /// fades in the next picture now, and the 3.5-second repeat restarts from this moment. In Data
    /// mode with text loaded it also shows a new random tip.
    /// </summary>
    public void Mask_OnClick()
    {
        D.Log("Mask_OnClick");
        this.EndInvoke();
        m_IsPlay = false;
        m_IsHeroTextureLoop = false;
        OnTweenFinish();
        this.StartRepeatTween();
        if (m_Lab_LoadingTips.gameObject == null)
        {
            return;
        }
        if (waitingKind == EWaiting.Data)
        {
            if (m_IsText)
            {
                m_ProgressMask.SetActive(true);
                m_Lab_LoadingTips.SetActive(true);
                m_Lab_LoadingTips.text = Text.Get((uint)UnityEngine.Random.Range(440015, 440035));
            }
            else
                return;
        }
    }

    /// <summary>
    /// Shows the proclamation panel over the login UI, hiding the tip, bar and guidance texture and
    /// turning on the Animation child of the close button and of each tab button; needs
    /// m_WaitingList filled by InitBtn.
    /// </summary>
    public void OpenInLogin()
    {
        this.gameObject.SetActive(true);
        m_ProclamationUI.SetActive(true);
        m_ProgressMask.SetActive(true);
        m_BackGround.SetActive(true);
        m_Sprite_Background2.SetActive(true);
        m_Btn_Close.SetActive(true);
        m_Btn_Close.FindChild("Animation").SetActive(true);
        m_GuidanceTexture1.SetActive(false);
        m_ProgressBar_Loading.SetActive(false);
        m_Lab_LoadingTips.SetActive(false);

        if (!m_IsFirst)
        {
            m_BoxCollider.center = new Vector3(390F, -m_BoxCollider.size.y / 2, 0f);
            m_IsFirst = true;
        }
        for (int i = 0; i < m_BtnCount; i++)
        {
            m_WaitingList[i].FindChild("Animation").SetActive(true);
        }

        m_IsLoginOpen = true;
    }

    private void ShowTextureObj()
    {
        // Switches from the proclamation panel back to the tip and guidance texture.
        m_ProclamationUI.SetActive(false);
        m_Lab_LoadingTips.SetActive(true);
        m_GuidanceTexture1.SetActive(true);
    }

    /// <summary>
    /// When a preloaded texture is ready, the shown one's asset is released, the preloaded one
    /// moves to m_GuidanceTexture1, and a new random name is requested into m_GuidanceTexture2.
    /// With nothing preloaded, the shown texture stays.
    /// </summary>
    private void ExchangeGuidanceTexture()
    {
        if (m_GuidanceTexture2.mainTexture == null)
            return;

        TextureManager.GetSingleton().ReleaseAsset(m_GuidanceTexture1.mainTexture.name);
        m_GuidanceTexture1.mainTexture = m_GuidanceTexture2.mainTexture;
        m_GuidanceTexture2.mainTexture = null;
        TextureManager.Load(GetRandomTextureName(), Callback, m_GuidanceTexture2, ResourceManagement.ResAllocKind.Fixed);
    }

    public void ReloadGuidanceTexture()
    {
        // Callback releases whatever m_GuidanceTexture2 held before assigning the newly loaded
        // texture.
        TextureManager.Load(GetRandomTextureName(), Callback, m_GuidanceTexture2, ResourceManagement.ResAllocKind.Fixed);
    }
}
