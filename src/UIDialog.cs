/*
 * Plays a chain of dialog lines from Data's dialog table, starting at the ID passed to OnOpenUI.
 * UpdateUI shows the current entry's speaker, text, color, portrait model and voice. When the
 * current ID has no entry, UpdateUI closes the dialog and runs the callback. A mask click first
 * finishes the typewriter. The next click advances: in town through GoNextDialog, which follows
 * m_NextDialog, and elsewhere through SquencerMgr. Skip sets the ID to 0, which ends the chain by
 * the same close path. Closing restores the movie-cut skip button, the battle render settings in
 * the game scene, and the UI light in the Main scene.
 */
using System.Collections;
using UnityEngine;

public class UIDialog : UIController
{
    /// <summary>
    /// This auto-skip time is used when a voice clip fails to load, or arrives after the dialog has
    /// ended.
    /// </summary>
    public const float AutoSkipTime = 3.5f;

    public UILabel Label_Title;

    public UILabel Label_Content;

    public GameObject Object_Title;

    /// <summary>
    /// The current table key. UpdateUI closes the dialog whenever the table has no entry for it.
    /// </summary>
    private ushort m_DialogID;

    private uint targetId;

    public Transform m_MaskUp;

    private bool m_ShowMaskUp = true;

    /// <summary>
    /// Invoked once, right after UpdateUI closes the dialog for a missing entry.
    /// </summary>
    private UIDialog.UIDialogCallback callback;

    private bool m_IsHideBtn = false;

    /// <summary>
    /// Whether the UI light controller is switched back on at close in the Main scene. It defaults
    /// to true.
    /// </summary>
    private bool UILight;

    public UISprite m_MaskBg;

    public Transform[] m_HideBtn; 

    /// <summary>
    /// ID of the voice now playing, or 0. It is stopped before a new voice starts, and on skip and
    /// close.
    /// </summary>
    public ushort LastAudioID;

    /// <summary>
    /// True whenever the stage kind is not Town. It sends clicks and skips to SquencerMgr instead
    /// of advancing here.
    /// </summary>
    private bool m_BattleUse = false;

    public ModelController m_ModelController;

    public TypewriterEffect m_TypeWriter;

    private readonly Color Color_White = new Color32(235, 230, 215, 255);

    private readonly Color Color_Yellow = new Color32(220, 180, 45, 255);

    private readonly Color Color_Orange = new Color32(235, 140, 45, 255);

    private readonly Color Color_Red = new Color32(235, 85, 85, 255);

    /// <summary>
    /// True while the typewriter is still revealing the current text.
    /// </summary>
    public bool m_IsWriting
    {
        get
        {
            return m_TypeWriter.isActive;
        }
    }

    protected override void OnLoadComplete()
    {
        if (UIs.current.m_Camera != null)
        {
            UIs.current.m_Camera.enabled = true;
        }
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Parameters are positional: ushort ID, uint target, callback, bool mask, bool hide
        // buttons, bool light. Each must be boxed as exactly that type; a boxed int 5 cannot be
        // unboxed as ushort and throws.
        m_DialogID = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;
        targetId = paramList.Length >= 2 ? (uint)paramList[1] : (uint)0;
        callback = paramList.Length >= 3 ? (UIDialog.UIDialogCallback)paramList[2] : null;
        m_ShowMaskUp = paramList.Length >= 4 ? (bool)paramList[3] : true;
        m_MaskUp.gameObject.SetActive(m_ShowMaskUp);
        m_IsHideBtn = paramList.Length >= 5 ? (bool)paramList[4] : false;
        UILight = paramList.Length >= 6 ? (bool)paramList[5] : true;

        if (m_DialogID == 0)
        {
            Skip_OnClick();
            // Outside battle use the skip has closed the dialog already; in battle use it only
            // tells the sequencer, and UpdateUI below closes it.
            if (!isVisible)
            {
                return;
            }
        }

        for (int i = 0; i < m_HideBtn.Length; i++)
        {
            m_HideBtn[i].gameObject.SetActive(!m_IsHideBtn);
        }

        if (Singleton<Stage>.Inst.kind == EStage.Town)
        {
            m_BattleUse = false;
        }
        else
        {
            m_BattleUse = true;
        }

        // The movie-cut skip button is hidden while a movie cut is visible under the dialog.
        // OnCloseUI turns it back on.
        if (UIs.GetUI<UIMovieCut>() != null)
        {
            if (UIs.Visible<UIMovieCut>())
            {
                UIs.GetUI<UIMovieCut>().m_SkipButton.SetActive(false);
            }
            else
            {
                UIs.GetUI<UIMovieCut>().m_SkipButton.SetActive(true);
            }
        }

        // Switches to UI3D rendering for the portrait model. OnCloseUI restores the battle render
        // only when Main.state is Game.
        RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None, eWeatherType.None);

