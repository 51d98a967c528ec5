/*
 * Drives one hero slot on the team screen: it shows the hero's portrait frame, level and
 * experience bar, and turns presses on the portrait into either a team-slot selection or the
 * feeding of experience pills. Which path runs depends on UITeamHero.m_IsExpSend at press and
 * release time. In pill mode, a press starts a 0.8 second wait. A release before then feeds one
 * pill and shows a summary. Holding without moving the pointer more than 10 units starts a
 * self-restarting coroutine that feeds pills in growing batches until release, a full bar or a
 * stop. Level and experience are predicted locally in m_ReLV and m_ReExp, seeded by ShowExp from
 * server data and reported back to UITeamHero by ShowCenterMeg.
 */
using System;
using System.Collections;
using UnityEngine;

public class MTeamHero : MonoBehaviour
{
	#region 成員與變數
	/// <summary>
	/// <para> 拖曳時判斷是否為Click 與 Drag 的誤差範圍</para> 
	/// <para> X or Y 作動量 ( Move )</para> 
	/// </summary>
	private const byte m_MouseRange = 10;

	public UISprite m_HeroHead;
	public UILabel m_HeroName;
	public UILabel m_HeroLV;
	public UILabel m_HeroType;
	public UILabel m_SelectWord;
	public UISprite m_SelectMask;
	public UISprite m_SelectBox;
	public GameObject m_ExpObj;
	/// <summary>
	/// <para> 為了不讓過大意防止修改 改成Public </para> 
	/// </summary>
	public UISprite m_ExpPic;
	/// <summary>
	/// <para> 在 UITeamHero 裡面手動對應ID</para> 
	/// </summary>
	public int m_DataIndex;
	/// <summary>
	/// <para> 角色對應的ID</para> 
	/// </summary>
	public ushort m_HeroID;
	/// <summary>
	/// <para> 拖曳位置換隊型</para> 
	/// </summary>
	public ushort m_ItemID;
	/// <summary>
	/// <para> Save 拖曳角色位置</para> 
	/// </summary>
	private ushort m_SaveItemID;

	/// <summary>
	/// Portrait frame obtained once from UIFrame by SetHaedPic and reused afterwards; ShowLeader
	/// and CloseLeader do nothing while it is null.
	/// </summary>
	private GameObject m_HeadPicObj;

	/// <summary>
	/// 點擊速率
	/// </summary>
	private float m_ClickRule;
	/// <summary>
	/// <para> 偵查滑鼠位置 (bool value)</para> 
	/// </summary>
	private bool m_IsMoveMouse;
	/// <summary>
	/// <para> 偵查是否有做長按 (bool value)</para> 
	/// </summary>
	private bool m_IsStartLongClick;
	/// <summary>
	/// <para> 點擊後短時間只能點擊一次 (bool value)</para> 
	/// </summary>
	private bool m_IsStarting;
	/// <summary>
	/// <para> 作預防雙點擊呼叫兩次長按</para> 
	/// </summary>
	private bool m_IsMarkOneClick;
	/// <summary>
	/// <para> 計算經驗丹</para> 
	/// </summary>
	private uint m_SaveExpPillCount;
	/// <summary>
	/// Counts pending long-press waits plus a running feed loop, so only the last press can start a
	/// loop and no second loop starts while one runs.
	/// </summary>
	private short m_CoroutineCount;
	private ItemData m_ItemData;
	/// <summary>
	/// Experience shown in the summary message; ShowExp adds to it per server reply, but CountExp
	/// overwrites it from the pill count.
	/// </summary>
	private uint m_TotalExp;

	private WarriorSaveData m_DataTmp;
	/// <summary>
	/// ShowExp compares these two counters and shows the summary only once every sent request has
	/// been answered.
	/// </summary>
	private ushort m_SendProtocolCount;
	private ushort m_BackProtocolCount;

