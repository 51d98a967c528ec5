/*
 * Controls the octagon battle screen and its server traffic. Opening sends a battle-live On
 * request and a next-enter-time request, then adjusts the surrounding UI for the current scene.
 * Ranking, enemy info and battle messages start only when the server's reply confirms live On.
 * Closing always stops those subsystems. Only a close through OnClick_CloseUI also sends live Off,
 * clears stored messages and clears popup records. Closes caused by opening the tutorial, shop or
 * reward screens skip those steps, so the live state is kept.
 */
using UnityEngine;
using System;

public class UIBloody_Octagon : UIController 
{

	#region Public - Var
	public MBloody_RankingSystem m_RankingSystem;
	public MBloody_EnemyInfoSystem m_EnemyInfoSystem;
	#endregion

	#region Private - Normal Variable
	/// <summary>
	/// Set only by OnClick_CloseUI and cleared in HandleManualLeave. Any other close, such as one
	/// from Helper_RegisterPopup, leaves it false.
	/// </summary>
	bool m_IsLeaveByManual;
	/// <summary>
	/// Top-left and bottom-right corners handed to UIBattleMessage as its message area.
	/// </summary>
	readonly Vector3 MessageBorder_TopL = new Vector3(115, 150f, 0);
	readonly Vector3 MessageBorder_BotR = new Vector3(435, -150f, 0);
	#endregion

	#region MonoBehaviour
	/// <summary>
	/// Runs every physics step while active and re-applies the scene layout from UIAdjustWhenOpen:
	/// function columns stay closed in the city, and chat stays open on the world map.
	/// </summary>
	void FixedUpdate () 
	{
		if(Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.City && UIs.GetUI<UIFunctionColumns>() != null && UIs.GetUI<UIFunctionColumns>().isVisible == true)
		{
			D.LogWarning("※ 待優化");
			UIs.CloseUI<UIFunctionColumns>();
		}

		if(Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.World && UIs.GetUI<UIChat>() != null && !UIs.GetUI<UIChat>().isVisible)
		{
			D.LogWarning("※ 待優化");
			UIs.OpenUI<UIChat>();
		}
	}
	#endregion

	#region UIController
	override protected void OnLoadComplete()
	{
		base.OnLoadComplete();
		Init();
	}
	
	override protected void OnOpenUI(bool callByPrevius, object[] paramList)
	{
		base.OnOpenUI(callByPrevius, paramList);

		// StartOpenUI is not called here; it waits for the server's BattleLive reply in
		// ReceiveProtocol_BattleLiveResult.
		SendProtocol_RequestBattleLive(EBattleLive.On);
		SendProtocol_RequestNextEnterTime();
		
		UIAdjustWhenOpen();
	}
	
	override protected bool OnCloseUI(object[] paramList)
	{
		CloseAllSystem();

		if(m_IsLeaveByManual)
			HandleManualLeave();

		return base.OnCloseUI(paramList);
	}
	#endregion

	#region Private, Protected Function
	void Init()
	{
		m_RankingSystem.Init();
		m_EnemyInfoSystem.Init();
	}

	void StartOpenUI()
	{
		m_RankingSystem.UpdateSystem();
		m_EnemyInfoSystem.UpdateSystem();

		/* 戰鬥資訊. */
		UIBattleMessage.BattleMessageSetting battleMsgSetting;
		battleMsgSetting = new UIBattleMessage.BattleMessageSetting();
		battleMsgSetting.IsInitPlay = true;
		battleMsgSetting.TopLCoord = MessageBorder_TopL;
		battleMsgSetting.BotRCoord = MessageBorder_BotR;
		UIs.OpenUI<UIBattleMessage>(battleMsgSetting);
	}
	
	void CloseAllSystem()
	{
		if(UIs.GetUI<UIBattleMessage>() != null && UIs.Visible<UIBattleMessage>())
		{
			UIs.CloseUI<UIBattleMessage>();
		}
		
		m_EnemyInfoSystem.CloseSystem();
		m_RankingSystem.CloseSystem();
	}
	
	/// <summary>
	/// Undoes UIAdjustWhenOpen, tells the server to stop live data, drops buffered battle messages
	/// and clears popup records. It resets the flag so the next close is treated as non-manual.
	/// </summary>
	void HandleManualLeave()
	{
		UIAdjustWhenClose();

		SendProtocol_RequestBattleLive(EBattleLive.Off);
		Singleton<BattleMessage>.Inst.m_MessageDataList.Clear();
		Helper_DeregisterPopup();
		m_IsLeaveByManual = false;
	}

