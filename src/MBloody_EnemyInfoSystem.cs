/*
 * Drives the enemy panel for a three-troop boss event: it shows the event status, the troop names,
 * sprites and health bars, the morale bar and its particle effects, and countdown timers. Shared
 * state lives in BloodyOctagonSetting: left and original health per troop, morale, next fight time
 * and cached particle systems. Incoming packets (boss data, initial health, reinforcement) write
 * that state and then call InitEnemyInfo followed by UpdateEnemyInfo to redraw. The battle button
 * runs a chain: an optional paid cooldown skip, then team selection, then a delayed enter-battle
 * request, and finally the result handler, which opens the battle UI. The current troop is always
 * the first one with health left, found by Query_FightTroopIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameStruct;

public class MBloody_EnemyInfoSystem : MonoBehaviour {

	/// <summary>
	/// Slot in m_EnemyComponentList that shows the troop currently being fought; the other troops
	/// fill slots 2 and 1.
	/// </summary>
	private const int EmemyTroop_DisplayIndex = 0;
	/// <summary>
	/// Used both as the highest wave number and as the starting slot of the loops that fill the
	/// non-current troop slots.
	/// </summary>
	private const int EmenyWave_MaxWaveNum = 2;
	private const string EnemyTroop_NamePrefix = "EnemyTroop_";
	private const string BattlerBtn_NamePrefix = "BattleBtn_";
	/// <summary>
	/// InvokeRepeating and CancelInvoke find methods by name, so these strings must stay equal to
	/// the names of the two Repeat_ methods below.
	/// </summary>
	private const string InvokeNameStr_EventTimeCountdownTick = "Repeat_EventTimeCountdownTick";
	private const string InvokeNameStr_EnterFightCountdownTick = "Repeat_EnterFightCountdownTick";

	private const float EmemyTroop_LeaderScaleRatio = 1.75f;
	private const float EmemyTroop_GroupScaleRatio = 1.15f;
	/// <summary>
	/// Seconds the battle button stays disabled after a team is confirmed.
	/// </summary>
	private const float BattleBtnCD = 5f;

	// ==============
	// -- 公版欄位宣告
	// ==============
	[SerializeField]	public UISlider m_EnemyTotalHealth = null;
	[SerializeField]	public UILabel m_LabelRegroupCountdown = null;
	[SerializeField]	public GameObject m_EnemyInfoRootObj = null;
	[SerializeField]	public MBloody_EnemyInfoComponent[] m_EnemyComponentList = null;
	[SerializeField]	public GameObject m_AchievedFlag = null;
	[SerializeField]	public GameObject[] m_AchievedPoint = null;
	[SerializeField]	public UIButton m_BattleBtn = null;
	[SerializeField]	public MBloody_MoraleBarComponent m_BloodyMoraleBar = null;
	/// <summary>
	/// Fetched lazily from the UIExploits window the first time that window is visible and morale
	/// is drawn.
	/// </summary>
	private 			MBloody_MoraleBarComponent m_ExploitsMoraleBar = null;
	[SerializeField]    public GameObject m_MessageBox = null;
	[SerializeField]    public UILabel m_LabelTopMessage = null;
    [SerializeField]    public UILabel m_LabelBotMessage = null;
    [SerializeField]	public GameObject m_ReinforceMsgObj = null;
	[SerializeField]	public UILabel m_LabelEventLeftTime = null;

	private readonly Vector3[] EnemyTroop_DisplayPos = new Vector3[3] { 
		new Vector3(-218.99f, 11f, 0f), 
		new Vector3(-2.91f, 11f, 0f), 
		new Vector3(214.97f, 11f, 0f) 
	};
	/// <summary>
	/// Indices 0-2 serve wave 1 and indices 3-5 serve wave 2, because callers add an offset of 3 in
	/// wave 2; the order within each half follows the troop order.
	/// </summary>
	private readonly string[] EmemyTroop_DisplaySpriteName = new string[6] {
		"ICON_infantry_1_1", 
		"ICON_infantry_3_1", 
		"ICON_infantry_5_1",
		"ICON_infantry_2_1", 
		"ICON_infantry_4_1", 
		"ICON_infantry_6_1"
	};

	// ==============
	// -- 區域變數宣告
	// ==============
	public WorldData m_UsedWorldData = null;
	/// <summary>
	/// Holds the wave value from before the latest boss-data packet, so a wave change can be
	/// detected.
	/// </summary>
	private byte m_LastBossWave = 1;
	private byte m_BossWave = 1;
	/// <summary>
	/// While true, UpdateEnemyHealth returns at once, so the reinforcement animation is not
	/// overwritten.
	/// </summary>
	private bool m_IsReinforcing = false;
	/// <summary>
	/// 1-based troop index chosen when the battle button is pressed; used later for stage lookup,
	/// team slot (index - 1) and the enter-battle request.
	/// </summary>
	private int m_SelectStageNameIndex = -1;    



    // ==============
    // -- 公用物件
    // ==============
    public void Init () {
		// Init must run before UpdateSystem so the lift-off price label and effect positions are
		// set.
		D.LogWarning("MBloody_EnemyInfoSystem Init.");

		InitUI();
		InitEffectObjs();
	}

	private void InitUI()
	{
		// The price comes from the mall table, so the label shows the same price that the lift-off
		// confirmation dialog later uses.
		uint _MoraleLiftOffPice = Singleton<Mall>.Inst.GetUISellPrice(EUISell.BloodyOctagon_MoraleLifeOff);
		m_BloodyMoraleBar.m_LabelMoraleLiftCost.text = _MoraleLiftOffPice.ToString();
	}

	private void InitEffectObjs()
	{
		// Effect slots 1-3 are all placed from the left bench object plus a per-slot offset; slot
		// 0 is left where it is.
		m_BloodyMoraleBar.m_MoraleEffectTrans[1].transform.localPosition = m_BloodyMoraleBar.m_EffectBenchObj_L.transform.localPosition + Singleton<BloodyOctagonSetting>.Inst.MoraleEffect_PosAdjust[1];
		m_BloodyMoraleBar.m_MoraleEffectTrans[2].transform.localPosition = m_BloodyMoraleBar.m_EffectBenchObj_L.transform.localPosition + Singleton<BloodyOctagonSetting>.Inst.MoraleEffect_PosAdjust[2];
		m_BloodyMoraleBar.m_MoraleEffectTrans[3].transform.localPosition = m_BloodyMoraleBar.m_EffectBenchObj_L.transform.localPosition + Singleton<BloodyOctagonSetting>.Inst.MoraleEffect_PosAdjust[3];
	}
    
    // ==========================
    // -- 更新系統
    // ==========================
    public void UpdateSystem()
	{
		// Three known statuses are handled; any other value is only logged, and the panel stays as
		// it was.
		EWorldBossEventStatusType _EventStatus = Singleton<ExploitsSetting>.Inst.Query_EventStatus();
        switch (_EventStatus){
            case EWorldBossEventStatusType.NotInFightTime:
                this.ShowMessage(EWorldBossEventStatusType.NotInFightTime);
                break;
            case EWorldBossEventStatusType.InFightTime:
				// In fight time the message box is hidden and the enemy panel shown before the
				// health request, so the reply has a visible panel to fill.
				m_MessageBox.SetActive(false);
				m_EnemyInfoRootObj.SetActive(true);
                this.SetEventTimeCountdown();
                this.ResetStat();
                // Only the request is sent here; the reply is handled elsewhere.
                UIBloody_Octagon.SendProtocol_RequestBossHealth();
                break;
            case EWorldBossEventStatusType.FightTimeEnd:
                this.ShowMessage(EWorldBossEventStatusType.FightTimeEnd);
                break;
            default:
                D.LogError("Case Error.");
                break;
        }
    }
    
    public void CloseSystem()
    {
        // Stops both one-second countdown loops and removes the morale particles; coroutines
        // already started through CoroutineMgr are not stopped here.
        CancelInvoke(InvokeNameStr_EventTimeCountdownTick);
        CancelInvoke(InvokeNameStr_EnterFightCountdownTick);
        EraseAllMoraleEffect();
    }

	/// <summary>
	/// Hides the enemy panel and shows the message box; for any status other than the two handled
	/// ones the labels keep their previous text.
	/// </summary>
	private void ShowMessage(EWorldBossEventStatusType iDisplayType){
		m_EnemyInfoRootObj.SetActive(false);
		m_MessageBox.SetActive(true);
        if (iDisplayType == EWorldBossEventStatusType.NotInFightTime) {
            m_LabelTopMessage.text = Text.Get(310017);
            m_LabelBotMessage.text = Text.Get(310018);
        }
		if(iDisplayType == EWorldBossEventStatusType.FightTimeEnd){
            m_LabelTopMessage.text = Text.Get(310015);
            m_LabelBotMessage.text = Text.Get(310016);
		}
	}

	private void ResetStat()
	{
	}

    /// <summary>
    /// Builds the troop slots for the current wave. Slot 0 gets the troop being fought; the loop
    /// gives slots 2 and 1 the remaining troops in order, skipping the current one. Example: the
    /// second troop is alive (index 1); slot 2 gets troop 1, slot 1 gets troop 3. In wave 2 the
    /// sprite index gains 3, so troop 1 uses sprite 3.
    /// </summary>
    private void InitEnemyInfo()
	{
		// 1. 讀取 Boss 個敵相關資料		
		m_UsedWorldData = Query_BossUsedWorldData();
		// Sprite offset: wave 2 uses the second half of the sprite-name array.
		int _TroopIndexOffset = (m_BossWave == 2)? 3 : 0;
		// Query_FightTroopIndex is 1-based, so subtract 1 here and add 1 back when calling
		// Query_TroopStageData, which also takes a 1-based index.
		int _CurrAliveTroopIndex = Query_FightTroopIndex() - 1; // 0-based
		StageData _BossData = Query_TroopStageData(_CurrAliveTroopIndex + 1);

		// 2. 將敵軍正在攻破的那一隊放在陣列中的第 0 個去做顯示/同時指定 Prefix
		m_EnemyComponentList[EmemyTroop_DisplayIndex].SetEnemyNameAndDesc(_BossData);
		m_EnemyComponentList[EmemyTroop_DisplayIndex].SetEnemySprite(EmemyTroop_DisplaySpriteName[_CurrAliveTroopIndex + _TroopIndexOffset], EmemyTroop_LeaderScaleRatio, EmemyTroop_GroupScaleRatio);
		m_EnemyComponentList[EmemyTroop_DisplayIndex].SetAnimationNamePrefix(EmemyTroop_DisplaySpriteName[_CurrAliveTroopIndex + _TroopIndexOffset]);

		// 3. 規劃軍隊各自的動畫 Prefix
		int _BossSeqIndex = 0;
		StageData _BossSeqData;
		MBloody_EnemyInfoComponent _BossComponent;
		// The loop below adds troops 2 and 1 to the total; troop 0 is counted here.
		float _OriginHealthValue = Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth[0];
		float _LeftHealthvalue = Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[0];
		// Runs for i = 2 and i = 1; each pass takes the next troop number and skips the current
		// troop by adding 1 once the sequence reaches it.
		for (int i = EmenyWave_MaxWaveNum; i > 0; i--){
			if (i != EmemyTroop_DisplayIndex){
				if (_BossSeqIndex < _CurrAliveTroopIndex){
					_BossSeqData = Query_TroopStageData(_BossSeqIndex + 1);
				}else{
					// The extra + 1 steps over the current troop, which is already shown in slot
					// 0.
					_BossSeqData = Query_TroopStageData(_BossSeqIndex + 1 + 1);	
				}

				_BossComponent = m_EnemyComponentList[i];
				_BossComponent.m_EnemyName.text = Text.Get(_BossSeqData.m_Name);
				_BossComponent.m_EnemyDescribe.text = Text.Get(_BossSeqData.m_StorySummary);
				if (_BossSeqIndex < _CurrAliveTroopIndex){
					_BossComponent.SetEnemySprite(EmemyTroop_DisplaySpriteName[_BossSeqIndex + _TroopIndexOffset], EmemyTroop_LeaderScaleRatio, EmemyTroop_GroupScaleRatio);
				}else{
					_BossComponent.SetEnemySprite(EmemyTroop_DisplaySpriteName[_BossSeqIndex + 1 + _TroopIndexOffset], EmemyTroop_LeaderScaleRatio, EmemyTroop_GroupScaleRatio);
				}

				_BossSeqIndex++;
			}

			// Together with the index 0 values read above, the sums cover all three troops, so the
			// bar shows left health over original health for the whole wave.
			_LeftHealthvalue += Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[i];
			_OriginHealthValue += Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth[i];
		}

		m_EnemyTotalHealth.value = _LeftHealthvalue / _OriginHealthValue;
	}

    /// <summary>
    /// Redraws morale, health, defeated markers and the progress flag for the current state. It
    /// relies on InitEnemyInfo having already placed troops into slots with the same mapping used
    /// here.
    /// </summary>
    private void UpdateEnemyInfo()
    {
		// ※ 1. 士氣
		bool _IsBloodyUIVisible = UIs.GetUI<UIBloody_Octagon>() != null && UIs.GetUI<UIBloody_Octagon>().isVisible;
		bool _IsExploitsUIVisible = UIs.GetUI<UIExploits>() != null && UIs.GetUI<UIExploits>().isVisible;
        if (_IsBloodyUIVisible) {
            this.UpdateMorale(ref m_BloodyMoraleBar, _IsBloodyUIVisible, _IsExploitsUIVisible);
        } else if (_IsExploitsUIVisible) {
            if (m_ExploitsMoraleBar == null) {
				m_ExploitsMoraleBar = UIs.GetUI<UIExploits>().m_MoraleBar;
			}
            this.UpdateMorale(ref m_ExploitsMoraleBar, _IsBloodyUIVisible, _IsExploitsUIVisible);
        }

		// ※ 2. 個敵 HP / 個敵名稱描述
		this.UpdateEnemyHealth();
		
        // ※ 3. 個敵陣亡標記
        MBloody_EnemyInfoComponent _BossComponent = null;
        int _CurrAliveTroopIndex = Query_FightTroopIndex() - 1; // 0-Based
		// The current troop is the first with health left, so this reads 0 only when every troop
		// is dead, and Query_FightTroopIndex then returns the last troop.
		uint _LeftHealthValue = Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[_CurrAliveTroopIndex];
        if( _LeftHealthValue == 0 ){ m_EnemyComponentList[EmemyTroop_DisplayIndex].SetEnemyDefeated();
		}else{ m_EnemyComponentList[EmemyTroop_DisplayIndex].SetEnemyUndefeated(); }

		int _BossIndex = 0;
        for (int i = EmenyWave_MaxWaveNum; i > 0; i--){
            if (i != EmemyTroop_DisplayIndex) {
				// Same mapping as in InitEnemyInfo, so each marker matches the troop drawn in that
				// slot: earlier troops keep their index, later ones skip the current troop.
				if (_BossIndex < _CurrAliveTroopIndex) {
					_LeftHealthValue = Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[_BossIndex];
				}else{
					_LeftHealthValue = Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[_BossIndex + 1];
				}

				_BossComponent = m_EnemyComponentList[i];
				if( _LeftHealthValue == 0 ){
					_BossComponent.SetEnemyDefeated();
				}else{
					_BossComponent.SetEnemyUndefeated();
				}
				_BossIndex++;
            }
        }

		// ※ 5. Achieve Point
		UpdateAchievedPoint();
	}

	/// <summary>
	/// Turns the shared morale value into the slider value, a percentage label, a bonus tier, and
	/// the length and colour of the effect in slot 2. The bar is passed by ref, but this method
	/// only changes the object's members.
	/// </summary>
	private void UpdateMorale(ref MBloody_MoraleBarComponent iMoraleBar, bool _IsBloody, bool _IsExploits)
	{
		float _CurrMoraleBlockValue;
		float _CurrMoraleSliderDisplayValue; 

		// 1. 設定士氣條顯示區塊
		_CurrMoraleBlockValue = (Singleton<BloodyOctagonSetting>.Inst.m_MoraleValue) / Singleton<BloodyOctagonSetting>.Inst.MoraleBarDivisionRatio / Singleton<BloodyOctagonSetting>.Inst.MoraleEntendRatio / Singleton<BloodyOctagonSetting>.Inst.MoraleSliderRatio;
		iMoraleBar.m_MoraleSliderBar.value = _CurrMoraleBlockValue;
        D.LogWarning("Origin Morale Value : " + Singleton<BloodyOctagonSetting>.Inst.m_MoraleValue);

		// 2. 設定顯示士氣數值
		iMoraleBar.m_LabelMoraleValue.text = string.Format("{0}{1}%", Text.Get(310083), Singleton<BloodyOctagonSetting>.Inst.m_MoraleValue / Singleton<BloodyOctagonSetting>.Inst.MoraleEntendRatio);
	
		/// 3. 利用士氣值去調整特效 -- 儲存用粒子系統每個 frame 都去 GetComponent 會佔用很大的 CPU
		float _MoraleRate = Singleton<BloodyOctagonSetting>.Inst.m_MoraleValue / 20000f;

		// 3.1 調整星星數量 -- (士氣加成 Buff)
		int _MoraleBonusIndex = 0;
        // The tier counts how many thresholds the morale meets or exceeds; with thresholds 5000
        // and 10000 and morale 12000, the tier is 2. The colour group needs one entry more than
        // there are thresholds, for tier 0.
        for (int i = 0; i < Singleton<BloodyOctagonSetting>.Inst.MoraleBonusThreshold.Length; i++) {
			if (Singleton<BloodyOctagonSetting>.Inst.m_MoraleValue >= Singleton<BloodyOctagonSetting>.Inst.MoraleBonusThreshold[i]) {
				_MoraleBonusIndex++;
			}
        }

		// Starts effect 5156 in slot 2 only if nothing is playing there yet; the two coroutines
		// below wait for that child to exist before changing it.
		SetMoraleEffect(iMoraleBar.m_MoraleEffectTrans[2], 5156, Singleton<BloodyOctagonSetting>.Inst.MoraleEffect_Rot);
		float[] _MinMaxLifeTime = Singleton<BloodyOctagonSetting>.Inst.MoraleLv2_MinMaxLifeTime;
		if (_IsExploits) { _MinMaxLifeTime = Singleton<BloodyOctagonSetting>.Inst.MoraleLv2_MinMaxLifeTime_Exploits; }
		CoroutineMgr.StartCoroutineEx(AdjustEffectLength(2, _MinMaxLifeTime, iMoraleBar.m_MoraleEffectTrans[2], _MoraleRate));
		CoroutineMgr.StartCoroutineEx(SetEffectColor(2, iMoraleBar.m_MoraleEffectTrans[2], Singleton<BloodyOctagonSetting>.Inst.MoraleLv2_EffectColorGruop[_MoraleBonusIndex]));

        // ※ 顯示!!
		string _MoraleBonusStr = _MoraleBonusIndex == 0 ? string.Empty : Text.Get (Singleton<BloodyOctagonSetting>.Inst.Morale_BonusEffectText [_MoraleBonusIndex]);
        iMoraleBar.m_LabelMoraleBonus.text = _MoraleBonusStr;

		// 3.3 LiftOff 按鈕
		bool _IsBtnShow = Singleton<BloodyOctagonSetting>.Inst.Query_BossTotalLeftHealth() != 0;
		iMoraleBar.m_BtnMoraleLiftOff.SetActive( _IsBtnShow );
	}
	
	/// <summary>
	/// Sets the current troop's bar at once and animates the total bar toward left health divided
	/// by original health over all troops. Skipped entirely during reinforcement.
	/// </summary>
	private void UpdateEnemyHealth()
	{
		if ( m_IsReinforcing == true ){ return; } // <- 增援中不去更新敵軍體力條

        float _HealthBarValue;

        // 0. 計算總血條
        float _TotalLeftHealth = 0f;
        float _TotalOriginHealth = 0f;

        int _CurrAliveTroopIndex = Query_FightTroopIndex() - 1; // 0-Based
        for (int i = 0; i < Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth.Length; i++){
            _TotalLeftHealth += Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[i];
            _TotalOriginHealth += Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth[i];

			_HealthBarValue = (float)(Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[i]) / (float)(Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth[i]);
			// Only the current troop's ratio goes to slot 0; the other slots get no health bar
			// value here.
			if( i == _CurrAliveTroopIndex ){
				m_EnemyComponentList[EmemyTroop_DisplayIndex].m_EnemyHealthBar.value = _HealthBarValue;
			}
		}
        CoroutineMgr.StartCoroutineEx( FillEnemyHealth(m_EnemyTotalHealth, _TotalLeftHealth/_TotalOriginHealth, Singleton<BloodyOctagonSetting>.Inst.HealthAdjustDisplayLength, Singleton<BloodyOctagonSetting>.Inst.HealthAdjustFillTickNum ) );

        // ※ 個敵剩餘兵力數值   
        this.UpdateHealthInfo();
	}
    /// <summary>
    /// Moves the slider from its value at the start toward the target in equal steps. Example:
    /// value 0.8, target 0.5, length 1 s, 10 ticks gives a step of -0.03 every 0.1 s. With zero
    /// ticks the loop does not run and the bar is left as it is.
    /// </summary>
    IEnumerator FillEnemyHealth(UISlider iHealthBar, float iFillToPercent, float iDisplayLength, int iFillTickNum)
    {
        float _PerTickTime = iDisplayLength / iFillTickNum;
        float _TotalFill = iFillToPercent - iHealthBar.value;
        float _PerFillValue = _TotalFill / iFillTickNum;
        for (int i = 0; i < iFillTickNum; i++)
        {
            iHealthBar.value += _PerFillValue;
            yield return new WaitForSeconds(_PerTickTime);
        }
    }
    /// <summary>
    /// Writes the current troop's remaining share as a percentage, rounded up to one decimal place.
    /// Example: 1234 of 10000 gives 12.34, then ceil(123.4) / 10 = 12.4 %. Any value above zero but
    /// under 1 is shown as 1 %. A left or original value of 0 shows 0 %. The totals summed here are
    /// not read afterwards.
    /// </summary>
    private void UpdateHealthInfo() {

        // ※ 計算剩餘血量 & 目前 Boss 百分比

        uint _TotalLeftHealth = 0;
        uint _TotalOriginHealth = 0;
        double _OriginPercent = 0;

        int _CurrAliveTroopIndex = Query_FightTroopIndex() - 1; // 0-Based
        for (int i = 0; i < Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth.Length; i++) {
            _TotalLeftHealth += Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[i];
            _TotalOriginHealth += Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth[i];

            if (i == _CurrAliveTroopIndex) {				
                if (Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[i] == 0 || Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth[i] == 0) {
                    _OriginPercent = 0;
                } else {
                    _OriginPercent = (double)Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[i] / (double)Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth[i];
                    _OriginPercent *= 100;
                    D.LogWarning("Original Percent : " + _OriginPercent);
                    // Ceiling at one decimal place means a troop that is almost dead never shows
                    // 0.0 % while it still has health.
                    _OriginPercent = Math.Ceiling (_OriginPercent * 10) / 10.0;
                    // 除非是歸零, 不然四捨五入最低至 1%
                    if (_OriginPercent < 1) {
                        _OriginPercent = 1;
                    }

                }

                m_EnemyComponentList[EmemyTroop_DisplayIndex].m_EnemyHealthRatio.text = string.Format("{0}%", _OriginPercent );
            }
		}
	}

	/// <summary>
	/// Moves the flag horizontally onto the point of the current troop and keeps its own y and z.
	/// m_AchievedPoint needs as many entries as the health array.
	/// </summary>
	private void UpdateAchievedPoint()
	{
		int _CurrAliveTroopIndex = Query_FightTroopIndex() - 1; // 0-Based
		m_AchievedFlag.transform.localPosition = new Vector3 (m_AchievedPoint [_CurrAliveTroopIndex].transform.localPosition.x, m_AchievedFlag.transform.localPosition.y, m_AchievedFlag.transform.localPosition.z);
	}
	
	/// <summary>
	/// Stores the next allowed fight time and starts a one-second countdown only if that time is
	/// still ahead. CancelInvoke first keeps repeated calls from stacking several countdowns.
	/// </summary>
	public void SetNextEnterTime(DateTime iNextFightTime)
	{
		// 設定 NextEnterTime
		Singleton<BloodyOctagonSetting>.Inst.m_NextFightTime = iNextFightTime;

		// 指定"下次戰鬥時間" Countdown
		bool _IsPastEnterTime = (Singleton<Role>.Inst.serverDateTime > Singleton<BloodyOctagonSetting>.Inst.m_NextFightTime);
		if (_IsPastEnterTime == false) {
			CancelInvoke (InvokeNameStr_EnterFightCountdownTick);
			InvokeRepeating (InvokeNameStr_EnterFightCountdownTick, 0f, 1f);
		}
        m_LabelRegroupCountdown.SetActive (!_IsPastEnterTime);
	}

	/// <summary>
	/// Each tick checks whether the time has passed, and if so stops and hides the label. Only the
	/// Minutes and Seconds parts of the TimeSpan are shown, so whole hours do not appear in the
	/// text.
	/// </summary>
	private void Repeat_EnterFightCountdownTick()
	{
		// ※ 停止 Countdown 條件
		bool _IsPastEnterTime = (Singleton<Role>.Inst.serverDateTime > Singleton<BloodyOctagonSetting>.Inst.m_NextFightTime);
		if (_IsPastEnterTime == true) {
			CancelInvoke (InvokeNameStr_EnterFightCountdownTick);
			m_LabelRegroupCountdown.SetActive ( false );
		}

		// 計算倒數時間
		TimeSpan _NextEnterTimeSpan = Singleton<BloodyOctagonSetting>.Inst.m_NextFightTime - Singleton<Role>.Inst.serverDateTime;
		string _NextEnterTimeStr = string.Format ("{0:00}:{1:00}", _NextEnterTimeSpan.Minutes, _NextEnterTimeSpan.Seconds);
		m_LabelRegroupCountdown.text = string.Format ("{0}{1}", Text.Get(522), _NextEnterTimeStr);
	}

	/// <summary>
	/// Restarts the one-second event countdown; cancelling first keeps UpdateSystem calls from
	/// adding a second repeating call.
	/// </summary>
	private void SetEventTimeCountdown()
	{
		CancelInvoke (InvokeNameStr_EventTimeCountdownTick);
		InvokeRepeating (InvokeNameStr_EventTimeCountdownTick, 0f, 1f);
		m_LabelEventLeftTime.SetActive(true);
	}

	/// <summary>
	/// Counts down to 22:00 of the server's current day. After that time it stops, hides the label
	/// and switches to the fight-ended message. Under EventLeftTime_ColorTime the label uses the
	/// warning colour.
	/// </summary>
	private void Repeat_EventTimeCountdownTick()
	{
		DateTime _ServerTime = Singleton<Role>.Inst.serverDateTime;
		DateTime _EventEndTime = new DateTime (_ServerTime.Year, _ServerTime.Month, _ServerTime.Day, 22, 0, 0);

		// ※ 停止 Countdown 條件
		bool _IsPastEnterTime = (_ServerTime > _EventEndTime);
		if (_IsPastEnterTime == true) {
			CancelInvoke (InvokeNameStr_EventTimeCountdownTick);
			m_LabelEventLeftTime.SetActive(false);
			ShowMessage (EWorldBossEventStatusType.FightTimeEnd);
		}

		// 計算倒數時間
		TimeSpan _NextEnterTimeSpan = _EventEndTime - _ServerTime;
		Color32 _NextEnterTimeColor = (_NextEnterTimeSpan < Singleton<BloodyOctagonSetting>.Inst.EventLeftTime_ColorTime)? Singleton<BloodyOctagonSetting>.Inst.EventLeftTime_5MinColor : Singleton<BloodyOctagonSetting>.Inst.EventLeftTime_STDColor;
		string _NextEnterTimeStr = string.Format ("{0:00}:{1:00}", _NextEnterTimeSpan.Minutes, _NextEnterTimeSpan.Seconds);
		m_LabelEventLeftTime.text = string.Format ("{0}{1}", Text.Get(310079), _NextEnterTimeStr);
		m_LabelEventLeftTime.color = _NextEnterTimeColor;
	}

	/// <summary>
	/// Starts the effect only when the slot has no child. Extra children after the first are
	/// removed, so only the first one stays; Unity's Destroy runs at the end of the frame, so
	/// childCount does not change while the loop runs.
	/// </summary>
	private void SetMoraleEffect(Transform iTrans, ushort iEffectID, Vector3 iRotation, bool iIsLoop = true)
	{
		if (iTrans.childCount < 1) {
			Vector3 _BackupRotation = iRotation;
			Effect.Play (iEffectID, iTrans, new Vector3 (), _BackupRotation);
		}

		if (iTrans.childCount > 1) {
			// Erase Second Layer Object -- 不知道為什麼，Transform iTrans 有兩層物件。—— 非參數下法先在這解決
			for (int i = 1; i < iTrans.childCount; i++) {
				Destroy (iTrans.GetChild (i).gameObject);
			}
		}
	}

	/// <summary>
	/// Waits in fixed-update steps until the effect child exists, caches its ParticleSystem in the
	/// shared slot, then sets the start lifetime to (max - min) * rate. Example: min 1, max 3, rate
	/// 0.5 gives 1.0.
	/// </summary>
	private IEnumerator AdjustEffectLength(int iEffectIndex, float[] iMinMaxLifeTime, Transform iTrans, float iCurrMoralePercent)
	{		
		while(iTrans.childCount < 1){
			yield return new WaitForFixedUpdate ();
		}

		// The cache avoids calling GetComponent on every update; EraseMoraleEffect clears the slot
		// so a newly played effect is fetched again.
		if (Singleton<BloodyOctagonSetting>.Inst.m_MoraleParticle [iEffectIndex] == null) {
			Singleton<BloodyOctagonSetting>.Inst.m_MoraleParticle [iEffectIndex] = iTrans.GetChild (0).GetComponent<ParticleSystem>();
		}
		
		float _LifeTimeDiff = iMinMaxLifeTime[1] - iMinMaxLifeTime[0];
		float _AdjustLifeTime = _LifeTimeDiff * iCurrMoralePercent;
		Singleton<BloodyOctagonSetting>.Inst.m_MoraleParticle [iEffectIndex].startLifetime = _AdjustLifeTime;
	}

	/// <summary>
	/// Same wait-and-cache steps as AdjustEffectLength, then sets the start colour of the cached
	/// system.
	/// </summary>
	private IEnumerator SetEffectColor(int iEffectIndex, Transform iTrans, Color32 iSetColor)
	{
		while (iTrans.childCount < 1) {
			yield return new WaitForFixedUpdate ();
		}

		if (Singleton<BloodyOctagonSetting>.Inst.m_MoraleParticle [iEffectIndex] == null) {
			Singleton<BloodyOctagonSetting>.Inst.m_MoraleParticle [iEffectIndex] = iTrans.GetChild (0).GetComponent<ParticleSystem>();
		}

		Singleton<BloodyOctagonSetting>.Inst.m_MoraleParticle [iEffectIndex].startColor = iSetColor;
	}

	/// <summary>
	/// Destroys every child of the slot and clears the matching cached ParticleSystem when the
	/// index is within the cache array.
	/// </summary>
	private void EraseMoraleEffect(int iMoraleIndex, Transform iTrans)
	{
		for (int i = 0; i < iTrans.childCount; i++) {
			Destroy (iTrans.GetChild (i).gameObject);
		}

		if (iMoraleIndex >= 0 && iMoraleIndex < Singleton<BloodyOctagonSetting>.Inst.m_MoraleParticle.Length) {
			Singleton<BloodyOctagonSetting>.Inst.m_MoraleParticle [iMoraleIndex] = null;
		}
	}

	private void EraseAllMoraleEffect()
	{
		// Only the Bloody bar's effect slots are cleared; the Exploits bar is not touched here.
		for ( int i = 0 ; i < m_BloodyMoraleBar.m_MoraleEffectTrans.Length; i++ ){
			EraseMoraleEffect(i, m_BloodyMoraleBar.m_MoraleEffectTrans[i]);
		}
	}

	/// <summary>
	/// Debug output that reads exactly three entries from each health array.
	/// </summary>
	public void Helper_LogBossHealth()
	{
		for (int i = 0; i < 3; i++) {
			string _Log = string.Format ("Boss[{0}] - HP : {1} / {2}", i, Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth [i], Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth [i]);
			D.LogWarning (_Log);
		}
		uint _TotalLeftHealth = Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth [0] + Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth [1] + Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth [2];
		uint _TotalOriginHealth = Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth [0] + Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth [1] + Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth [2];
		D.LogWarning (string.Format ("Total - HP : {0} / {1}", _TotalLeftHealth, _TotalOriginHealth));
	}

	// ==============
	// -- 按鈕事件
    // ==============



	// "討伐敵軍"
	public void OnClick_BattleEnemy()
	{
		// Both this class and ExploitsSetting get the same 1-based troop index; it is the current
		// troop, not a troop picked from a list.
		m_SelectStageNameIndex = Query_FightTroopIndex(); // <- 選取的 Boss Troop Index
        Singleton<ExploitsSetting>.Inst.m_CurrTeamIndex = m_SelectStageNameIndex;
		D.LogWarning ("_NameIndex : " + m_SelectStageNameIndex);

		// 判斷該次 Boss 是否已經死亡
		uint _SelectBossHealth = Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[m_SelectStageNameIndex - 1];
		if (_SelectBossHealth == 0) {
			UIs.AddCenterMessage (Text.Get(310051));
			return;
		}

		// 若戰鬥 CD 已到則顯示詢問跳過 CD
		bool _IsPastEnterTime = (Singleton<Role>.Inst.serverDateTime > Singleton<BloodyOctagonSetting>.Inst.m_NextFightTime);
		// While the cooldown runs, a paid skip is offered. The price is passed as the dialog
		// parameter and comes back as iParam in the callback.
		if (_IsPastEnterTime == false) {
			uint _InstantFightPrice = Singleton<Mall>.Inst.GetUISellPrice (EUISell.BloodyOctagon_ClearFightCD);
			string _CheckBoxFeeMsg = string.Format(Text.Get(310020), _InstantFightPrice);
			UIs.OpenUI<UICheckBox> (new object[] { Text.Get(310019), _CheckBoxFeeMsg, Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(CheckBoxReact_ClickInstantFightBtn), _InstantFightPrice, string.Empty, false, true});
			return;
		}

		// 若戰鬥 CD 已過則直接進入隊伍設定
		if (_IsPastEnterTime == true) {
			DisplayWorldBossTeamConfirm ();
		}
	}

	/// <summary>
	/// Handles the skip-cooldown dialog. On Yes it first checks the player can pay. It checks the
	/// time again, because the cooldown may have ended while the dialog was open, and then goes
	/// straight to team setup without paying. Otherwise it sends the purchase;
	/// ReceiveProtocol_ClearCDResult then opens team setup.
	/// </summary>
	private void CheckBoxReact_ClickInstantFightBtn(UICheckBox.ECheckResult iClick, object iParam, bool iExtraCheck)
	{
		D.Log ("CheckBoxReact_ClickProtectBtn - 玩家 CheckBox 操作結果：" + iClick.ToString());
        UIs.CloseUI<UICheckBox>();
		if (iClick == UICheckBox.ECheckResult.Yes) {
			uint _InstantFightPrice = Singleton<Mall>.Inst.GetUISellPrice (EUISell.BloodyOctagon_ClearFightCD);
			if(Singleton<Role>.Inst.CheckPrice (ECurrency.Cash, _InstantFightPrice, true, null) == false){
				return;
			}

			bool _IsPastEnterTime = (Singleton<Role>.Inst.serverDateTime > Singleton<BloodyOctagonSetting>.Inst.m_NextFightTime);
			if( _IsPastEnterTime == true ){
				DisplayWorldBossTeamConfirm();
				return;
			}

			Singleton<Mall>.Inst.Send_UIConsume(EUISell.BloodyOctagon_ClearFightCD, 1, (uint)iParam);
		}
	}

	public void Receive_InstantFightSuccess()
	{
		D.LogWarning ("Receive_InstantFightSuccess.");
	}

	private void DisplayWorldBossTeamConfirm()
	{
        // Troop index 1-3 picks both the stage data and the matching world-boss team slot. Any
        // other value is logged and falls back to team 1.
        StageData _CurrStage = Query_TroopStageData(m_SelectStageNameIndex);
        List<ESect> _AllBonusSectList = Singleton<ExploitsSetting>.Inst.Query_BonusESectList(_CurrStage);
		D.LogWarning (" ---------- ※ 世界 Boss 推薦 Log --------- ");
		for (int i = 0; i < _AllBonusSectList.Count; i++) {
			string _Log = string.Format ("_AllBonusSect[{0}] : {1}", i, _AllBonusSectList [i]);
			D.LogWarning (_Log);
		}

        EOtherTeamIndex _CurrOtherTeamIndex = EOtherTeamIndex.Non;
        switch (m_SelectStageNameIndex)
        {
            case 1: _CurrOtherTeamIndex = EOtherTeamIndex.WorldBoss_Team1; break;
            case 2: _CurrOtherTeamIndex = EOtherTeamIndex.WorldBoss_Team2; break;
            case 3: _CurrOtherTeamIndex = EOtherTeamIndex.WorldBoss_Team3; break;
            default: D.LogError("Team Error."); _CurrOtherTeamIndex = EOtherTeamIndex.WorldBoss_Team1; break;
        }

        // The recommended heroes are based on the bonus sects of the selected stage.
        Singleton<Team>.Inst.RecommendHero(true, Singleton<Team>.Inst.TeamRecommend_Converter(_AllBonusSectList.ToArray()));
		// 註冊爆機連線
		UIs.GetUI<UIBloody_Octagon>().Helper_RegisterPopup ();

        // Open 進入配對 UI
		uint[] _TempTeamArr = Singleton<ExploitsSetting>.Inst.Query_UintWorldBossTeam(m_SelectStageNameIndex - 1);
		UIs.OpenUI<UITeam>(new object[] { _CurrOtherTeamIndex, _TempTeamArr, new UITeam.TeamCallback( UITeamCallBack_EnterBattle )});        
	}

    /// <summary>
    /// Rejects a team in which every hero ID is 0. Otherwise it saves the team, disables the battle
    /// button for BattleBtnCD seconds and starts the delayed send.
    /// </summary>
    private void UITeamCallBack_EnterBattle(uint[] iTeam) {
        D.LogWarning("※ SendProtocol_RequestEnterBattle");

		bool _IsNoHero = false;		
		for (int i = 0; i < iTeam.Length; i++) {		
			if( iTeam[i] != 0){
				_IsNoHero = true;
				break;
			}
		}
		if (_IsNoHero == false) {
			UIs.AddCenterMessage(Text.Get(2237));
			return;
		}

		Singleton<ExploitsSetting>.Inst.Set_UintWorldBossTeam(m_SelectStageNameIndex - 1, iTeam );

		CoroutineMgr.StartCoroutineEx(DelayBattleBtnCD());
		CoroutineMgr.StartCoroutineEx(DelaySendEnterProtocol());
    }

	/// <summary>
	/// While the world map is still exiting, the request waits in 0.5 s steps. It is then dropped
	/// without notice if the server time is already past 22:00 of the current day, the same cutoff
	/// as the event countdown.
	/// </summary>
	private IEnumerator DelaySendEnterProtocol()
	{
		// 當世界地圖還在 Exit 中, 幫其延遲至此至退出成功, 再發送 Request 進入戰鬥
		if (Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.World) {
			while( Singleton<WorldMapMgr>.Inst.m_CurrStatus == EWorldMapStatus.EXIT_WORLD ){
				D.LogWarning ("※ WorldMapMgr.Inst.m_CurrStatus : " + Singleton<WorldMapMgr>.Inst.m_CurrStatus);
				yield return new WaitForSeconds(0.5f);	
			}
		}

        // ※ 在時間範圍內才發送進入戰鬥的封包
        DateTime _CurrTime = Singleton<Role>.Inst.serverDateTime;
        DateTime _FightEndedTime = new DateTime(_CurrTime.Year, _CurrTime.Month, _CurrTime.Day, 22, 0, 0);
        if (_CurrTime > _FightEndedTime)
        {
            yield break;
        }

        // The troop index fits in one byte because it is at most the length of the health array.
        SendProtocol_RequestEnterBattle((byte)m_SelectStageNameIndex);
	}

	private IEnumerator DelayBattleBtnCD()
	{
		m_BattleBtn.enabled = false;
		yield return new WaitForSeconds (BattleBtnCD);
		m_BattleBtn.enabled = true;
	}

	// "LiftOff"
	public void OnClick_MoraleLifeOff()
	{
		uint _MoraleLiftOffPiece = Singleton<Mall>.Inst.GetUISellPrice(EUISell.BloodyOctagon_MoraleLifeOff);
		string _CheckBoxFeeMsg = string.Format(Text.Get(310076), _MoraleLiftOffPiece);
        UIs.OpenUI<UICheckBox>(new object[] { Text.Get(310077), _CheckBoxFeeMsg, Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(CheckBoxReact_ClickMoraleLifeOffBtn), _MoraleLiftOffPiece, string.Empty, false, true});
	}

	private void CheckBoxReact_ClickMoraleLifeOffBtn(UICheckBox.ECheckResult iClick, object iParam, bool iExtraCheck)
	{
        UIs.CloseUI<UICheckBox>();
		if( iClick == UICheckBox.ECheckResult.Yes ){
			// 檢查士氣值 -- 已達 20000
			if (Singleton<BloodyOctagonSetting>.Inst.m_MoraleValue >= 20000) {
				D.LogWarning ("士氣已達上限");
				UIs.AddCenterMessage (Text.Get(310078));
				return;
			}

			uint _Price = Singleton<Mall>.Inst.GetUISellPrice(EUISell.BloodyOctagon_MoraleLifeOff);
			if(Singleton<Role>.Inst.CheckPrice (ECurrency.Cash, _Price, true, null) == false){
				return;
			}
			Singleton<Mall>.Inst.Send_UIConsume(EUISell.BloodyOctagon_MoraleLifeOff, 1, _Price, null);
		}
	}
    
    private WorldData Query_BossUsedWorldData()
    {
        EWorldBossOccurrenceType _BossOccurrenceType = Query_BossOccurrenceType();
        switch (_BossOccurrenceType)
        {
            case EWorldBossOccurrenceType.BossInWeekday:
                return Singleton<WorldMap>.Inst.WorldBossWeekdayData;
            case EWorldBossOccurrenceType.BossInWeekend:
            default:
                return Singleton<WorldMap>.Inst.WorldBossWeekendData;
        }
    }
	
    private EWorldBossOccurrenceType Query_BossOccurrenceType()
	{
		if (GUtil.In(Singleton<Role>.Inst.serverDateTime.DayOfWeek, DayOfWeek.Saturday, DayOfWeek.Sunday)) {
			return EWorldBossOccurrenceType.BossInWeekend;
		}
		return EWorldBossOccurrenceType.BossInWeekday;
	}

	private StageData Query_TroopStageData(int iTroopIndex)
	{
		ushort _DoubleOffset = (m_BossWave == EmenyWave_MaxWaveNum) ? (ushort)3 : ((ushort)0);
		int _FightStageID = m_UsedWorldData.StartStage + _DoubleOffset + (iTroopIndex - 1);
		
		StageData _FightStage;
		Singleton<Data>.Inst.stageData.TryGetValue((ushort)(_FightStageID), out _FightStage);
		return _FightStage;
	}

	private int Query_FightTroopIndex()
	{
		// ※ 尋找第一個有剩餘士兵的 TroopIndex -- Boss 1 ~ 3 除非最後一個死亡否則一次只鎖定一個 Boss
		int _MaxBossQuantity = Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth.Length;
		for( int i = 0 ; i < _MaxBossQuantity ; i++){
			if(Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth[i] > 0){
				return i + 1;
			}
		}

		// -- 若三隻都死光, 則回傳 index 3
		return _MaxBossQuantity;
	}
	
	
	// ===============
	// -- 協定相關
	// ===============
	private void SendProtocol_RequestEnterBattle( byte iSelectBossIndex )
	{
		Packet _packet = Packet.GetTemp();
		_packet.Add(iSelectBossIndex);
		// The 33 / 1 pair here matches the one used in ReceiveProtocol_EnterBattleResult to look
		// up error texts.
		ClientSocket.Send(33, 1, _packet);
	}
	
	/// <summary>
	/// Takes result, troop ID, health, maximum health and charge count in that order; only result
	/// and charge count are used. Three error codes show the server text, and any other failure
	/// shows a general message.
	/// </summary>
	public void ReceiveProtocol_EnterBattleResult(Packet iPacket)
	{
		byte _Result = iPacket.Get<byte>(0);
		D.LogWarning ("_EnterBattleResult : " + _Result);
		byte _Troop_ID = iPacket.Get<byte>(0);
		uint _Health = iPacket.Get<uint>(0);
		uint _HealthMax = iPacket.Get<uint>(0);
		
		byte _ChargeCount = iPacket.Get<byte>(0);
		D.LogWarning ("_ChargeCount : " + _ChargeCount);
			
		// 錯誤訊息
		if (_Result != (byte)ProtocolErrorCode33_1.ECode.Success) {
			string _ErrorCode = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(33, 1, _Result);
			D.LogWarning(_ErrorCode);
			if(_Result == (byte)ProtocolErrorCode33_1.ECode.SystemAlready ||
			   _Result == (byte)ProtocolErrorCode33_1.ECode.SystemFail ||
			   _Result == (byte)ProtocolErrorCode33_1.ECode.OneCombatNotAll){
				UIs.AddCenterMessage(_ErrorCode);
			}else{
				UIs.AddCenterMessage(Text.Get(310058));
			}
			return;
		}
		
		D.LogWarning("※※ Enter World Boss Battle Request Accepted!");

        // Asks for the next enter time again, so the regroup countdown reflects the fight just
        // started.
        UIs.GetUI<UIBloody_Octagon>().SendProtocol_RequestNextEnterTime();

		Singleton<BattleMessage>.Inst.Set_DisplayOnlyTargetKind ((byte)m_SelectStageNameIndex);

		// 進入戰鬥後取消 Bloody 介面上的爆機連線
		UIs.GetUI<UIBloody_Octagon>().Helper_DeregisterPopup();

		UIs.CloseUI<UIBloody_Octagon>();

		ushort _StartNumber = m_UsedWorldData.StartStage;
		// Same stage formula as Query_TroopStageData: start stage plus troop index - 1, plus 3 in
		// wave 2.
		ushort _BossNumber = (ushort)(_StartNumber + (m_SelectStageNameIndex - 1));
		if (m_BossWave == 2) {
			_BossNumber += 3;
		}
		StageData _StageData;
		if (Singleton<Data>.Inst.stageData.TryGetValue (_BossNumber, out _StageData)) {
			UIs.OpenUI<UIExploits>(new object[]{ _StartNumber, _StageData, _ChargeCount });
		} else {
			D.LogError("StageData Error.");
		}
	}
	
	/// <summary>
	/// Reads the wave, one left-health value per troop and the morale, in that order, then redraws.
	/// The panel is forced visible only when some health remains; at zero the panels are left as
	/// they are.
	/// </summary>
	public void ReceiveProtocol_BossData(Packet iPacket)
	{
		// Boss Wave
		m_LastBossWave = m_BossWave;
		m_BossWave = iPacket.Get<byte>(0);
		
        // Health
		uint _TotalBossHealth = 0;
		for (int i = 0; i < Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth.Length; i++) {
			Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth [i] = iPacket.Get<uint>(0);
			_TotalBossHealth += Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth [i];
		}
        
        // Morale
		Singleton<BloodyOctagonSetting>.Inst.m_MoraleValue = iPacket.Get<ushort>(0);

		// 若 Boss 波次不同則代表打完一波 -- Stat歸零
		if (m_LastBossWave != m_BossWave) {
			ResetStat ();			
		}

		InitEnemyInfo ();
		UpdateEnemyInfo ();

        // 判斷"世界 Boss 戰"是否結束
        if (_TotalBossHealth > 0) {
            if (m_MessageBox.activeSelf) { m_MessageBox.SetActive(false); }
            if (!m_EnemyInfoRootObj.activeSelf) { m_EnemyInfoRootObj.SetActive(true); }
        }
    }

    public void ReceiveProtocol_ClearCDResult(Packet iPacket)
	{
		byte _Result = iPacket.Get<byte>(0);
		if (_Result != 1) {
			D.LogError("[System] Result Error");
			return;
		}
		
		// 發送詢問封包成功則打開配隊介面
		DisplayWorldBossTeamConfirm();
	}
	
	/// <summary>
	/// Reads a left and original health pair per troop and then plays the reinforcement sequence.
	/// The wave is advanced inside ReinforceEffect, not here.
	/// </summary>
	public void ReceiveProtocol_EnemyReinforceNotice(Packet iPacket)
	{
		// ※ 更新數值
		D.LogWarning ("ReceiveProtocol_EnemyReinforceNotice.");
		uint _TotalBossHealth = 0;
		for (int i = 0; i < Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth.Length; i++) {
			Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth [i] = iPacket.Get<uint>(0);
			Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth [i] = iPacket.Get<uint>(0);
			_TotalBossHealth += Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth [i];
		}

		// ※ 增援特效
		CoroutineMgr.StartCoroutineEx( ServerActive_ReinforceProcess() );
	}
	
	// 留給 Talk Bubble & UI 顯示中箭效果獨立出來資料由以上的 Receive 統一處理
	private IEnumerator ServerActive_ReinforceProcess()
	{
		m_IsReinforcing = true;
		yield return CoroutineMgr.StartCoroutineEx (ReinforceEffect ()).coroutine;
		m_IsReinforcing = false;
	}

	/// <summary>
	/// Hides the panel for 2 s behind the reinforcement message, then advances the wave, redraws,
	/// and refills the current troop's bar from 0 to 1. Because the flag is still set, the redraw
	/// skips health; UpdateHealthInfo is called at the end to fill in the percentage text.
	/// </summary>
	private IEnumerator ReinforceEffect()
	{
		m_EnemyInfoRootObj.SetActive (false);
		m_ReinforceMsgObj.SetActive (true);
		yield return new WaitForSeconds (2f);
		m_ReinforceMsgObj.SetActive (false);
		m_EnemyInfoRootObj.SetActive (true);

		// Clamped at 2, so a client whose wave already reached 2 from boss data stays on wave 2.
		m_BossWave++;
		if (m_BossWave > 2) { m_BossWave = 2; } // ※ 當其它客戶端拿到增援封包時, 提早把 Wave 設 2, 之後自己去打增援波, 該客戶端因為增援特效沒有 delay 2 sec, 必須強制保持在 wave2

		ResetStat ();
		InitEnemyInfo ();
		UpdateEnemyInfo ();

		// 敵軍病殘特效
		m_EnemyComponentList [EmemyTroop_DisplayIndex].m_EnemyHealthBar.value = 0;
		yield return CoroutineMgr.StartCoroutineEx(FillEnemyHealth(m_EnemyComponentList [EmemyTroop_DisplayIndex].m_EnemyHealthBar, 1f, Singleton<BloodyOctagonSetting>.Inst.ReinforceDisplayLength, Singleton<BloodyOctagonSetting>.Inst.ReinforceFillTickNum ));
        this.UpdateHealthInfo();
	}
	
	
	/// <summary>
	/// Reads left and original health pairs per troop plus the morale, then redraws. Unlike boss
	/// data, it leaves the wave unchanged.
	/// </summary>
	public void SetInitHealth(Packet iPacket)
	{
		D.LogWarning ("SetInitHealth");
		uint _TotalBossHealth = 0;
		for (int i = 0; i < Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth.Length; i++) {
			Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth [i] = iPacket.Get<uint>(0);
			Singleton<BloodyOctagonSetting>.Inst.m_BossOriginHealth [i] = iPacket.Get<uint>(0);
			_TotalBossHealth += Singleton<BloodyOctagonSetting>.Inst.m_BossLeftHealth [i];
		}
		Singleton<BloodyOctagonSetting>.Inst.m_MoraleValue = iPacket.Get<ushort>(0);

		InitEnemyInfo ();
		UpdateEnemyInfo ();
	}
}