	/// <summary>
	/// Pills charged during the current press sequence; ShowCenterMeg reports it and then resets it
	/// to zero.
	/// </summary>
	private ushort m_UseExpPillCount;
	/// <summary>
	/// Predicted experience and level after the pills fed so far; ShowExp seeds them and ReExpBox
	/// advances them.
	/// </summary>
	private uint m_ReExp;
	private ushort m_ReLV;
	/// <summary>
	/// <para> 為了強制數字在固定在一個位置而設變數</para> 
	/// </summary>
	private float m_MouseX;
	/// <summary>
	/// Pointer position at press time; Update compares the live position against it to detect a
	/// drag.
	/// </summary>
	private float m_MouseY;
	/// <summary>
	/// <para> Profile 吃丹時間</para> 
	/// </summary>
	private DateTime m_StartTime;
	/// <summary>
	/// Press duration, used only for the log line on release.
	/// </summary>
	private TimeSpan m_StopTime;
	/// <summary>
	/// <para> 長按吃丹加速度</para> 
	/// </summary>
	private float m_AddSpeed;
	/// <summary>
	/// Re-entry guard for ReExpBox, set on entry and cleared at its end or by FullLV.
	/// </summary>
	private bool m_IsStartUseExpill;

	/// <summary>
	/// <para> 設定點擊的速率</para> 
	/// </summary>
	private float m_LongClickTime = 0.8F;
	/// <summary>
	/// Base delay between feed-loop steps, shortened by m_AddSpeed as more pills are eaten.
	/// </summary>
	private float m_SendProtocolTime = 0.15F;
	/// <summary>
	/// Lockout after a short click; it becomes m_ClickRule, which PreventDoubleClick waits before
	/// clearing m_IsStarting.
	/// </summary>
	private float m_NextClickTime = 0.5F;
	/// <summary>
	/// <para> 吃丹速度區間 ( 論幾顆丹 )</para> 
	/// </summary>
	private int[] m_PillChangeMax = { 30, 190 };
	/// <summary>
	/// <para> 吃丹速度區間 ( 吃了幾顆丹增加 XX 顆丹)</para> 
	/// </summary>
	private int[] m_EatPillSpeed = { 4, 8 };
	#endregion // End of class 成員與變數

	#region method

	/// <summary>
	/// <para> 設定大頭貼頭像</para> 
	/// </summary>
	/// <param name="iICONID"> ICON圖</param> 
	public void SetHaedPic(byte iICONID)
	{
		if ( m_HeadPicObj == null )
		{
			m_HeadPicObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
		}

		m_HeadPicObj.transform.parent = m_HeroHead.transform.parent;
		m_HeadPicObj.transform.localScale = new Vector2(0.8F, 0.8F);
		m_HeadPicObj.transform.localPosition = m_HeroHead.transform.localPosition;
		// The frame's collider is switched off, so the frame itself does not take the presses.
		m_HeadPicObj.GetComponent<BoxCollider>().enabled = false;
		m_HeadPicObj.SetActive(true);
		m_HeadPicObj.GetComponent<UIHeroFrame>().SetRelationHeroPic(iICONID, true, false);
	}

	public void ShowLeader()
	{
		if ( m_HeadPicObj != null )
		{
			m_HeadPicObj.GetComponent<UIHeroFrame>().SetLeader();
		}
	}

	public void CloseLeader()
	{
		if ( m_HeadPicObj != null )
		{
			m_HeadPicObj.GetComponent<UIHeroFrame>().CloseLeaderPic();
		}
	}

	/// <summary>
	/// <para> 關閉或開啟角色塵前的選擇框</para> 
	/// </summary>
	/// <param name="iIsSelectBox"> 是否開啟(ture)</param> 
	public void CloseSelectBox(bool iIsSelectBox = false)
	{
		// m_SelectBox is not touched here; only the word and mask follow the flag, and the default
		// hides them.
		m_SelectWord.SetActive(iIsSelectBox);
		m_SelectMask.SetActive(iIsSelectBox);
	}

