/*
 * Runs the hero rank-upgrade panel inside the role info screen. OnUIUpgradeInfo shows the panel,
 * runs the one-time Init, and then calls DisplayHeroUpgrade. That method reads the hero's static
 * data and the player's warrior save, works out the current and next rank, and fills the stat
 * columns, model, shard bar, button, TenSei notice and layout. The upgrade click checks shards,
 * ownership and money. A step into TenSei goes through a confirmation dialog and a stricter check,
 * and every passing request is sent as protocol 8/22. A success reply plays an effect, reloads the
 * model and redraws the panel, while a separate path shows a universal item count and sends 8/24.
 */
using UnityEngine;
using System.Collections;

//-----------------------------------------------------------------------------------------
// 這邊是俠客/英雄 別再用R開頭 Role 這是角色的意思 !!!!! <R> 請用這個 EHeroRank
//-----------------------------------------------------------------------------------------

public class MUpgradeInfo : MonoBehaviour
{
	// ------------------------------------------------------------------------------------
	public GameObject			m_StatRootObj;						// 屬性根物件
	/// <summary>
	/// Shown on both sides of the panel unless the current rank is already TenSei.
	/// </summary>
	public GameObject			m_StatEvoMarkObj;					// 進化標示
	/// <summary>
	/// Both entries are switched together by SetSingleEvolutionStats, so the column drawn last
	/// decides whether they show; DisplayHeroUpgrade draws the next-rank column last.
	/// </summary>
	public UILabel[]			m_LabelRankFull;					// Max Rank else UpgradeRank
	public GameObject[]			m_RankFullBgObj;					// Max Rank else UpgradeRank
	/// <summary>
	/// Shows "held/needed" shards and is hidden once the hero is TenSei.
	/// </summary>
	public UILabel				m_LabelEvolutionRequire;			// 顯示碎片需求數目
	/// <summary>
	/// Holds held/needed shards clamped to 1, and is forced full at TenSei.
	/// </summary>
	public UIProgressBar		m_ProgressBar;						// 精煉進度條

	// 目前俠客左側狀態
	public EvolutionStats		m_CurrentHeroStats;
	
	// 升階後俠客左側狀態
	public EvolutionStats		m_EvolutionHeroStats;

	// 升階按鈕
	public UIButton				m_EvolutionButton;					// 升階按鈕
	/// <summary>
	/// Set to one of two texts depending on whether the shards suffice.
	/// </summary>
	public UILabel				m_LabelEvolutionBtn;				// 升階按鈕上的Text
	/// <summary>
	/// Shown only when shards are short, with the missing amount.
	/// </summary>
	public UILabel				m_LabelShardRequire;				// 升階按鈕上的需求碎片
	/// <summary>
	/// The icon and the money label are shown only when shards suffice.
	/// </summary>
	public UISprite				m_SpriteMoneyIcon;					// 金錢圖標
	public UILabel				m_LabelMoneyRequire;				// 升階按鈕上的需金錢量

	// 僅顯示於神階或十星
	public GameObject			m_UpgradeEffectObj;					// 升階特效置放位置
	/// <summary>
	/// Visible only while the current rank is below God.
	/// </summary>
	public UILabel				m_LabelGodTierNotice;				// 神階或十星的註解
	/// <summary>
	/// Parent for the model created and refreshed by DisplayGodTierAppearance.
	/// </summary>
	public Transform			m_GodTierModelTrans;				// 神階或十星的模型置放

	/// <summary>
	/// Created lazily on the first model display, and cleared through GC_Model when the panel is
	/// left and after an upgrade.
	/// </summary>
	private ModelController		m_ModelController;

	// 祝賀訊息
	public UILabel				m_LabelBannerWord;
		
	public GameObject			m_BannerObj;						// UI 祝賀 Banner 父類
	
	// 指向未知星等的卷軸
	public UISprite				m_SpriteUnknowTier;					// 卷軸圖示
	
	// 十星狂歡剩餘狀態文字
	public UILabel				m_LabelTenSeiBuffText;			

	// 十星狂歡狀態文字
	public GameObject			m_TenSeiFlickerTextObj;				

	// 十星狂歡動畫
	public TweenScale			m_TenSeiTweenScale;
	/// <summary>
	/// Both tweens are restarted on every redraw and stay enabled only when the next rank is
	/// TenSei.
	/// </summary>
	public TweenColor			m_TenSeiTweenColor;
			
	// ------------------------------------
	public GameObject			m_TenSeiTrophy;						// On - Off
	/// <summary>
	/// Active only while the current rank is below TenSei.
	/// </summary>
	public UIButton				m_TenSeiButton;						// On - 演化動畫之後
	// ------------------------------------

	// -----------------
	// Hero Rank 元件  UILabel 通用
	// -----------------
	public UILabel				m_Universal_Label;
	
	// -----------------------------------------------------
	
	private bool				m_IsInit = false;
	/// <summary>
	/// Leader skills shown per rank, indexed by rank minus one: Normal through Nonpareil show one,
	/// God through TenSei show two.
	/// </summary>
	private readonly int[]		m_LeaderSkillCount = {1, 1, 1, 2, 2, 2};
	/// <summary>
	/// Start index into CaptainEffect per rank. Together with the counts, God reads entries 3 and
	/// 4, Legend reads 5 and 6, and TenSei reads 7 and 8.
	/// </summary>
	private readonly int[]		m_LeaderSkillIndex = {0, 1, 2, 3, 5, 7};
	public UIRoleMoreInfo		m_UIRoleMoreInfo;

