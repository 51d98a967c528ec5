/*
 * Shows a list of rewards one at a time in a popup. OnOpenUI takes the reward array, an obtained
 * count and an end callback from the parameter list. Each OnClick_Close hides both panels and
 * moves to the next reward, and after the last one the UI closes. OnCloseUI then runs the callback
 * once and resets the index.
 */
using UnityEngine;

public class UIBonusBox : UIController
{
    [SerializeField]
    private GameObject m_GetWarrior;
    [SerializeField]
    private UILabel m_Label_WarriorCount;
    [SerializeField]
    private UILabel m_Label_Info;
    [SerializeField]
    private UITexture m_Texture_Warrior;
    [SerializeField]
    private UISlider m_Slider;

    [SerializeField]
    private GameObject m_GetMoney;
    [SerializeField]
    private UILabel m_Label_GetMoney;
    [SerializeField]
    private UITexture m_Texture_Money;

    private byte m_CurRewardIndex;

    private RewardData[] m_RewardDataAy;
    /// <summary>
    /// Shown in the warrior panel and divided by m_NeedCount to give slider progress.
    /// </summary>
    private byte m_AllCount; //本次獲得數量
    public float m_NeedCount; //所有英雄解鎖總共需要的數量
    private EndCallBack m_CallBack;

    static string TextureID_Warrior = "BG_9058";
    static string TextureID_Money = "BG_9056";

    protected override void OnLoadComplete()
    {
        m_GetWarrior.SetActive(false);
        m_GetMoney.SetActive(false);

        TextureManager.Load(TextureID_Warrior, m_Texture_Warrior, ResourceManagement.ResAllocKind.OnDemand);
        TextureManager.Load(TextureID_Money, m_Texture_Money, ResourceManagement.ResAllocKind.OnDemand);

        // Both effects are attached to the money texture once, when the UI finishes loading.
        Effect.Play((ushort)5011, m_Texture_Money.transform);
        Effect.Play((ushort)5012, m_Texture_Money.transform);

        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool iCallByPrevius, object[] iParamList)
    {
        // Missing parameters keep whatever values the fields already held; OnCloseUI resets only
        // the array and the index.
        if (iParamList.Length > 0)
        {
            m_RewardDataAy = (RewardData[])iParamList[0];
        }

        if (iParamList.Length > 1)
        {
            m_AllCount = (byte)iParamList[1];
        }

        if (iParamList.Length > 2)
        {
            m_CallBack = (EndCallBack)iParamList[2];
        }

        TextureManager.Load(TextureID_Warrior, m_Texture_Warrior, ResourceManagement.ResAllocKind.OnDemand);
        TextureManager.Load(TextureID_Money, m_Texture_Money, ResourceManagement.ResAllocKind.OnDemand);

        SetInfo();
        base.OnOpenUI(iCallByPrevius, iParamList);
    }

    protected override bool OnCloseUI(object[] iParamList)
    {
        if (m_CallBack != null)
        {
            // The callback is cleared after running, so it fires at most once for each open.
            m_CallBack();
            m_CallBack = null;
        }

        m_RewardDataAy = null;
        m_CurRewardIndex = 0;

        return base.OnCloseUI(iParamList);
    }

    private void SetInfo()
    {
        if (m_RewardDataAy == null) return;

        // Cash shows parameters[1] as the amount, Item shows the warrior panel, and any other kind
        // shows neither panel.
        if (m_RewardDataAy[m_CurRewardIndex].kind == EReward.Cash)
        {
            m_GetMoney.SetActive(true);
            m_Label_GetMoney.text = m_RewardDataAy[m_CurRewardIndex].parameters[1].ToString();
        }
        else if (m_RewardDataAy[m_CurRewardIndex].kind == EReward.Item) //如果 item中有要放英雄碎片，由這邊處理。
        {
            m_GetWarrior.SetActive(true);
            m_Label_WarriorCount.text = string.Format(Text.Get(2426), m_AllCount);
            m_Label_Info.text = string.Format(Text.Get(2427), m_RewardDataAy[m_CurRewardIndex].parameters[1]);
            // Progress is a float ratio, e.g. 3 obtained out of 10 needed gives 0.3.
            m_Slider.value = (float)m_AllCount / m_NeedCount;
        }
    }

    public void OnClick_Close()
    {
        m_GetWarrior.SetActive(false);
        m_GetMoney.SetActive(false);
        m_CurRewardIndex++;
        // Advances through the array; after the last entry the UI closes and OnCloseUI runs the
        // callback.
        if (m_CurRewardIndex < m_RewardDataAy.Length) 
        { 
            SetInfo(); 
        }
        else 
        { 
            UIs.CloseUI<UIBonusBox>();
        }
    }

    public delegate void EndCallBack();
}