	#region ShowExp : UI 呈現對應的經驗值
	/// <summary>
	/// <para> UI 呈現對應的吃丹後的等級、經驗條</para> 
	/// </summary>
	/// <param name="iIsProtocolBack"> 抓取Protocol 狀態 ( 從送出啟動封包到Protocol 回傳)</param> 
	public void ShowExp(bool iIsProtocolBack = false, WarriorSaveData iDataTmp = default(WarriorSaveData))
	{
		// An npcId of 0 means there is nothing to show, so the bar and the local predictions stay
		// as they were.
		if ( iDataTmp.npcId == 0 )
		{
			return;
		}

		WarriorSaveData _Data = iDataTmp;
		// Seeding the predictions here lets ReExpBox continue from the server's latest values.
		m_DataTmp = _Data;
		m_ReExp = m_DataTmp.exp;
		m_ReLV = m_DataTmp.level;

		float _FillAmount;

		// Below the level cap the bar is exp over the next level's requirement, e.g. exp 300 with
		// lvData[level+1] needing 1200 gives 0.25. Above the cap it is full, and exactly at the
		// cap it uses the current level's requirement.
		if ( _Data.level < Consts.Role_LvMax )
		{
			_FillAmount = (float)_Data.exp / (float)Data.Inst.lvData[( ushort )( _Data.level + 1 )].m_KnightExp;
		}
		else if ( _Data.level > Consts.Role_LvMax )
		{
			_FillAmount = 1;
		}
		else
		{
			_FillAmount = (float)_Data.exp / (float)Data.Inst.lvData[_Data.level].m_KnightExp;
		}

		m_ExpPic.fillAmount = _FillAmount;

		// Bar_00C marks a hero that cannot grow further: at or above the player's level with
		// next-level exp reached, above the player, or at or over the cap. Bar_00A is used below
		// the player's level. A hero at the player's level with exp short keeps its current
		// sprite.
		if ( _Data.level >= Role.Inst.roleData.level )
		{
			if ( _Data.level < Consts.Role_LvMax )
			{
				if ( _Data.exp >= Data.Inst.lvData[( ushort )( _Data.level + 1 )].m_KnightExp || _Data.level > Role.Inst.roleData.level )
				{
					m_ExpPic.spriteName = "Bar_00C";
				}
			}
			else
			{
				m_ExpPic.spriteName = "Bar_00C";
			}
		}
		else
		{
			m_ExpPic.spriteName = "Bar_00A";
		}

		if ( iIsProtocolBack )
		{
			// Each reply counts one pill's experience, read from effects[1], under the item id
			// held before the refresh below.
			m_SaveExpPillCount++;

			if ( Data.Inst.itemData.ContainsKey(m_ItemID) )
			{
				m_ItemData = Data.Inst.itemData[m_ItemID];
				uint _Exp = m_ItemData.effects[1].value;
				m_TotalExp += _Exp;
			}

			Audio.PlaySound(30026, null);
			m_BackProtocolCount++;
		}

		m_ItemID = UIs.GetUI<UITeamHero>().m_SendItemID;

		// The summary waits while a long press is still feeding, unless the pointer moved, and
		// appears only after the last reply arrives.
		if ( m_IsMoveMouse || !m_IsStartLongClick )
		{
			if ( iIsProtocolBack && m_SendProtocolCount == m_BackProtocolCount )
			{
				ShowCenterMeg();
				m_SendProtocolCount = 0;
				m_BackProtocolCount = 0;
			}
		}
	}

	public void GetItemID(ushort iItemID)
	{
		// Switching item during a long press first flushes the summary under the old id, then ends
		// the loop before the new id is adopted.
		if ( m_ItemID != iItemID )
		{
			if ( m_IsStartLongClick )
			{
				ShowCenterMeg();
				StopUseExpPill();
			}
		}

		m_ItemID = iItemID;
	}

	/// <summary>
	/// <para> 加個判斷式不然升到等極時吃丹 才會出來</para> 
	/// </summary>
	private void UsePill()
	{
		WarriorSaveData _WarriorData = Warrior.Inst.GetWarrior(Warrior.Inst.GetWarriorIndex(m_HeroID));

		if ( _WarriorData.level >= Role.Inst.roleData.level )
		{
			if ( _WarriorData.level > Role.Inst.roleData.level )
			{
				D.Log("俠客等級大於玩家等級");
				return;
			}
			else if ( _WarriorData.level < Consts.Role_LvMax )
			{
				if ( _WarriorData.exp >= Data.Inst.lvData[( ushort )( _WarriorData.level + 1 )].m_KnightExp )
				{
					UIs.AddCenterMessage(string.Format(Text.Get(2240)), false);
					D.Log("俠客經驗已滿");
					return;
				}
			}
			else
			{
				UIs.AddCenterMessage(string.Format(Text.Get(2240)), false);
				D.Log("俠客等級已滿");
				return;
			}
		}

		UIs.GetUI<UITeamHero>().SendProtocol_5_102(m_DataIndex, m_HeroID, 1, 0);

		if ( UIs.GetUI<UITeamHero>().m_SendItemID > 0 )
		{
			m_SendProtocolCount++;
		}

		D.Log("嗯 這是經驗丹 英雄扭");
	}

