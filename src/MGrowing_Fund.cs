/*
 * Drives the growing-fund panel in two modes, Growup and GrowupEX, which OpenUI picks and
 * m_CurrentType holds. SetItemFrame builds the reward grid once by cloning a template button,
 * fills each cell's reward from Welfare_Surprise data, sets the buy button from the role's deposit
 * flag and lights particles on stages that can be claimed. UpDateUI and UpDateGrowingFunndUI
 * relabel the grid and redraw the claim ticks. Both index m_ItemObjList, so SetItemFrame must run
 * first. BuyFund_OnClick either opens a confirm dialog answered by BuyFund_OnCheck to buy the
 * fund, or sends a claim request for the current stage.
 */
#define  DEBUG_LEVEL_LOG

using System.Collections.Generic;
using UnityEngine;

public class MGrowing_Fund : MonoBehaviour
{
    //購買花費

    private const int       m_BuyPrimaryMoney   = 1150;
    private const int       m_BuyAdvancedMoney  = 3000;
    public  UILabel         m_Lab_FundTitle;
    public  UILabel         m_Lab_FundTitle2;
    public  UILabel         m_Lab_FundTitle3;
    public  UILabel         m_Lab_FundTitle4;
    private byte            m_FundID;
    private ushort          m_PrimaryValue;
    private ushort          m_AdvancedValue;
    public  UIButton        m_Btn_FundBuy;
    public  UILabel         m_Lab_FundBuy;
    /// <summary>
    /// Minimum roleData.vip needed to buy the Growup fund, and m_LimitBuyEXVIP is the minimum for
    /// GrowupEX. A lower VIP gets a center message instead of the confirm dialog.
    /// </summary>
    private byte            m_LimitBuyVIP       = 1;
    private byte            m_LimitBuyEXVIP     = 3;
    /// <summary>
    /// Grid container. Its child Btn_1 is the template cloned for every cell, so it must carry the
    /// children Animation/Label1, Animation/Label2, Animation/Tag and PARTICLE_05038 that are
    /// looked up later.
    /// </summary>
    public  GameObject      m_ItemFraemObj;
    private UILabel         m_Lab_ItemFrame;
    /// <summary>
    /// Holds the frame attached to the template at first. The build loop then overwrites it with
    /// each clone's frame, so afterwards it holds the last cell's frame.
    /// </summary>
    private UIItemFrame     m_ItemFrame;
    public  UILabel         m_Lab_Title;
    public  UILabel         m_Lab_Title2;
    public  UILabel         m_Lab_Limit;
    public  UITexture       m_Texture;
    public  UITexture       m_Texture2;
    public  EMallEventType  m_CurrentType;

    /// <summary>
    /// Guards the one-time grid build in SetItemFrame. Later calls only refresh the contents.
    /// </summary>
    private bool            m_IsInit;

    /// <summary>
    /// m_ItemFreamList and m_ItemObjList are filled together in the build loop, so index i in both
    /// refers to the same cell.
    /// </summary>
    private List<UIItemFrame> m_ItemFreamList = new List<UIItemFrame>();

    private List<GameObject>  m_ItemObjList = new List<GameObject>();

    public void OpenUI(bool iBool)
    {
        // True opens the Growup fund and false opens GrowupEX. The mode must be set before
        // SetItemFrame because every later branch reads m_CurrentType.
        if (iBool)
        {
            m_CurrentType = EMallEventType.Growup;
        }
        else
        {
            m_CurrentType = EMallEventType.GrowupEX;
        }

        SetItemFrame();
    }


