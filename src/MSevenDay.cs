/*
 * Drives the seven-day purchase event panel, which shows today's four reward items, seven
 * cumulative chests and a claim button whose look follows a purchase state. UpdateUI is the entry
 * point: it calls SetUIData, which rebuilds every widget through InitUIObj and then restarts a
 * once-per-second poll, Invoke_CheckCheckCheck. The poll re-reads the purchase amount from
 * SevenDayManager and works out a new state. When that state differs from
 * SevenDayManager.m_PurchaseState, it writes the state back and calls UpdateUI again, so the UI
 * and the timer are rebuilt. Button clicks read the state stored in the manager, not the local
 * field.
 */
using UnityEngine;
using System;

public class MSevenDay : MonoBehaviour
{
    /// <summary>
    /// 活动结束剩余时间
    /// </summary>
    public UILabel m_Label_ActivityOverdueCounting;
    /// <summary>
    /// 活动日期段
    /// </summary>
    public UILabel m_Label_ActivityPeriod;
    /// <summary>
    /// 今日累积消费多少
    /// </summary>
    public UILabel m_Label_TodayPurchaseGoal;
    /// <summary>
    /// 目前已经充值金额
    /// </summary>
    public UILabel m_Label_CurrentPurchaseAmount;
    /// <summary>
    /// 今日开启第几天活动玩家数
    /// </summary>
    public UILabel m_Label_CurrentDay;
    /// <summary>
    /// 迄今累积开启活动玩家数
    /// </summary>
    public UILabel m_Label_TotalDay;

    /// <summary>
    /// Claim button and its caption, restyled by SetButtonState for each purchase state.
    /// </summary>
    public UIButton m_Button_GetReward;
    public UILabel m_Label_GetReward;
    /// <summary>
    /// 背景图片路径
    /// </summary>
    public UITexture m_Texture_Background;
    /// <summary>
    /// 模型图片路径
    /// </summary>
    public UITexture m_Texture_Model;

    /// <summary>
    /// 礼包背景预设
    /// </summary>
    public UnityEngine.GameObject m_GameObject_RewardBase;
    /// <summary>
    /// 物品名称  为了keep版面一致性而必须的
    /// </summary>
    public UnityEngine.GameObject m_GameObject_RewardNameBase;
    /// <summary>
    /// 宝箱
    /// </summary>
    public UnityEngine.GameObject m_GameObject_ChestBase;
    /// <summary>
    /// 打勾
    /// </summary>
    public UnityEngine.GameObject m_GameObject_ChestCheckBase;
    /// <summary>
    /// 宝箱说明
    /// </summary>
    public UnityEngine.GameObject m_GameObject_ChestNameBase;
    /// <summary>
    /// 今日物品栏
    /// </summary>
    public UIItemFrame[] m_ItemFrameArray_TodayReward = new UIItemFrame[4];
    /// <summary>
    /// 今日物品名称  为了keep版面一致性而必须的
    /// </summary>
    public UILabel[] m_LabelArray_TodayRewardName = new UILabel[4];
    /// <summary>
    /// 累积宝箱
    /// </summary>
    public UIButton[] m_ButtonArray_TotalChest = new UIButton[7];
    /// <summary>
    /// 打勾
    /// </summary>
    public Transform[] m_TransformArray_TotalChestCheck = new Transform[7];
    /// <summary>
    /// 宝箱说明
    /// </summary>
    public UILabel[] m_LabelArray_TotalChestName = new UILabel[7];

    /// <summary>
    /// Last state the poll computed. It keeps its old value on ticks where m_CurrentDay is not
    /// positive, and InitUIObj hands it to SetButtonState.
    /// </summary>
    private int m_NewPurchaseState = 0;

    /// <summary>
    /// Texture names passed to TextureManager.Load; UpdateUI loads the model one only while its
    /// UITexture has no mainTexture yet.
    /// </summary>
    private string TextureName_Background = "BG_8009";
    private string TextureName_Model = "BG_8018";