	/// <summary>
	/// <para> UITeam 中間的訊息提示</para> 
	/// </summary>
	public void ShowCenterMeg()
	{
		// The order matters: the total and the report must be built before the counters are reset
		// below. For example, 5 pills of 100 give 500.
		CountExp();
		SaveProtocolList();

		// If the item id is not in the item data, CountExp leaves the previous total in place.
		if ( m_TotalExp > 0 )
		{
			string _OneTimeExp = m_TotalExp.ToString();
			UIs.AddCenterMessage(string.Format(Text.Get(2239), ItemUtil.SetItemNameAndColor(m_ItemData.Id), _OneTimeExp), false);
		}

		D.LogWarning("你吃了 " + m_UseExpPillCount + " 顆經驗丹");
		m_TotalExp = 0;
		m_SaveExpPillCount = 0;
		m_UseExpPillCount = 0;
	}

	/// <summary>
	/// <para> 計算現在吃經驗丹吃掉的量</para> 
	/// </summary>
	private void CountExp()
	{
		if ( Data.Inst.itemData.ContainsKey(m_ItemID) )
		{
			m_ItemData = Data.Inst.itemData[m_ItemID];
			uint _OneTimeExp = m_ItemData.effects[1].value;
			m_TotalExp = _OneTimeExp * m_UseExpPillCount;
		}
	}

	/// <summary>
	/// <para> 將吃丹記錄回傳給UITeamHero</para> 
	/// </summary>
	private void SaveProtocolList()
	{
		UIs.GetUI<UITeamHero>().SavePillList(m_ItemID, m_UseExpPillCount, m_HeroID);
		UIs.GetUI<UITeamHero>().HeroDataChange(m_HeroID, m_ReLV, m_ReExp);
	}

	/// <summary>
	/// <para> 點擊角色 並出現角色框 做置換</para> 
	/// </summary>
	public void OnClickSelect()
	{
		// Selection is ignored in pill mode. The first click marks this hero; a click on an
		// already marked hero swaps it in if IsCheckMemder allows.
		if ( !UIs.GetUI<UITeamHero>().m_IsExpSend )
		{
			if ( !m_SelectWord.isActiveAndEnabled )
			{
				m_SelectWord.SetActive(true);
				m_SelectMask.SetActive(true);
				UIs.GetUI<UITeamHero>().UpSelectBox(m_HeroID);
			}
			else
			{
				if ( UIs.GetUI<UITeamHero>().IsCheckMemder(m_HeroID) )
				{
					UIs.GetUI<UITeamHero>().ChangeMember(m_HeroID);
				}
				else
				{
					return;
				}
			}
		}
	}
	#endregion // End of method ShowExp()

	#region OnPressHero : UI 點擊角色頭像 ( 吃丹切換 或 角色換位置 )
	/// <summary>
	/// <para> UI 點擊角色頭像 (吃丹切換)</para> 
	/// </summary>
	public void OnPressHero()
	{
		if ( UIs.GetUI<UITeamHero>().m_IsExpSend )
		{
			// Other portraits' colliders are switched via ElseHoerColliderSW with false here and
			// with true on release.
			m_StartTime = System.DateTime.Now;

			if ( UIs.GetUI<UITeamHero>() != null && UIs.Visible<UITeamHero>() )
			{
				UIs.GetUI<UITeamHero>().ElseHoerColliderSW(gameObject, false);
			}

			// Counters are cleared for the new press before the long-press wait begins.
			m_SaveExpPillCount = 0;
			m_SendProtocolCount = 0;
			m_BackProtocolCount = 0;
			StartCoroutine(WaitLongClickTime());
		}
		else
		{
			// Outside pill mode the press only arms drag detection, so the release can tell a
			// click from a drag.
			m_IsStartLongClick = true;
			CatchMouseLocalPosition();
		}
	}

