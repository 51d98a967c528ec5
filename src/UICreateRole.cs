/*
 * Runs the character-creation screen: it loads a male and a female model, plays their effects,
 * lets the player pick a gender, and validates a name before sending create requests.
 * OnLoadComplete starts InitSet, which fills each c_Gender record, hooks the gender colliders to
 * OnClickGender and starts the model loads. It then waits until Callback_3DModel has counted both
 * models before selecting Boy. Gender clicks run the OnGender coroutine, which swaps effect layers
 * and colliders, and m_IsGenderBtn blocks overlapping clicks. PlayGenderParticl(false) plays the
 * creation sequence, after which AnimEnd fades the background and moves to the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-gender state. m_ArrID[0] is the model ID set in Load3DModel, and slots 1 to 3 are effect IDs
/// set in InitSet; slot 1 doubles as the owner ID used to look up that gender's effects.
/// </summary>
public class c_Gender
{
    public EGender m_Status;
    public GameObject m_Gender = null;
    public UISprite m_Collider = null;
    public GameObject m_Effects = null;
    public GameObject m_PlayEffects = null;
    public Transform m_ModelObj = null;
    public int[] m_ArrID = new int[4];
    public MNewRoleManager m_MNewRoleManager = null;
}

public class UICreateRole : UIController
{
    public UIInput input_Name;
    public TweenAlpha tween_Basic;
    public ModelController modelController;

    private bool updateCareer;
    /// <summary>
    /// 客製化
    /// </summary>
    private bool customize;

    private float skillCheckTime;

    /// <summary>
    /// Sent as the weapon byte in SendCreateRole; starts as Sword.
    /// </summary>
    private EWeapon chooseWeapon = EWeapon.Sword;
    private Queue<ushort> skillQueue = new Queue<ushort>();
    private bool weaponShowing;

    public GameObject m_BottomIitf;
    /// <summary>
    /// 現在性別 
    /// </summary>
    public EGender m_GenderStatus = EGender.Max;
    /// <summary>
    /// 等待UI Gender的 Botton是否可按的狀態
    /// </summary>
    private bool m_IsGenderBtn = false;
    public Transform m_Man3DModel;
    public Transform m_Women3DModel;
    
    c_Gender m_Man = new c_Gender();
    c_Gender m_Women = new c_Gender();
    /// <summary>
    /// Number of model-load callbacks received; InitSet waits for it to reach 2.
    /// </summary>
    int m_3DModelNmb = 0;

    public TweenColor m_BackgroundTweenColor;
    private UISpriteAnimation m_RandomNameAnim;
    /// <summary>
    /// Dialog sound currently playing, with 0 meaning none; it is stopped before another one
    /// starts.
    /// </summary>
    private ushort m_LastAudioID = 0;

    protected override void OnLoadComplete()
    {
        //初始化設定
        CoroutineMgr.StartCoroutineEx(InitSet());
    }
    IEnumerator InitSet()
    {
        m_Man.m_Gender = this.FindChild("Gender/Man").gameObject;
        m_Women.m_Gender = this.FindChild("Gender/Women").gameObject;
        m_RandomNameAnim = this.GetComponent<UISpriteAnimation>("Bottom/Sprite_RandomName");
        m_BackgroundTweenColor = this.GetComponent<TweenColor>("Gender/Background");

        CameraController.Inst.m_UIRoleCamera = this.FindChild("UIRoleCamera").camera;
        CameraController.Inst.m_UIRoleCamera.transform.localPosition = Vector3.zero;

        m_3DModelNmb = 0;
        // The role camera stays hidden while the models load; OnOpenUI shows it again.
        CameraController.Inst.ShowCamera(false, 0.01f, 1000);
        yield return null;

        c_Gender _GenderTmp = null;
        Transform _TrfTmp = null;
        // Pass 0 configures the male record and pass 1 the female one, with one frame yielded
        // after each model load starts.
        for (int i = 0; i < 2; i++)
        {
            if (i == 0)
            {
                _GenderTmp = m_Man;
                _GenderTmp.m_Status = EGender.Boy;
                _TrfTmp = m_Man3DModel;
                _GenderTmp.m_ArrID[1] = 5129;
                _GenderTmp.m_ArrID[2] = 5003;
                _GenderTmp.m_ArrID[3] = 5001;
                _GenderTmp.m_Collider = m_BottomIitf.GetComponent<UISprite>("Collider/Man");
            }
            else
            {
                _GenderTmp = m_Women;
                _GenderTmp.m_Status = EGender.Girl;
                _TrfTmp = m_Women3DModel;
                _GenderTmp.m_ArrID[1] = 5130;
                _GenderTmp.m_ArrID[2] = 5004;
                _GenderTmp.m_ArrID[3] = 5002;
                _GenderTmp.m_Collider = m_BottomIitf.GetComponent<UISprite>("Collider/Women");
            }
            //按鈕事件
            UIEventListener.Get(_GenderTmp.m_Collider.gameObject).onClick = OnClickGender;
            //3D模型建置
            Load3DModel(_TrfTmp, _GenderTmp);
            yield return null;
        }
        // Starts the looping effects for both genders before the models have finished loading.
        PlayGenderParticl(true);
        while (m_3DModelNmb < 2)
        {
            yield return null;
        }
        // Must be set before OnClickGender, because that method ignores clicks while the status is
        // Max.
        m_GenderStatus = EGender.Boy;
        OnClickGender(m_Man.m_Collider.gameObject);
        yield return null;
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        CameraController.Inst.ShowCamera(true, 0.01f, 1000);
        customize = false;
        input_Name.value = string.Empty;

        // The models are deactivated at the end of PlayGenderParticlEND, so reopening the screen
        // reactivates them here.
        m_Man3DModel.SetActive(true);
        m_Women3DModel.SetActive(true);
        
        UIs.current.m_UILightController.SetUILight(new Vector3(-300, 200, -150), new Vector3(50, -30, 0),
            0.35f, Consts.UILightColor_CreateRole,
            UnityEngine.LightShadows.Hard, 1.0f, 0.2f);

        updateCareer = true;

        // Alpha is forced to 0 so the tween always fades the basic UI in from invisible.
        tween_Basic.GetComponent<UIWidget>().alpha = 0;
        tween_Basic.PlayForward();

        weaponShowing = false;
        // Runs only once the male model has loaded, i.e. on a reopen after InitSet; the first open
        // relies on InitSet's own selection.
        if (m_Man.m_ModelObj != null)
        {
            OnClickGender(m_Man.m_Collider.gameObject);
            PlayGenderParticl(true);
        }

        // Uses the last stored account. The key is loginServerId times 1000 cast to ushort: server
        // 3 gives 3000, while server 66 gives 66000, which wraps to 464.
        int _IndexTmp = Setting.Inst.accounts.Count - 1;
        //設定教學模式
        if (!Setting.Inst.accounts[_IndexTmp].m_IsNoviceLevel.ContainsKey((ushort)((Role.Inst.loginServerId * 1000))))
        {
            Setting.Inst.accounts[_IndexTmp].m_IsNoviceLevel.Add((ushort)((Role.Inst.loginServerId * 1000)), true);
        }
        else
        {
            Setting.Inst.accounts[_IndexTmp].m_IsNoviceLevel[(ushort)((Role.Inst.loginServerId * 1000))] = true;
        }

        // Settings are saved before the base open runs.
        Setting.Inst.Save();
        base.OnOpenUI(callByPrevius, paramList);
    }
    /// <summary>
    /// 3D模型建置
    /// </summary>
    /// <param name="iTransform"></param>
    void Load3DModel(Transform iTransform, c_Gender iGender)
    {
        if (iGender.m_Status == EGender.Boy)
        {
            iGender.m_ArrID[0] = 5012;
        }
        else
        {
            iGender.m_ArrID[0] = 5013;
        }
        
        // Reuses an existing MNewRoleManager on the holder, or adds one.
        iGender.m_MNewRoleManager = iTransform.GetComponent<MNewRoleManager>() == null ? iTransform.AddComponent<MNewRoleManager>() : iTransform.GetComponent<MNewRoleManager>();
        // The gender is passed as the callback parameter so Callback_3DModel knows which record
        // the loaded model belongs to.
        iGender.m_MNewRoleManager.SetFashion(Callback_3DModel, new object[]{iGender.m_Status});
        iGender.m_MNewRoleManager.m_RoleRot = Vector3.zero;
        iGender.m_MNewRoleManager.Init(iGender.m_ArrID[0], EModelKind.Npc, iTransform, 13, 1);
    }
    void Callback_3DModel(object[] iObj = null)
    {
        // The first parameter is the gender passed to SetFashion in Load3DModel.
        EGender _TmpStatus = (EGender)(byte)iObj[0];
        if (_TmpStatus == EGender.Boy)
        {
            m_Man.m_ModelObj = m_Man.m_MNewRoleManager.m_Role;
            m_Man.m_ModelObj.localPosition = new Vector3(0, -0.1f, 0);
        }
        else if (_TmpStatus == EGender.Girl)
        {
            m_Women.m_ModelObj = m_Women.m_MNewRoleManager.m_Role;
        }
        // Counted for every callback, including a status that is neither Boy nor Girl.
        m_3DModelNmb++;
    }
    /// <summary>
    /// 轉換介面
    /// </summary>
    public void SwitchUI()
    {
        // Leaving customise restores the stage camera and fades the basic UI in. Entering it fades
        // the UI out and lerps to fixed values 0, 15 and 5 for the angle, rotation and distance
        // positions.
        if (customize)
        {
            tween_Basic.PlayForward();

            CameraController.Inst.lerpMove = true;
            CameraController.Inst.SetCamera(Stage.Inst.cameraAngle, Stage.Inst.cameraRotation, Stage.Inst.cameraDistance,
                Stage.Inst.cameraView, CameraController.LookOffset_ZoomOut);
        }
        else
        {
            tween_Basic.PlayReverse();

            CameraController.Inst.lerpMove = true;
            CameraController.Inst.SetCamera(0, 15, 5, Stage.Inst.cameraView, CameraController.LookOffset_ZoomIn);
        }
        customize = !customize;
    }

    public void RandomName_OnClick()
    {
        if (m_GenderStatus == EGender.Max)
        {
            return;
        }
        // The sprite animation runs for 0.35 s while the name is filled in at once.
        CoroutineMgr.StartCoroutineEx(RandomNameAnim());
        input_Name.value = Function.GetRandomName(m_GenderStatus);
    }
    /// <summary>
    /// 亂數名字動畫
    /// </summary>
    /// <returns></returns>
    public IEnumerator RandomNameAnim()
    {
        m_RandomNameAnim.enabled = true;
        yield return new WaitForSeconds(0.35f);
        m_RandomNameAnim.enabled = false;
    }

    public void Back_OnClick()
    {
        // Inside the customise view, Back only leaves that view; otherwise it returns to login and
        // resets the stage.
        if (customize)
        {
            SwitchUI();
        }
        else
        {
            UIs.GetUI<UILogin>().m_IsPlayWhiteBG = false;
            CoroutineMgr.StartCoroutineEx(Main.ToLogin());
            Stage.Inst.ResetStage();
        }
    }

    public void Create_OnClick()
    {
        // Checks run in order: empty name gives 2022; Text.IsIllegalName returning false gives
        // 2020; characters outside CJK U+4E00 to U+9FA5, ASCII letters, digits and underscore give
        // 2020; failing TextChecker.Check with 4 and 12 gives 2021.
        if (m_GenderStatus == EGender.Max)
        {
            return;
        }
        if (input_Name.value == string.Empty)
        {
            UIs.AddCenterMessage(Text.Get(2022));
           
            return;
        }
        if (!Text.IsIllegalName(input_Name.value))
        {
            UIs.AddCenterMessage(Text.Get(2020));
            return;
        }
        if (!TextChecker.CheckRegular(input_Name.value, "^[\\u4E00-\\u9FA5a-zA-Z0-9_]*$"))
        {
            UIs.AddCenterMessage(Text.Get(2020));
            return;
        }
        if (!TextChecker.Check(input_Name.value, "^[\\u4E00-\\u9FA5a-zA-Z0-9_]*$", 4, 12))
        {
            UIs.AddCenterMessage(Text.Get(2021));
            return;
        }
            // Only the name is sent, as a Login_NamePass request; this method does not send the
            // add-role request itself.
            Packet _packet = new Packet();
            _packet.Add(input_Name.value);
            ClientSocket.Send((byte)ENet.Req, (byte)EReq.Login_NamePass, _packet);
    }

    public void SendCreatRole()
    {
        // Sends the add-role request with the teach byte 0.
        SendCreateRole(0);
    }
    /// <summary>
    /// Handles the UICheckBox result. Cancel sends nothing, No sends teach 1, and any other result
    /// sends teach 0.
    /// </summary>
    void CheckCreateRole(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
            if (result == UICheckBox.ECheckResult.Cancel)
            {
                return;
            }

        byte teach = (byte)((result == UICheckBox.ECheckResult.No) ? 1 : 0);
            SendCreateRole(teach);
    }
    /// <summary>
    /// Packet field order is gender byte, teach byte, weapon byte, then name. The check box is
    /// closed after sending.
    /// </summary>
    void SendCreateRole(byte isTeach)
    {
        Packet _packet = new Packet();
        _packet.Add((byte)m_GenderStatus);
        _packet.Add(isTeach);
        _packet.Add((byte)chooseWeapon);
        _packet.Add(input_Name.value);
        ClientSocket.Send((byte)ENet.Req, (byte)EReq.Login_AddRole, _packet);
        UIs.CloseUI<UICheckBox>();
    }

    /// <summary>
    /// 按下性別按鈕
    /// </summary>
    void OnClickGender(GameObject iObg)
    {
        // Ignored while a switch is in progress or before InitSet has set a gender.
        if (m_IsGenderBtn || m_GenderStatus == EGender.Max)
        {
            return;
        }
        m_IsGenderBtn = true;
        GameObject _ObjTmp = iObg;
        CoroutineMgr.StartCoroutineEx(OnGender(_ObjTmp));
    }
    IEnumerator OnGender(GameObject _ObjTmp)
    {
        D.Log("---------選擇性別按鈕---------");
        if (m_LastAudioID != 0)
        {
            Audio.StopDialogSound(m_LastAudioID);
            m_LastAudioID = 0;
        }
        c_Gender _GenderTmp;
        c_Gender _GenderTmp2;
        // The clicked gender becomes _GenderTmp. Its voice ID is 8052 for the man and 8053 for the
        // woman.
        if (_ObjTmp == m_Man.m_Collider.gameObject)
        {
            _GenderTmp = m_Man;
            _GenderTmp2 = m_Women;
            m_LastAudioID = 8052;
        }  
        else
        {
            _GenderTmp = m_Women;
            _GenderTmp2 = m_Man;
            m_LastAudioID = 8053;
        }
        Audio.PlayDialogSound(m_LastAudioID);
        D.Log("現在播放: " + m_LastAudioID + "關閉: " + _GenderTmp.m_Status 
            + " ; 開啟: " + _GenderTmp2.m_Status);
        // The clicked gender's collider is disabled so it cannot be clicked again; the other one
        // is re-enabled further down.
        _GenderTmp.m_Collider.enabled = false;
        //物件escape
        GameObject[] _ObjAy = Effect.GetEffectsByOwnerId((uint)_GenderTmp.m_ArrID[1]);
        // Polls once per frame until exactly three effects exist for the clicked gender's slot-1
        // owner ID; with any other count the coroutine keeps waiting.
        while (_ObjAy.Length != 3)
        {
            _ObjAy = Effect.GetEffectsByOwnerId((uint)_GenderTmp.m_ArrID[1]);
            yield return null;
        }
        for (int i = 0; i < _ObjAy.Length; i++)
        {
            Function.SetLayer(_ObjAy[i].transform, 13); //搬到另一層藏起來
        }
        _GenderTmp2.m_Collider.enabled = true;
        _ObjAy = Effect.GetEffectsByOwnerId((uint)_GenderTmp2.m_ArrID[1]);
        while (_ObjAy.Length != 3)
        {
            _ObjAy = Effect.GetEffectsByOwnerId((uint)_GenderTmp2.m_ArrID[1]);
            yield return null;
        }
        for (int i = 0; i < _ObjAy.Length; i++)
        {
            // The other gender's effects go to layer 0, while the chosen one's went to layer 13.
            Function.SetLayer(_ObjAy[i].transform, 0);
        }
        // The status changes only after both effect sets are moved, so Create and random name use
        // the new gender from here on.
        m_GenderStatus = _GenderTmp.m_Status;
        
        D.Log("---------性別:" + m_GenderStatus.ToString() + "---------");
        _GenderTmp.m_ModelObj.GetComponent<ModelController>().Animator.SetTrigger(Consts.MecanimT_Choose);
        // One frame passes before further gender clicks are accepted.
        yield return null;
        m_IsGenderBtn = false;
    }

    /// <summary>
    /// 播放生成角色特效
    /// </summary>
    /// <param name="iBool">播放與否</param>
    public void PlayGenderParticl(bool iBool)
    {
        if (m_LastAudioID != 0)
        {
            Audio.StopDialogSound(m_LastAudioID);
            m_LastAudioID = 0;
        }
        m_LastAudioID = 7005;
        // True starts the looping effects for both genders, with the man's slot 1 on layer 13 and
        // the rest on layer 0. Each effect ID is also passed as the last argument, the same value
        // OnGender and EffectsProcessing later look up with GetEffectsByOwnerId.
        if (iBool)
        {
                uint _EventId = (uint)m_Man.m_ArrID[1];
                Effect.Play((ushort)m_Man.m_ArrID[1], true, 13, m_Man3DModel, Vector3.zero, Vector3.zero, 1, 1, 0, 0,
                           (Effect.EndCallback)null, _EventId);
                _EventId = (uint)m_Women.m_ArrID[1];
                Effect.Play((ushort)m_Women.m_ArrID[1], true, 0, m_Women3DModel, Vector3.zero, Vector3.zero, 1, 1, 0, 0,
                        (Effect.EndCallback)null, _EventId);
                _EventId = (uint)m_Man.m_ArrID[3];
                Effect.Play((ushort)m_Man.m_ArrID[3], true, 0, m_Man3DModel, Vector3.zero, Vector3.zero, 1, 1, 0, 0,
                        (Effect.EndCallback)null, _EventId);
                _EventId = (uint)m_Women.m_ArrID[3];
                Effect.Play((ushort)m_Women.m_ArrID[3], true, 0, m_Women3DModel, Vector3.zero, Vector3.zero, 1, 1, 0, 0,
                    (Effect.EndCallback)null, _EventId);
        }
        else
        {
            // False plays the creation sequence for the current gender. It hides the other model
            // and the bottom UI, turns the holder to -180 degrees, and tweens the camera to an x
            // of -200 for Boy or 250 otherwise.
            Vector3 _Tmp = new Vector3();
            c_Gender _Gender = new c_Gender();
            Transform _TrfTmp;
            if (m_GenderStatus == EGender.Boy)
            {
                _Gender = m_Man;
                _TrfTmp = m_Man3DModel;
                _Tmp = new Vector3(-200f, -200f, -1200f);
                m_Women.m_ModelObj.gameObject.SetActive(false);
                m_LastAudioID = 8054;
            }
            else
            {
                _Gender = m_Women;
                _TrfTmp = m_Women3DModel;
                _Tmp = new Vector3(250f, -200f, -1200f);
                m_Man.m_ModelObj.gameObject.SetActive(false);
                m_LastAudioID = 8055;
            }
            m_BottomIitf.SetActive(false);
            _TrfTmp.localRotation = Quaternion.Euler(0, -180f, 0);

            //背景1
            EffectsProcessing(_Gender.m_ArrID[1], 0);
            //背景2
            uint _EventId = (uint)_Gender.m_ArrID[2];
            Effect.Play((ushort)_Gender.m_ArrID[2], false, 13, _TrfTmp, Vector3.zero, Vector3.zero, 1, 1, 0, 0,
               (Effect.EndCallback)null, _EventId);

            //粒子3
            EffectsProcessing(_Gender.m_ArrID[3], 13);
            Audio.PlayDialogSound(m_LastAudioID);
            D.Log("現在播放: " + m_LastAudioID);
            CameraController.Inst.m_UIRoleCamera.GetComponent<TweenPosition>().to = _Tmp;
            CameraController.Inst.m_UIRoleCamera.GetComponent<TweenPosition>().enabled = true;
            // Starts the model's create animation; AnimEnd is the method that continues the
            // sequence after it.
            _Gender.m_ModelObj.GetComponent<ModelController>().Animator.SetTrigger(Consts.MecanimT_Create);
        }
    }
    public void AnimEnd()
    {
        Audio.StopMusic(7002);
        // Started by name, so it can also be stopped by that name string.
        StartCoroutine("PlayGenderParticlEND");
    }
    IEnumerator PlayGenderParticlEND()
    {
        yield return new WaitForSeconds(0.5f);
        m_BackgroundTweenColor.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        // Begin sets up a one-second tween from the current colour; the next line replaces its
        // target with black and enables it.
        TweenColor.Begin(m_BackgroundTweenColor.gameObject, 1, Color.white);
        m_BackgroundTweenColor.to = Color.black;
        m_BackgroundTweenColor.enabled = true;
        yield return new WaitForSeconds(1f);
        m_Man3DModel.SetActive(false);
        m_Women3DModel.SetActive(false);
        // Moves to the lobby only if the scene is still CreateRole after the four-second wait.
        if (Main.state == EScene.CreateRole)
        {
            CameraController.Inst.ShowCamera(false, 0.01f, 1000);
            CoroutineMgr.StartCoroutineEx(Main.ToLobby());
        }
    }
    /// <summary>
    /// 依照特效ID做Layer的運用
    /// </summary>
    /// <param name="iEffectsID">特效ID</param>
    /// <param name="iLayer">設定所在Layer</param>
    public void EffectsProcessing(int iEffectsID, int iLayer)
    {
        // Unlike OnGender, this does not wait. If the count is not exactly three it re-queries
        // once and returns, leaving the layers unchanged.
        GameObject[] _ObjAy = Effect.GetEffectsByOwnerId((uint)iEffectsID);
        while (_ObjAy.Length != 3)
        {
            _ObjAy = Effect.GetEffectsByOwnerId((uint)iEffectsID);
            return;
        }
        for (int i = 0; i < _ObjAy.Length; i++)
        {
            Function.SetLayer(_ObjAy[i].transform, iLayer); //搬到另一層藏起來
        }
    }
}
