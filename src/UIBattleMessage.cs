/*
 * Shows battle messages as short pop-ups drawn from the shared BattleMessage list. On load it
 * builds a pool of ten hidden message objects. Opening the UI collects display areas and a play
 * mode from its parameters and starts a check every half second. While playing, each check takes a
 * random message out of the list and puts it in a free pooled object at a random point inside one
 * of the areas. It raises that object above the others, then runs fade-in, stay and fade-out
 * before hiding it again; stopping or closing cancels the check and hides every message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;


public class UIBattleMessage : UIController {

	#region Constant
	/// <summary>
	/// The pool size also sets the top panel depth offset used in PlayBattleMessage.
	/// </summary>
	private const int		Message_PoolInitCount			=	10;
		
	private const string	InvokeNameStr_RepeatCheck		=	"Repeat_CheckMessage";
	private const float		Message_InitShowTime			=	0.5f;
	private const float		Message_ReCheckTime				=	0.5f;
	private const float		Message_StayTime_Length			=	1.5f;
	private const float		Message_FadeInEffect_Length		=	0.25f;
	private const float		Message_FadeOutEffect_Length	=	1f;
	#endregion
	
	#region Variable
	public GameObject	m_MsgSampleObj;
	public GameObject	m_Msg_StoreParent;
	
	private List<MBattleMessageComponent>	m_MessageComponentList;
	private EMsgPlayMode	m_PlayMode;
	/// <summary>
	/// Rectangles that messages may appear in, each given by a top-left and a bottom-right corner
	/// in local coordinates.
	/// </summary>
	private	List<BattleMessageSetting>	_MsgDisplaySettingList;
	private int	m_UIDepth;
	#endregion
	
	
	readonly	Vector3	DefaultMessageBorder_TopL	=	new Vector3( 115, 150, 0 );
	readonly	Vector3	DefaultMessageBorder_BotR	=	new Vector3( 435, -150, 0 );

	readonly	Color	MessageColor_Alpha_0		=	new Color32( 255, 255, 255, 0 );
	readonly	Color	MessageColor_Alpha_255		=	new Color32( 255, 255, 255, 255 );
	
	private	enum EMsgPlayMode : int
	{
		Play,
		Stop,
	}
	public struct BattleMessageSetting
	{
		public	bool	IsInitPlay;
		public	Vector3	TopLCoord;
		public	Vector3	BotRCoord;
	}
	
	#region Overwrite
	
	protected override void OnLoadComplete ()
	{
		base.OnLoadComplete ();
		
		Init();
		
	}
	
	protected override void OnOpenUI ( bool callByPrevius, params object[] paramList )
	{
		base.OnOpenUI (callByPrevius, paramList);
		
		//	Check BattleMessage DisplayLocation
		if( _MsgDisplaySettingList != null )
		{
			_MsgDisplaySettingList.Clear();
		}
		_MsgDisplaySettingList	=	new List<BattleMessageSetting>();
		
		
		// With no parameters, playback waits for SetPlayMode_Play, and messages use the default
		// area of x 115 to 435 and y -150 to 150.
		if( paramList.Length < 1 )
		{
			m_PlayMode	=	EMsgPlayMode.Stop;
			
			BattleMessageSetting	_DefaultSetting	=	new BattleMessageSetting();
			_DefaultSetting.TopLCoord	=	DefaultMessageBorder_TopL;
			_DefaultSetting.BotRCoord	=	DefaultMessageBorder_BotR;
				
			_MsgDisplaySettingList.Add( _DefaultSetting );
		}
		else
		{
			// Every parameter must be a BattleMessageSetting or the cast throws; only the first
			// one's IsInitPlay decides the mode, while each one adds an area.
			m_PlayMode	=	( (BattleMessageSetting)paramList[0] ).IsInitPlay ? EMsgPlayMode.Play : EMsgPlayMode.Stop;
			
			for( int i = 0; i < paramList.Length; i++ )
			{
				BattleMessageSetting	_Setting	=	(BattleMessageSetting)paramList[i];
				
				_MsgDisplaySettingList.Add( _Setting );
			}
			
			if( _MsgDisplaySettingList.Count < 1 )
			{
				m_PlayMode	=	EMsgPlayMode.Stop;
			}
		}
		
		SetRepeatCheck();
	}
	
	protected override bool OnCloseUI( object[] paramList )
	{
		SetPlayMode_Stop();
		
		return	base.OnCloseUI( paramList );
	}
	
	#endregion
	
	void	Init()
	{
		m_UIDepth	=	GetComponent<UIPanel>().depth;
		
		InitMessageObj();
	}
	
	void	InitMessageObj()
	{
		m_MessageComponentList	=	new List<MBattleMessageComponent>();
		
		GameObject	_MsgObj;
		for( int i = 0 ; i < Message_PoolInitCount; i++ )
		{
			_MsgObj	=	Instantiate( m_MsgSampleObj, Vector3.zero, Quaternion.identity ) as GameObject;
			_MsgObj.transform.parent			=	m_Msg_StoreParent.transform;
			_MsgObj.transform.localPosition		=	Vector3.zero;
			_MsgObj.transform.localScale		=	Vector3.one;
			_MsgObj.name						=	string.Format( "Msg_{0}", i + 1 );
			
			_MsgObj.SetActive( false );
			
			m_MessageComponentList.Add( _MsgObj.GetComponent<MBattleMessageComponent>() );
		}
	}
	
	void	SetRepeatCheck()
	{
		// Cancelling first keeps repeated opens or Play calls from stacking several repeating
		// checks.
		CancelInvoke( InvokeNameStr_RepeatCheck );
		InvokeRepeating( InvokeNameStr_RepeatCheck, Message_ReCheckTime, Message_ReCheckTime );
	}
	
	void	Repeat_CheckMessage()
	{
		if( m_PlayMode == EMsgPlayMode.Stop )
		{
			return;
		}
		
		if( Singleton<BattleMessage>.Inst.m_MessageDataList.Count <= 0 )
		{
			return;
		}
			
		// When all ten pooled objects are busy, the tick is skipped and the data stays in the list
		// for a later tick.
		MBattleMessageComponent	_EmptyMessage	=	Query_EmptyMsgObj();
		
		if( _EmptyMessage == null )
		{
			return;
		}
		
		int	_Index	=	Random.Range( 0, Singleton<BattleMessage>.Inst.m_MessageDataList.Count );
		BattleMessageData	_Data	=	Singleton<BattleMessage>.Inst.m_MessageDataList[ _Index ];
		
		// The message is removed once shown, so each entry plays at most once until the next
		// packet refills the list.
		Singleton<BattleMessage>.Inst.m_MessageDataList.RemoveAt( _Index );
		
		CoroutineMgr.StartCoroutineEx( PlayBattleMessage( _EmptyMessage, _Data ) );
	}
	
	IEnumerator	 PlayBattleMessage( MBattleMessageComponent iEmptyMsgObj, BattleMessageData iMsgData )
	{
		// Lowers every pooled panel by one and then puts this one at base depth + 10, so the
		// newest is on top; e.g. a base of 5 gives 15 for the new message and 14 for the one
		// before.
		Helper_ReduceAllMessageDepthBy1();
		
		iEmptyMsgObj.m_UIPanel.depth	=	m_UIDepth + Message_PoolInitCount;
		
		iEmptyMsgObj.m_ID							=	iMsgData.ID;
		iEmptyMsgObj.m_Kind							=	iMsgData.Kind;
		iEmptyMsgObj.m_LabelTopMessage.text			=	iMsgData.TopMessage;
		iEmptyMsgObj.m_LabelBotMessage.text			=	iMsgData.BotMessage;
		iEmptyMsgObj.transform.localPosition		=	Query_RandomDisplayPosition();
		
		iEmptyMsgObj.SetActive( true );
		// Waits for each phase in turn: a 0.25 s fade-in, a 1.5 s stay and a 1 s fade-out, about
		// 2.75 s before hiding returns the object to the pool.
		yield return CoroutineMgr.StartCoroutineEx( DisplayFadeEffect( iEmptyMsgObj.gameObject, MessageColor_Alpha_0, MessageColor_Alpha_255, Message_FadeInEffect_Length ) ).coroutine;
		
		yield return new WaitForSeconds( Message_StayTime_Length );
		
		yield return CoroutineMgr.StartCoroutineEx( DisplayFadeEffect( iEmptyMsgObj.gameObject, MessageColor_Alpha_255, MessageColor_Alpha_0, Message_FadeOutEffect_Length ) ).coroutine;
		
		iEmptyMsgObj.SetActive( false );
	}
	
	IEnumerator	DisplayFadeEffect( GameObject iFadeObj, Color iFromColor, Color iToColor, float iFadeLength )
	{
		// The colour tween and the scale tween share one length. On both fade-in and fade-out, the
		// scale is reset to zero and grows back to the object's scale with EaseOutBack.
		TweenColor _Col	=	TweenColor.Begin( iFadeObj, iFadeLength, iFromColor );
		
		_Col.from		=	iFromColor;
		_Col.to			=	iToColor;
		
		
		Vector3	_ObjScale		=	iFadeObj.transform.localScale;
		Vector3	_StartScale	=	Vector3.zero;
		Vector3	_TargetScale	=	_ObjScale;
		
		
		iFadeObj.transform.localScale	=	_StartScale;
		
		TweenParms	_Parms		=	new TweenParms();
		_Parms.Prop( "localScale", _TargetScale );
		_Parms.Ease( EaseType.EaseOutBack );
		_Parms.Delay(0);
		
		HOTween.To( iFadeObj.transform, iFadeLength, _Parms );

		yield return new WaitForSeconds( iFadeLength );
	}
	
	void	Helper_ReduceAllMessageDepthBy1()
	{
		for( int i = 0; i < m_MessageComponentList.Count; i++ )
		{
			m_MessageComponentList[i].m_UIPanel.depth--;
		}
	}
	
	void	Helper_CloseAllMessage()
	{
		for( int i = 0; i < m_MessageComponentList.Count; i++ )
		{
			// Resets every panel to the base depth, so later depth counting starts again from the
			// UI's own depth.
			m_MessageComponentList[i].m_UIPanel.depth	=	m_UIDepth;
			m_MessageComponentList[i].SetActive( false );
		}
	}
	
	MBattleMessageComponent	Query_EmptyMsgObj()
	{
		// Returns the first inactive pooled object, or null when all are shown.
		for( int i = 0; i < m_MessageComponentList.Count; i++ )
		{
			MBattleMessageComponent	_Data	=	m_MessageComponentList[i];
			if( !_Data.gameObject.activeSelf )
			{
				return _Data;
			}
		}
		
		return	null;
	}
	
	Vector3	Query_RandomDisplayPosition()
	{
		BattleMessageSetting	_Setting	=	_MsgDisplaySettingList[ Random.Range(0, _MsgDisplaySettingList.Count) ];
		
		// Random.Range on floats includes both ends; y runs from the bottom edge to the top, e.g.
		// the default area gives y in -150 to 150.
		float	_RandomX	=	Random.Range( _Setting.TopLCoord.x, _Setting.BotRCoord.x );
		float	_RandomY	=	Random.Range( _Setting.BotRCoord.y, _Setting.TopLCoord.y );
		
		return	new Vector3( _RandomX, _RandomY, 0f );
	}
	
	public void	SetPlayMode_Play()
	{
		m_PlayMode	=	EMsgPlayMode.Play;
		SetRepeatCheck();
	}
	public void	SetPlayMode_Stop()
	{
		m_PlayMode	=	EMsgPlayMode.Stop;
		CancelInvoke( InvokeNameStr_RepeatCheck );
		
		Helper_CloseAllMessage();
	}
}