	/// <summary>
	/// <para> UI 點擊角色頭像 ( 置換隊型 )</para> 
	/// </summary>
	public void OnReleaseHero()
	{
		if ( UIs.GetUI<UITeamHero>().m_IsExpSend )
		{
			m_StopTime = System.DateTime.Now - m_StartTime;

			if ( UIs.GetUI<UITeamHero>() != null && UIs.Visible<UITeamHero>() )
			{
				UIs.GetUI<UITeamHero>().ElseHoerColliderSW(gameObject, true);
			}

			D.LogWarning("你吃丹花了 : " + m_StopTime.Minutes + " 分" + m_StopTime.Seconds + " 秒");

			// A release inside the 0.5 second lockout after a short click is refused with message
			// 2256 and does not restart the lockout.
			if ( m_IsStarting && m_ClickRule != m_LongClickTime )
			{
				UIs.AddCenterMessage(Text.Get(2256), false);
				ResetVaule();
				return;
			}
			else if ( m_IsStartLongClick && !m_IsStarting && !m_IsMoveMouse )
			{
				m_IsStarting = true;
				ReExpBox();
				ShowCenterMeg();
				m_ClickRule = m_NextClickTime;
			}
			else
			{
				D.LogWarning(m_UseExpPillCount);
			}

			// Clearing m_IsStartLongClick also makes a running feed loop take its ending branch on
			// its next step.
			ResetVaule();
			StartCoroutine(PreventDoubleClick());
		}
		else
		{
			if ( !m_IsMoveMouse )
			{
				OnClickSelect();
			}

			ResetVaule();
		}
	}

	private void ResetVaule()
	{
		m_IsMoveMouse = false;
		m_IsStartLongClick = false;
	}

	/// <summary>
	/// <para> 偵查滑鼠位置</para> 
	/// </summary>
	private void Update()
	{
		// Drag detection only runs while a press is armed and no feeding has started. For example,
		// a press at (100,200) with the pointer now at (111,200) exceeds the 10 unit range, and
		// the flag stays set until ResetVaule.
		if ( !m_IsStarting )
		{
			if ( m_IsStartLongClick && !m_IsMoveMouse )
			{
				if ( Mathf.Abs((m_MouseX - Input.mousePosition.x)) > m_MouseRange ||
					 Mathf.Abs((m_MouseY - Input.mousePosition.y)) > m_MouseRange )
				{
					D.Log("滑鼠動到就不繼續了");
					m_IsMoveMouse = true;
				}
			}
		}
	}

	#region IEnumerator WaitLongClickTime : 等待長按的時間
	/// <summary>
	/// <para> 等待長按的時間 ( 協程 )</para> 
	/// </summary>
	private IEnumerator WaitLongClickTime()
	{
		CatchMouseLocalPosition();
		m_IsStartLongClick = true;
		m_CoroutineCount++;
		yield return new WaitForSeconds(m_LongClickTime);
		// If a newer press or a running loop still holds the counter, this wait ends without
		// effect.
		m_CoroutineCount--;

		if ( m_CoroutineCount > 0 )
		{
			yield break;
		}

		// 當長按成立時
		if ( m_IsStartLongClick && !m_IsStarting && !m_IsMoveMouse )
		{
			StartCoroutine(WaitTimeSendProtocol());
			// The count is raised for the running loop and cleared when the loop ends.
			m_CoroutineCount++;

			m_IsStarting = true;
			m_ClickRule = m_LongClickTime;
		}
	}
	#endregion // End of IEnumerator WaitLongClickTime() : 等待長按時間

	#region IEnumerator WaitTimeSendProtocol : 等待時間送出Protocol
	/// <summary>
	/// <para> 等待時間送出Protocol ( 協程 )</para> 
	/// </summary>
	private IEnumerator WaitTimeSendProtocol()
	{
		if ( m_IsStartLongClick && !m_IsMoveMouse )
		{
			int _MaxPillCount = 1;

			// The batch size rises with pills eaten: 1 up to 30, 4 above 30 and 8 above 190, e.g.
			// 50 eaten gives 4 and 200 gives 8.
			for ( byte i = 0; i < m_EatPillSpeed.Length; i++ )
			{
				// 當吃的丹到達上限時
				if ( m_UseExpPillCount > m_PillChangeMax[i] )
				{
					_MaxPillCount = m_EatPillSpeed[i];
				}
				else
				{
					break;
				}
			}

			ReExpBox(_MaxPillCount);
			UIs.GetUI<UITeamHero>().SlideGridState(false);

			// 加速度
			if ( m_AddSpeed < m_SendProtocolTime )
			{
				m_AddSpeed = m_UseExpPillCount / 200F;
			}

			yield return new WaitForSeconds(m_SendProtocolTime - m_AddSpeed);

			// The loop continues by starting a fresh coroutine rather than looping in place.
			StartCoroutine(WaitTimeSendProtocol());
		}
		else
		{
			// Ending the loop clears the speed and the coroutine count and unlocks grid sliding;
			// the summary is skipped after a drag.
			m_AddSpeed = 0;
			m_CoroutineCount = 0;
			UIs.GetUI<UITeamHero>().SlideGridState(true);

			if ( !m_IsMoveMouse )
			{
				ShowCenterMeg();
			}
		}
	}
	#endregion // End of IEnumerator WaitTimeSendProtocol() : 等待時間送出Protocol ( 協程 )