	/// <summary>
	/// Local offset of the upgrade effect, relative to the role transform it is attached to.
	/// </summary>
	private readonly Vector3	Upgrade_Effect_Pos = new Vector3(0f, -200, -450f);	// 動畫位置
	/// <summary>
	/// Number of leader-skill label slots that each column fills or blanks.
	/// </summary>
	private const  int			m_LeaderSkillMax = 2;

	
	
	// -------
	private enum EUpgradeRank : int
	{
		/// <summary>
		/// Value a rank may start at for the main character.
		/// </summary>
		NonSet = -1,
		/// <summary>
		/// Starting at 1 keeps the values equal to the save's star field and castable to EHeroRank;
		/// arrays use value minus one.
		/// </summary>
		Normal = 1,
		Good   ,
		Nonpareil,
		God ,
		Legend,
		TenSei,
		/// <summary>
		/// Pseudo-rank used as the "next rank" of a TenSei hero; SetSingleEvolutionStats draws it
		/// as the full-rank state.
		/// </summary>
		MAX ,
	}

		// ------------------------------
	private readonly Color	NoticeLabel_GradientTopColor = new Color32(252, 225, 98, 255);
	private readonly Color	NoticeLabel_GradientBotColor = new Color32(255, 255, 255, 255);
	
	/// <summary>
	/// Only the x components of these banner positions are applied, to the role transform and the
	/// trophy.
	/// </summary>
	private readonly Vector3			BannerObj_LeftPos = new Vector3(-315, -210, 0);
	private readonly Vector3			BannerObj_CentorPos = new Vector3(-125, -210, 0f);
	private readonly Vector3			BannerObj_RightPos = new Vector3(+315, -210, 0);

	// ------------------------------
	private readonly Vector3			StateRootObj_STDPos = Vector3.zero;
	/// <summary>
	/// Stat root position used when the hero is TenSei; otherwise the root sits at the origin.
	/// </summary>
	private readonly Vector3			StateRootObj_CentorPos = new Vector3(200, 0, 0f);
	private const ushort				Upgrade_EffectID = 5;
	/// <summary>
	/// Seconds UpgradeEffect waits before the post-upgrade refresh continues.
	/// </summary>
	private const float					Upgrade_Effect_Length = 1.5f;					// 影片長度
	private const float					Upgrade_Effect_ScaleRatio = 0.2f;
	private const byte					Upgrade_Effect_SortOrder = 3;
	private const ushort				Upgrade_EffectSound = 10016;
	
	/// <summary>
	/// Minimum hero level that Query_IsTenseiReady requires.
	/// </summary>
	public const byte					TenSeiRequire_HeroLv = 70;

	// 神階特效
	private const ushort				TenSeiUpgrade_EffectID = 41006;					// 3D 影片編號

	// 轉生條件
	private readonly byte				TenSeiRequire_EnchantLv = 6;
	
	// -------------------------------------------------------- 
	
	[System.Serializable]
	public class EvolutionStats
	{
		/// <summary>
		/// 升階左邊 Rank 跟 五個屬性 + 兩個隊長技
		/// </summary>
		public UILabel				m_LabelRank;										// 品階
		/// <summary>
		/// Five labels are expected; SetSingleEvolutionStats writes indices 0 to 4.
		/// </summary>
		public UILabel[]			m_LabelBaseAttributes;								// 左側 5 個屬性
		/// <summary>
		/// Two labels are expected, matching m_LeaderSkillMax.
		/// </summary>
		public UILabel[]			m_LabelLeaderSkill;									// 左側 2 個隊長技
		public GameObject			m_StatSkillObj;										// 屬性 / 技能根物件
	}
	
	// -------------------------------------------------------- 
	void Init()
	{
		// Makes Init idempotent, so the notice label is configured only once per component.
		if (m_IsInit == true)
			return;
		
		// Sets the notice label's text and its gradient colours.
		Init_UI();
		m_IsInit = true;
		D.Log("Hero Upgrade Init().");
	}

	void Init_UI()
	{
		m_LabelGodTierNotice.text 		= Text.Get(2292);				// 註： 此武將已達極限境界，無法在此提升
		m_LabelGodTierNotice.gradientTop = NoticeLabel_GradientTopColor;
		m_LabelGodTierNotice.gradientBottom = NoticeLabel_GradientBotColor;
	}

