/*
 * Drives one row of the stage result screen that animates experience gain for the player or a
 * warrior. InitData loads the starting level and exp from Role data and the next threshold from
 * lvData. After Show(true), Update spreads the gain over about 1.8 seconds, ticking a sound every
 * 0.1 s and levelling up as thresholds are crossed. The m_ModelID setter builds or tears down a 3D
 * model through a ModelController added on m_ModelRoot, and Init3D and DestoryModel drive it.
 */
using UnityEngine;
using System;

/// <summary>
/// 關卡結算畫面 資訊欄控制器
/// </summary>
public class MStageAwardData : MonoBehaviour
{
    private const UInt16 ScoreTick_SoundEffect = 3042;
    /// <summary>
    /// This is the gap between tick sounds, and it is also passed as an argument to Effect.Play.
    /// </summary>
    private const float ScoreTick_EffectSpacing = 0.1f;

    public delegate void EventCallback();

    /// <summary>
    /// 資訊類型
    /// </summary>
    public enum EType
    {
        Player,//玩家
        Warrior//武將
    }

    private EventCallback m_CallBack_LvUp;

    /// <summary>
    /// 有用到的參數
    /// </summary>
    [SerializeField]
    private UILabel m_Label_Lv;
    [SerializeField]
    private UILabel m_Label_Name;
    [SerializeField]
    private UILabel m_Label_ExpPercent;
    [SerializeField]
    private UISlider m_Slider;

    
    [SerializeField]
    private EType m_Type;
    private UInt16 m_ID;

    /// <summary>
    /// Lv backs m_Lv, whose setter clamps it to lvData.Count and rewrites the level label with text
    /// 2160 in front.
    /// </summary>
    private UInt16 Lv;

    //小工具區
    private UInt16 m_Lv { get { return Lv; } set { Lv = value; if (Lv > Singleton<Data>.Inst.lvData.Count) { Lv = (UInt16)Singleton<Data>.Inst.lvData.Count; } m_Label_Lv.text = Text.Get(2160) + Lv; } }
    /// <summary>
    /// This is the lvData index whose threshold is in use, normally level + 1. It never grows past
    /// lvData.Count.
    /// </summary>
    private UInt16 m_DataLv;
    private float m_CurExp;
    /// <summary>
    /// m_ExtraExp is the exp still to hand out. m_TotleExp is the whole gain and the base of each
    /// frame's step.
    /// </summary>
    private float m_ExtraExp;     
    private float m_MaxExp;
    private float m_TurnPercent;
    private float m_TotleExp;
    private float m_AddExp;
    private bool m_IsShow;

    private UInt16 ModelID;
    //Model顯示
    //模型三大件：容器、ModelController、數據
    [SerializeField]
    private GameObject m_ModelRoot;
    /// <summary>
    /// The m_ModelID setter creates these lazily and reuses them. A positive id sets the data index
    /// and star and starts UpdateBody as a coroutine, so m_Star must be set first, as Init3D does.
    /// Zero clears and destroys the model only if one was built.
    /// </summary>
    private Appearance m_Appearance;
    private ModelController m_ModelController;

    private Byte m_Star;//星級

    private float m_Effect_Z = -200f;

    //模型
    public UInt16 m_ModelID { get { return ModelID; } set { ModelID = value; if (ModelID > 0) { if (m_Appearance == null) { m_Appearance = new Appearance(0, EModelKind.Hero, ModelID); } m_Appearance.m_DataIndex = ModelID; m_Appearance.star = m_Star; if (m_ModelController == null) { m_ModelController = m_ModelRoot.AddComponent<ModelController>(); } m_ModelController.enabled = true; CoroutineMgr.StartCoroutineEx(m_ModelController.UpdateBody(m_ModelRoot.transform, m_Appearance, EModelUseKind.User2D, EModelMotionKind.Idle, 1)); } else if (ModelID == 0 && m_ModelController != null && m_ModelController.m_Model != null) { ModelID = 0; m_ModelController.Clear(); m_ModelController.enabled = false; GameObject.Destroy(m_ModelController.m_Model); } } }