	public void StopUseExpPill()
	{
		// Feeding loops and the release logic read this flag, so clearing it ends a running loop
		// at its next step.
		m_IsStartLongClick = false;
	}

	/// <summary>
	/// <para> 強制搬移數字的方法</para> 
	/// </summary>
	private void CatchMouseLocalPosition()
	{
		m_MouseX = Input.mousePosition.x;
		m_MouseY = Input.mousePosition.y;
	}

	#region IEnumerator PreventDoubleClick : 防止短時間內的快速雙點擊
	/// <summary>
	/// <para> 防止短時間內的快速雙點擊 ( 協程 )</para> 
	/// </summary>
	private IEnumerator PreventDoubleClick()
	{
		// The wait is 0.5 s after a short click or 0.8 s after a long press, set through
		// m_ClickRule.
		yield return new WaitForSeconds(m_ClickRule);

		m_IsStarting = false;
	}
	#endregion // End of IEnumerator PreventDoubleClick() : 防止短時間內的快速雙點擊

	#region void ReExpBox  長按啟動計算
	/// <summary>
	/// <para> 啟暑經驗丹計算 ( 長按釋放一次 UI 只會計算吃一次 )</para> 
	/// <para> 長按不斷啟動UI 協程會不斷計算</para> 
	/// </summary>
	/// <param name="iPillCount"> 吃丹的數量 (Default Count = 1)</param> 
	private void ReExpBox(int iPillCount = 1)
	{
		// Feeding is skipped while a previous step is still running or while no item is selected.
		if ( m_IsStartUseExpill )
		{
			return;
		}

		if ( m_ItemID <= 0 )
		{
			return;
		}

		m_IsStartUseExpill = true;

		m_ItemData = Data.Inst.itemData[m_ItemID];
		// Batch experience is the per-pill value times the batch, e.g. 100 × 4 = 400.
		int _OneTimeExp = m_ItemData.effects[1].value * iPillCount;
		ushort _OnePillExp = m_ItemData.effects[1].value;


		// No feeding is done when the hero is above the player's level, at the cap, or at the
		// player's level with the next requirement already met.
		if ( m_ReLV > Role.Inst.roleData.level || m_ReLV >= Consts.Role_LvMax )
		{
			FullLV();
			StopUseExpPill();
			UIs.AddCenterMessage(string.Format(Text.Get(2240)), false);
			D.Log("俠客經驗已滿");
			return;
		}
		else if ( m_ReLV >= Role.Inst.roleData.level )
		{
			if ( m_ReExp >= Data.Inst.lvData[( ushort )( m_ReLV + 1 )].m_KnightExp )
			{
				FullLV();
				StopUseExpPill();
				UIs.AddCenterMessage(string.Format(Text.Get(2240)), false);
				D.Log("俠客經驗已滿");
				return;
			}
		}

		m_ReExp += ( uint )_OneTimeExp;
		float _FillAmount;

		// At the player's level, experience is capped at the next requirement and only the pills
		// needed are charged. For example, exp 900 with 1000 needed and 4 pills of 100 reaches
		// 1300, so 3 pills are refunded and 1 is charged.
		if ( m_ReLV == Role.Inst.roleData.level )
		{
			if ( m_ReExp >= Data.Inst.lvData[( ushort )( m_ReLV + 1 )].m_KnightExp )
			{
				iPillCount = ExpPillLost(iPillCount, _OnePillExp);

				m_ReExp = Data.Inst.lvData[( ushort )( m_ReLV + 1 )].m_KnightExp;
				_FillAmount = 1;
			}
			else
			{
				_FillAmount = (float)m_ReExp / (float)Data.Inst.lvData[( ushort )( m_ReLV + 1 )].m_KnightExp;
			}
		}
		else
		{
			if ( m_ReExp >= Data.Inst.lvData[( ushort )( m_ReLV + 1 )].m_KnightExp )
			{
				// 當丹吃滿等級時
				do
				{
					m_ReExp = m_ReExp - Data.Inst.lvData[( ushort )( m_ReLV + 1 )].m_KnightExp;
					m_ReLV++;

					if ( m_ReLV >= Consts.Role_LvMax )
					{
						break;
					}
				}
				while ( m_ReExp >= Data.Inst.lvData[( ushort )( m_ReLV + 1 )].m_KnightExp );
			}

			if ( m_ReLV >= Consts.Role_LvMax )
			{
				iPillCount = ExpPillLost(iPillCount, _OnePillExp);
				_FillAmount = 0;
			}
			else if ( m_ReLV > Role.Inst.roleData.level )
			{
				while ( m_ReLV > Role.Inst.roleData.level )
				{
					m_ReExp += Data.Inst.lvData[m_ReLV].m_KnightExp;
					m_ReLV--;
				}

				iPillCount = ExpPillLost(iPillCount, _OnePillExp);

				m_ReLV = Role.Inst.roleData.level;
				m_ReExp = Data.Inst.lvData[( ushort )( m_ReLV + 1 )].m_KnightExp;
				_FillAmount = 1;
			}
			else
			{
				_FillAmount = (float)m_ReExp / (float)Data.Inst.lvData[( ushort )( m_ReLV + 1 )].m_KnightExp;
			}
		}

		D.Log(m_ReExp);
		D.Log(iPillCount);

		m_ExpPic.fillAmount = _FillAmount;

		// A full bar at the player's level ends the loop and shows message 2240.
		if ( _FillAmount >= 1 && Role.Inst.roleData.level == m_ReLV )
		{
			FullLV();
			StopUseExpPill();
			UIs.AddCenterMessage(string.Format(Text.Get(2240)), false);
			D.Log("俠客經驗已滿");
		}

		m_HeroLV.text = "[fcfad2]" + Text.Get(500039) + ":" + m_ReLV.ToString();
		Audio.PlaySound(30026, transform, 0F);
		// The pill count grows by what EnoughPill returns for the requested batch, and then the
		// batch is subtracted from the stock.
		m_UseExpPillCount = ( ushort )( m_UseExpPillCount + UIs.GetUI<UITeamHero>().EnoughPill(iPillCount) );
		UIs.GetUI<UITeamHero>().ExpPillCountSub(iPillCount);
		m_IsStartUseExpill = false;
	}
	#endregion // End of ReExpBox 計算長按吃丹