	void UIAdjustWhenOpen()
	{
		UIs.GetUI<UIMain_interface>().TopStatus(5, EMain_InterfaceStatusType.None);

		if(Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.City)
		{
			UIs.CloseUI<UIFunctionColumns>();
			UIs.CloseUI<UIRookieMission>();
		} else if(Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.World) {
			UIs.OpenUI<UIChat>();
		}
	}

	void UIAdjustWhenClose()
	{
		UIs.GetUI<UIMain_interface>().TopStatus(6, EMain_InterfaceStatusType.None);

		if(Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.City)
		{
			UIs.GetUI<UIMain>().UpdataUI(true, true);
			UIs.OpenUI<UIFunctionColumns>(Consts.Multiplayer_Horizontal, Consts.Multiplayer_Vertical);
		} else if(Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.World) {
			UIs.CloseUI<UIChat>();
		}
	}
	#endregion
	
	#region Button Function
	public void OnClick_CloseUI() {
		m_IsLeaveByManual = true;
		UIs.CloseUI<UIBloody_Octagon>();
	}
	
	/// <summary>
	/// Closes this screen and records it as a popup before opening the tutorial at page 36.
	/// </summary>
	public void OnClick_Tutorial()
	{
		byte tutorialPage = 36;
		Helper_RegisterPopup();
		UIs.OpenUI<UITutorial>(tutorialPage);
	}
	
	public void OnClick_BattleAchievementShop()
	{
		D.LogWarning("OnClick_BattleAchievementShop.");
		Helper_RegisterPopup();
		UIs.OpenUI<UIMall>((byte)EMallCates.MALL_BLOODYCASH);
	}
	
	public void OnClick_ViewReward()
	{
		D.LogWarning("OnClick_ViewReward.");
		Helper_RegisterPopup();
		UIs.OpenUI<UIExploits_Reward>();
	}
	#endregion

	#region Helper
	/// <summary>
	/// Closes this UI without setting the manual flag, then records it on the world map or main UI
	/// popup list, depending on the scene.
	/// </summary>
	public void Helper_RegisterPopup()
	{
		UIs.CloseUI<UIBloody_Octagon>();
		
		/* World. */
		if(Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.World 
		   && UIs.GetUI<UIWorldMap>() != null)
		{
			UIs.GetUI<UIWorldMap>().Popup_Clear();
			UIs.GetUI<UIWorldMap>().Popup_AddRecord<UIBloody_Octagon>();
		}
		
		/* City. */
		if(Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.City 
		   && UIs.GetUI<UIMain>() != null)
		{
			UIs.GetUI<UIMain>().Popup_Clear();
			UIs.GetUI<UIMain>().Popup_AddRecord<UIBloody_Octagon>();
		}
	}
	
	public void Helper_DeregisterPopup()
	{
		/* World. */
		if(Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.World 
		   && UIs.GetUI<UIWorldMap>() != null)
		{
			UIs.GetUI<UIWorldMap>().Popup_Clear();
		}
		
		// Check if main city or lobby
		bool isFromCity = Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.City && UIs.GetUI<UIMain>() != null;
		bool isFromLobby = Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.Lobby && UIs.GetUI<UIMain>() != null;
		
		/* City. */ /* Lobby. */
		if(isFromCity || isFromLobby)
		{
			UIs.GetUI<UIMain>().Popup_Clear();
		}
	}
	#endregion

	#region Public Function
	/// <summary>
	/// Static so it can be called without an instance; it only asks for boss health.
	/// </summary>
	public static void SendProtocol_CheckLoginNotice()
	{
		SendProtocol_RequestBossHealth();
	}

	public enum EBattleLive : int
	{
		Off = 0,
		On = 1,
	}

	/// <summary>
	/// Sub-command byte written first in every BattleIndex.Other packet; replies echo it first, and
	/// ReceiveProtocol_OtherSettingResult dispatches on it.
	/// </summary>
	public enum EOtherSetting : int
	{
		BattleLive = 1, /* ReceiveResult: BattleLiveResult. */
		NextEnterTime,
		GetBossHealth
	}

	public void SendProtocol_RequestBattleLive(EBattleLive iLiveSetting)
	{
		Packet packet = Packet.GetTemp();
		packet.Add((byte)EOtherSetting.BattleLive);
		packet.Add((byte)iLiveSetting);
		ClientSocket.Send((byte)EIndex.BattleSystem, (byte)BattleIndex.Other, packet);
	}

	public void SendProtocol_RequestNextEnterTime()
	{
		Packet packet = Packet.GetTemp();
		packet.Add((byte)EOtherSetting.NextEnterTime);
		ClientSocket.Send((byte)EIndex.BattleSystem, (byte)BattleIndex.Other, packet);
	}

