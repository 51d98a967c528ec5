#if (UNITY_EDITOR)
	#define DEBUG_LEVEL_LOG

#endif
using System.Collections;
using _SocketProtocol;
using Object = UnityEngine.Object;
using BoxCollider = UnityEngine.BoxCollider;
using HingeJoint = UnityEngine.HingeJoint;
using LightShadows = UnityEngine.LightShadows;
using Random = UnityEngine.Random;
using Ray = UnityEngine.Ray;
using RaycastHit = UnityEngine.RaycastHit;
using Rect = UnityEngine.Rect;
using Screen = UnityEngine.Screen;
using Transform = UnityEngine.Transform;
using Vector3 = UnityEngine.Vector3;
using WaitForSeconds = UnityEngine.WaitForSeconds;
using Animator = UnityEngine.Animator;
using System.Collections.Generic;
using System;
using UnityEngine;


public class UIIndianaSingleRunReward : UIController
{
    const int RewardBar_SlotNum = 5;

    const float AdditionalWaitTime = 0.2f;
    const float ModelAttack_Length = 0.172f;
    const float ModelAttack_AnimPlaySpeed = 0.75f;
    const float ModelAfterAttackWait_Length = 1.0f;
    const ushort ModelDual_EffectSound = 30032;

    const float OreCrush_EffectLength = 1.5f;
    const float OreCrushWait_Length = 1.0f;
    const ushort OreMove_EffectSound = 10005;
    const ushort OreCrush_EffectSound = 3013;

    const string Background_TextureName = "BG_9008";

    #region UI Variable

    public UILabel m_LabelMessage;
    public UISprite[] m_SpriteItemPos;
    public UILabel[] m_ItemNameAy = new UILabel[RewardBar_SlotNum];

    public BonusReward m_BonusPlayerReward;
    public BonusReward m_BonusMoneyReward;

    public MStageAwardData m_StageAwardControl;

    //FightResult Show
    public GameObject m_UIRootObj;
    public GameObject m_LightTarget;
    public GameObject m_FightEffectRootObj;
    public GameObject m_FightStrikeEffectObj;
    public Transform m_PlayerModelTrans;
    public Transform m_TargetModelTrans;
    ModelController m_PlayerModelController;
    ModelController m_TargetModelController;
    public UILabel m_LabelPlayerPowerValue;
    public UILabel m_LabelTargetPowerValue;
    public GameObject m_OreCrushEffectObj;
    public UITexture m_BackgroundTexture;

    public UIButton m_BtnClose;
    public UILabel m_LabelClose;
    public UIButton m_BtnRedo;
    public UILabel m_LabelRedo;

    public Animator m_OreCrushAnimation;

    #endregion UI Variable


    #region Logic Variable

    UIItemFrame[] m_RewardItemFrame;
    IndianaRewardDataBar m_RewardDataBar;
    uint m_RewardPlayerExp;
    uint m_RewardMoney;
    bool m_HasLvUp;

    readonly Vector3 ModelSettlePos_Left = new Vector3(-300f, -160f, 0);
    readonly Vector3 ModelSettlePos_Right = new Vector3(250f, -160f, 0);

    readonly Vector3 ModelRotate_FaceLeft = new Vector3(0f, -90f, 0);
    readonly Vector3 ModelRotate_FaceRight = new Vector3(0f, 90f, 0);
    readonly Vector3 ModelSizeAdjust = new Vector3(135f, 135f, 135f);
    readonly Vector3 ModelPosZAdjust = new Vector3(0f, 0f, -600f);

    public float OreCrush_AnimatorPlaySpeed = 1.6f;

    bool m_HasShown = false;
    bool m_NeedRedoEffect = false;

    EReHuntNoticeType m_ReHuntNotice;
    Dictionary<EReHuntNoticeType, string> m_NoticeTextDic;

    IndianaSingleRewardInfo m_RewardInfo = new IndianaSingleRewardInfo();

    #endregion Logic Variable

    #region Base Override
    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();