    public void SetItemFrame()
    {
        if ( !m_IsInit )
        {
            UIFrame    kFrame       = UIs.GetUI<UIFrame>();
            GameObject Obj          = kFrame.GetItemFrameObj( true, false, false, false, false, false, false, false );
            // The item frame is attached to the template Btn_1 before any cloning. Every
            // Instantiate below therefore copies it as the child ItemFrameObj(Clone), which the
            // loop looks up.
            Obj.transform.parent    = m_ItemFraemObj.FindChild( "Btn_1" ).transform;
            Obj.transform.localScale    = new Vector3( 0.8f, 0.8f, 0.8f );
            Obj.transform.localPosition = new Vector3( 17f, 7f, 0f );
            Obj.SetActive( true );
            m_ItemFrame = Obj.GetComponent<UIItemFrame>();
            // The template's own frame stays hidden and only the clones' frames are shown.
            m_ItemFrame.SetActive(false);

            for (int i = 0; i < Singleton<Welfare_Surprise>.Inst.m_FundItemCount; i++)
            {
                GameObject    temp = Instantiate(m_ItemFraemObj.FindChild("Btn_1").gameObject) as GameObject;
                temp.transform.parent = m_ItemFraemObj.transform;
                temp.transform.localScale = new Vector3(1, 1, 1);
                // Cells are laid out four per row, 116 units apart from x 30. Items 0 to 3 sit at
                // y 25, and items from 4 onward start again at x 30 on y -87. For i = 5, x = 30 +
                // 116 * 1 = 146.
                if (i < 4)
                {
                    temp.transform.localPosition = new Vector3(30 + 116 * i, 25, 0);
                }
                else
                {
                    temp.transform.localPosition = new Vector3(30 + 116 * (i - 4), -87, 0);

                    if (i>6)
                    {
                        temp.FindChild("Animation/Label1").transform.localPosition = new Vector3(-31, 57, 0);
                        temp.FindChild("Animation/Label2").transform.localPosition = new Vector3(3, 57, 0);
                    }
                }

                temp.name = "Item"+(i+1);
                UILabel mLabel = temp.FindChild("Animation/Label1").GetComponent<UILabel>();
                UILabel mLabel2 = temp.FindChild("Animation/Label2").GetComponent<UILabel>();

                mLabel2.text = Text.Get(611185);
                // Label2 is placed 3 units past Label1's right side (Label1's x plus its width) at
                // y 57, so the two labels read side by side. This replaces the Label2 position set
                // above for items past index 6.
                mLabel2.transform.localPosition = new Vector3(mLabel.transform.localPosition.x + mLabel.width + 3, 57, 0);

                temp.SetActive(true);
                m_ItemObjList.Add(temp);
                m_ItemFrame=temp.FindChild("ItemFrameObj(Clone)").GetComponent<UIItemFrame>();
                m_ItemFrame.SetActive(true);
                m_ItemFreamList.Add(m_ItemFrame);

                m_IsInit = true;
            }

            m_Lab_Limit.SetActive( true );

            // The limit label text is set here only on the first build. UpDateUI sets it again for
            // each mode.
            if ( m_CurrentType == EMallEventType.Growup )
                m_Lab_Limit.text = Text.Get( 622383U );
            else if ( m_CurrentType == EMallEventType.GrowupEX )
                m_Lab_Limit.text = Text.Get( 611176U );
        }


        var iData = new IAGoldData();

        // Fund ID 10 is Growup and 11 is GrowupEX, the same values BuyFund_OnClick sends when
        // claiming.
        if ( m_CurrentType == EMallEventType.Growup )
        {
            m_FundID = 10;
            iData    = Singleton<Welfare_Surprise>.Inst.m_PrimaryData;
        }
        else if ( m_CurrentType == EMallEventType.GrowupEX )
        {
            m_FundID = 11;
            iData    = Singleton<Welfare_Surprise>.Inst.m_AdvancedData;
        }

        // Cell i shows the lucky bag and count of growingData[i], so growingData needs at least as
        // many entries as there are cells.
        for (int i = 0; i < m_ItemFreamList.Count; i++)
        {
            m_ItemFreamList[i].SetWelfare(iData.growingData[i].LuckybagID,iData.growingData[i].Num);   
        }
            

        // The buy button and the particles are refreshed on every call, not only on the first
        // build.
        Check_DepositBuyFlag( iData );

        SetFundParticle();
    }


