/*
 * Runs the limited-time sale window, which shows up to eight reward items, a price and worth, a
 * countdown and a buy button. CanOpenUI lets it open only while a sale state is active and
 * SaleManager allows entry. OnOpenUI loads textures, shows a hero model and calls SetUIData, which
 * lays out the rewards, picks texts by sale type and starts the RemainTimeCounting timer. That
 * timer updates the remaining time each second and recomputes the purchase state from role flags,
 * storing it in SaleManager.m_PurchaseState and restyling the button only on change. OnCloseUI
 * cancels the timer.
 */
using UnityEngine;

public class UISale : UIController
{
    public UnityEngine.GameObject m_GameObject_AwardBase;
    public UnityEngine.GameObject m_GameObject_AwardNameBase;

    public UILabel m_Label_SkyShock;
    public UILabel m_Label_GiftCombo;
    public UILabel m_Label_OnlyThisTime;
    public UILabel m_Label_LimitedTimeSale;

    public UISprite m_Sprite_LimitedTimeSale;

    public UILabel m_Label_Price;
    public UILabel m_Label_Worth;
    public UILabel m_Label_RemainTime;
    public UILabel m_Label_Buy;

    public UIButton m_Button_Buy;

    public UITexture m_Texture_Background;
    public UITexture m_Texture_Model;

    public UnityEngine.GameObject m_GameObject_RedSpot;

    public UnityEngine.Transform m_Transform_3DModel;

    private ModelController m_3DModel;


    private UIItemFrame[] m_ItemFrameAy = new UIItemFrame[8];
    /// <summary>
    /// 纹理路径
    /// </summary>
    private string TextureName_Background = "BG_9006";
    private string TextureName_Model = "BG_8016";

    /// <summary>
    /// Method names used with Invoke, InvokeRepeating and CancelInvoke; renaming a method means
    /// changing these strings too.
    /// </summary>
    private string Invoke_RemainTimeCounting = "RemainTimeCounting";
    private string Invoke_PurchaseCheck = "PurchaseCheck";

    private UILabel[] m_LabelAy_AwardName = new UILabel[8];

    /// <summary>
    /// Textures load only when missing, so reopening keeps what is already loaded. The rookie
    /// mission display is hidden while this window is open and shown again in OnCloseUI.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        if (m_Texture_Background.mainTexture == null)
            TextureManager.Load(TextureName_Background, m_Texture_Background);

        if (m_Texture_Model.mainTexture == null)
            TextureManager.Load(TextureName_Model, m_Texture_Model);

        UIs.current.m_UILightController.SetUILight(transform, 0.75f, 0f, 200f, 0.5f, Consts.UILightColor_Yellow);

        // Shows a fixed hero id at rank 1 in the 3D slot; SetUIData decides whether that slot or
        // the model texture is visible.
        ShowModel((ushort)43, 1);

        SetUIData();