        InitData();
        InitUI();
        InitModelTrans();
    }
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        D.Log("Base.OnOpenUI() at UIIndianaSingleRunReward.");

        if (m_HasShown)
        {
            return;
        }

        byte bResult = (byte)paramList[0];
        EIndianaType eIndianaType = (EIndianaType)(int)paramList[1];
        if (eIndianaType == EIndianaType.Hunt)
        {
            Packet receivePacket = (Packet)paramList[2];
            ReceiveProtocol_HuntTargetResult(bResult, receivePacket);
        }

        if (eIndianaType == EIndianaType.Find)
        {
            IndianaSingleRewardInfo rewardInfo = (IndianaSingleRewardInfo)paramList[2];
            IndianaRewardDataBar rewardData_Player = (IndianaRewardDataBar)paramList[3];
            IndianaRewardDataBar rewardData_Companion = (IndianaRewardDataBar)paramList[4];
            ReceiveProtocol_FindTreasureResult(rewardInfo, rewardData_Player, rewardData_Companion);
        }

        Function.DelayShowUI(gameObject, 0.15f);
    }
    protected override bool OnCloseUI(params object[] paramList)
    {
        return base.OnCloseUI(paramList);
    }

    #endregion

    #region Init Function

    void InitData()
    {
        m_RewardInfo = new IndianaSingleRewardInfo();
        m_NoticeTextDic = new Dictionary<EReHuntNoticeType, string>();
        m_NoticeTextDic.Add(EReHuntNoticeType.TargetNoShards, Text.Get(2134));
        m_NoticeTextDic.Add(EReHuntNoticeType.TargetInProtect, Text.Get(319));
    }

    void InitUI()
    {
        TextureManager.Load(Background_TextureName, m_BackgroundTexture);

        m_RewardItemFrame = new UIItemFrame[m_SpriteItemPos.Length];
        for (int i = 0; i < m_RewardItemFrame.Length; i++)
        {
            GameObject go = UIs.GetUI<UIFrame>().GetItemFrameObj();
            UISprite itemSprite = m_SpriteItemPos[i];
            go.SetActive(true);
            go.FollowParent(itemSprite.gameObject, string.Format("Item_{0}", i + 1));
            m_RewardItemFrame[i] = go.GetComponent<UIItemFrame>();
            m_RewardItemFrame[i].AdjustToSize(itemSprite);
            itemSprite.SetActive(false);
        }
    }

    void InitModelTrans()
    {
        m_PlayerModelTrans.localScale = ModelSizeAdjust;
        m_TargetModelTrans.localScale = ModelSizeAdjust;
    }

    #endregion

    #region Display Function

    void SetResultDisplay()
    {
        RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None, eWeatherType.None);
        m_UIRootObj.SetActive(false);

        UIs.CloseUI<UIMain_interface>();
        UIs.CloseUI<UIChat>();

        m_FightEffectRootObj.SetActive(false);
        m_BtnClose.SetActive(false);
        m_BtnRedo.SetActive(false);

        DisplayCenterMessage();
        DisplayRewardItem();
        LightOn();

        Function.DelayShowUI(gameObject, 0.15f);

        DisplayDynamicValue();
    }

    void DisplayDynamicValue()
    {
        UIs.OpenUI<UIMain_interface>();
        UIs.OpenUI<UIChat>();

        Function.DelayShowUI(m_UIRootObj, 0.15f);

        DisplayBonusReward();
        DisplayStageAward();

        if (m_RewardInfo.IsGetShard)
        {
            m_BtnClose.enabled = false;
            UIs.OpenUI<UI3DTreasureAct>(new UI3DTreasureAct.EndCallBack(TreasureBox_React));
        }

        m_HasShown = true;
    }

    void TreasureBox_React()
    {
        m_BtnClose.enabled = true;
    }

    void DisplayCenterMessage()
    {
        bool isSuccess = m_RewardInfo.FightResultType == EFightResult.Success;
        MIndianaHistory.EHistoryType eType = MIndianaHistory.Query_HistoryType(
            true, m_RewardInfo.IndianaType, isSuccess, m_RewardInfo.IsGetShard);

        string playerName = UIs.GetUI<UIIndiana>().m_SelectFriendOrFoeUI.m_SelectPlayerData.PlayerName;
        string itemName = Text.Get(Singleton<Data>.Inst.itemData[m_RewardInfo.TargetShardID].name);
        string displayMessage = string.Format(Text.Get((uint)eType), playerName, itemName);

        m_LabelMessage.text = displayMessage;
    }

    void DisplayRewardItem()
    {
        for (int i = 0; i < m_ItemNameAy.Length; i++)
        {
            m_ItemNameAy[i].SetActive(false);
        }

        string itemName = string.Empty;
        for (int i = 0; i < m_RewardItemFrame.Length; i++)
        {
            UIItemFrame itemFrame = m_RewardItemFrame[i];

            if (i < m_RewardDataBar.RewardList.Length)
            {
                ushort itemID = m_RewardDataBar.RewardList[i].itemId;
                ushort itemCount = (ushort)m_RewardDataBar.RewardList[i].parameters[1];
                itemFrame.SetIndianaRewardItem(itemID, itemCount);

                ItemData itemData;
                if (Singleton<Data>.Inst.itemData.TryGetValue(itemID, out itemData))
                {
                    itemName = Text.Get(itemData.name);
                    if (itemName.Length > 4)
                    {
                        itemName = string.Format("{0}{1}{2}{3}...",
                            itemName[0], itemName[1], itemName[2], itemName[3]);
                    }

                    m_ItemNameAy[i].color = Consts.Unity_Rare_ColorAy[(byte)itemData.color];
                    m_ItemNameAy[i].effectColor = Consts.Unity_Rare_ColorAy[(byte)itemData.color];
                    m_ItemNameAy[i].text = itemName;
                    m_ItemNameAy[i].SetActive(true);
                }
            }
            else
            {
                itemFrame.SetEmpty();
            }
        }
    }

    void DisplayBonusReward()
    {
        m_BonusPlayerReward.m_SetpUpControl.Init(0, false);
        m_BonusPlayerReward.m_SetpUpControl.Init(m_RewardPlayerExp, true);

        m_BonusMoneyReward.m_SetpUpControl.Init(0, false);
        m_BonusMoneyReward.m_SetpUpControl.Init(m_RewardMoney, true);
    }
    void DisplayStageAward()
    {
        m_HasLvUp = false;

        m_StageAwardControl.InitData(0, m_RewardPlayerExp, StageAwardReact_LevelUp);
        m_StageAwardControl.Show(true);

        CoroutineMgr.StartCoroutineEx(StageAwardReact_InitDataFinish());
    }
    void StageAwardReact_LevelUp()
    {
        m_HasLvUp = true;
    }
    IEnumerator StageAwardReact_InitDataFinish()
    {
        yield return new WaitForSeconds(2.0f);
        if (m_HasLvUp)
        {
            UIs.OpenUI<UILevelUp>(Singleton<Role>.Inst.m_PlayerInfo.m_Lv, Singleton<Role>.Inst.roleData.level);
        }

        DisplayControlButton();
    }

    void DisplayControlButton()
    {
        m_BtnClose.SetActive(true);
        if (m_RewardInfo.FightResultType == EFightResult.Success)
        {
            m_BtnRedo.SetActive(!m_RewardInfo.IsGetShard);
        }
        else
        {
            m_BtnRedo.SetActive(false);
        }
    }

    void LightOn()
    {
        UIs.current.m_UILightController.SetUILight(m_LightTarget.transform, 0.5f, 0.0f, 200f, 0.5f, Consts.UILightColor_Model);
    }
    #endregion Display Function

    #region Redo Process
    IEnumerator ModelFightProcess()
    {
        yield return CoroutineMgr.StartCoroutineEx(ModelFightEffect()).coroutine;
        SetResultDisplay();
    }
    IEnumerator ModelFightEffect()
    {
        IndianaPlayerBarData _TargetData = UIs.GetUI<UIIndiana>().m_SelectFriendOrFoeUI.m_SelectPlayerData;
        uint _PlayerPowerValue = Singleton<Warrior>.Inst.Query_PlayerPowerValue(ETeamIndex.Stage);
        uint _TargetPowerValue = _TargetData.PlayerPowerValue;

        m_LabelPlayerPowerValue.text = Text.Get(2320) + _PlayerPowerValue;
        m_LabelTargetPowerValue.text = Text.Get(2324) + _TargetPowerValue;

        UIs.CloseUI<UIMain_interface>();
        UIs.CloseUI<UIChat>();

        m_UIRootObj.SetActive(false);
        m_FightEffectRootObj.SetActive(true);

        EGender _PlayerGender = Singleton<Role>.Inst.appearanceData.gender;
        EGender _TargetGender = _TargetData.PlayerGender;
        ushort _PlayerModelID = Query_ModelID(_PlayerGender);
        ushort _TargetModelID = Query_ModelID(_TargetGender);

        yield return CoroutineMgr.StartCoroutineEx(LoadPlayerModel(_PlayerModelID)).coroutine;
        m_PlayerModelTrans.SetActive(false);
        yield return CoroutineMgr.StartCoroutineEx(LoadTargetModel(_TargetModelID)).coroutine;
        m_TargetModelTrans.SetActive(false);

        m_PlayerModelTrans.SetActive(true);
        m_TargetModelTrans.SetActive(true);
        m_PlayerModelController.SetModelMotion(EModelMotionKind.Indiana, 1.0f, false);
        m_TargetModelController.SetModelMotion(EModelMotionKind.Indiana, 2.0f, false);

        yield return new WaitForSeconds(ModelAttack_Length * ModelAttack_AnimPlaySpeed);
        m_FightStrikeEffectObj.SetActive(true);
        Audio.PlaySound(ModelDual_EffectSound);

        yield return new WaitForSeconds(ModelAfterAttackWait_Length);
        m_FightStrikeEffectObj.SetActive(false);
    }
    IEnumerator LoadPlayerModel(ushort iModelID = 1)
    {
        if (m_PlayerModelController == null)
        {
            m_PlayerModelController = m_PlayerModelTrans.AddComponent<ModelController>();
        }
        if (m_PlayerModelController != null && m_PlayerModelController.m_Model != null)
        {
            m_PlayerModelController.m_Model.SetActive(false);
        }
        Appearance _Appearance = new Appearance(0, EModelKind.Npc, iModelID);
        yield return CoroutineMgr.StartCoroutineEx(m_PlayerModelController.UpdateBody(
            m_PlayerModelTrans, _Appearance, EModelUseKind.User2D, EModelMotionKind.Idle, 2.0f)).coroutine;
    }
    IEnumerator LoadTargetModel(ushort iModelID = 1)
    {
        if (m_TargetModelController == null)
        {
            m_TargetModelController = m_TargetModelTrans.AddComponent<ModelController>();
        }
        if (m_TargetModelController != null && m_TargetModelController.m_Model != null)
        {
            m_TargetModelController.m_Model.SetActive(false);
        }
        Appearance _Appearance = new Appearance(0, EModelKind.Npc, iModelID);
        yield return CoroutineMgr.StartCoroutineEx(m_TargetModelController.UpdateBody(
            m_TargetModelTrans, _Appearance, EModelUseKind.User2D, EModelMotionKind.Idle, 2.0f)).coroutine;
    }

    IEnumerator OreCrushProcess()
    {
        yield return CoroutineMgr.StartCoroutineEx(OreCrushEffect()).coroutine;
        SetResultDisplay();
    }
    IEnumerator OreCrushEffect()
    {
        UIs.CloseUI<UIMain_interface>();
        UIs.CloseUI<UIChat>();

        m_UIRootObj.SetActive(false);
        m_BackgroundTexture.SetActive(true);
        UIs.current.m_UILightController.SetUILight(Vector3.zero, new Vector3(15, 0, 0), 0.5f,
            Consts.UILightColor_Yellow, LightShadows.None, 1.0f, AdditionalWaitTime);

        m_OreCrushAnimation.speed = OreCrush_AnimatorPlaySpeed;
        m_OreCrushEffectObj.SetActive(true);
        Audio.PlaySound(OreMove_EffectSound);

        yield return new WaitForSeconds(OreCrush_EffectLength / OreCrush_AnimatorPlaySpeed);
        Audio.PlaySound(OreCrush_EffectSound);

        yield return new WaitForSeconds(OreCrushWait_Length);
        m_BackgroundTexture.SetActive(false);
        m_OreCrushEffectObj.SetActive(false);
    }
    #endregion

    #region Utility

    ushort Query_ModelID(EGender iGender)
    {
        if (iGender == EGender.Male)
        {
            return Consts.m_NpcD_BMSword_PlayerID;
        }
        else
        {
            return Consts.m_NpcD_BWSword_PlayerID;
        }
    }

    IEnumerator ReturnToIndiana()
    {
        UIs.ClearUIStack(typeof(UIBattle));
        yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeToTown()).coroutine;
        UIs.CloseUI<UIIndianaSingleRunReward>();
    }

    IEnumerator ReturnToActivity()
    {
        UIs.ClearUIStack(typeof(UIIndiana));
        yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeToTown()).coroutine;
        UIs.CloseUI<UIIndianaSingleRunReward>();
    }

    #endregion

    #region Button Property

    public void OnClick_CloseUI()
    {
        m_StageAwardControl.Show(false);
        m_HasShown = false;
        m_NeedRedoEffect = false;

        if (m_RewardInfo.IndianaType == EIndianaType.Hunt)
        {
            CoroutineMgr.StartCoroutineEx(ReturnToIndiana());
        }

        if (m_RewardInfo.IndianaType == EIndianaType.Find)
        {
            UIs.GetUI<UIIndiana>().SwitchToMainUI(true);
            UIs.CloseUI<UIIndianaSingleRunReward>();
        }
    }
    public void OnClick_Redo()
    {
        bool hasEnergy = UIs.GetUI<UIIndiana>().m_SelectFriendOrFoeUI
                .Query_IsEnergyEnough(EIndianaPlayMode.Play_Once);
        if (!hasEnergy)
        {
            UIObtain.Show_NoEnergy();
            return;
        }

        m_NeedRedoEffect = true;

        if (m_RewardInfo.IndianaType == EIndianaType.Hunt)
        {
            Redo_Hunt();
        }

        if (m_RewardInfo.IndianaType == EIndianaType.Find)
        {
            Redo_Find();
        }
    }

    void Redo_Hunt()
    {
        if (m_ReHuntNotice == EReHuntNoticeType.CanReHunt)
        {
            m_HasShown = false;
            SendProtocol_ReHunt();
        }
        else
        {
            string displayMessage;
            if (m_NoticeTextDic.TryGetValue(m_ReHuntNotice, out displayMessage))
            {
                UIs.AddCenterMessage(displayMessage);
            }
        }
    }

    void Redo_Find()
    {
        m_HasShown = false;
        m_UIRootObj.SetActive(false);

        UIs.GetUI<UIIndiana>().m_IndianaFindTreasureUI.RestartGame_Rush();
    }

    #endregion

    #region Protocol
    void SendProtocol_ReHunt()
    {
        UIIndiana.SavePlayerInfo();

        Packet sendPacket = new Packet();
        ClientSocket.Send((byte)EHead.Hunt_s, (byte)EHuntProtocol.ReHuntTarget_s, sendPacket);
    }

    public void ReceiveProtocol_HuntTargetResult(byte iRewardResult, Packet iPacket)
    {
        if (iRewardResult != (byte)EHuntProtocol.ReHuntTarget_s_Success)
        {
            CoroutineMgr.StartCoroutineEx(ReturnToActivity());
            return;
        }

        if (iRewardResult == (byte)EHuntProtocol.ReHuntTarget_s_Success)
        {
            bool isSuccess = System.Convert.ToBoolean(iPacket.Get<byte>());
            m_RewardInfo.FightResultType = isSuccess ? EFightResult.Success : EFightResult.Failure;
            m_RewardInfo.IsGetShard = System.Convert.ToBoolean(iPacket.Get<byte>());
            m_RewardInfo.TargetShardID = iPacket.Get<ushort>();

            byte rewardDataBarCount = iPacket.Get<byte>();
            for (int i = 0; i < rewardDataBarCount; i++)
            {
                if (i == 0)
                {
                    m_RewardDataBar = MIndianaReward.GetRewardDataBar(ref iPacket);
                }
                else
                {
                    IndianaRewardDataBar companionRewardDataBar = MIndianaReward.GetRewardDataBar(ref iPacket);
                }
            }

            byte reHuntNoticeByte = iPacket.Get<byte>();
            m_ReHuntNotice = (EReHuntNoticeType)reHuntNoticeByte;

            List<RewardData> iRewardList = new List<RewardData>(m_RewardDataBar.RewardList);
            RemoveAndCalculateRewardValue(ref iRewardList);
            m_RewardDataBar = ConvertRewardListToBar(iRewardList);

            m_RewardInfo.IndianaType = EIndianaType.Hunt;

            if (!m_NeedRedoEffect)
            {
                SetResultDisplay();
            }
            else
            {
                CoroutineMgr.StartCoroutineEx(ModelFightProcess());
            }
        }
    }

    public void ReceiveProtocol_FindTreasureResult(IndianaSingleRewardInfo iRewardInfo,
        IndianaRewardDataBar iRewardData_Player, IndianaRewardDataBar iRewardData_Companion)
    {
        List<RewardData> iRewardList = new List<RewardData>(iRewardData_Player.RewardList);
        // 如果隊友和玩家有一樣的資料，appending 在玩家的那筆。
        for (int i = 0; i < iRewardData_Companion.RewardList.Length; i++)
        {
            RewardData iRewardData_Companion_Reward = iRewardData_Companion.RewardList[i];
            for (int j = 0; j < iRewardData_Player.RewardList.Length; j++)
            {
                RewardData iRewardData_Player_Reward = iRewardData_Player.RewardList[j];
                if (iRewardData_Companion_Reward.kind == iRewardData_Player_Reward.kind
                    && iRewardData_Companion_Reward.parameters[0] == iRewardData_Player_Reward.parameters[0])
                {
                    uint rewardNumber_Companion = iRewardData_Companion_Reward.parameters[1];
                    uint rewardNumber_Player = iRewardData_Player_Reward.parameters[1];
                    uint rewardNumber_Result = rewardNumber_Player + rewardNumber_Companion;

                    iRewardData_Player_Reward.parameters[1] = rewardNumber_Result;
                    iRewardData_Companion_Reward.parameters[1] = 0;
                }
            }

            if (iRewardData_Companion_Reward.parameters[1] != 0)
            {
                iRewardList.Add(iRewardData_Companion_Reward);
            }
        }

        RemoveAndCalculateRewardValue(ref iRewardList);
        m_RewardDataBar = ConvertRewardListToBar(iRewardList);

        m_RewardInfo = iRewardInfo;
        if (!m_NeedRedoEffect)
        {
            SetResultDisplay();
        }
        else
        {
            CoroutineMgr.StartCoroutineEx(OreCrushProcess());
        }
    }

    public void ReceiveProtocol_RedoResult(byte iRedoResult)
    {
        if (iRedoResult != (byte)EHuntProtocol.ReHuntTarget_s_Success)
        {
            CoroutineMgr.StartCoroutineEx(ReturnToActivity());
            return;
        }
    }

    void RemoveAndCalculateRewardValue(ref List<RewardData> iRewardList)
    {
        m_RewardPlayerExp = 0;
        m_RewardMoney = 0;
        for (int i = 0; i < iRewardList.Count; i++)
        {
            RewardData _RewardData = iRewardList[i];
            if (_RewardData.kind == EReward.Money || _RewardData.kind == EReward.Exp)
            {
                if (_RewardData.kind == EReward.Money)
                {
                    m_RewardMoney += _RewardData.parameters[1];
                }
                else if (_RewardData.kind == EReward.Exp)
                {
                    m_RewardPlayerExp += _RewardData.parameters[1];
                }

                iRewardList.Remove(_RewardData);
                i--;
            }
        }
    }
    IndianaRewardDataBar ConvertRewardListToBar(List<RewardData> iRewardList)
    {
        int rewardNum = iRewardList.Count >= RewardBar_SlotNum ? RewardBar_SlotNum : iRewardList.Count;
        IndianaRewardDataBar rewardBar = new IndianaRewardDataBar(rewardNum);
        for (int i = 0; i < rewardNum; i++)
        {
            rewardBar.RewardList[i] = iRewardList[i];
        }

        return rewardBar;
    }
    #endregion

    #region UIData

    [System.Serializable]
    public class BonusReward
    {
        public UISprite m_Icon;
        public MLabelStepUp m_SetpUpControl;
    }

    #endregion

    #region Enum
    enum EReHuntNoticeType
    {
        CanReHunt = 1,
        TargetNoShards = 2,
        TargetInProtect = 3,
        AlreadyGetShard = 4,
    }
    #endregion
}
