/*
 * Plays a short treasure-chest sequence on a 3D camera, then reports back through a callback.
 * OnLoadComplete asks RMS for the chest prefab, and the load callback places the chest and starts
 * the fade-in; if the UI opens after the load, OnOpenUI starts it instead. Each m_State assignment
 * runs that step's side effects and schedules the next step with Invoke, so FadeIn, Idle and Open
 * chain by timers. OpenEnd hides everything, runs the caller's callback and closes this UI, and
 * OnCloseUI sets the render kind back to UI3D.
 */
using UnityEngine;

public class UI3DTreasureAct : UIController
{
    private enum EState
    {
        None,

        LoadAssets,

        FadeIn,

        Idle,

        Open,
    };

    /// <summary>
    /// Passed in as the first open parameter and called once the chest has finished opening.
    /// </summary>
    public delegate void EndCallBack();

    private const string TreasureObjName = "Obj_4001";

    /// <summary>
    /// Set only by the load callback; it tells OnOpenUI whether the chest object exists yet, so
    /// OnOpenUI can start the fade-in itself.
    /// </summary>
    private bool m_IsLoadFinish = false;

    [SerializeField]
    private Camera m_3DCamera;
    [SerializeField]
    private GameObject m_3DTreasureObj;
    [SerializeField]
    private GameObject m_TreasureEff;

    [SerializeField]
    private GameObject m_TreasureMask;
    [SerializeField]
    private UILabel m_Label_ClickTip;

    private EndCallBack m_CallBack = null;

    private EState State;
    /// <summary>
    /// Each assignment runs the new state's actions once; None and LoadAssets have no actions.
    /// FadeIn plays Create at double speed and moves on to Idle after 0.4835 s. Open plays Open,
    /// shows the effect at 1 s and ends at 2 s.
    /// </summary>
    private EState m_State
    {
        get { return State; }
        set
        {
            State = value;
            switch (State)
            {
                case EState.FadeIn:
                    m_3DTreasureObj.SetActive(true);
                    m_3DTreasureObj.animation.Play("Create");
                    m_3DTreasureObj.animation["Create"].speed = 2.0f;
                    Invoke("FadeInEnd", 0.4835f);
                    break;

                case EState.Idle:
                    m_TreasureMask.SetActive(true);
                    m_Label_ClickTip.SetActive(false);
                    // The first call has no delay, and IdleEnd then calls OnClick_OpenTreasure,
                    // which cancels this repeat, so the chest moves on to Open without waiting for
                    // a click.
                    InvokeRepeating("IdleEnd", 0.0f, 1.2f);
                    break;

                case EState.Open:
                    m_3DTreasureObj.animation.Play("Open");
                    Invoke("OpenEffect", 1.0f);
                    Invoke("OpenEnd", 2.0f);
                    break;
            }
        }
    }

    protected override void OnLoadComplete()
    {
        RMS.LoadEx<GameObject>(TreasureObjName, Load3DTreasureFinish);
    }

    void Load3DTreasureFinish(Object iObj)
    {
        m_3DTreasureObj = Instantiate(iObj) as GameObject;
        m_3DTreasureObj.name = TreasureObjName;
        // The chest is parented to the 3D camera, so the local position, angles and scale below
        // are in that camera's space; it stays hidden until FadeIn activates it.
        m_3DCamera.gameObject.AddChild(m_3DTreasureObj);
        m_3DTreasureObj.LocalPostion(new Vector3(0, -130, 600));
        m_3DTreasureObj.EulerAngles(new Vector3(20, -155, 7));
        m_3DTreasureObj.LocalScale(new Vector3(130, 130, 130));
        Function.SetLayer(m_3DTreasureObj.transform, Consts.Unity_Layer_UI);
        m_3DTreasureObj.SetActive(false);

        m_IsLoadFinish = true;
        m_State = EState.FadeIn;
    }

    protected override void OnOpenUI(bool iCallByPrevius, object[] iParamList)
    {
        m_TreasureEff.SetActive(false);

        // With no parameters there is no callback, so the sequence is skipped and OpenEnd closes
        // the UI at once.
        if (iParamList.Length > 0)
        {
            base.OnOpenUI(iCallByPrevius, iParamList);
            m_CallBack = (EndCallBack)iParamList[0];
            if( m_IsLoadFinish )
            {
                m_State = EState.FadeIn;
            }
        }
        else
        {
            base.OnOpenUI(iCallByPrevius, iParamList);
            OpenEnd();
        }
    }

    //===========================================================================
    #region FadeIn
    void FadeInEnd()
    {
        CancelInvoke("FadeInEnd");
        m_State = EState.Idle;
    }
    #endregion FadeIn
    //===========================================================================
    #region Idle
    void IdleEnd()
    {
        m_3DTreasureObj.animation.Play("idle");
        m_3DTreasureObj.animation["idle"].speed = 0.8f;
        OnClick_OpenTreasure();
    }

    public void OnClick_OpenTreasure()
    {
        Audio.PlaySound(3027);
        CancelInvoke("IdleEnd");
        m_State = EState.Open;
        m_TreasureMask.SetActive(false);
        m_Label_ClickTip.SetActive(false);
    }
    #endregion Idle
    //===========================================================================
    #region Open
    void OpenEffect()
    {
        CancelInvoke("OpenEffect");
        // The Treasure render kind set here stays in place until OnCloseUI sets UI3D back.
        m_TreasureEff.SetActive(true);

        //===== 特效來啦 =====
        RenderSettingsController.SetRender( ERenderKind.Treasure, EQuality.None, eWeatherType.None );
        //===== 特效來啦 =====
    }

    void OpenEnd()
    {
        CancelInvoke("OpenEnd");
        m_TreasureEff.SetActive(false);
        m_3DTreasureObj.SetActive(false);

        // The callback runs before this UI closes, and OnCloseUI clears it afterwards, so a later
        // opening without a callback cannot call it again.
        if (m_CallBack != null)
        {
            m_CallBack();
        }
        UIs.CloseUI<UI3DTreasureAct>();
    }
    #endregion Open
    //===========================================================================
    protected override bool OnCloseUI( object[] paramList )
    {
        m_CallBack = null;
        m_TreasureEff.SetActive(false);
        m_3DTreasureObj.SetActive(false);

        //===== 特效來啦 =====
        RenderSettingsController.SetRender( ERenderKind.UI3D, EQuality.None, eWeatherType.None );
        //===== 特效來啦 =====
        return base.OnCloseUI(paramList);
    }
}