    //檢查是否有購買
    private void Check_DepositBuyFlag( IAGoldData iData )
    {
        //有購買
        if ( Function.GetFlag( Singleton<Role>.Inst.m_DepositBuyFlag, iData.buyFlag + 1 ) )
        {
            // Once the fund is bought, the button label switches to text 611049. The button stays
            // clickable only while some stage of the fund is still unclaimed.
            m_Btn_FundBuy.FindChild( "Animation/Label" ).GetComponent<UILabel>().text = Text.Get( 611049U );

            if ( m_CurrentType == EMallEventType.Growup )
            {
                if ( Singleton<Welfare_Surprise>.Inst.FundPrimary_IsOver() )   //領取完畢
                {
                    Reveice_IsEnd();

                    // After every stage is claimed, the button is greyed and m_Lab_FundBuy shows
                    // text 113. The unfinished branch leaves that label as it was.
                    m_Lab_FundBuy.text = Text.Get( 113U );
                }
                else
                {
                    Reveice_NotEnd();
                }
            }
            else if ( m_CurrentType == EMallEventType.GrowupEX )
            {
                if ( Singleton<Welfare_Surprise>.Inst.FundAdvanced_IsOver() )
                {
                    Reveice_IsEnd();

                    m_Lab_FundBuy.text = Text.Get( 113U );
                }
                else
                {
                    Reveice_NotEnd();
                }

            }
        }
        //未購買
        else
        {
            // Not bought: the label shows the purchase text and the button is enabled, so
            // BuyFund_OnClick can open the confirm dialog.
            m_Lab_FundBuy.text = Text.Get( 611196U );
            Reveice_NotEnd();
        }
    }


    /// <summary>
    /// Reads the current stage index from the mode's foundation flag and lights particles through
    /// SetParticle. If the mode's data flag is not set (the same check BuyFund_OnClick uses to tell
    /// bought from not bought), every particle is turned off.
    /// </summary>
    public void SetFundParticle()
    {
        int   m_Level = 0;

        if ( m_CurrentType == EMallEventType.Growup )
        {
            if ( Singleton<Welfare_Surprise>.Inst.IsPrimaryDataFlag() )
            {
                SetParticle(Singleton<Welfare_Surprise>.Inst.GetFundValue( Singleton<Welfare_Surprise>.Inst.GetPrimaryFoundationFlag() ) , m_CurrentType);
            }
            else
            {
                CloseAllParticle();
            }
        }
        else if ( m_CurrentType == EMallEventType.GrowupEX )
        {
            if ( Singleton<Welfare_Surprise>.Inst.IsAdvancedDataFlag() )
            {
                SetParticle(Singleton<Welfare_Surprise>.Inst.GetFundValue( Singleton<Welfare_Surprise>.Inst.GetAdvancedFoundationFlag() ) , m_CurrentType);
            }
            else
            {
                CloseAllParticle();
            }
        }
       
    }


    /// <summary>
    /// Lights cell i only when the role's level has reached that cell's limit and i is at least
    /// iStage, the first cell left without a tick by Check_GetTag. With limits 10, 20, 30, 40,
    /// iStage 2 and level 35, only cell 2 glows: cells 0 and 1 fail i &gt;= iStage, and cell 3
    /// needs level 40.
    /// </summary>
    private void SetParticle( int iStage, EMallEventType iType)
    {
        ushort[] iData;
        if (iType == EMallEventType.Growup)
        {
            iData = Singleton<Welfare_Surprise>.Inst.m_LevelLimit;
        }
        else
        {
            iData = Singleton<Welfare_Surprise>.Inst.m_LevelLimitEX;
        }

        for (int i = 0; i < Singleton<Welfare_Surprise>.Inst.m_FundItemCount; i++)
        {
            GameObject mP = m_ItemObjList[i].FindChild("PARTICLE_05038").gameObject;
            if (Singleton<Role>.Inst.roleData.level >= iData[i]  && i >= iStage)
            {
                mP.SetActive(true);
            }
            else
            {
                mP.SetActive(false);
            }
        }
    }

    private void CloseAllParticle()
    {
        for (int i = 0; i < Singleton<Welfare_Surprise>.Inst.m_FundItemCount; i++)
        {
            GameObject mP = m_ItemObjList[i].FindChild("PARTICLE_05038").gameObject;
            mP.SetActive(false);      
        }
    }

    /// <summary>
    /// Enables the collider and sets all four button states to one sprite, which restores a button
    /// that Reveice_IsEnd had greyed out.
    /// </summary>
    private void Reveice_NotEnd()
    {
        m_Btn_FundBuy.gameObject.GetComponent<BoxCollider>().enabled = true;
        m_Btn_FundBuy.FindChild( "Animation/Background" ).GetComponent<UISprite>().spriteName = "button_004_N";
        m_Btn_FundBuy.GetComponent<UIButton>().normalSprite = "button_004_N";
        m_Btn_FundBuy.GetComponent<UIButton>().hoverSprite = "button_004_N";
        m_Btn_FundBuy.GetComponent<UIButton>().pressedSprite = "button_004_N";
        m_Btn_FundBuy.GetComponent<UIButton>().disabledSprite = "button_004_N";
    }