        Singleton<RookieMissionMgr>.Inst.SetMissionVisible(false);
    }
    public override bool CanOpenUI(object[] paramList)
    {
        if (Singleton<SaleManager>.Inst.m_SaleState != SaleManager.eSale.None && Singleton<SaleManager>.Inst.IsAllowEnter())
            return true;
        else
            return false;
    }
    protected override bool OnCloseUI(object[] paramList)
    {
        CancelInvoke(Invoke_RemainTimeCounting);

        Singleton<RookieMissionMgr>.Inst.SetMissionVisible(true);
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// UI文字样板，奖励排版
    /// </summary>
    public void SetUIData()
    {
        //初始化奖励数量格子 
        UIFrame UIFrmScript = UIs.GetUI<UIFrame>();
        if (UIFrmScript)
        {
            // Eight frames are created once and reused on later calls. When rewards is null they
            // stay empty; otherwise rewards needs at least eight entries.
            for (int m = 0; m < 8; m++)
            {
                if (m_ItemFrameAy[m] == null)
                {
                    GameObject Obj = UIFrmScript.GetItemFrameObj(true, true, false, false, false);
                    Obj.transform.parent = m_GameObject_AwardBase.transform.parent;
                    Obj.transform.localScale = Vector3.one;
                    Obj.transform.localPosition = CalculatePosition(m);
                    m_ItemFrameAy[m] = Obj.GetComponent<UIItemFrame>();
                    //物品名
                    GameObject ObjName = Instantiate(m_GameObject_AwardNameBase) as GameObject;
                    ObjName.transform.parent = Obj.transform;
                    ObjName.transform.localScale = Vector3.one;
                    ObjName.transform.localPosition = new Vector3(0f, 50, 0f);
                    m_LabelAy_AwardName[m] = ObjName.GetComponent<UILabel>();

                }
                if (Singleton<SaleManager>.Inst.m_LuckyBagData.rewards != null)
                {
                    // A reward with no item-data entry hides its name label and moves on to the
                    // next slot.
                    m_ItemFrameAy[m].SetAwardItem(Singleton<SaleManager>.Inst.m_LuckyBagData.rewards[m]);
                    ItemData data;
                    if (Singleton<Data>.Inst.itemData.TryGetValue(Singleton<SaleManager>.Inst.m_LuckyBagData.rewards[m].itemId, out data))
                    {
                        m_LabelAy_AwardName[m].text = Text.Get(data.name);
                        m_LabelAy_AwardName[m].gameObject.SetActive(true);
                    }
                    else
                    {
                        m_LabelAy_AwardName[m].gameObject.SetActive(false);
                        continue;
                    }
                }
            }
        }

        // The Rookie sale shows the 3D model and hides the model texture, and the other listed
        // sales do the reverse. A None state leaves the texts untouched.
        switch (Singleton<SaleManager>.Inst.m_SaleState)
        {
            case SaleManager.eSale.Rookie:
                m_Label_SkyShock.text = Text.Get(622403u);
                m_Label_GiftCombo.text = Text.Get(622404u);
                m_Label_OnlyThisTime.text = Text.Get(622405u);
                m_Label_LimitedTimeSale.text = Text.Get(622406u);

                m_Transform_3DModel.gameObject.SetActive(true);
                m_Texture_Model.gameObject.SetActive(false);

                break;
            case SaleManager.eSale.Normal:
            case SaleManager.eSale.GnC:
            case SaleManager.eSale.SuperDiscount:
                m_Label_SkyShock.text = Text.Get(622267u);
                m_Label_GiftCombo.text = Text.Get(622268u);
                m_Label_OnlyThisTime.text = Text.Get(622269u);
                m_Label_LimitedTimeSale.text = Text.Get(622276u);

                m_Transform_3DModel.gameObject.SetActive(false);
                m_Texture_Model.gameObject.SetActive(true);

                break;
        }
        // Set after the label text changes, so the backing sprite grows with the text plus a
        // 10-unit margin.
        m_Sprite_LimitedTimeSale.width = m_Label_LimitedTimeSale.width + 10;

        m_Label_Price.text = string.Format(Text.Get(622388u), Singleton<SaleManager>.Inst.m_PurchaseGoal);
        m_Label_Worth.text = Singleton<SaleManager>.Inst.m_TotalWorth;

        //显示按钮状态
        SetButtonState(Singleton<SaleManager>.Inst.m_PurchaseState);

        //最后，才开倒计时
        CancelInvoke(Invoke_RemainTimeCounting);

        InvokeRepeating(Invoke_RemainTimeCounting, 0f, 1f);
    }

    /// <summary>
    /// 模型显示
    /// </summary>
    private void ShowModel(ushort iHeorID, byte iHeroRank)
    {
        // An id of 0 shows nothing and leaves any earlier model as it is.
        if (iHeorID == 0) return;
        Appearance App = new Appearance(0, EModelKind.Hero, iHeorID);
        App.star = iHeroRank;

        CombineModelParas ModelPara = App.m_CombineModelParas;

        // The ModelController is added once and reused. Its previous model is hidden before the
        // coroutine loads the new body.
        if (m_3DModel == null)
            m_3DModel = m_Transform_3DModel.AddComponent<ModelController>();

        if (m_3DModel != null && m_3DModel.m_Model != null)
            m_3DModel.m_Model.SetActive(false);

        CoroutineMgr.StartCoroutineEx(m_3DModel.UpdateBody(m_Transform_3DModel, App, EModelUseKind.User2D, EModelMotionKind.Idle, 2f));

        // Scale is chosen from the skeleton type: Man and Big use 120, and every other skeleton
        // uses 100.
        switch (ModelPara.m_Skeleton)
        {
            case ESkeleton.Man:
                m_Transform_3DModel.localScale = new Vector3(120, 120, 120);
                break;
            case ESkeleton.Big:
                m_Transform_3DModel.localScale = new Vector3(120, 120, 120);
                break;
            default:
                m_Transform_3DModel.localScale = new Vector3(100, 100, 100);
                break;
        }

    }
    /// <summary>
    /// 惊喜购买按钮
    /// </summary>
    public void OnClick_Buy()
    {
        // The purchase flag is looked up in Consts.Sale_PurchaseFlag at the sale state's value
        // minus one. Once that flag is set, clicks do nothing.
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.Sale_PurchaseFlag[(int)Singleton<SaleManager>.Inst.m_SaleState - 1]))
            return;

        switch (Singleton<SaleManager>.Inst.m_PurchaseState)
        {
            case (int)SaleManager.eOpenLuckyBag.Can_Not:
                // When the bag cannot be opened yet, a confirm box is shown; its callback leads to
                // the deposit screen.
                UIs.OpenUI<UICheckBox>(Text.Get(622267u) + Text.Get(622268u), Text.Get(622385u), Text.Get(622390u), Text.Get(112u), string.Empty, new UICheckBox.CheckCallback(OnClick_CheckBoxButton));
                break;
            case (int)SaleManager.eOpenLuckyBag.Can:
                Singleton<SaleManager>.Inst.SendGetRewardRequest();                
                break;
            case (int)SaleManager.eOpenLuckyBag.Completed:
                break;
        }

    }

    /// <summary>
    /// On yes, entry is checked again first. If it is no longer allowed, only a message appears;
    /// otherwise the deposit UI opens if it isn't visible, and this window closes.
    /// </summary>
    private void OnClick_CheckBoxButton(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (iResult == UICheckBox.ECheckResult.eYes)
        {
            if (!Singleton<SaleManager>.Inst.IsAllowEnter() )
            {
                UIs.AddCenterMessage(Text.Get(622266u), false);
                return;
            }

            if (!UIs.Visible<UIDeposit>())
                UIs.OpenUI<UIDeposit>();

            if (UIs.Visible<UISale>())
                UIs.CloseUI<UISale>();
            }
    }

    public void OnClick_AnyPlace()
    {
        UIs.CloseUI<UISale>();
    }

    /// <summary>
    /// Shows the purchased message once and stops its own repeating invoke when the purchase flag
    /// is set, and also stops it when no sale is active.
    /// </summary>
    private void PurchaseCheck()
    {
        if (Singleton<SaleManager>.Inst.m_SaleState != SaleManager.eSale.None)
        {
            //检查是否购买过礼包
            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.Sale_PurchaseFlag[(int)Singleton<SaleManager>.Inst.m_SaleState - 1]))
            {
                UIs.AddCenterMessage(Text.Get(621078u), false);
                CancelInvoke(Invoke_PurchaseCheck);
            }
        }
        else
            CancelInvoke(Invoke_PurchaseCheck);
    }

    /// <summary>
    /// 剩餘時間與狀態更新
    /// </summary>
    private void RemainTimeCounting()
    {
        // The remaining time is written on every tick, even when no sale is active.
        m_Label_RemainTime.text = Singleton<SaleManager>.Inst.GetRemainTime();

        if (Singleton<SaleManager>.Inst.m_SaleState != SaleManager.eSale.None)
        {
            int NewState = (int)SaleManager.eOpenLuckyBag.Can_Not;

            // Flags are checked in order: purchased gives Completed and stops the countdown, flag
            // 739 gives Can, and otherwise the state is Can_Not.
            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.Sale_PurchaseFlag[(int)Singleton<SaleManager>.Inst.m_SaleState - 1]))
            {
                NewState = (int)SaleManager.eOpenLuckyBag.Completed;
                CancelInvoke(Invoke_RemainTimeCounting);
                //此狀態就不再倒數了
            }
            else if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 739))
                NewState = (int)SaleManager.eOpenLuckyBag.Can;
            else
                NewState = (int)SaleManager.eOpenLuckyBag.Can_Not;


            // Stores and applies the state only on change, so the button is not restyled every
            // second.
            if (NewState != Singleton<SaleManager>.Inst.m_PurchaseState)
            {
                Singleton<SaleManager>.Inst.m_PurchaseState = (byte)NewState;//状态有更新

                SetButtonState(NewState);
            }
        }

    }

    /// <summary>
    /// 按鈕狀態設定
    /// </summary>
    /// <param name="iState"></param>
    private void SetButtonState(int iState)
    {
        // Every state keeps the green sprite. Only Can adds the green label and the red spot, and
        // Completed greys and disables the button.
        switch (iState)
        {
            case (int)SaleManager.eOpenLuckyBag.No:
            case (int)SaleManager.eOpenLuckyBag.Can_Not:
                m_Button_Buy.normalSprite = Consts.Sale_Button_Green;
                m_Button_Buy.hoverSprite = Consts.Sale_Button_Green;
                m_Button_Buy.defaultColor = Color.white;
                m_Button_Buy.enabled = true;
                m_Label_Buy.color = Consts.Sale_Label_White;
                m_GameObject_RedSpot.SetActive(false);

                break;
            case (int)SaleManager.eOpenLuckyBag.Can:
                m_Button_Buy.normalSprite = Consts.Sale_Button_Green;
                m_Button_Buy.hoverSprite = Consts.Sale_Button_Green;
                m_Button_Buy.defaultColor = Color.white;
                m_Button_Buy.enabled = true;
                m_Label_Buy.color = Consts.Sale_Label_Green;
                m_GameObject_RedSpot.SetActive(true);

                break;
            case (int)SaleManager.eOpenLuckyBag.Completed:
                m_Button_Buy.normalSprite = Consts.Sale_Button_Green;
                m_Button_Buy.hoverSprite = Consts.Sale_Button_Green;
                m_Button_Buy.defaultColor = Color.gray;
                m_Button_Buy.enabled = false;
                m_Label_Buy.color = Consts.Sale_Label_White;
                m_GameObject_RedSpot.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Places the eight slots in two rows of four, 140 apart in x and 120 apart in y. For example,
    /// slot 0 is at (-100, 140), slot 3 at (320, 140) and slot 5 at (40, 20).
    /// </summary>
    private UnityEngine.Vector3 CalculatePosition(int i)
    {
        int X = -100 + (i % 4) * 140;
        int Y = 140 - (i / 4) * 120;

        return new UnityEngine.Vector3(X, Y, 0);
    }
}