    /// <summary>
    /// Each call rebuilds the whole panel and restarts the poll timer, so calling it again after a
    /// state change is how the panel refreshes.
    /// </summary>
    public void UpdateUI()
    {
        if (m_Texture_Model.mainTexture == null)
            TextureManager.Load(TextureName_Model, m_Texture_Model);

        SetUIData();
    }

    /// <summary>
    /// Clones widgets only for slots that are still null, so the first call builds them and later
    /// calls just refill them. Then it writes the labels and button for today's data.
    /// </summary>
    private void InitUIObj()
    {
        //初始化奖励数量格子 
        UIFrame UIFrmScript = UIs.GetUI<UIFrame>();
        GameObject ObjBase, ObjName, ObjObjCheck, ObjChestName;

        // Picks which day's data to show. When flag 2422 is set, the previous day's entry is used.
        // For example, with m_CurrentDay 3 it reads day 2; otherwise it reads day 3.
        byte iIndex = 0;

        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2422))
            iIndex = (byte)(Singleton<SevenDayManager>.Inst.m_CurrentDay - 1);//是最後一天
        else
            iIndex = Singleton<SevenDayManager>.Inst.m_CurrentDay;

        SevenDayData SevenDayScript;
        // A missing key is not handled here: the code goes on with whatever TryGetValue left in
        // SevenDayScript.
        if (!Singleton<SevenDayManager>.Inst.m_Dictionary_SevenDayTotalData.TryGetValue(iIndex, out SevenDayScript))
        { }

        // Rewards and chests are laid out only when the frame UI exists and the entry has a
        // nonzero ID; the labels below are written either way.
        if (UIFrmScript != null && SevenDayScript.ID != uint.MinValue)
        {
            //4个奖励物品
            for (int m = 0; m < 4; m++)
            {
                // Each reward frame comes from UIFrame's item-frame factory, is placed beside the
                // template at 0.8 scale, and gets a name label as a child. The label's 1.25 scale
                // cancels the parent's 0.8.
                if (m_ItemFrameArray_TodayReward[m] == null)
                {
                    ObjBase = UIFrmScript.GetItemFrameObj(true, true, false, false, false);
                    ObjBase.transform.parent = m_GameObject_RewardBase.transform.parent;
                    ObjBase.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                    ObjBase.transform.localPosition = CalculatePosition(1, m);
                    m_ItemFrameArray_TodayReward[m] = ObjBase.GetComponent<UIItemFrame>();
                    //物品名
                    ObjName = Instantiate(m_GameObject_RewardNameBase) as GameObject;
                    ObjName.transform.parent = ObjBase.transform;
                    ObjName.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
                    ObjName.transform.localPosition = new Vector3(0f, -55, 0f);
                    m_LabelArray_TodayRewardName[m] = ObjName.GetComponent<UILabel>();
                }
                // Assumes RewardData has at least four entries. A slot whose second parameter is
                // zero is hidden but still filled.
                m_ItemFrameArray_TodayReward[m].SetAwardItem(SevenDayScript.RewardData[m]);
                m_ItemFrameArray_TodayReward[m].gameObject.SetActive(SevenDayScript.RewardData[m].parameters[1] != 0);

                ItemData data;
                if (Singleton<Data>.Inst.itemData.TryGetValue(SevenDayScript.RewardData[m].itemId, out data))
                {
                    string strShow = Text.Get(data.name);
                    char[] chs = strShow.ToCharArray();
                    string sz;
                    // Names longer than four characters are cut to four plus "...". For example, a
                    // six-character name shows as its first four characters followed by "...". The
                    // label is tinted by the item's rarity color.
                    if (chs.Length > 4)
                        sz = String.Format("{0}{1}{2}{3}...", chs[0], chs[1], chs[2], chs[3]);
                    else
                        sz = strShow;

                    m_LabelArray_TodayRewardName[m].color = Consts.Unity_Rare_ColorAy[(byte)data.color];
                    m_LabelArray_TodayRewardName[m].text = sz;

                    m_LabelArray_TodayRewardName[m].gameObject.SetActive(true);
                }
                else
                {
                    // With no item data, only the name is hidden; the frame keeps the visibility
                    // set above.
                    m_LabelArray_TodayRewardName[m].gameObject.SetActive(false);
                }


            }

            // Index 6 is the seventh and final chest. It gets the super-chest sprites, a larger
            // 1.5 scale, and a smaller, lower name label than the six normal chests.
            for (int m = 0; m < 7; m++)
            {
                if (m_ButtonArray_TotalChest[m] == null)
                {
                    ObjBase = Instantiate(m_GameObject_ChestBase) as GameObject;
                    ObjBase.transform.parent = m_GameObject_ChestBase.transform.parent;
                    ObjBase.transform.localScale = m != 6 ? new Vector3(0.8f, 0.8f, 1f) : new Vector3(1.5f, 1.5f, 1f);
                    ObjBase.transform.localPosition = CalculatePosition(2, m);
                    m_ButtonArray_TotalChest[m] = ObjBase.GetComponent<UIButton>();
                    //点
                    ObjObjCheck = ObjBase.FindChild("Animation/ChestCheckBase").gameObject;
                    ObjObjCheck.transform.localScale = Vector3.one;
                    ObjObjCheck.transform.localPosition = Vector3.zero;
                    m_TransformArray_TotalChestCheck[m] = ObjObjCheck.transform;
                    //物品名
                    ObjChestName = ObjBase.FindChild("Animation/ChestNameBase").gameObject;
                    ObjChestName.transform.localScale = m != 6 ? new Vector3(0.75f, 0.75f, 1f) : new Vector3(0.4f, 0.4f, 1f);
                    ObjChestName.transform.localPosition = m != 6 ? new Vector3(0f, -50, 0f) : new Vector3(0f, -45, 0f);
                    m_LabelArray_TotalChestName[m] = ObjChestName.GetComponent<UILabel>();

                }
                m_ButtonArray_TotalChest[m].normalSprite = m != 6 ? Consts.SevenDay_NormalChest[0] : Consts.SevenDay_SuperChest[0];
                m_ButtonArray_TotalChest[m].hoverSprite = m != 6 ? Consts.SevenDay_NormalChest[0] : Consts.SevenDay_SuperChest[0];
                m_ButtonArray_TotalChest[m].pressedSprite = m != 6 ? Consts.SevenDay_NormalChest[1] : Consts.SevenDay_SuperChest[1];
                m_ButtonArray_TotalChest[m].gameObject.SetActive(true);

                // Chest names pass the 1-based day through Function.ToChineseNumber; the last
                // chest uses its own text entry.
                m_LabelArray_TotalChestName[m].text = m != 6 ? string.Format(Text.Get(80103u), Function.ToChineseNumber(m + 1)) : string.Format(Text.Get(80108u), Function.ToChineseNumber(m + 1));
                m_LabelArray_TotalChestName[m].gameObject.SetActive(true);

                // Chests for days already passed are greyed and shown checked. For example, with
                // m_CurrentDay 3, chests 0 and 1 turn grey and get the check, and chests 2 to 6
                // stay white with no check.
                if (Singleton<SevenDayManager>.Inst.m_CurrentDay > m + 1)
                {
                    m_LabelArray_TotalChestName[m].color = m_ButtonArray_TotalChest[m].defaultColor = m_ButtonArray_TotalChest[m].hover = m_ButtonArray_TotalChest[m].pressed = new Color32(64, 64, 64, 255);
                    m_LabelArray_TotalChestName[m].effectColor = new Color32(0, 0, 0, 255);
                    m_TransformArray_TotalChestCheck[m].gameObject.SetActive(true);
                }
                else
                {
                    m_LabelArray_TotalChestName[m].color = m_ButtonArray_TotalChest[m].defaultColor = m_ButtonArray_TotalChest[m].hover = m_ButtonArray_TotalChest[m].pressed = new Color32(255, 255, 255, 255);
                    m_LabelArray_TotalChestName[m].effectColor = new Color32(64, 0, 0, 255);
                    m_TransformArray_TotalChestCheck[m].gameObject.SetActive(false);
                }
            }


        }

        m_Label_ActivityOverdueCounting.text = Singleton<SevenDayManager>.Inst.GetActivityOverdueCountingString();
        m_Label_ActivityPeriod.text = Singleton<SevenDayManager>.Inst.GetActivityPeriodString();

        // These reads of SevenDayScript run even when the layout block above was skipped.
        m_Label_TodayPurchaseGoal.text = string.Format(Text.Get(80099u), SevenDayScript.PurchaseGoal);
        m_Label_CurrentPurchaseAmount.text = string.Format(Text.Get(80104u), Singleton<SevenDayManager>.Inst.m_CurrentPurchaseAmount);
        // The current-day label reuses the chest-name text entry with the adjusted iIndex, not
        // with m_CurrentDay.
        m_Label_CurrentDay.text = string.Format(Text.Get(80103u), iIndex);

        // Applies the state from the last poll. On the very first build this is the field's
        // initial 0.
        SetButtonState(m_NewPurchaseState);

        //丢到游标最后
        m_GameObject_RewardBase.SetActive(false);
        // The templates are hidden only after the clones are made, so the clones can start active
        // while the templates stay out of view.
        m_GameObject_RewardNameBase.SetActive(false);
        m_GameObject_ChestBase.SetActive(false);
        m_GameObject_ChestCheckBase.SetActive(false);
        m_GameObject_ChestNameBase.SetActive(false);
    }

    private void SetUIData()
    {
        InitUIObj();

        // Cancelling first keeps repeated calls from stacking several one-second timers. The first
        // tick runs at once because the delay is 0.
        CancelInvoke("Invoke_CheckCheckCheck");

        InvokeRepeating("Invoke_CheckCheckCheck", 0f, 1f);
    }

    /// <summary>
    /// Skips all work while the seven-day object under Welfare_Surprise is inactive, but the
    /// repeating invoke keeps firing.
    /// </summary>
    private void Invoke_CheckCheckCheck()
    {
        if (!Singleton<Welfare_Surprise>.Inst.m_SevenDay.gameObject.activeSelf)
        {
            return;
        }


        //应此更新唯一需要的参数
        Singleton<SevenDayManager>.Inst.m_CurrentPurchaseAmount = Singleton<SevenDayManager>.Inst.GetCurrentPurchase();

        m_Label_ActivityOverdueCounting.text = Singleton<SevenDayManager>.Inst.GetActivityOverdueCountingString();
        m_Label_CurrentPurchaseAmount.text = string.Format(Text.Get(80104u), Singleton<SevenDayManager>.Inst.m_CurrentPurchaseAmount);

        //判断状态
        if (Singleton<SevenDayManager>.Inst.m_CurrentDay > 0)//还在该日期段
        {
            // The state comes from flag 2422 first and only then from comparing the amount to the
            // goal. For example, an amount of 80 against a goal of 100 gives 1, and 120 gives 2.
            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2422))//今天买过了
                m_NewPurchaseState = 3;
            else
            {
                if (Singleton<SevenDayManager>.Inst.m_CurrentPurchaseAmount >= Singleton<SevenDayManager>.Inst.m_TodayPurchaseGoal)
                    m_NewPurchaseState = 2;
                else
                    m_NewPurchaseState = 1;
            }
        }
        // Only a change triggers a rebuild. Since UpdateUI restarts this timer, a rebuild is also
        // what re-arms it.
        if (m_NewPurchaseState != Singleton<SevenDayManager>.Inst.m_PurchaseState)
        {
            Singleton<SevenDayManager>.Inst.m_PurchaseState = (byte)m_NewPurchaseState;

            UpdateUI();
            //需要receive后马上refresh ui
        }

    }

    /// <summary>
    /// Values that match none of the listed cases leave the button as it was.
    /// </summary>
    private void SetButtonState(int iState = 0)
    {
        switch (iState)
        {
            case (int)SevenDayManager.eSevenDay.No:
            case (int)SevenDayManager.eSevenDay.Can_Not:
                m_Label_GetReward.text = Text.Get(80105u);//goto deposit
                m_Label_GetReward.color = Color.white;
                m_Button_GetReward.normalSprite = Consts.Sale_Button_Red;
                m_Button_GetReward.hoverSprite = Consts.Sale_Button_Red;
                m_Button_GetReward.defaultColor = Color.white;
                m_Button_GetReward.enabled = true;

                break;
            case (int)SevenDayManager.eSevenDay.Can:
                m_Label_GetReward.text = Text.Get(80106u);//receive
                m_Label_GetReward.color = Color.white;
                m_Button_GetReward.normalSprite = Consts.Sale_Button_Green;
                m_Button_GetReward.hoverSprite = Consts.Sale_Button_Green;
                m_Button_GetReward.defaultColor = Color.white;
                m_Button_GetReward.enabled = true;
                break;
            case (int)SevenDayManager.eSevenDay.Completed:
                m_Label_GetReward.text = Text.Get(80107u);//done
                m_Label_GetReward.color = Color.gray;
                m_Button_GetReward.normalSprite = Consts.Sale_Button_Green;
                m_Button_GetReward.hoverSprite = Consts.Sale_Button_Green;
                m_Button_GetReward.defaultColor = Color.gray;
                m_Button_GetReward.enabled = false;
                break;
        }
    }
    /// <summary>
    /// 领取按钮
    /// </summary>
    public void OnClick_GetReward()
    {
        // Flag 2422 blocks the claim no matter what state the manager holds.
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2422))//今天买过了
            return;

        switch (Singleton<SevenDayManager>.Inst.m_PurchaseState)
        {
            case (int)SevenDayManager.eSevenDay.Can_Not:
                //跳转到充值
                UIs.OpenUI<UIDeposit>();
                break;
            // A full bag opens the bag-full prompt instead of sending the reward request.
            case (int)SevenDayManager.eSevenDay.Can:
                if (Singleton<Bag>.Inst.IsBagFull())
                {
                    Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
                }
                else
                {
                    Singleton<SevenDayManager>.Inst.SendSevenDayGetRewardRequest();
                }


                break;
            case (int)SevenDayManager.eSevenDay.Completed:
                break;
        }
    }

    public void OnClick_ShowChestInfo(UIButton iBtn)
    {
        // Finds the clicked chest by reference and shows the matching entry of m_TotalChestData.
        // The three props UIs are closed before the fudai view opens.
        for (int m = 0; m < m_ButtonArray_TotalChest.Length; m++)
        {
            if (m_ButtonArray_TotalChest[m] == iBtn)
            {
                UIs.CloseUI<UIPropsEquip>();
                UIs.CloseUI<UIPropsItem>();
                UIs.CloseUI<UIPropsFudai>();
                UIs.OpenUI<UIPropsFudai>(false, m_ButtonArray_TotalChest[m].gameObject, Singleton<SevenDayManager>.Inst.m_TotalChestData[m], true, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Kind 1 spaces today's rewards 90 apart from x = -135, so slots 0 to 3 land at -135, -45, 45
    /// and 135 with y 10. Kind 2 reads chest positions from the Consts tables, and any other kind
    /// returns the origin.
    /// </summary>
    private Vector3 CalculatePosition(int iKind, int iIndex)
    {
        switch (iKind)
        {
            case 1:
                return new Vector3(-135 + 90 * iIndex, 10, 0);
            case 2:
                return new Vector3(Consts.SevenDay_ChestPosition_X[iIndex], Consts.SevenDay_ChestPosition_Y[iIndex], 0);
        }
        return Vector3.zero;
    }
}