	/// <summary>
	/// Ontaps the hero upgrade.
	/// </summary>
	 public void OnClick_HeroUpgrade()
	{
		// The role ID is narrowed to ushort for the shard queries and the packet.
		ushort heroId =	(ushort) m_UIRoleMoreInfo.m_RoleID;
			
		D.Log("OnClick_HeroUpgrade, _HeroID : " + heroId);
		
		int shardNum = Function.Query_ShardNum(heroId);
		int needShardNum = Function.Query_NeedShardNum(heroId);
		// Shards must be at least the required count. For example, 50 needed and 50 held counts as
		// enough.
		bool isEnough = shardNum >= needShardNum;
		D.Log("目前持有俠客令數量 : " + shardNum);
		D.Log("升階所需俠客令數量 : " + needShardNum);
				
		if (isEnough == false)
		{
			// Item ID is the hero ID offset by 42000; for example, hero 15 gives 42015. Its detail
			// window opens, and the popup history is reset to that single entry.
			ushort itemID = (ushort) (42000 + heroId);
			UIs.OpenUI<UIItemDetail>(itemID);
			
			m_UIRoleMoreInfo.Popup_Clear();
			m_UIRoleMoreInfo.Popup_AddRecord<UIItemDetail>(itemID);
		}
		//	當碎片足夠才進行升階的封包傳送
		else if (isEnough == true)
		{
			// A save with npcId 0 is treated as not owned, so the view switches to the overview
			// instead of sending anything.
			bool isNotOwned = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(heroId)).npcId == 0;
			if(isNotOwned)
			{
				UIs.GetUI<UIRoleMoreInfo>().m_UIMoreInfo.SwitchingDesignationWarrior(true, ERoleMoreInfo.UIOverviewInfo, m_UIRoleMoreInfo.m_RoleID, m_UIRoleMoreInfo.m_DataInx, m_UIRoleMoreInfo.m_RoleDataInx);
				return ;
			}

			// Money is checked after shards, with the Upgrade cost type, and a shortfall only
			// shows a message.
			int heroUpgradeNeedMoney = Function.Query_UpgradeNeedMoney(EHeroUpgradeType.Upgrade, heroId);
			if (Singleton<Role>.Inst.roleData.money < heroUpgradeNeedMoney)
			{
				UIs.AddCenterMessage(Text.Get(5133), false);
				return ;
			}
				
			// 判斷是否為轉生
			WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(heroId));
			// The next rank is star plus one. For example, star 5 gives 6 (TenSei), which takes
			// the confirmation path instead of sending directly.
			var upgradeRank = (EHeroRank)(byte)(warriorData.star + 1);
			if (upgradeRank == EHeroRank.TenSei)
			{
				OnClick_HeroTensei();
				return ;
			}
						