    /// <summary>
    /// Disables the collider so clicks no longer reach BuyFund_OnClick. It greys the background,
    /// hover and disabled sprites and leaves the normal and pressed sprites as they were.
    /// </summary>
    private void Reveice_IsEnd()
    {
        m_Btn_FundBuy.gameObject.GetComponent<BoxCollider>().enabled = false;
        m_Btn_FundBuy.FindChild( "Animation/Background" ).GetComponent<UISprite>().spriteName = "button_4or5_D";
        m_Btn_FundBuy.GetComponent<UIButton>().hoverSprite = "button_4or5_D";
        m_Btn_FundBuy.GetComponent<UIButton>().disabledSprite = "button_4or5_D";
    }

    /// <summary>
    /// Rewrites the titles, the limit label and each cell's Label1 with that cell's level limit for
    /// the current mode, then redraws the ticks. It indexes m_ItemObjList up to m_FundItemCount, so
    /// the grid must already be built.
    /// </summary>
    public void UpDateUI()
    {
        if ( m_CurrentType == EMallEventType.Growup )
        {
            m_Lab_FundTitle.text = Text.Get( 611198U );
            m_Lab_FundTitle2.text = Text.Get( 611200U );
            m_Lab_FundTitle3.text = Text.Get( 611016U );
            m_Lab_FundTitle4.text = Text.Get( 611017U );
            m_Lab_Title.text = string.Format( Text.Get( 611170U ), Text.Get( 611171U ) );
            m_Lab_Title2.text = string.Format( Text.Get( 612033U ), Text.Get( 611173U ) );
            m_Lab_Limit.text = Text.Get( 622383U );
            m_Lab_Limit.SetActive( true );
            
            for (int i = 0; i < Singleton<Welfare_Surprise>.Inst.m_FundItemCount; i++)
            {
                m_ItemObjList[i].FindChild("Animation/Label1").GetComponent<UILabel>().text = Singleton<Welfare_Surprise>.Inst.m_LevelLimit[i].ToString();
            }
        }
        else
        {
            m_Lab_FundTitle.text = Text.Get( 611199U );
            m_Lab_FundTitle2.text = Text.Get( 611200U );
            m_Lab_FundTitle3.text = Text.Get( 611018U );
            m_Lab_FundTitle4.text = Text.Get( 611019U );
            m_Lab_Title.text = string.Format( Text.Get( 612031U ), Text.Get( 611172U ) );
            m_Lab_Title2.text = string.Format( Text.Get( 612032U ), Text.Get( 611174U ) );
            m_Lab_Limit.text = Text.Get( 611176U );
            m_Lab_Limit.SetActive( true );

            for (int i = 0; i < Singleton<Welfare_Surprise>.Inst.m_FundItemCount; i++)
            {
                m_ItemObjList[i].FindChild("Animation/Label1").GetComponent<UILabel>().text = Singleton<Welfare_Surprise>.Inst.m_LevelLimitEX[i].ToString();
            }
        }

        Check_GetTag();
    }


    public void UpDateGrowingFunndUI()
    {
        // Refreshes the button and the ticks without rebuilding the grid. When every stage is
        // claimed, the button is greyed through Reveice_IsEnd. In either case Check_GetTag redraws
        // the ticks. The two mode blocks never both run, since m_CurrentType holds one value.
        if ( m_CurrentType == EMallEventType.Growup )
        {
            if ( Singleton<Welfare_Surprise>.Inst.FundPrimary_IsOver() )
            {
                m_Btn_FundBuy.FindChild( "Animation/Background" ).GetComponent<UISprite>().spriteName = "button_4or5_D";
                Reveice_IsEnd();
                Check_GetTag();
            }
            else
            {
                Check_GetTag();
            }
        }

        if ( m_CurrentType == EMallEventType.GrowupEX )
        {
            if ( Singleton<Welfare_Surprise>.Inst.FundAdvanced_IsOver() )
            {
                m_Btn_FundBuy.FindChild( "Animation/Background" ).GetComponent<UISprite>().spriteName = "button_4or5_D";
                Reveice_IsEnd();
                Check_GetTag();
            }
            else
            {
                Check_GetTag();
            }
        }

        // Logs the first three role foundation flags, mirroring the log BuyFund_OnClick writes
        // before a click is handled.
        for ( int i = 0; i < 3; i++ )
            D.Log( "送後" + Singleton<Role>.Inst.m_FoundationFlag[i] );
    }