    /// <summary>
    /// Update中的動畫計算
    /// </summary>
    void Update()
    {
		if(m_IsShow)
		{
            // Step = total × deltaTime / 1.8; a gain of 360 at 30 fps adds 6.67 exp per frame.
            m_TurnPercent = Time.deltaTime / 1.8f;
            m_AddExp = m_TotleExp * m_TurnPercent;
            m_ExtraExp -= m_AddExp;    
            m_CurExp += m_AddExp;

            m_Timer += Time.deltaTime;
            if (m_Timer > ScoreTick_EffectSpacing)
            {
                m_Timer = 0;
                Audio.PlaySound(ScoreTick_SoundEffect);
            }

			if(m_CurExp>=m_MaxExp)
			{
                // A warrior cannot level past the role's level, so its bar is held full instead.
                // Otherwise the level-up callback fires once and is cleared.
                if (m_Type == EType.Warrior && m_Lv + 1 > Singleton<Role>.Inst.roleData.level)
                {
                    m_CurExp = m_MaxExp;
                }
                else
                {
                    if (m_CallBack_LvUp != null)
                    {
                        m_CallBack_LvUp();
                        m_CallBack_LvUp = null;
                    }
                    Audio.PlaySound(8037);
                    if (m_Type == EType.Warrior)
                    {
                        Effect.Play(5, false, 5, transform, new Vector3(-63, 52, m_Effect_Z), Vector3.zero, ScoreTick_EffectSpacing, 1, 0, 0, null);
                    }
                    // Leftover exp carries into the new level, and the threshold is reloaded from
                    // the player or knight column.
                    m_CurExp -= m_MaxExp;
                    m_Lv++;
                    if (m_DataLv < Singleton<Data>.Inst.lvData.Count) m_DataLv++;
                    m_MaxExp = m_Type == EType.Player ? Singleton<Data>.Inst.lvData[m_DataLv].m_RequireExp : Singleton<Data>.Inst.lvData[m_DataLv].m_KnightExp;
                }
			}

            // When the remainder overshoots (for example, −2), the overshoot is taken back off the
            // current exp, so exactly the total gain is shown. The animation then stops.
            if (m_ExtraExp <= 0)
			{
				m_CurExp -= Mathf.Abs(m_ExtraExp);
				m_ExtraExp = m_TotleExp;
                m_IsShow = false;
            }
			//已達最高等級
            if (m_Lv >= Consts.Role_LvMax)
            {
                m_CurExp = 0;
            }
			m_Slider.value = m_CurExp/m_MaxExp;
            //確保Percent沒有達到100的機會
            if (m_Slider.value > 0.9999f)
            {
                m_Slider.value = 0.9999f;
                //最後一次讓其到達100%
                if (m_CurExp == m_MaxExp)
                {
                    m_Slider.value = 1;
                }
            }
            m_Label_ExpPercent.text = (m_Slider.value*100).ToString(m_CurExp == m_MaxExp ? string.Empty : "F2")+" %";
        }
    }
    /// <summary>
    /// 初始化3d圖像
    /// </summary>
    /// <param name="iIndex"></param>
    public void Init3D(Byte iIndex)
    {
        InfoTmpData heroinfo = Singleton<Role>.Inst.m_WarriorInfoAy[iIndex];
        if (heroinfo.m_NpcID > 0)
        {
            m_Star = heroinfo.m_Star;
            m_ModelID = heroinfo.m_NpcID;
        }
    }
    //-----------------------------
    //

    /// <summary>
    /// 初始化數值
    /// </summary>
    /// <param name="iIndex">如果為主公為無效值,只有在武將時使用，0基底</param>
    /// <param name="iExtraExp">總EXP數</param>
    public void InitData(Byte iIndex, UInt32 iExtraExp, EventCallback iCallBack = null)
    {
        // The player path uses m_RequireExp, and the warrior path uses m_KnightExp from the
        // warrior slot iIndex. At or above lvData.Count the bar starts full, and for the player
        // the level-up callback is not kept.
        m_ExtraExp = iExtraExp;
        m_TotleExp = iExtraExp;

        bool isMax = false;

        //主公
        if (m_Type == EType.Player)
        {
            m_ID = 0;
            // Setting zero removes any model left from an earlier warrior use.
            m_ModelID = 0;
            m_CurExp = Singleton<Role>.Inst.m_PlayerInfo.m_Exp;
            m_Lv = Singleton<Role>.Inst.m_PlayerInfo.m_Lv;
            Extension.SetActive(m_Label_ExpPercent, true);
			if (m_Lv < Singleton<Data>.Inst.lvData.Count)
            {
                m_DataLv = (UInt16)(m_Lv + 1);
				m_MaxExp = Singleton<Data>.Inst.lvData[m_DataLv].m_RequireExp;
            }
            else
            {
                m_DataLv = m_Lv;
				m_MaxExp = Singleton<Data>.Inst.lvData[m_DataLv].m_RequireExp;
                m_CurExp = m_MaxExp;
                isMax = true;
            }
            if (iCallBack != null && !isMax)
            {
                m_CallBack_LvUp = iCallBack;
            }
        }
        //武將
        else
        {
            InfoTmpData heroinfo = Singleton<Role>.Inst.m_WarriorInfoAy[iIndex];
            if (heroinfo.m_NpcID > 0)
            {
                gameObject.SetActive(true);
                m_Label_Name.text = WarriorUtil.NpcName(Singleton<Warrior>.Inst.GetWarriorByID(heroinfo.m_NpcID),true);
                m_CurExp = heroinfo.m_Exp;
                m_Lv = heroinfo.m_Lv;
                Extension.SetActive(m_Label_ExpPercent, true);
                
                if (m_Lv < Singleton<Data>.Inst.lvData.Count)
                {
                    m_DataLv = (UInt16)(m_Lv + 1);
                    m_MaxExp = Singleton<Data>.Inst.lvData[m_DataLv].m_KnightExp;
                }
                else
                {
                    m_DataLv = m_Lv;
                    m_MaxExp = Singleton<Data>.Inst.lvData[m_DataLv].m_KnightExp;
                    m_CurExp = m_MaxExp;
                } 
            }
            else
            {
                // A warrior slot with no NPC hides the whole row.
                gameObject.SetActive(false);
            }
        }
        Audio.PlaySound(3034);
    }

    public void Show(bool iActive)
    {
        m_IsShow = iActive;
    }

    public void DestoryModel()
    {
        m_ModelID = 0;
    }
    float m_Timer = 0;

    public void ShowEffect()
    {
        // Plays the same effect that a warrior's level-up plays.
        Effect.Play(5, false, 5, transform, new Vector3(-63, 52, m_Effect_Z), Vector3.zero, ScoreTick_EffectSpacing, 1, 0, 0, null);
    }
}