			// 正常升階
			SendProtocol_HeroUpgrade(heroId);
		}
	}

	// --------
	public void OnClick_HeroTensei()
	{
		ushort heroId =	(ushort) m_UIRoleMoreInfo.m_RoleID;
		// The hero name gets "[-]" appended to close its colour tag before it is inserted into the
		// sentence format.
		string sentence = string.Format( Text.Get(21119),  Function.GetHeroName(heroId, true ) + "[-]");


		// The hero ID is passed as the dialog parameter and comes back to TenseiCheckBox_React.
		UIs.OpenUI<UICheckBox>(Text.Get(21118), sentence, Text.Get(111),Text.Get(112), 
		                       string.Empty, new UICheckBox.CheckCallback(TenseiCheckBox_React), (ushort)heroId, string.Empty, false, true);
	}

	/// <summary>
	/// Closes the dialog first; only a Yes result re-runs the full TenSei check, with messages, and
	/// sends protocol 8/22 only when every condition passes.
	/// </summary>
	private void TenseiCheckBox_React( UICheckBox.ECheckResult iClick, object iParam, bool iExtraCheck )
	{
		D.Log("TenseiCheckBox_React Result：" + iClick.ToString());
		UIs.CloseUI<UICheckBox>();

		if( iClick == UICheckBox.ECheckResult.Yes)
		{
			// The parameter was boxed as a ushort, so unboxing needs that exact type.
			ushort heroId = (ushort) iParam;
			
			// 轉生條件驗證
			bool isReady  = Query_IsTenseiReady(heroId, true);
			
			if( isReady == false)
			{
				D.LogWarning("轉生條件沒有全部達成", EUnityDefaultColor.Red);
				return ;
			}
			else if( isReady == true)
			{
				D.LogWarning("轉生 Success.", EUnityDefaultColor.Red);				
				// 向 SERVER 送封包 讓該俠客升階
				SendProtocol_HeroUpgrade(heroId);
			}			
		}
	}

	/// <summary>
	/// 確認轉生條件
	/// </summary>
	private bool Query_IsTenseiReady(ushort iHeroID, bool iIsShowMsg = false)
	{
		
		// 確認俠客是否為 5star
		WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(iHeroID));
		// Checks run in order: star, level, shards, money, enchant. The first one that fails
		// returns false and shows its message only when iIsShowMsg is set.
		if( warriorData.star < 5)
		{
			if( iIsShowMsg)
				UIs.AddCenterMessage(Text.Get(21131), false);  // 轉生條件驗證失敗，英雄至少需要5星
			return false;
		}
		
		
		// 確認武將等級
		if( warriorData.level < TenSeiRequire_HeroLv)
		{
			if( iIsShowMsg)
				UIs.AddCenterMessage(Text.Get(21114), false);  // 轉生條件驗證失敗，英雄至少需要70等
			return false;
		}
		

		// 確認俠客令是否足夠
		int shardNum = Function.Query_ShardNum(iHeroID);
		int needShardNum = Function.Query_NeedShardNum(iHeroID);
		bool IsShardAvalible = shardNum >= needShardNum;
		if( IsShardAvalible == false)
		{
			if( iIsShowMsg)
				UIs.AddCenterMessage(Text.Get(21115), false);  // 轉生條件驗證失敗，俠客令數量不足
			return false;
		}
		
		// 確認銀兩是否足夠
		int heroUpgradeNeedMoney = Function.Query_UpgradeNeedMoney(EHeroUpgradeType.Upgrade, iHeroID);
		if (Singleton<Role>.Inst.roleData.money < heroUpgradeNeedMoney)
		{
			if( iIsShowMsg)
				UIs.AddCenterMessage(Text.Get(21116), false); // 轉生條件驗證失敗，銀兩不足
			return false;
		}
		
		// 強化符達到 +6
		WarriorSaveBagData warriorSaveBagData = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(iHeroID));
		// Every bag entry must be at least enchant level 6; an empty bag passes this check.
		foreach (WarriorBagData warriorBagData in warriorSaveBagData.WarriorBagData)
		{
			if ( warriorBagData.EnchantLv < TenSeiRequire_EnchantLv)
			{
				if( iIsShowMsg)
					UIs.AddCenterMessage(Text.Get(21117), false); // 轉生條件驗證失敗，裝備強化符未達到6強
				return false;
			}
		}


		// == 函數結尾 ==
		return true;
	}

	/// <summary>
	/// 送出升階協定 8_22
	/// </summary>
	/// <param name="iHeroID"></param>
	private void SendProtocol_HeroUpgrade( ushort iHeroID)
	{			
		// The payload is the hero ID alone, sent as main 8, sub 22.
		Packet sendMsg = new Packet();
		sendMsg.Add(iHeroID);
		ClientSocket.Send((byte) 8, (byte) 22, sendMsg);

		D.Log("SendProtocol_HeroUpgrade, iHeroID : " + iHeroID);
	}
	
	/// <summary>
	/// 前往角色升階資訊
	/// </summary>
	public void OnUIUpgradeInfo()
	{
		D.Log("---------角色升階----------");
		
		// Steps run in order: set the top label, close through the parent, hide the switch buttons
		// when stacked, activate, record the state, initialise, then fill the panel.
		m_UIRoleMoreInfo.SetTopLabelData(ERoleMoreInfo.UIUpgradeInfo, Text.Get(20433), m_UIRoleMoreInfo.m_RoleID);
		
		m_UIRoleMoreInfo.CloseUI();

		// 疊加版不顯示換人按鈕
		if (m_UIRoleMoreInfo._IsSonUI == true)
		{
			// A stacked instance hides every switching button.
			for(int i= 0; i < m_UIRoleMoreInfo.m_SwitchingBtn.Length; i++)
			{										 
				m_UIRoleMoreInfo.m_SwitchingBtn[i].gameObject.SetActive(false);
			}
		}
	
		gameObject.SetActive(true);
		m_UIRoleMoreInfo.m_State = ERoleMoreInfo.UIUpgradeInfo;
		
		
		// Init guards itself as well, so this check only skips the call.
		if (m_IsInit == false)
		{
			Init();
		}
		
		//點數秏道具或精煉道具數量
		UniversalUpgrade();
		// Must run after Init, because drawing relies on the configured notice label.
		DisplayCurrentHeroUpgrade();
	}

	/// <summary>
	/// 離開角色升階資訊
	/// </summary>
	public void OffUIUpgradeInfo()
	{
		// Clears the model, empties the popup history and moves the role transform back to the
		// left x, then returns to the more-info view or, when stacked, to the overview.
		GC_Model();
		
		m_UIRoleMoreInfo.Popup_Clear();
		
		// 將面板往左偏移
		m_UIRoleMoreInfo.m_RoleTraf.transform.localPosition = new Vector3(BannerObj_LeftPos.x, m_UIRoleMoreInfo.m_RoleTraf.transform.localPosition.y, m_UIRoleMoreInfo.m_RoleTraf.transform.localPosition.z);
		
		if (!m_UIRoleMoreInfo._IsSonUI)
		{
			m_UIRoleMoreInfo.m_UIMoreInfo.OnUIMoreInfo();
		}
		else
		{
			m_UIRoleMoreInfo.m_UIOverviewInfo.OnUIOverviewInfo();
		}
	}

	public void DisplayCurrentHeroUpgrade()
	{
		// 獲得目前遊戲中俠客的ID
		byte heroId	= (byte) m_UIRoleMoreInfo.m_RoleID;
		D.Log("顯示目前的俠客資料, 俠客ID : " + heroId);

		// Draws from the hero's own save, so the panel also reflects the state after an upgrade.
		DisplayHeroUpgrade(heroId);
	}

	public void DisplayTargetHeroUpgrade(byte iHeroID)
	{
		D.Log("顯示指定的俠客資料, 俠客ID : " + iHeroID);
		DisplayHeroUpgrade(iHeroID);
	}

	/// <summary>
	/// Displayheros the upgrade.
	/// </summary>
	/// <param name="iHeroID">I hero I.</param>
	public void DisplayHeroUpgrade(byte iHeroID)
	{
		// Static hero data is indexed directly by hero ID, and the save is looked up through the
		// warrior index.
		HeroData heroData = Singleton<Data>.Inst.m_HeroData[iHeroID];
		WarriorSaveData warriorData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(iHeroID));

		// 初始化
		D.Log("DisplayHeroUpgrade, _WarriorSave.star : " + warriorData.star);
		// For a hero that is not owned, the hero's lowest rank is used as the current star so the
		// preview starts at the base rank.
		if (warriorData.npcId == 0)
		{
			warriorData.star = (byte)heroData.LowestRank;
		}
		
		// 主角可能的初始化值為 -1 即為 NonSet
		var currentHeroRank = (EUpgradeRank) warriorData.star;
		
		// 初始化，容錯範圍較大
		var isAlreadyTenSei = (currentHeroRank == EUpgradeRank.TenSei);
		
		// Next rank is star plus one, or MAX when already TenSei. For example, star 3 shows
		// Nonpareil then God, and star 6 shows TenSei then full rank.
		var upgradeHeroRank = (EUpgradeRank)(isAlreadyTenSei ? 
			(int)EUpgradeRank.MAX : (warriorData.star + 1) );

		D.Log("Hero ID : " + heroData.ID);
		D.Log("CurrHeroRank : " + currentHeroRank);
		D.Log("NextHeroRank : " + upgradeHeroRank);

		// 呼叫左側屬性顯示
		SetSingleEvolutionStats(ref m_CurrentHeroStats, heroData, currentHeroRank, false);
		// The current column shows plain numbers and the next column shows green-tinted values.
		SetSingleEvolutionStats(ref m_EvolutionHeroStats, heroData, upgradeHeroRank, true);

		// 呼叫進化模型僅顯示於神階與十星
		DisplayGodTierAppearance(heroData, currentHeroRank, upgradeHeroRank);

		// 呼叫顯示進度條碎片數量
		SetUpgradeShards(heroData, currentHeroRank, upgradeHeroRank);

		// 呼叫進化按鈕顯示
		SetUpgradeButton(heroData, currentHeroRank, upgradeHeroRank);

		// 呼叫進化進度條顯示(兩側)
		m_StatEvoMarkObj.SetActive(!isAlreadyTenSei);

		// 十星狂歡
		SetTenSeiNotice(currentHeroRank,  upgradeHeroRank);

		// 可继续升阶的情况
		var doesHeroCanProceedToNextRank = (byte)currentHeroRank < (byte)EUpgradeRank.TenSei;

		// The TenSei button stays available only below TenSei.
		Extension.SetActive(m_TenSeiButton, doesHeroCanProceedToNextRank);
		
		// 設定位置
		SetUILayout(currentHeroRank);
		
		D.Log("Display Hero Upgrade Finish.");
	}

	//屬性單次表現
	private void SetSingleEvolutionStats(ref EvolutionStats iEvoStats, HeroData iHeroData, EUpgradeRank iHeroRank, bool iIsNumNeedColored)
	{
		
		//處理星等滿等顯示
		bool isMaxRank = iHeroRank == EUpgradeRank.MAX;
		// At MAX the stat block and rank label are hidden and both full-rank labels and
		// backgrounds are shown, then the method returns early.
		iEvoStats.m_StatSkillObj.SetActive(!isMaxRank);
		iEvoStats.m_LabelRank.gameObject.SetActive(!isMaxRank);
		
		Extension.SetActive(m_LabelRankFull[0], isMaxRank);
		Extension.SetActive(m_LabelRankFull[1], isMaxRank);
		
		m_RankFullBgObj[0].SetActive(isMaxRank);
		m_RankFullBgObj[1].SetActive(isMaxRank);
		
		if( isMaxRank == true)
			return ;
		
		// 顯示俠客階段
		iEvoStats.m_LabelRank.text 	= Function.GetHeroRankText((EHeroRank)(byte) iHeroRank, true);
		
		// 顯示屬性
		int rankIndex = (int)iHeroRank - 1;
		string showTextLeft;
		// Starts empty because it is assigned only inside the branches.
		string showTextRight =  string.Empty;
		for (int i = 0; i < 5; i++)
		{
			// Each row prefixes text 2251 to the attribute name from texts 1002 to 1006, using
			// NGUI colour markup.
			showTextLeft = string.Format( "[FCFAD2]{0}{1} :[-]", Text.Get(2251), Text.Get((uint)(1002 + i)));

			if (iIsNumNeedColored == true)
			{
				// The attribute table is read by rank row and attribute column; for example, God
				// reads row 3.
				showTextRight = string.Format( "[6CFF00] {0}[-]", iHeroData.Attributes[rankIndex, i]);
			}
			else if (iIsNumNeedColored == false)
			{
				showTextRight = iHeroData.Attributes[rankIndex,i].ToString();
			}
			iEvoStats.m_LabelBaseAttributes[i].text = string.Format( "{0}{1}", showTextLeft, showTextRight);
		}

		// 顯示隊伍技能
		{
			AttributeEffect[] captainEffect = iHeroData.CaptainEffect;
			// Slots beyond the rank's count are blanked. For example, Normal fills slot 0 from
			// entry 0 and clears slot 1.
			int count = m_LeaderSkillCount[rankIndex];
			int index;
			string captainText;
			
			for (int i= 0; i < m_LeaderSkillMax; i++)
			{				
				if ( i + 1 <= count)
				{
					index = m_LeaderSkillIndex[rankIndex] + i;
					
					if (iIsNumNeedColored == true)
					{
						// The next-rank column renders values green and the current column renders
						// them white, with the same label and third colours.
						captainText = Function.GetAttributeText(captainEffect[index].kind,
																"[FCFAD2]",
																"[6CFF00]",
																"[E52727]",
																new int[1]{captainEffect[index].value});
					}
					else
					{
						captainText = Function.GetAttributeText(captainEffect[index].kind,
																"[FCFAD2]",
																"[FFFFFF]",
																"[E52727]",
																new int[1]{captainEffect[index].value});
					}
					
					iEvoStats.m_LabelLeaderSkill[i].text = captainText;
				}
				else 
				{
					iEvoStats.m_LabelLeaderSkill[i].text = string.Empty;
				}
			}  // 迴圈結束
		}
	}

	// 底下的神階模型
	private void DisplayGodTierAppearance(HeroData iHeroData, EUpgradeRank iCurrHeroRank, EUpgradeRank iNextHeroRank)
	{
		// TenSei hides the model; below God and God load appearance star 4; Legend loads star 6.
		bool isMaxRating			= (iCurrHeroRank   == EUpgradeRank.TenSei);
		bool isLegendTier			= (iCurrHeroRank   == EUpgradeRank.Legend);
		bool isGodTier				= (iCurrHeroRank   == EUpgradeRank.God);
		
		var isBelowGodTier			= iCurrHeroRank < EUpgradeRank.God;
		
		// 隱藏模型
		if( isMaxRating == true)
		{
			if( m_ModelController != null && m_ModelController.m_Model != null)
			{
				m_ModelController.m_Model.SetActive(false);
			}
		}
		else if ( isBelowGodTier || isGodTier || isLegendTier)
		{
			Appearance iAppearance = new Appearance(0, EModelKind.Hero, (ushort)iHeroData.ID);
			
			if ( isBelowGodTier || isGodTier)
			{
				iAppearance.star = 4;
			}
			else if (isLegendTier == true)
			{
				iAppearance.star = 6;
			}
			else 
			{
				D.LogWarning("Display Appearance Somewhere Error.");
			}

			// 初始化
			if (m_ModelController == null)
				m_ModelController = Extension.AddComponent<ModelController>(m_GodTierModelTrans);

			// Hides the previous model before the UpdateBody coroutine loads the new appearance
			// under the model transform.
			if (m_ModelController != null && m_ModelController.m_Model != null)
			{
				m_ModelController.m_Model.SetActive(false);
			}
			
			CoroutineMgr.StartCoroutineEx( m_ModelController.UpdateBody(m_GodTierModelTrans, 
			                                                            iAppearance, 
			                                                            EModelUseKind.User2D,
			                                                            EModelMotionKind.Idle, 2f));
		}

		// The trophy is shown at Legend or TenSei, matching the TenSei branch of SetUILayout.
		m_TenSeiTrophy.SetActive( isLegendTier || isMaxRating == true);
		
		// 控制 "此武將已達極限境界，無法再提升"
		Extension.SetActive(m_LabelGodTierNotice, isBelowGodTier);
		
		D.Log("DisplayGodTierAppearance.");
	}

	// 進化碎片情形
	private void SetUpgradeShards(HeroData iHeroData, EUpgradeRank iCurrHeroRank, EUpgradeRank iNextHeroRank)
	{
		// At TenSei the text is hidden, but the bar is re-shown and forced full.
		bool isMaxRating		= (iCurrHeroRank   == EUpgradeRank.TenSei);
		Extension.SetActive(m_LabelEvolutionRequire, !isMaxRating);
		Extension.SetActive(m_ProgressBar, !isMaxRating);
		
		if (isMaxRating)
		{
			Extension.SetActive(m_ProgressBar, true);
			m_ProgressBar.value = 1.0f;
			return;
		}

		// 所需碎片 目前數量  碎片量換算絕對值
		int shardNum = Function.Query_ShardNum(iHeroData.ID);						// 目前數量
		int needShardNum = Function.Query_NeedShardNum(iHeroData.ID);				// 需要數量
		// For example, 30 of 50 gives 0.6, and 80 of 50 gives 1.6, which the next lines clamp to
		// 1.
		float shardValue = (float) shardNum / (float)needShardNum;

		D.Log("目前持有俠客令數量 : " + shardNum);
		D.Log("升階所需俠客令數量 : " + needShardNum);
		
		m_LabelEvolutionRequire.text = string.Format( "[FCFAD1]{0}/{1}", shardNum, needShardNum);
		m_ProgressBar.value = Mathf.Min(1.0f, shardValue);
		m_ProgressBar.ForceUpdate();

		// 為了調整所有物件 需刷掉一次
		Extension.SetActive(m_ProgressBar, false);
		Extension.SetActive(m_ProgressBar, true);
	}

	// 進化按鈕顯示
	private void SetUpgradeButton(HeroData iHeroData, EUpgradeRank iCurrHeroRank, EUpgradeRank iNextHeroRank)
	{
		// Hidden at TenSei. All requirement labels are reset to hidden before a branch re-shows
		// the right ones.
		bool isMaxRating		= (iCurrHeroRank   == EUpgradeRank.TenSei);
		Extension.SetActive(m_EvolutionButton, !isMaxRating);

		//碎片銀兩不足
		Extension.SetActive(m_LabelShardRequire, false);
		Extension.SetActive(m_LabelMoneyRequire, false);
		Extension.SetActive(m_SpriteMoneyIcon, false);
		
		if (isMaxRating)
		{
			return ;
		}
		
		// 判斷碎片與銀兩是否足夠					
		int shardNum = Function.Query_ShardNum(iHeroData.ID);						// 目前數量
		int needShardNum = Function.Query_NeedShardNum(iHeroData.ID);				// 需要數量
		int moneyNum = Function.Query_UpgradeNeedMoney(EHeroUpgradeType.Upgrade, iHeroData.ID);  // 升階所需銀兩
		
		bool isEnough = shardNum >= needShardNum;
		D.Log("升階所需銀兩數量   : " + moneyNum);
		
		if (isEnough == false)
		{
			m_LabelEvolutionBtn.text = Text.Get(2289);
			// Shortfall shown on the button; for example, 50 needed and 30 held gives 20.
			int shardRequire = needShardNum - shardNum;
			m_LabelShardRequire.text = string.Format(Text.Get(20504), shardRequire);
			Extension.SetActive(m_LabelShardRequire, true);
		}
		else if (isEnough == true)
		{
			m_LabelEvolutionBtn.text = Text.Get(408);
			// Money is formatted by GetWanMoneyString before display.
			m_LabelMoneyRequire.text = Function.GetWanMoneyString(moneyNum);
			Extension.SetActive(m_LabelMoneyRequire, true);
			Extension.SetActive(m_SpriteMoneyIcon, true);
		}
	}

	// 十星相關提示
	private void SetTenSeiNotice(EUpgradeRank iCurrHeroRank, EUpgradeRank iNextHeroRank)
	{
		// 前置條件
		var isMaxRating		= (iCurrHeroRank   == EUpgradeRank.TenSei);
		var isUpgradingToTenSei	= (iNextHeroRank   == EUpgradeRank.TenSei);

		// 處理神階動畫  進化動畫前,不管當前狀態多少都要先中斷  進化動畫後如為非十星則中斷
		m_TenSeiTweenScale.PlayForward();
		m_TenSeiTweenScale.ResetToBeginning();
		m_TenSeiTweenScale.enabled = isUpgradingToTenSei;

		m_TenSeiTweenColor.PlayForward();
		m_TenSeiTweenColor.ResetToBeginning();
		m_TenSeiTweenColor.enabled = isUpgradingToTenSei;
		
		// The flicker text shows at or toward TenSei; the buff text is only rewritten in those two
		// cases.
		m_TenSeiFlickerTextObj.SetActive(isMaxRating || isUpgradingToTenSei);
		
		if (isMaxRating)
		{
			m_LabelTenSeiBuffText.text = Text.Get(21130); // 該俠客可添加5個隊伍技能
		}
		else if (isUpgradingToTenSei)
		{
			m_LabelTenSeiBuffText.text = Text.Get(21129); // 該俠客可手動選擇添加2個隊伍技能
		}
	}

	/// <summary>
	/// 設定畫面Layout
	/// </summary>
	/// <param name="iCurrHeroRank">當前藉由Data取得Hero星級</param>
	private void SetUILayout(EUpgradeRank iCurrHeroRank)
	{
		// At TenSei the role transform and trophy move to x -125 and the stats to x 200. Otherwise
		// the role sits at x -315, the trophy at +315 and the stats at the origin.
		bool isMaxRating		= (iCurrHeroRank   == EUpgradeRank.TenSei);
		
		// 設定單頭偏移達中間
		if(isMaxRating)
		{
			m_UIRoleMoreInfo.m_RoleTraf.transform.localPosition = new Vector3(BannerObj_CentorPos.x,  m_UIRoleMoreInfo.m_RoleTraf.transform.localPosition.y, m_UIRoleMoreInfo.m_RoleTraf.transform.localPosition.z);
		}
		else 
		{
			m_UIRoleMoreInfo.m_RoleTraf.transform.localPosition = new Vector3(BannerObj_LeftPos.x,  m_UIRoleMoreInfo.m_RoleTraf.transform.localPosition.y, m_UIRoleMoreInfo.m_RoleTraf.transform.localPosition.z);
		}
				
		// 設定十字依據當前Banner位置進行偏移
		if(isMaxRating)
		{
			m_TenSeiTrophy.transform.localPosition = new Vector3( BannerObj_CentorPos.x, m_TenSeiTrophy.transform.localPosition.y, m_TenSeiTrophy.transform.localPosition.z);
		}
		else 
		{
			m_TenSeiTrophy.transform.localPosition = new Vector3( BannerObj_RightPos.x, m_TenSeiTrophy.transform.localPosition.y, m_TenSeiTrophy.transform.localPosition.z);
		}
		
		// 設定排序LAYOUT
		if(isMaxRating)
		{
			m_StatRootObj.transform.localPosition = StateRootObj_CentorPos;
		}
		else 
		{
			m_StatRootObj.transform.localPosition = StateRootObj_STDPos;
		}
	}

	/// <summary>
	/// 升階演出
	/// </summary>
	/// <param name="iUpgrade_EffectID">UpgradeEffectID</param>
	IEnumerator UpgradeEffect(ushort iUpgrade_EffectID)
	{
		// Plays the effect on the role transform with its fixed offset, scale and sort order,
		// plays sound 10016, then waits the effect length.
		D.Log("升階特效開始,長度：" + Upgrade_Effect_Length);
		
		// 播放升階特效
		uint effectID = iUpgrade_EffectID;
		Effect.Play( iUpgrade_EffectID,	false, Upgrade_EffectID, m_UIRoleMoreInfo.m_RoleTraf,  Upgrade_Effect_Pos,
		             Vector3.zero, Upgrade_Effect_ScaleRatio, 1.0f, 0f, 0f,
		            (Effect.EndCallback) null, effectID, false, Upgrade_Effect_SortOrder);
		
		// 播放聲音
		Audio.PlaySound(Upgrade_EffectSound, null, 0);
		
		//播放動畫
		yield return new WaitForSeconds(Upgrade_Effect_Length);
		
		D.Log("升階特效結束.");
	}