        base.OnOpenUI(callByPrevius, paramList);
        if (Application.loadedLevelName == "Main")
        {
            UIs.current.m_UILightController.gameObject.SetActive(false);
        }
        m_MaskBg.enabled = true;
        // Called after base.OnOpenUI, so an ID with no entry closes the freshly opened dialog
        // straight away.
        UpdateUI();
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        if (UIs.GetUI<UIMovieCut>() != null)
        {
            UIs.GetUI<UIMovieCut>().m_SkipButton.SetActive(true);
        }

        if (Main.state == EScene.Game)
        {
            RenderSettingsController.SetRender(ERenderKind.Battle, Singleton<Setting>.Inst.quality, LightMapManager.m_Self.Type);
        }

        m_DialogID = 0;
        Audio.StopDialogSound(LastAudioID);

        m_MaskBg.enabled = false;
        Label_Content.text = string.Empty;
        if (Application.loadedLevelName == "Main")
        {
            UIs.current.m_UILightController.gameObject.SetActive(UILight);
        }
        return base.OnCloseUI(paramList);
    }

    public void UpdateUI()
    {
        DialogData iDialogData;
        if (Singleton<Data>.Inst.m_DialogData.TryGetValue(m_DialogID, out iDialogData))
        {
            ushort iNpcId = 0;

            switch (iDialogData.m_Caller)
            {
                case EPortrait.Player:
                    Object_Title.SetActive(true);
                    Label_Title.text = Singleton<Role>.Inst.appearanceData.name;
                    Label_Title.color = Color_Yellow;
                    // The player portrait model depends on gender and m_NpcDataID: 0 gives no
                    // model, 1 gives one player constant, and any other value gives the other.
                    if (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy)
                    {
                        if (iDialogData.m_NpcDataID == 0)
                            iNpcId = 0;
                        else if (iDialogData.m_NpcDataID == 1)
                            iNpcId = Consts.m_NpcD_BMPlayerID;
                        else
                            iNpcId = Consts.m_NpcD_UMPlayerID;
                    }
                    else
                    {
                        if (iDialogData.m_NpcDataID == 0)
                            iNpcId = 0;
                        else if (iDialogData.m_NpcDataID == 1)
                            iNpcId = Consts.m_NpcD_BWPlayerID;
                        else
                            iNpcId = Consts.m_NpcD_UWPlayerID;
                    }
                    break;
                case EPortrait.Designation:
                    Object_Title.SetActive(true);
                    Label_Title.text = Text.Get(iDialogData.m_Name);
                    Label_Title.color = Color_White;
                    // Designation entries use m_NpcDataID directly as the model ID and take the
                    // name from the text table.
                    iNpcId = iDialogData.m_NpcDataID;
                    break;
                default:
                    Object_Title.SetActive(false);
                    iNpcId = 0;
                    break;
            }

            Label_Content.text = Text.Get(iDialogData.m_Content);
            Label_Content.color = SetContentColor(iDialogData.m_Color);

            // With no model ID, no new model loads. Any model already shown stays unless
            // GoNextDialog or Skip_OnClick hides it.
            if (iDialogData.m_Caller != EPortrait.None && iNpcId != 0)
            {
                CoroutineMgr.StartCoroutineEx(GetUIModel(iNpcId));
            }

            // Restarts the typewriter so the new text reveals from its first character.
            m_TypeWriter.ResetToBeginning();
            if (LastAudioID != 0)
            {
                Audio.StopDialogSound(LastAudioID);
                LastAudioID = 0;
            }

            ushort iAudioID = 0;
            // Boy player voices are offset by 5000, so audio 12 becomes 5012; 0 stays 0, meaning
            // no offset is applied when there is no voice.
            if (iDialogData.m_Caller == EPortrait.Player && Singleton<Role>.Inst.appearanceData.gender == EGender.Boy)
            {
                if(iDialogData.m_AudioID == 0)
                {
                    iAudioID = (ushort)(iDialogData.m_AudioID);
                }
                else
                {
                    iAudioID = (ushort)(iDialogData.m_AudioID + 5000);
                }
            }
            else
            {
                iAudioID = iDialogData.m_AudioID;
            }

            AudioClip _audioClip = null;
            // A cached clip plays at once and sets the auto-skip time now. Otherwise the clip is
            // loaded asynchronously and played right away, and LoadAudioCallback sets the time
            // when loading ends.
            _audioClip = Audio.GetClip(iAudioID);
            if (_audioClip == null)
            {
                CoroutineMgr.StartCoroutineEx(Audio.GetClip(iAudioID
                    , new Audio.LoadAudioClipCallback(LoadAudioCallback)));
                Audio.PlayDialogSound(iAudioID);
                LastAudioID = iAudioID;
            }
            else
            {
                int _iTime = 0;
                if (_audioClip.length < 1)
                {
                    _iTime = 1;
                }
                else
                {
                    _iTime = (int)_audioClip.length;
                }
                SquencerMgr.SetAutoSkipTime(1.5f);
                Audio.PlayDialogSound(iAudioID);
                LastAudioID = iAudioID;
            }
        }
        else
        {
            // No entry: the voice is stopped, the dialog is closed, and only then is the callback
            // invoked.
            if (LastAudioID != 0)
            {
                Audio.StopDialogSound(LastAudioID);
                LastAudioID = 0;
            }

            UIs.CloseUI<UIDialog>();
            if (callback != null)
            {
                callback();
            }
        }
    }

    private void LoadAudioCallback(AudioClip iAudioClip)
    {
        // The 1.5 s time applies only if the clip arrived and a dialog is still active; in every
        // other case AutoSkipTime is used.
        if (iAudioClip != null && m_DialogID != 0)
        {
            int _iTime = 0;
            if (iAudioClip.length < 1)
            {
                _iTime = 1;
            }
            else
            {
                _iTime = (int)iAudioClip.length;
            }
            SquencerMgr.SetAutoSkipTime(1.5f);
        }
        else
        {
            SquencerMgr.SetAutoSkipTime(AutoSkipTime);
        }
    }

    /// <summary>
    /// Builds an NPC appearance for the given ID and waits until the model controller has loaded it
    /// in Idle motion.
    /// </summary>
    private IEnumerator GetUIModel(ushort iNpcD_ID)
    {
        Appearance _Appearance = new Appearance(0, EModelKind.Npc, iNpcD_ID);
        yield return CoroutineMgr.StartCoroutineEx(m_ModelController.UpdateBody(m_ModelController.gameObject.transform,
            _Appearance, EModelUseKind.User2D, EModelMotionKind.Idle, 1f)).coroutine;
    }

    /// <summary>
    /// Moves to m_NextDialog, redraws, and returns whether the new ID has an entry. The model is
    /// hidden when there is no next dialog or m_ClearModel is 1, and also when the next entry has
    /// m_NpcDataID 0.
    /// </summary>
    public bool GoNextDialog()
    {
        if (Singleton<Data>.Inst.m_DialogData.ContainsKey(m_DialogID))
        {
            // The empty branch keeps the current model when a next dialog exists and m_ClearModel
            // is not 1.
            if (Singleton<Data>.Inst.m_DialogData[m_DialogID].m_NextDialog != 0
                && Singleton<Data>.Inst.m_DialogData[m_DialogID].m_ClearModel != 1)
            {

            }
            else
            {
                if (m_ModelController.m_Model != null)
                {
                    m_ModelController.m_Model.SetActive(false);
                }
            }

            m_DialogID = Singleton<Data>.Inst.m_DialogData[m_DialogID].m_NextDialog;
        }

        if (m_DialogID != 0 && !Singleton<Data>.Inst.m_DialogData.ContainsKey(m_DialogID))
        {
            // A nonzero next ID missing from the table is logged, and UpdateUI then closes the
            // dialog.
            D.LogError("無此[ " + m_DialogID + " ]索引編號，請檢查Dialog串檔表.");
        }
        else if (m_DialogID != 0)
        {
            if (Singleton<Data>.Inst.m_DialogData[m_DialogID].m_NpcDataID == 0)
            {
                if (m_ModelController.m_Model != null)
                {
                    m_ModelController.m_Model.SetActive(false);
                }
            }
        }

        UpdateUI();
        return Singleton<Data>.Inst.m_DialogData.ContainsKey(m_DialogID);
    }

    /// <summary>
    /// The first click while typing completes the text; only a later click advances.
    /// </summary>
    public void Mask_OnClick()
    {
        if (m_TypeWriter.isActive)
        {
            m_TypeWriter.Finish();
            return;
        }

        if (m_BattleUse == true)
        {
            SquencerMgr.ContinueDialogSeq();
        }
        else
        {
            GoNextDialog();
        }
    }

    /// <summary>
    /// Clears the ID, stops the voice and hides the model. In town, UpdateUI then takes its close
    /// path unless the table holds key 0; elsewhere SquencerMgr.Skip handles the rest.
    /// </summary>
    public void Skip_OnClick()
    {
        m_DialogID = 0;
        if (LastAudioID != 0)
        {
            Audio.StopDialogSound(LastAudioID);
            LastAudioID = 0;
        }
        if (m_ModelController.m_Model != null)
        {
            m_ModelController.m_Model.SetActive(false);
        }

        if (m_BattleUse == true)
        {
            SquencerMgr.Skip();
        }
        else
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Color codes 0 to 3 map to the four fields. Any other code logs an error and falls back to
    /// white.
    /// </summary>
    private Color SetContentColor(byte iContentColor)
    {
        switch(iContentColor)
        {
            case 0:
                return Color_White;
            case 1:
                return Color_Yellow;
            case 2:
                return Color_Orange;
            case 3:
                return Color_Red;
            default:
                D.LogError(" Can't Find The Color, Check The Excel! ");
                return Color_White;
        }
    }

    /// <summary>
    /// Takes no arguments; it only signals that the chain has ended.
    /// </summary>
    public delegate void UIDialogCallback();
}