	/// <summary>
	/// <para> 吃丹的遺漏量 (經驗丹)</para> 
	/// </summary>
	/// <param name="iExpPillCount">經驗丹數量</param> 
	/// <param name="iOnePillExp">經驗丹屬性數量</param> 
	/// <returns></returns>
	private int ExpPillLost(int iExpPillCount, ushort iOnePillExp)
	{
		int _LostExp;

		// The surplus is all experience at the cap, otherwise experience beyond the next
		// requirement. Integer division rounds it down to whole pills, e.g. 250 surplus at 100 per
		// pill refunds 2 of 4.
		if ( m_ReLV >= Consts.Role_LvMax )
		{
			_LostExp = ( int )( m_ReExp );
		}
		else
		{
			_LostExp = ( int )( m_ReExp - Data.Inst.lvData[( ushort )( m_ReLV + 1 )].m_KnightExp );
		}

		_LostExp = _LostExp / iOnePillExp;
		return ( iExpPillCount - _LostExp );
	}

	private void FullLV()
	{
		// Clearing the guard here lets the early-return paths in ReExpBox leave it unset.
		m_ExpPic.spriteName = "Bar_00C";
		m_IsStartUseExpill = false;
	}
	#endregion // End of OnPressHero() : UI 點擊角色頭像 ( 吃丹切換 或 角色換位置 )

	#endregion // End of method
}