#region Server Msg

	/// <summary>
	/// 俠客原先點數出道具或精煉所需道具
	/// </summary>
	public void UniversalUpgrade()
	{
		// Shows text 584 followed by the bag count of item 33073.
		m_Universal_Label.text = "[fcfad1]"+ Text.Get(584) +":" + Singleton<Bag>.Inst.GetItemCount(33073).ToString();
	}
	
	/// <summary>
	/// 當玩家點擊合成欄時的Method
	/// 01.所需資料：要送到Server的屬性
	/// 02.浮出UI視窗
	/// </summary>
	public void OnClick_UniversalBtn()
	{
		// 如果使用地數量不足
		if (Singleton<Bag>.Inst.GetItemCount(33073) == 0)
		{
			// 開啟商城 提醒
			UIs.OpenUI<UIMall>();
			// A zero count opens the mall with a message, a full bag only warns, and otherwise a
			// merge dialog for item 33073 toward 42000 plus the role ID calls SendProtocol_8_24.
			UIs.AddCenterMessage(Text.Get(585),false);
		}
		// 背包已滿
		else if (Singleton<Bag>.Inst.IsBagFull())
		{
			UIs.AddCenterMessage(Text.Get(586), false);
		}
		else
		{
			UIs.OpenUI<UIBagMergeInfo>((ushort)33073,(ushort)(42000 + m_UIRoleMoreInfo.m_RoleID),1,1, new UIBagMergeInfo.CheckCallback(SendProtocol_8_24) );
		}
	}

	/// <summary>
	/// 將俠客ID與使用道具數量送給server
	/// </summary>
	/// <param name="iNum"></param>
	public void SendProtocol_8_24(int iNum)
	{
		// A quantity of zero sends nothing.
		if (iNum == 0)
		{
			return;
		}
		
		D.Log("------------送8_24協定--------------");

		// The payload is the hero ID, then the quantity, both as ushort, sent as main 8, sub 24.
		Packet sendMsg = new Packet();
		sendMsg.Add((ushort) m_UIRoleMoreInfo.m_RoleID);
		sendMsg.Add((ushort) iNum);  								// 物品數量
		D.Log("俠客ID:" + m_UIRoleMoreInfo.m_RoleID +" ; 物品數量:" + iNum);
		ClientSocket.Send((byte) 8, (byte) 24, sendMsg);
	}
	#endregion

	/// <summary>
	/// Receives the protocol upgrade succeed.
	/// </summary>
	/// <param name="iToStar">Current star level after upgrade.</param>
	public void ReceiveProtocol_UpgradeSucceed(byte iToStar)
	{
		// Called with the new star; the refresh runs as a coroutine.
		CoroutineMgr.StartCoroutineEx(ServerActive_HeroUpgrade(iToStar));
		D.Log("ReceiveProtocol_UpgradeSucceed.");
	}
	
	//升階相關
	IEnumerator ServerActive_HeroUpgrade(byte iToStar)
	{
		D.Log("升階！");

		// The button is disabled during the effect and re-enabled after the reload.
		m_UIRoleMoreInfo.BtnReset(m_EvolutionButton.gameObject, false, 4);
		
		// Star 6 (TenSei) plays effect 41006; every other star plays effect 5.
		ushort _EffectID = iToStar == 6? TenSeiUpgrade_EffectID : Upgrade_EffectID;
		// Waits for UpgradeEffect to finish before the model is cleared.
		yield return CoroutineMgr.StartCoroutineEx(UpgradeEffect(_EffectID)).coroutine;
		
		GC_Model();

		// Updates the stored star, reloads the model and top label, then redraws the panel from
		// the save.
		m_UIRoleMoreInfo.m_RoleStar = iToStar;
		m_UIRoleMoreInfo.Load3DModel(iToStar);
		m_UIRoleMoreInfo.SetTopLabelData(ERoleMoreInfo.UIUpgradeInfo, Text.Get(20433), m_UIRoleMoreInfo.m_RoleID, false);

		m_UIRoleMoreInfo.BtnReset(m_EvolutionButton.gameObject, true, 4);
		
		D.LogWarning("更新俠士升階後的資料.");
		DisplayCurrentHeroUpgrade();
	}
	

	// --------
	private void GC_Model()
	{
		// Clear runs only when a model has been loaded.
		if( m_ModelController != null && m_ModelController.m_Model != null )
		{
			m_ModelController.Clear();
		}
	}
	
}
