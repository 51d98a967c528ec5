/*
 * Shows one hero or NPC model inside a UI container, loading it in a coroutine and reusing the
 * existing model object on later loads. Init picks the ID (random when 0), decides whether a
 * reload is needed, and starts Load3DModel. If a load is already running, Init only sets a pending
 * flag, which Update then handles: it shows the loaded model if its data index matches m_RoleID,
 * or otherwise re-runs Init. Load3DModel either builds a ModelController under the container or
 * has the Stage spawn a full role, then places, layers and animates it. SetFashion registers a
 * callback that fires after loading, once no reload is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MNewRoleManager : MonoBehaviour
{
	/// <summary>
	/// Receives the object array stored by SetFashion when a load completes.
	/// </summary>
	public delegate void CheckCallback(object[] iObject);


	//角色存取
	public Appearance m_Appearance;

	//角色3D資料
	public c_AnimatorData m_AnimatorData;

	//角色容器 遊戲中會關閉
	public Transform m_RoleTraf;

	//角色
	public Transform _Role;

	//英雄或Npc的索引值
	public int m_RoleDataInx = 0;

	//Npc索引值
	public NpcData[] m_NpcData = null;

	//HeroData資料
	public HeroData[] m_HeroData = null;
	/// <summary>
	/// Kind, ID and star of the current request; Init compares ID and star with the previous
	/// request to decide on a reload, and Update replays Init with these stored values.
	/// </summary>
	public EModelKind m_ModelKind;
	public int m_RoleID;

	//NPC拖曳用滑鼠座標紀錄
	public Vector3 m_MousPos;

	//這邊利用要顯示在哪個Layer上,來判別目前資料是存在哪個Transform上
	public int  m_Layer;

	//如果有現有角色對象,則把大小的設定權拿掉
	private float _RoleSize = 1f;

	//角色位置
	private Vector3 _RolePos = new Vector3(0, -200, -500);

	//角色旋轉值
	private Vector3 _RoleRot = new Vector3(0, 180, 0);

	//啟用帳號模型
	private string _AnimControllerName = string.Empty;

	//加載3D模型中
	public bool _IsLoad3DModel = false;

	//需要再Update 加載模型
	public bool _IsUpdateLoad3DModel = false;

	//是否更新角色時裝
	private CheckCallback m_Callback;

	//是否更新角色時裝
	private object[] m_FashionData;

	/// <summary>
	/// Starts at 1, the same as Init's default star.
	/// </summary>
	public byte m_RoleStar = 1;

	//是否有角色自存
	public bool _IsWhoAppearance = false;




	/// <summary>
	/// 【撈取必須的消去角色】
	/// </summary>
	public Transform m_Role
	{
		get
		{
			// When the role was spawned by the Stage (the who-appearance path), it is looked up by
			// the Appearance Id that Load3DModel assigned, and then cached in _Role.
			if ( _Role == null && _IsWhoAppearance && m_Appearance != null &&
			    Singleton<Stage>.Inst.roles.ContainsKey( m_Appearance.Id ) )
			{
				_Role = Singleton<Stage>.Inst.roles[ m_Appearance.Id ].transform;
			}

			return _Role;
		}
		set { _Role = value; }
	}

	/// <summary>
	/// 【顯示帳號模型】
	/// </summary>
	public string m_AnimControllerName
	{
		set { _AnimControllerName = value; }
		get { return _AnimControllerName; }
	}

	/// <summary>
	/// 【角色縮放大小】
	/// </summary>
	public float m_RoleSize
	{
		get { return _RoleSize; }
		set
		{
			_RoleSize = value;
			if ( m_Role != null )
			{
				// Scale is the size factor times 100, so the default size 1 gives a local scale of
				// 100 on each axis; with no model yet, only the value is stored.
				float RoleSize = _RoleSize * 100;
				m_Role.localScale = new Vector3( RoleSize, RoleSize, RoleSize );
			}
		}
	}

	/// <summary>
	/// 【角色位置】
	/// </summary>
	public Vector3 m_RolePos
	{
		get { return _RolePos; }
		set { _RolePos = value; }
	}

	/// <summary>
	/// 【角色旋轉】
	/// </summary>
	public Vector3 m_RoleRot
	{
		get { return _RoleRot; }
		set { _RoleRot = value; }
	}

	void Update()
	{
		// Runs only while no load is active and an Init request was queued during the previous
		// load. If the shown model already has the requested ID, it is revealed; otherwise Init
		// runs again and starts a fresh load.
		if ( !_IsLoad3DModel && _IsUpdateLoad3DModel )
		{
			if ( m_RoleID == m_Role.GetComponent<ModelController>().m_Appearance.m_DataIndex )
			{
				_IsUpdateLoad3DModel = false;
				m_Role.gameObject.SetActive( true );
			}
			else
			{
				Init( m_RoleID, m_ModelKind, m_RoleTraf, m_Layer, m_AnimatorData, m_RoleStar, _IsWhoAppearance );
			}
		}
	}

	/// <summary>
	/// 【初始化角色】
	/// </summary>
	public void Init( int iID, EModelKind iModelKind, Transform iTransform, int iLayer, byte iStar = 1, bool iIsWhoAppearance = false )
	{
		// This overload always replaces the animator data with a new default instance.
		m_AnimatorData = new c_AnimatorData();
		Init( iID, iModelKind, iTransform, iLayer, m_AnimatorData, iStar, iIsWhoAppearance );
	}

	/// <summary>
	/// 【初始化角色】
	/// </summary>
	public void Init( int iID, EModelKind iModelKind, Transform iTransform, int iLayer, c_AnimatorData iAnimatorData,
	                  byte iStar = 1, bool iIsWhoAppearance = false )
	{
		//初始化隨機的時裝屬性
		if ( iID == 0 )
		{
			// ID 0 means random: the whole hero or NPC table is copied into an array and one entry
			// is picked; Random.Range with int arguments excludes the upper bound, so 5 heroes
			// give an index from 0 to 4.
			if ( iModelKind == EModelKind.Hero )
			{
				m_HeroData = new HeroData[ Singleton<Data>.Inst.m_HeroData.Count ];
				Singleton<Data>.Inst.m_HeroData.Values.CopyTo( m_HeroData, 0 );

				iID = m_HeroData[ UnityEngine.Random.Range( 0, m_HeroData.Length ) ].ID;
			}
			else
			{
				m_NpcData = new NpcData[ Singleton<Data>.Inst.npcData.Count ];
				Singleton<Data>.Inst.npcData.Values.CopyTo( m_NpcData, 0 );

				iID = m_NpcData[ UnityEngine.Random.Range( 0, m_NpcData.Length ) ].Id;
			}
		}

		// A new ID or star hides the current model (only while a load runs) and records the
		// request. The same ID and star with an existing model shows it in its wait animation, and
		// the method returns early if the model already carries that ID.
		if ( m_RoleID != iID || m_RoleStar != iStar )
		{
			if ( m_Role != null && _IsLoad3DModel )
			{
				m_Role.gameObject.SetActive( false );
			}

			m_RoleID = iID;
			m_RoleStar = iStar;
		}
		else if ( m_Role != null )
		{
			//這邊是為了Update不做任何動作
			if ( _IsUpdateLoad3DModel == false )
			{
				m_Role.gameObject.SetActive( true );
				PlayAnimator( m_AnimatorData.m_Wait );
			}

			if ( m_RoleID == m_Role.GetComponent<ModelController>().m_Appearance.m_DataIndex )
			{
				return;
			}
		}

		// Stored so that Update can replay this call with the same arguments.
		m_ModelKind = iModelKind;
		m_RoleTraf = iTransform;
		m_AnimatorData = iAnimatorData;
		m_Layer = iLayer;
		_IsWhoAppearance = iIsWhoAppearance;

		// Only one load runs at a time; a call made during a load sets the pending flag instead,
		// and Update picks it up once _IsLoad3DModel is cleared.
		if ( _IsLoad3DModel == false )
		{
			CoroutineMgr.StartCoroutineEx( Load3DModel( m_RoleTraf, m_Layer, m_RoleID, m_ModelKind, m_RoleStar, _IsWhoAppearance ) );
		}
		else
		{
			_IsUpdateLoad3DModel = true;
		}

		m_RoleTraf.gameObject.SetActive( true );

		return;
	}

	/// <summary>
	/// 【加載3D模組的資料】
	/// </summary>
	/// <param name="iTransform"></param>
	/// <param name="iLayer"></param>
	private IEnumerator Load3DModel( Transform iTransform, int iLayer, int iID, EModelKind iModelKind, byte iStar,
	                                 bool iIsWhoAppearance )
	{
		// Set before the first yield, so Init calls arriving in the same frame are queued rather
		// than starting a second load.
		_IsLoad3DModel = true;

		yield return null;

		ModelController _ModelController = null;
		EModelUseKind _3DUse = EModelUseKind.User2D;
		NpcData _NPCData = new NpcData();

		// The Appearance gets a free role ID from the Stage and the data ID narrowed to ushort;
		// storing it in m_Appearance lets the m_Role getter find a Stage-spawned role.
		Appearance _Appearance = new Appearance( Singleton<Stage>.Inst.GetFreeRoleId(), iModelKind, ( ushort )iID );
		_Appearance.AnimControllerName = m_AnimControllerName;
		m_Appearance = _Appearance;

		if ( iModelKind == EModelKind.Npc )
		{
			_NPCData = Singleton<Data>.Inst.npcData[ ( ushort )iID ];
			// NPC height is divided by 100, so 180 becomes 1.8.
			_Appearance.height = _NPCData.height / 100f;
		}

		_Appearance.star = iStar;

		GameObject _UIModel = null;

		//讀取NPC一次性資料
		if ( !iIsWhoAppearance )
		{
			// The holder object is created on the first load and parked 1000 units below the
			// container until placement; later loads reuse its ModelController and hide the
			// current model before rebuilding.
			if ( m_Role == null )
			{
				//創造模型
				_UIModel = new GameObject( "UIModel" );
				_UIModel.transform.parent = iTransform;
				_UIModel.transform.localPosition = new Vector3( 0, -1000, 0 );
				_UIModel.transform.localScale = Vector3.one;

				if ( _UIModel.GetComponent<ModelController>() == null )
				{
					_ModelController = _UIModel.AddComponent<ModelController>();
				}
				else
				{
					_ModelController = _UIModel.GetComponent<ModelController>();
				}

				// Only the RoleClone layer uses the 3D model usage; other layers use 2D.
				if ( iLayer == ( int )EGameLayer.RoleClone )
				{
					_3DUse = EModelUseKind.User3D;
				}

				if ( m_Callback != null )
				{
					//讀取完成之後的Callback Function
					_ModelController.m_ModelEndCallBack = ModelEndCallBack;

					// Assigned before UpdateBody, so m_Role is already set if the end callback
					// fires while the body is being built.
					m_Role = _UIModel.transform;
				}

				// Waits for UpdateBody to finish; an idle type of 1 selects variant 1, and any
				// other value selects variant 2.
				yield return CoroutineMgr.StartCoroutineEx( _ModelController.UpdateBody( _ModelController.transform,
				                                                                       _Appearance, _3DUse,
				                                                                       EModelMotionKind.Idle,
				                                                                       m_AnimatorData.m_IdleType ==
				                                                                       1f ? 1 : 2 ) ).coroutine;
				yield return null;

				m_Role = _UIModel.transform;

				if ( iModelKind == EModelKind.Hero )
				{
					_UIModel.name = "Hero";
				}
				else
				{
					_UIModel.name = "Npc";
				}
			}
			else
			{
				_ModelController = m_Role.GetComponent<ModelController>();
				_ModelController.m_Model.SetActive( false );

				if ( m_Callback != null )
				{
					//讀取完成之後的Callback Function
					_ModelController.m_ModelEndCallBack = ModelEndCallBack;
				}

				yield return CoroutineMgr.StartCoroutineEx( _ModelController.UpdateBody( _ModelController.transform,
				                                                                       _Appearance, _3DUse,
				                                                                       EModelMotionKind.Idle,
				                                                                       m_AnimatorData.m_IdleType ==
				                                                                       1f ? 1 : 2 ) ).coroutine;
				yield return null;
			}
		}
		else
		{
			// Here the Stage spawns the role at the container's local position and rotation
			// instead of building a model locally, so _ModelController stays null.
			Singleton<Stage>.Inst.RoleAppear( EObject.Role, _Appearance, iTransform.localPosition,
			                                  iTransform.localRotation, true, true, true );

			if ( Singleton<Stage>.Inst.roles.ContainsKey( _Appearance.Id ) && m_Callback != null )
			{
				//讀取完成之後的Callback Function
				Singleton<Stage>.Inst.roles[ _Appearance.Id ].m_ModelEndCallBack = RoleEndCallBack;
			}
		}

		if ( !iIsWhoAppearance )
		{
			//設置旋轉值
			m_Role.transform.localEulerAngles = m_RoleRot;

			//設置Layer
			Function.SetLayer( m_Role.transform, iLayer );

			//設置位置
			m_Role.transform.localPosition = Vector3.zero;

			// Only the MainUIRole layer applies the stored size and position; on other layers the
			// model stays at the container origin at its built scale.
			if ( iLayer == ( int )EGameLayer.MainUIRole )
			{
				m_RoleSize = _RoleSize;
				m_Role.transform.localPosition = m_RolePos;
			}

			// Stays hidden while another Init is queued, so Update can decide whether to show it
			// or reload.
			if ( !_IsUpdateLoad3DModel )
			{
				m_Role.SetActive( true );
			}

			PlayAnimator( m_AnimatorData.m_Wait );
		}

		yield return null;

		_IsLoad3DModel = false;

		// Both end methods fire the fashion callback only when no load is running or queued.
		if ( m_Callback != null )
		{
			if ( !iIsWhoAppearance )
			{
				ModelEndCallBack();
			}
			else
			{
				RoleEndCallBack( _ModelController != null ? _ModelController.m_RoleController : null );
			}
		}
	}

	/// <summary>
	/// 【撥放Animator】
	/// </summary>
	private void PlayAnimator( int iTrigger )
	{
		if ( m_Role == null )
		{
			Debug.LogWarning( " Can't Find Role. " );
			return;
		}
		Animator _Animator = m_Role.GetComponent<ModelController>().Animator;
		// The idle-kind parameter is set as a float from the idle type; the attack trigger also
		// sets the front and behind floats before firing. Other trigger values do nothing.
		if ( iTrigger == Consts.MecanimF_IdleKind )
		{
			_Animator.SetFloat( iTrigger, m_AnimatorData.m_IdleType );
		}
		else if ( iTrigger == Consts.MecanimT_Attack )
		{
			_Animator.SetFloat( Consts.MecanimF_AttackFront, m_AnimatorData.m_AttackFront );
			_Animator.SetFloat( Consts.MecanimF_AttackBehind, m_AnimatorData.m_AttackBehind );
			_Animator.SetTrigger( iTrigger );
		}
	}

	/// <summary>
	/// 【按下Npc】
	/// </summary>
	public void OnPressNPC( GameObject iObg )
	{
		if ( m_Role != null )
		{
			// Records the press position that NPCRotation measures drag distance from.
			m_MousPos = Input.mousePosition;
		}
	}

	/// <summary>
	/// 【Npc旋轉】
	/// </summary>
	public void NPCRotation( GameObject iObg )
	{
		if ( m_Role != null && !_IsLoad3DModel )
		{
			// Dragging right by 10 pixels turns the model by -10 degrees about Y; the stored
			// position then advances, so each call applies only the new movement.
			m_Role.localEulerAngles = new Vector3( 0, m_Role.localEulerAngles.y - ( Input.mousePosition.x - m_MousPos.x ),
			                                       0 );
			m_MousPos = Input.mousePosition;
		}
	}

	/// <summary>
	/// 【點擊Npc】
	/// </summary>
	/// <param name="iObg"></param>
	public void OnClickNPC( GameObject iObg )
	{
		if ( m_Role != null && !_IsLoad3DModel )
		{
			AnimatorStateInfo _AnimatorStateInfo =
				m_Role.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo( 0 );
			// The click animation plays only from the IDLE state of the first layer, and only when
			// it differs from the wait animation.
			if ( m_AnimatorData.m_Wait != m_AnimatorData.m_Click && _AnimatorStateInfo.IsName( "IDLE" ) )
			{
				PlayAnimator( m_AnimatorData.m_Click );
			}
		}
	}

	/// <summary>
	/// 【啟用更換角色時裝】
	/// </summary>
	public void SetFashion( CheckCallback iFashion, object[] iObject = null )
	{
		// A null callback turns off completion notification, because Load3DModel checks for it
		// before wiring any end callbacks.
		m_Callback = iFashion;
		m_FashionData = iObject;
	}

	/// <summary>
	/// 【角色更換時裝完成時】
	/// </summary>
	public void RoleEndCallBack( RoleController iRole )
	{
		if ( !_IsLoad3DModel && !_IsUpdateLoad3DModel )
		{
			m_Callback( m_FashionData );
		}
	}

	/// <summary>
	/// 【模型更換時裝完成時】
	/// </summary>
	public void ModelEndCallBack()
	{
		if ( !_IsLoad3DModel && !_IsUpdateLoad3DModel )
		{
			m_Callback( m_FashionData );
		}
	}
}