	public static void SendProtocol_RequestBossHealth()
	{
		Packet packet = Packet.GetTemp();
		packet.Add((byte)EOtherSetting.GetBossHealth);
		ClientSocket.Send((byte)EIndex.BattleSystem, (byte)BattleIndex.Other, packet);
	}

	/// <summary>
	/// Values other than the three known sub-commands are ignored and the rest of the packet is
	/// left unread.
	/// </summary>
	public void ReceiveProtocol_OtherSettingResult(Packet iPacket)
	{
		EOtherSetting settingType = (EOtherSetting)iPacket.Get<byte>();
		if(settingType == EOtherSetting.BattleLive) 
		{
			ReceiveProtocol_BattleLiveResult(iPacket);
		} else if(settingType == EOtherSetting.NextEnterTime) {
			ReceiveProtocol_NextEnterTime(iPacket);
		}  else if(settingType == EOtherSetting.GetBossHealth) {
			ReceiveProtocol_BossLeftHealth(iPacket);
		}
	}

	void ReceiveProtocol_BattleLiveResult(Packet iPacket)
	{
		byte liveStatusNum = iPacket.Get<byte>();
		D.LogWarning("BattleLiveResult : " + liveStatusNum);

		EBattleLive liveStatus = (EBattleLive)liveStatusNum;
		if(liveStatus == EBattleLive.On) {
			StartOpenUI();
		}
	}

	void ReceiveProtocol_NextEnterTime(Packet iPacket)
	{
		// Six single bytes. The year is an offset added to 2000.
		int year = iPacket.Get<byte>();
		int month = iPacket.Get<byte>();
		int day = iPacket.Get<byte>();
		int hour = iPacket.Get<byte>();
		int minute = iPacket.Get<byte>();
		int second = iPacket.Get<byte>();

		year += 2000;
		// DateTime rejects month or day 0, so a zero byte is raised to 1 to avoid an exception.
		month = month != 0 ? month : 1;
		day = day != 0 ? day : 1;
		hour = hour != 0 ? hour : 0;
		minute = minute != 0 ? minute : 0;
		second = second != 0 ? second : 0;

		DateTime nextEnterTime = new DateTime(year, month, day, hour, minute, second);
		D.LogWarning("_NextEnterTime : " + nextEnterTime);
		m_EnemyInfoSystem.SetNextEnterTime(nextEnterTime);
	}

	void ReceiveProtocol_BossLeftHealth(Packet iPacket)
	{
		m_EnemyInfoSystem.SetInitHealth(iPacket);
	}

	/* 以下每次被伺服器觸發資料刷新. */
	enum EBattleDataType : int
	{
		BattleMsg = 1,
		BossData = 2
	}

	/// <summary>
	/// Packets arriving while neither this screen nor UIExploits is visible are dropped unread.
	/// Type byte 1 goes to battle messages, type 2 goes to boss data, and any other value is
	/// ignored.
	/// </summary>
	public void ReceiveProtocol_BattleLiveData(Packet iPacket)
	{
		/* 若無進入介面則不更新資料. */
		bool isOctagonUIShow = UIs.GetUI<UIBloody_Octagon>().isVisible;
		bool isEnemyInfoUIShown = UIs.GetUI<UIExploits>() != null && UIs.GetUI<UIExploits>().isVisible;
		if(!isOctagonUIShow && !isEnemyInfoUIShown)
			return;

		byte dataTypeNum = iPacket.Get<byte>();
		if(dataTypeNum == (byte)EBattleDataType.BattleMsg) {
			Singleton<BattleMessage>.Inst.ReceiveProtocol_MessageData(iPacket);
		}

		if(dataTypeNum == (byte)EBattleDataType.BossData) {
			m_EnemyInfoSystem.ReceiveProtocol_BossData(iPacket);
		}
	}
	#endregion

	#region This Class Only
	/// <summary>
	/// When visible, it takes the manual-close path so the UI is also adjusted; otherwise it sends
	/// live Off, clears messages and clears popups directly, without the UI adjustments.
	/// </summary>
	public void DisconnectSet()
	{
		if(UIs.GetUI<UIBloody_Octagon>().isVisible == true)
			OnClick_CloseUI();
		else {
			SendProtocol_RequestBattleLive(EBattleLive.Off);
			Singleton<BattleMessage>.Inst.m_MessageDataList.Clear();
			Helper_DeregisterPopup();
		}
	}
	#endregion

} // Class_End
