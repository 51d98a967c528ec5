/*
 * Drives the hero detail screen. It is a container for seven sub-panels selected by m_State, plus
 * a 3D hero model under m_RoleTraf with click and rotate easter eggs. OnOpenUI runs DataUpdate,
 * which reads a positional parameter list only while m_IsOpenUISetValue is set, resolves the hero
 * and its star, loads the model and opens the panel for the state. ReturnUI backs out of the
 * current panel, and once m_State is Zero it closes the screen and reopens chat. Switch buttons
 * and horizontal drags step either through owned heroes or through the overview lists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Txt=Settings.Text;
using Settings;
public class UIRoleMoreInfo:UIController
{
	//------[ 各狀態UI ]--------
	public MMoreInfo m_UIMoreInfo;
	public MUpgradeInfo m_UIUpgradeInfo;
	public MAlchemyInfo m_UIAlchemyInfo;
	public MOverviewInfo m_UIOverviewInfo;
	public MConnectionInfo m_UIConnectionInfo;
	public MSkillInfo m_UISkillInfo;
	public MEquipment m_UIEquipmentInfo;
	/// <summary>
	/// Which sub-panel is showing; Zero means none, and ReturnUI and ReturnMain treat it as the
	/// exit condition.
	/// </summary>
	public ERoleMoreInfo m_State;
	
	public Transform m_RoleTraf;									//------[ 模型 ]--------
	public int	m_RoleID;												//武將ID
	/// <summary>
	/// Index of an overview list as returned by OverviewData; m_RoleDataInx is the position inside
	/// it. For owned heroes, OnSwitchingBtn instead sets m_RoleDataInx to the position in
	/// m_MyHeroIDAy.
	/// </summary>
	public int	m_DataInx;											//[ 列表INDEX ê ]
	public int	m_RoleDataInx;										//[ 列表INDEX 物件 INDEX ]
	public byte	m_RoleStar = 1;										//英雄等級
	
	public UILabel    m_LabelUIName;									//------[左上資料 ui Name]--------
	public UILabel    m_LabelType;										//------[左上資料 屬性]--------
	public Transform  m_3DRoleTraf;									//------[左上資料 模型]--------
	public Transform  m_RoleName;										//------[左上資料 姓名]--------
	public Transform  m_RoleName2;									//-------------[ 名字 ]
	public Transform  m_Fighting;										//------[戰力]--------
	public Transform[] m_SwitchingBtn; 								//------[切換按鈕] [ 滑動功能 ]--------
	public Transform  m_BtnQuestionMark;							//------[說明按鈕]--------
	public c_AnimatorData m_AnimatorData = new c_AnimatorData();		//[ 3D 秀英雄 ]
	
	/// <summary>
	/// True when the screen is opened from the overview; it picks which switch DataUpdate runs, and
	/// whether backing out of more info reopens the overview.
	/// </summary>
	public bool _IsSonUI;
	/// <summary>
	/// While true, DataUpdate reads paramList. DataUpdate clears it at its end, and ReturnUI sets
	/// it again on reaching Zero, so refreshes in between reuse the stored ID and state.
	/// </summary>
	public bool m_IsOpenUISetValue = true;
	public bool m_IsRole;
	/// <summary>
	/// Direction flag for the rotation easter egg: true waits for the hero's y angle to reach 240,
	/// false waits for it to drop to 120.
	/// </summary>
	bool m_IsTurn = true;
	//滑鼠拖拉用
	public Vector3	m_MousPos;
	bool	_IsDragsLeft;
	bool	_IsDragsRight;
	/// <summary>
	/// Taken from paramList[4]; when set, ReturnUI goes straight to ReturnMain instead of stepping
	/// back one panel.
	/// </summary>
	public bool		m_IsCloseUIToReturn;
	//請求INDEX
	int		m_InquireIndex;
	//左上人偶USE
	bool	m_IsWalk;
	int		m_TurnNum;
	/// <summary>
	/// Counts clicks that found the model in IDLE; reaching 10 plays the show animation in place of
	/// the normal click.
	/// </summary>
	int		m_ClickNum;
	
	protected override void OnLoadComplete()
	{
		// ResetAnimator later writes m_IdleType into the animator's idle-kind float.
		m_AnimatorData.m_IdleType = 2f;
		m_AnimatorData.m_Click = Consts.MecanimT_Attack;
	}
	
	public void InitSet()
	{
		m_IsOpenUISetValue = true;
		m_IsCloseUIToReturn = false;
		if(m_State == ERoleMoreInfo.UIEquipmentInfo)
		{
			//[ 強制退出融合繼續顯示 ]
			m_UIEquipmentInfo.m_MergeInfo.OnBGClicked(null);
		}
		ReturnMain();
		// Removes child effects named Effects1 and Effects2 from the connection button, skipping
		// any that are absent.
		for(int i=1;i<3;i++)
		{
			Transform Ball = m_UIMoreInfo.m_BtnConnection.FindChild("Effects"+i);
			if(Ball != null)
				UnityEngine.Object.Destroy(Ball.gameObject);
		}
	}
	
	/// <summary>
	/// Parameter layout: [0] son-UI flag, [1] state as an int, [2] role ID (0 in the overview means
	/// pick one), [3] list index, optional [4] close-to-return flag and optional [5] inquiry index.
	/// The index is passed to the skill or equipment panel. The casts are unboxing casts, so an
	/// entry of another type throws InvalidCastException.
	/// </summary>
	public void DataUpdate(bool callByPrevius, params object[] paramList)
	{
		//------[讓他轉轉養留個感]--------
		m_IsTurn = true;
		m_TurnNum = 0;
		m_ClickNum = 0;
		m_IsWalk = false;
		CancelInvoke("Walk");
		//-----[ SATE_置空]-------
		RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None, eWeatherType.None);
		//-----[ 表示上方被拋個新英雄 直接設定英雄 ]-------
		Singleton<Warrior>.Inst.UpdateMyHeroIDAy(EMyRolesState.MyRoles);
		//-----[ 開啟模式 設定 ]--------
		ERoleMoreInfo _TempState = ERoleMoreInfo.Zero;
		if(m_IsOpenUISetValue)
		{
			_IsSonUI = (bool)paramList[0];
			// The boxed int is unboxed first, then converted to the enum.
			_TempState = (ERoleMoreInfo)(int)paramList[1];
		}
		else
		{
			_TempState = m_State;
		}
		//------[ 當程序更並 或 沒有資料的是況下重抓 ]-----
		if(m_UIOverviewInfo.m_ShingTianMenRoleID.Count==0)
		{
			m_UIOverviewInfo.InitSet();
		}
		//-----[ 窗口模式判斷區 ]----------
		if(!_IsSonUI)
		{
			if(m_IsOpenUISetValue)
			{
				m_RoleID = (int)paramList[2];
				m_RoleDataInx = (int)paramList[3];
				if(paramList.Length>4)
					m_IsCloseUIToReturn = (bool)paramList[4];
			}
			m_RoleStar = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_RoleID)).star;
		}
		else
		{
			//[ 總覽窗口開啟 則拿Index ]
			if(m_State==ERoleMoreInfo.Zero)
			{
				// With ID 0, lists are scanned in m_ShowSequence order for the first hero whose
				// shard count reaches the required count. Setting j and i to their limits ends
				// both loops after the first hit.
				if(m_IsOpenUISetValue&&(int)paramList[2]==0)
				{
					List<byte> _TempOverviewData = new List<byte>();
					//預設是0 重新找
					m_DataInx = 0;
					m_RoleDataInx = 0;
					m_RoleID = 0;
					//-----[ 找出目前可以實體化的武將 ]-----
					for(int i=0;i<m_UIOverviewInfo.m_ShowSequence.Length;i++)
					{
						_TempOverviewData = m_UIOverviewInfo.OverviewData(i);
						for(int j=0;j<_TempOverviewData.Count;j++)
						{
							if(Function.Query_ShardNum(_TempOverviewData[j]) >= Function.Query_NeedShardNum(_TempOverviewData[j]))
							{
								m_RoleID = _TempOverviewData[j];
								m_UIOverviewInfo.HeroInquire((uint)m_RoleID,ref m_DataInx, ref m_RoleDataInx);
								j = _TempOverviewData.Count;
								i = m_UIOverviewInfo.m_ShowSequence.Length;
							}
						}
					}
					//-----[ 沒有的話 直接從假ID上面拿 ]-----
					if(m_RoleID ==0)
						m_RoleID = m_UIOverviewInfo.OverviewData(m_DataInx)[m_RoleDataInx];
				}
				else if(m_IsOpenUISetValue)
				{
					m_RoleID = (int)paramList[2];
					//由ID找Inx
					m_UIOverviewInfo.HeroInquire((uint)m_RoleID,ref m_DataInx, ref m_RoleDataInx);
				}
				if(paramList.Length>4)
					m_IsCloseUIToReturn = (bool)paramList[4];
				// Warrior index 0 means the hero is not owned; unowned heroes are shown at star 1.
				if(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_RoleID)!=0)
				{
					m_IsRole=true;
					m_RoleStar = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_RoleID)).star;
				}			
				else
				{
					m_IsRole=false;
					m_RoleStar = 1;
				}
				m_UIOverviewInfo.m_IsChooseBox = true;
				// Springs the overview drag panel back to the origin.
				if(m_UIOverviewInfo.m_DragUI.GetComponent<SpringPanel>()!=null)
				{
					m_UIOverviewInfo.m_DragUI.GetComponent<SpringPanel>().target = new Vector3(0,0,0);
					m_UIOverviewInfo.m_DragUI.GetComponent<SpringPanel>().enabled = true;
				}
			}
			else
			{
				if(m_IsOpenUISetValue)
				{
					//[ 子窗口開啟 則拿ID ]
					m_RoleID = (int)paramList[2];
					m_RoleDataInx = (int)paramList[3];
					//武將不會改變 改變他也不收資料
					m_RoleStar = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_RoleID)).star;
					if(paramList.Length>4)
						m_IsCloseUIToReturn = (bool)paramList[4];
				}
			}
		}
		
		//[ 秀3D - View ]
		Load3DModel(m_RoleStar);
		m_State = _TempState;
		m_InquireIndex = 0;
		// The inquiry index is optional and defaults to 0.
		if(paramList.Length>5)
		{
			m_InquireIndex = (int)paramList[5];
		}
		//開啟各狀態 Data~
		if(!_IsSonUI)
		{
			switch(m_State)
			{
			case ERoleMoreInfo.Zero://防呆 開主要介面
			case ERoleMoreInfo.UIMoreInfo:
				m_UIMoreInfo.OnUIMoreInfo();
				break;
			case ERoleMoreInfo.UIUpgradeInfo:
				m_UIUpgradeInfo.OnUIUpgradeInfo();
				break;
			case ERoleMoreInfo.UISkillInfo:
				//m_InquireIndex 要收一個指令進來表示
				m_UISkillInfo.OnUISkillInfo(m_InquireIndex);
				break;
			case ERoleMoreInfo.UIAlchemyInfo:
				m_UIAlchemyInfo.OnUIAlchemyInfo();
				break;
			case ERoleMoreInfo.UIConnectionInfo:
				m_UIConnectionInfo.OnUIConnectionInfo();
				break;
			case ERoleMoreInfo.UIEquipmentInfo:
				m_UIEquipmentInfo.OnUIEquipmentInfo(m_InquireIndex);
				break;
			}
		}
		else
		{
			switch(m_State)
			{
			// In son mode, Zero falls back to the overview rather than the main info panel.
			case ERoleMoreInfo.Zero:
			case ERoleMoreInfo.UIOverviewInfo:
				m_UIOverviewInfo.OnUIOverviewInfo();
				break;
			case ERoleMoreInfo.UIMoreInfo:
				m_UIMoreInfo.OnUIMoreInfo();
				break;
			case ERoleMoreInfo.UISkillInfo:
				// The skill panel always receives inquiry 0 in son mode.
				m_UISkillInfo.OnUISkillInfo(0);
				break;
			case ERoleMoreInfo.UIConnectionInfo:
				m_UIConnectionInfo.OnUIConnectionInfo();
				break;
			}
		}
		// From here on, DataUpdate reuses the stored role and state until the flag is set again.
		m_IsOpenUISetValue = false;
	}
	
	//介面資料及操作狀態設定
	public void ReturnUI()
	{
		// CloseUI resets the model and hides every sub-panel before the current panel's Off method
		// runs.
		if(m_IsCloseUIToReturn)
		{
			ReturnMain();
			return;
		}
		CloseUI();
		//----[ 退出各狀態 至少回到0 ]-----
		switch(m_State)
		{
		case ERoleMoreInfo.UIMoreInfo:
			m_UIMoreInfo.OffUIMoreInfo();
			// In son mode, leaving more info returns to the overview instead of exiting.
			if(_IsSonUI)
				m_UIOverviewInfo.OnUIOverviewInfo();
			break;
		case ERoleMoreInfo.UIOverviewInfo:
			m_UIOverviewInfo.OffUIOverviewInfo();
			break;
		case ERoleMoreInfo.UIUpgradeInfo:
			m_UIUpgradeInfo.OffUIUpgradeInfo();
			break;
		case ERoleMoreInfo.UISkillInfo:
			m_UISkillInfo.OffUISkillInfo();
			break;
		case ERoleMoreInfo.UIAlchemyInfo:
			m_UIAlchemyInfo.OffUIAlchemyInfo();
			break;
		case ERoleMoreInfo.UIConnectionInfo:
			m_UIConnectionInfo.OffUIConnectionInfo();
			break;
		case ERoleMoreInfo.UIEquipmentInfo:
			m_UIEquipmentInfo.OffUIEquipmentInfo();
			break;
		}
		//----[ 如果為0 回上層 ]-----
		if(m_State==ERoleMoreInfo.Zero)
		{
			//[ 開啟主選單 ~]
			UIs.CloseUI<UIRoleMoreInfo>();
			UIs.OpenUI<UIChat>();
			m_IsOpenUISetValue = true;//設定 Function 所收的參數用
		}
	}
	
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// DataUpdate initialises the model, so ResetAnimator at the end can push the idle kind
		// onto it.
		DataUpdate(callByPrevius,paramList);
		//-----[ 關聊天 ]-----
		UIs.CloseUI<UIChat>();			//-- 關聊天
		//[ 奇幻 ]
		UIs.current.m_UILightController.SetUILight(this.transform, 0.75f, 0f, 200f, 0.5f, Consts.UILightColor_Yellow);
		base.OnOpenUI(callByPrevius, paramList);
		ResetAnimator();
	}
	
	protected override bool OnCloseUI(params object[] paramList)
	{
		return base.OnCloseUI (paramList);
	}
	
	/*
	 ---------------------------------------------------------------------------------------------------------
	 ---[ 按鈕 Call Function ]--------------
	 ---------------------------------------------------------------------------------------------------------
	 */
	//---------[ 背景滑鼠觸控 ]----
	public void OnPressBackground()
	{
		// Dragging only works while the switch buttons are visible.
		if(m_SwitchingBtn[0].gameObject.activeSelf)
		{
			m_MousPos = Input.mousePosition;
			_IsDragsLeft = false;
			_IsDragsRight = false;
		}
	}
	
	public void OnDragBackground()
	{
		if(m_SwitchingBtn[0].gameObject.activeSelf)
		{
			Vector3 _TempVector3 =  Input.mousePosition;
			// A drag of more than 200 pixels acts as a switch button, and the start point moves to
			// the current position. Example: press at x=500 and drag to 290, giving -210 and a
			// switch. Going on to 80 is again -210 from the new start, but _IsDragsLeft blocks it
			// until the next press or a right drag.
			if(_TempVector3.x - m_MousPos.x < -200f && !_IsDragsLeft)
			{
				_IsDragsLeft = true;
				_IsDragsRight = false;
				m_MousPos = Input.mousePosition;
				OnSwitchingBtn(m_SwitchingBtn[0].gameObject);
			}
			else if (_TempVector3.x - m_MousPos.x >= 200f && !_IsDragsRight)
			{
				_IsDragsLeft = false;
				_IsDragsRight = true;
				m_MousPos = Input.mousePosition;
				OnSwitchingBtn(m_SwitchingBtn[1].gameObject);
			}
		}
	}
	//---------[ 按下 ]----
	public void OnPressNPC(GameObject iObg)
	{
		//[ 先叫母NPC  按下要做的事 ]
		m_RoleTraf.GetComponent<MNewRoleManager>().OnPressNPC(iObg);
	}
	
	public void NPCRotation(GameObject iObg)
	{
		//[ 先叫母NPC 自己去轉 ]
		m_RoleTraf.GetComponent<MNewRoleManager>().NPCRotation(iObg);
		// Any rotation stops the walk easter egg and puts the hero back to idle.
		if(m_IsWalk)
			m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetBool(Consts.MecanimT_Idle,true);
		m_IsWalk = false;
		CancelInvoke("Walk");
		//-----轉場2回合----
		if(m_IsTurn)
		{
			// Each crossing to 240 or above, then back to 120 or below, flips m_IsTurn and counts
			// one turn. Dizziness is set only when the count hits exactly 15, and OnClickNPC
			// clears it only once at least 20 turns were counted.
			if(m_RoleTraf.FindChild("Hero").localEulerAngles.y>=240)
			{
				m_TurnNum+=1;
				m_IsTurn = m_IsTurn==true? false:true;
			}
		}
		else
		{
			if(m_RoleTraf.FindChild("Hero").localEulerAngles.y<=120)
			{
				m_TurnNum+=1;
				m_IsTurn = m_IsTurn==true? false:true;
			}
		}
		if(m_TurnNum==15)
		{
			m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetBool(Consts.MecanimB_Dizzy,true);
			D.Log("開啟彩蛋~暈眩拉");
		}
	}
	
	public void OnClickNPC(GameObject iClickModel)
	{
		if(m_TurnNum>=20)
			m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetBool(Consts.MecanimB_Dizzy,false);
		if(m_IsWalk)
			m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetBool(Consts.MecanimT_Idle,true);
		m_IsTurn = true;
		m_TurnNum = 0;
		m_IsWalk = false;
		// Each click resets turn tracking, stops walking and zeroes Speed, which Run sets to 1.
		m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetFloat("Speed",0);
		CancelInvoke("Walk");
		//-----------------------
		if(m_RoleTraf.GetComponent<ModelController>("Hero").Animator.GetCurrentAnimatorStateInfo(0).IsName("IDLE"))
		{
			//COOL~~先解凍一下 避免重複
			CancelInvoke("Run");
			//人物玩玩
			if(m_ClickNum<10)
			{
				InvokeRepeating("Walk",80, 0.03f);
				m_ClickNum++;
			}
			else 
				m_ClickNum = 0;
		}
		// The voice is picked from entries 0 and 1, since the int Random.Range excludes its upper
		// bound. It plays only when no dialog sound is already playing.
		if(!Audio.PlayingDialogSound())
			Audio.PlayDialogSound(Singleton<Data>.Inst.m_HeroData[(byte)m_RoleID].Voice[UnityEngine.Random.Range(0,2)]);
		//-----以上為彩蛋動作----
		if(m_ClickNum>=10 && m_RoleTraf.GetComponent<ModelController>("Hero").Animator.GetCurrentAnimatorStateInfo(0).IsName("IDLE"))
		{
			D.Log("開啟彩蛋~看招!!");
			CancelInvoke("Walk");
			m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetBool(Consts.MecanimT_Show,true);
			// Run first fires after 3 seconds and cancels itself, so the 50-second repeat does not
			// run again.
			InvokeRepeating("Run",3f, 50f);
		}
		else
			m_RoleTraf.GetComponent<MNewRoleManager>().OnClickNPC(iClickModel);
	}
	public void Walk()
	{
		if(!m_IsWalk)
		{
			m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetBool(Consts.MecanimT_Walk,true);
			m_IsWalk = true;
			D.Log("開啟彩蛋~走路摟");
		}
		// Each Walk call turns the hero one degree about y, so at 0.03 seconds per call a full
		// turn takes about 11 seconds.
		m_RoleTraf.FindChild("Hero").localEulerAngles = new Vector3(0,m_RoleTraf.FindChild("Hero").localEulerAngles.y - 1f,0);
	}
	public void Run()
	{
		D.Log("開啟彩蛋~衝阿");
		CancelInvoke("Run");
		m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetBool(Consts.MecanimT_Idle,true);
		m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetFloat("Speed",1);
	}
	public void CloseUI()
	{
		//回復原本數值
		m_IsTurn = true;
		m_TurnNum = 0;
		m_IsWalk = false;
		CancelInvoke("Walk");
		// The animator is only touched when a Hero child exists under m_RoleTraf.
		if(m_RoleTraf.FindChild("Hero")!=null)
		{
			m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetBool(Consts.MecanimB_Dizzy,false);
			m_RoleTraf.GetComponent<ModelController>("Hero").Animator.SetBool(Consts.MecanimT_Idle,true);
		}
		//---------[ 內部行為 ]--------
		if(m_State == ERoleMoreInfo.UIMoreInfo) 
		{
			m_Fighting.SetActive(false);
			m_UIMoreInfo.gameObject.SetActive(false);
			m_UIMoreInfo.m_Button.gameObject.SetActive(false);
			m_UIMoreInfo.m_Additional.gameObject.SetActive(false);
		}
		// All sub-panels are hidden here; the more-info widgets are hidden only when that panel is
		// the current state.
		for(int i=0; i < m_SwitchingBtn.Length; ++i)
			m_SwitchingBtn[i].gameObject.SetActive(true);
		m_BtnQuestionMark.SetActive(true);
		m_UIOverviewInfo.gameObject.SetActive(false);
		m_UIUpgradeInfo.gameObject.SetActive(false);
		m_UISkillInfo.gameObject.SetActive(false);
		m_UIAlchemyInfo.gameObject.SetActive(false);
		m_UIConnectionInfo.gameObject.SetActive(false);
		m_UIEquipmentInfo.gameObject.SetActive(false);
	}
	
	//-----[上方子功能標題運用 ]-------
	public void SetTopLabelData(ERoleMoreInfo iState,string iUIName,int iID,bool iBool = false)
	{
		WarriorSaveData _TempSaveData = new WarriorSaveData();
		uint[] Temp	= new uint[4];
		Transform _TempTransfrom;
		//方便後續修改 切換位置等等 直接由玩家等數量來判斷
		Function.TypString((byte)iID,ref Temp);
		_TempTransfrom	= m_RoleName;
		m_RoleName.FindChild("Label_1").transform.localPosition = new Vector3(-170.0f,0,0);		//[Name置中]
		if(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_RoleID)!=0)
		{
			m_IsRole=true;
			m_RoleStar = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_RoleID)).star;
			_TempSaveData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)iID));
		}
		else
		{
			m_IsRole=false;
			m_RoleStar = 1;
			// Unowned heroes show level 1 and star 1.
			_TempSaveData.level = 1;
		}
		// The trailing [-] closes any NGUI colour tag opened inside the hero name.
		_TempTransfrom.GetComponent<UILabel>("Label_1").text	= Function.GetHeroName((ushort)iID,true,true)+"[-]";
		//--[最上方 顯示角色名&等級等 ]--
		m_RoleName.GetComponent<UILabel>("Label_2").text = "[fcfad2]"+Text.Get(500039)+": [fbef66]"+ _TempSaveData.level;	//[等級]
		m_RoleName.GetComponent<UILabel>("Label_3").text = Text.Get(Temp[0]);						//[稱號]
		//-----[ 左上小標 ] --------
		m_LabelUIName.text = iUIName;
		m_LabelType.text = Text.Get(Temp[1])+"－"+Text.Get(Temp[2])+"  【"+ Text.Get(Singleton<Data>.Inst.m_HeroData[(byte)iID].KindStrIndex) +"】";
		m_RoleName.GetComponent<UISprite>("Sprite").spriteName = "ICON_0" + Temp[3];
		m_RoleName.GetComponent<UISprite>("Sprite").MakePixelPerfect();
		//由 Key 尋找已存在資料 Trigger ~~~
		Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI,9,(byte)iState);
	}
	
	//-------------------[ 左右切換 ]-----
	public void OnSwitchingBtn(GameObject iObj)
	{
		// Button 0 gives a step of +1 and button 1 a step of -1.
		int _TempInt = 0;
		if(iObj == m_SwitchingBtn[0].gameObject)//----[ 上一筆 ]-----
			_TempInt = 1;
		else if(iObj == m_SwitchingBtn[1].gameObject)//----[ 下一筆 ]-----
			_TempInt = -1;
		if(Singleton<Warrior>.Inst.warriors.ContainsKey(m_RoleID))
		{
			m_RoleDataInx= Array.IndexOf(Singleton<Warrior>.Inst.m_MyHeroIDAy,(ushort)m_RoleID);
			//第一個擋掉 直接轉軸
			if(m_RoleDataInx+_TempInt>=0&&m_RoleDataInx+_TempInt<Singleton<Warrior>.Inst.warriors.Count)
			{
				_TempInt = m_RoleDataInx+_TempInt;
			}
			else if(m_RoleDataInx+_TempInt<0)
			{
				_TempInt = Singleton<Warrior>.Inst.m_MyHeroIDAy.Length-1;
			}
			else
				_TempInt = 0;
			Audio.StopDialogSound();
			UIs.GetUI<UIRoleMoreInfo>().m_UIMoreInfo.SwitchingDesignationWarrior(_IsSonUI,m_State,Singleton<Warrior>.Inst.m_MyHeroIDAy[_TempInt],m_DataInx,_TempInt);
		}
		else
		{
			//ID錯誤的時候
			int _TempOverViewValue = _TempInt;
			for(int i=0;i<Singleton<Data>.Inst.m_HeroData.Count;i++)
			{
				List<byte> _TempList = m_UIOverviewInfo.OverviewData(m_DataInx);
				if(m_RoleDataInx+_TempInt<0)//往前 找到底時
				{
					D.Log("目前搜尋到陣列: " + m_DataInx + " ; 第: "+ m_RoleDataInx + " ; 換上一筆 ");
					m_DataInx --;
					if(m_DataInx<0)
						m_DataInx = m_UIOverviewInfo.m_ShowSequence.Length-1;
					m_RoleDataInx = m_UIOverviewInfo.OverviewData(m_DataInx).Count-1;
					_TempOverViewValue = 0;
				}
				else if(m_RoleDataInx+_TempInt > _TempList.Count-1)//往後 找到底時
				{
					D.Log("目前搜尋到陣列: " + m_DataInx + " ; 第: "+ m_RoleDataInx + " ; 換下一筆 ");
					m_DataInx ++;
					if(m_DataInx >m_UIOverviewInfo.m_ShowSequence.Length-1)
						m_DataInx = 0;
					m_RoleDataInx = 0;
					_TempOverViewValue = 0;
				}
				else
				{
					m_RoleDataInx = m_RoleDataInx+_TempOverViewValue;
					m_RoleID = m_UIOverviewInfo.OverviewData(m_DataInx)[m_RoleDataInx];
					D.Log("目前搜尋到陣列: " + m_DataInx + " ; 第: "+ m_RoleDataInx + " ; ID: "+ m_RoleID);
					//[ 驗證有無ID在伺服器那 ]
					if(Singleton<Data>.Inst.m_HeroData[(byte)m_RoleID].IsOpen&&!Singleton<Warrior>.Inst.warriors.ContainsKey(m_RoleID))
					{
						_TempInt = 0;
						i = Singleton<Data>.Inst.m_HeroData.Count;
					}
					else
						_TempOverViewValue = _TempInt;
				}
			}
			Audio.StopDialogSound();
			// The found hero is always shown in son mode.
			UIs.GetUI<UIRoleMoreInfo>().m_UIMoreInfo.SwitchingDesignationWarrior(true,m_State,m_RoleID,m_DataInx,m_RoleDataInx);
		}
	}
	//--[ 問號按鈕 ]--
	public void OnClick_QuestionMark()
	{
		byte TempKind = 0;
		// Each state opens its own tutorial kind; Zero opens kind 0.
		switch(m_State)
		{
		case ERoleMoreInfo.UIMoreInfo:
			TempKind = 8;
			break;
		case ERoleMoreInfo.UIUpgradeInfo:
			TempKind = 53;
			break;
		case ERoleMoreInfo.UIAlchemyInfo:
			TempKind = 55;
			break;
		case ERoleMoreInfo.UIOverviewInfo:
			TempKind = 11;
			break;
		case ERoleMoreInfo.UIConnectionInfo:
			TempKind = 10;
			break;
		case ERoleMoreInfo.UISkillInfo:
			TempKind = 54;
			break;
		case ERoleMoreInfo.UIEquipmentInfo:
			TempKind = 9;
			break;
		}
		UIs.OpenUI<UITutorial>(TempKind);
	}
	
	public void ReturnMain()
	{
		//[ 第一層特別轉 2層收第一層IF傳進來]
		if(!m_IsCloseUIToReturn)
			UIs.GetUI<UIMain>().ReturnUI();
		// Cleared before the loop so ReturnUI steps back normally instead of calling ReturnMain
		// again.
		m_IsCloseUIToReturn = false;
		//------[Stake 置空]-------
		UIs.ClearUIStack("UIMyRoles");
		//[ 退出至0 自動抓呼叫 ]
		for(int i=0;i<3;i++)
		{
			// Up to three ReturnUI calls, each only while m_State is not yet Zero.
			if(m_State!=ERoleMoreInfo.Zero)
				ReturnUI();
		}
	}
	//[ 開啟永丹 ]
	public void OnColock_PermanentRed()
	{
		D.Log("------永丹------");
		UIs.OpenUI<UIPermanentRed>(m_RoleID,m_RoleDataInx);
	}
	
	public void Load3DModel(byte iRoleStar)
	{
		//------[讓他轉轉養留個感]--------
		m_IsTurn = true;
		m_TurnNum = 0;
		m_IsWalk = false;
		CancelInvoke("Walk");
		// The role manager is added with size 0.9 on first use; otherwise the existing one is
		// reinitialised with the same arguments.
		if(m_RoleTraf.GetComponent<MNewRoleManager>()==null)
		{
			m_RoleTraf.gameObject.AddComponent<MNewRoleManager>().m_RoleSize = 0.9f;
			m_RoleTraf.GetComponent<MNewRoleManager>().Init(m_RoleID,EModelKind.Hero,m_RoleTraf, 5,  m_AnimatorData,iRoleStar,false);
		}
		else
		{
			m_RoleTraf.GetComponent<MNewRoleManager>().Init(m_RoleID,EModelKind.Hero,m_RoleTraf, 5,  m_AnimatorData,iRoleStar,false);
		}
		//-----------[ 定位 ]--------------
		m_RoleTraf.GetComponent<MNewRoleManager>().m_RolePos = new Vector3(0f,-200f,-500f);
	}
	
	public void ResetAnimator()
	{
		// Runs only once a role model exists under the manager.
		if(m_RoleTraf.GetComponent<MNewRoleManager>()!=null&&m_RoleTraf.GetComponent<MNewRoleManager>().m_Role != null )
			m_RoleTraf.GetComponent<MNewRoleManager>().m_Role.GetComponent<ModelController>().Animator.SetFloat(Consts.MecanimF_IdleKind,m_AnimatorData.m_IdleType);
	}
	
	//----[ 按鈕可選擇設定 ]-----
	public void BtnReset(GameObject iObg,bool iBool,int iID)
	{
		UIButton _UIButton = iObg.GetComponent<UIButton>();
		// An enabled button gets its collider back, and all three sprites become button_NNN_N with
		// the ID padded to three digits (7 gives button_007_N). A disabled one loses its collider
		// and uses a shared disabled sprite.
		if(iBool)
		{
			iObg.GetComponent<BoxCollider>().enabled = true;
			_UIButton.normalSprite		=	"button_"+iID.ToString("000")+"_N";
			_UIButton.hoverSprite		=	"button_"+iID.ToString("000")+"_N";
			_UIButton.disabledSprite	=	"button_"+iID.ToString("000")+"_N";
		}
		else
		{
			iObg.GetComponent<BoxCollider>().enabled = false;
			_UIButton.normalSprite		=	"button_4or5_D";
			_UIButton.hoverSprite		=	"button_4or5_D";
			_UIButton.disabledSprite	=	"button_4or5_D";
		}
	}
	//[ 使用英雄模型 播放武將粒子 ]
	public void RoleParticleShow()
	{
		// Plays the effect under m_RoleTraf near the model position set in Load3DModel, together
		// with a sound.
		Effect.Play( (ushort)5, false, 5, m_RoleTraf, new Vector3(0.0f,-200.0f,-450.0f), Vector3.zero, 0.2f, 1.0f, 0.0f, 0.0f, null, 5u, false, 3);
		Audio.PlaySound(5, null);
	}
}