    /// <summary>
    /// 依照Flag改變顯示打勾
    /// </summary>
    private void Check_GetTag()
    {

        int iStage = 0;

        if ( m_CurrentType == EMallEventType.Growup )
        {
            iStage = Singleton<Welfare_Surprise>.Inst.GetFundValue( Singleton<Welfare_Surprise>.Inst.GetPrimaryFoundationFlag() );
            D.Log( iStage );
        }
        else if ( m_CurrentType == EMallEventType.GrowupEX )
        {
            iStage = Singleton<Welfare_Surprise>.Inst.GetFundValue( Singleton<Welfare_Surprise>.Inst.GetAdvancedFoundationFlag() );
            D.Log( iStage );
        }

        for (int i = 0; i < m_ItemObjList.Count; i++)
        {
            var mTag = m_ItemObjList[i].FindChild( "Animation/Tag" ).gameObject;
            // A cell gets a tick when its one-based number is at most iStage. With iStage 3, cells
            // 0, 1 and 2 are ticked and the rest cleared. With iStage 0, every tick is cleared.
            if ( i + 1 <= iStage )
            {
                mTag.SetActive( true );
            }
            else
            {
                mTag.SetActive( false );
            }
        }
    }

    //設定紅燈
    public void RedDot_SetActive()
    {
        // The mode is read from the UIWelfare_Surprise window itself rather than from this
        // component's m_CurrentType.
        UIWelfare_Surprise ui = UIs.GetUI<UIWelfare_Surprise>();

        if ( ui.m_CurrentType == EMallEventType.Growup )
        {
            ui.RedDot_FundGrowing();
        }
        else if ( ui.m_CurrentType == EMallEventType.GrowupEX )
        {
            ui.RedDot_FundGrowingEX();
        }
    }


    //更換背景圖片
    public void Change_Texture()
    {
        // Only one of the two textures is visible at a time. The visible one is loaded on demand
        // with BG_8014 for Growup or BG_8015 for GrowupEX.
        if ( m_CurrentType == EMallEventType.Growup )
        {
            m_Texture2.SetActive( false );
            TextureManager.Load( "BG_8014", m_Texture, ResourceManagement.ResAllocKind.OnDemand );
            m_Texture.SetActive( true );
        }
        else if ( m_CurrentType == EMallEventType.GrowupEX )
        {
            m_Texture.SetActive( false );
            TextureManager.Load( "BG_8015", m_Texture2, ResourceManagement.ResAllocKind.OnDemand );
            m_Texture2.SetActive( true );
        }
    }

    //購買按鈕
    public void BuyFund_OnClick()
    {
        for ( int i = 0; i < 3; i++ )
            D.Log( "送前" + Singleton<Role>.Inst.m_FoundationFlag[i] );


        if ( m_CurrentType == EMallEventType.Growup )
        {
            // Not bought yet: a high enough VIP opens the confirm dialog, whose answer goes to
            // BuyFund_OnCheck. Nothing is charged at this point.
            if ( !Singleton<Welfare_Surprise>.Inst.IsPrimaryDataFlag() ) //是否未購買過
            {
                if ( Singleton<Role>.Inst.roleData.vip >= m_LimitBuyVIP ) //購買限制
                {
                    UIs.OpenUI<UICheckBox>( Text.Get( 611008U ), string.Format( Text.Get( 611210U ) ), Text.Get( 111U ), Text.Get( 112U ), string.Empty, new UICheckBox.CheckCallback( BuyFund_OnCheck ), null, null, false );
                }
                else
                {
                    UIs.AddCenterMessage( Text.Get( 640119U ), false );
                }
            }
            else
            {
                // Bought: nothing happens once every stage is claimed. Otherwise the current stage
                // index iStage picks the level limit the role must meet.
                if ( Singleton<Welfare_Surprise>.Inst.FundPrimary_IsOver() )
                    return;

                int iStage = Singleton<Welfare_Surprise>.Inst.GetFundValue( Singleton<Welfare_Surprise>.Inst.GetPrimaryFoundationFlag() ); //目前位於第幾階段

                // For example, with iStage 2 and m_LevelLimit[2] = 30, level 30 or more sends the
                // claim with fund ID 10, and level 29 shows text 611014. The grid itself is not
                // changed here.
                if(Singleton<Role>.Inst.roleData.level>=Singleton<Welfare_Surprise>.Inst.m_LevelLimit[iStage])
                {
                    var m_Packet = Packet.GetTemp();
                    m_Packet.Add( (byte)10 ); //要領取哪個
                    ClientSocket.Send( (byte)Command.IAP, (byte)AP.SpecialTakeProp, m_Packet );

                }
                else
                {
                    UIs.AddCenterMessage(Text.Get(611014U), false);
                }
            }
        }
        else if ( m_CurrentType == EMallEventType.GrowupEX )
        {
            // Same flow as Growup, but with the GrowupEX flag, the VIP minimum m_LimitBuyEXVIP,
            // m_LevelLimitEX and fund ID 11.
            if ( !Singleton<Welfare_Surprise>.Inst.IsAdvancedDataFlag() )
            {
                if ( Singleton<Role>.Inst.roleData.vip >= m_LimitBuyEXVIP )
                {
                    UIs.OpenUI<UICheckBox>( Text.Get( 611010U ), string.Format( Text.Get( 611211U ) ), Text.Get( 111U ), Text.Get( 112U ), string.Empty, new UICheckBox.CheckCallback( BuyFund_OnCheck ), null, null, false );
                }
                else
                {
                    UIs.AddCenterMessage( Text.Get( 611013U ), false );
                }
            }
            else
            {
                if ( Singleton<Welfare_Surprise>.Inst.FundAdvanced_IsOver() )
                    return;

                int iStage = Singleton<Welfare_Surprise>.Inst.GetFundValue( Singleton<Welfare_Surprise>.Inst.GetAdvancedFoundationFlag() ); //目前位於第幾階段

                if(Singleton<Role>.Inst.roleData.level>=Singleton<Welfare_Surprise>.Inst.m_LevelLimitEX[iStage])
                {
                    var m_Packet = Packet.GetTemp();
                    m_Packet.Add( (byte)11 ); //要領取哪個
                    ClientSocket.Send( (byte)Command.IAP, (byte)AP.SpecialTakeProp, m_Packet );

                }
                else
                {
                    UIs.AddCenterMessage(Text.Get(611014U), false);
                }
            }
        }

    }

    /// <summary>
    /// Closes the dialog before the result is checked, so it closes on both answers. After a yes,
    /// the cash check runs on the client and Send_UIConsume sends one unit of the fund at its
    /// price. Too little cash shows text 622457 and sends nothing. Any mode other than Growup is
    /// charged as GrowupEX.
    /// </summary>
    private void BuyFund_OnCheck( UICheckBox.ECheckResult result, object param , bool extraCheck )
    {
        UIs.CloseUI<UICheckBox>();

        if ( result == UICheckBox.ECheckResult.False )
            return;

        if ( m_CurrentType == EMallEventType.Growup )
        {
            if ( Singleton<Role>.Inst.roleData.cash >= m_BuyPrimaryMoney )
            {
                D.Log( "這邊買基金囉1150 ～～～～～～～～～～～～" );

                Singleton<Mall>.Inst.Send_UIConsume( EUISell.GrowingFund, 1, m_BuyPrimaryMoney );
            }
            else
            {
                UIs.AddCenterMessage( Text.Get( 622457U ), false );
            }
        }
        else
        {
            if ( Singleton<Role>.Inst.roleData.cash >= m_BuyAdvancedMoney )
            {
                D.Log( "這邊買基金囉3000 ～～～～～～～～～～～～" );

                Singleton<Mall>.Inst.Send_UIConsume( EUISell.GrowingFundEX, 1, m_BuyAdvancedMoney );
            }
            else
            {
                UIs.AddCenterMessage( Text.Get( 622457U ), false );
            }
        }


    }


}
