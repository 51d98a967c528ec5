/*
 * Persistent Unity behaviour that runs the game's top-level scene flow as a chain of coroutines
 * started through CoroutineMgr, each reading the shared static state to pick a transition and
 * writing it as it goes. At startup InitSet starts ToPlayLogo, which plays the logo and hands off
 * to ToLoadData; that runs the loading chain in PlayLogoToLoadData and then branches to the
 * contract or login screen. Later, ToCreateRole, ToLobby, ToGame and ToMultiplayer move between
 * scenes, usually setting a To… state while a scene loads and the settled state at the end. Each
 * frame Update advances battle and stage, refreshes server time, restores a temporary time scale
 * once it expires, and offers a quit dialog on Escape. The pause and time-scale helpers share
 * static fields, so a pause pushes the time-scale deadline back. The dialog callbacks either quit,
 * or reset UI and managers after a disconnect and return to login.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Main : MonoBehaviourEx
{
#region STATIC MEMBER VARIABLE
    /// <summary>
    /// Backing field for state; it is static so every coroutine and callback sees one current
    /// scene, whatever the instance.
    /// </summary>
    private static EScene _state;
#endregion
#region INSTANCE MEMBER VARIABLE
	/// <summary>
	/// Loading progress, written by PlayLogoToLoadData one stage at a time; ToLoadData goes on only
	/// when it reads Complete.
	/// </summary>
	public static EGameState Loadstate ;
	/// <summary>
	/// Inspector flag; when set, InitSet wipes all PlayerPrefs before the settings are loaded.
	/// </summary>
	public bool deletePrefs ;
	/// <summary>
	/// Copy of the static state, refreshed in Update so it can be watched on this instance.
	/// </summary>
	public EScene m_Gamestate ;
	private static bool bPauseGame;

	/// <summary>
	/// Time scale in effect when the pause began; restored on resume and then reset to 0.
	/// </summary>
	private static float saveTimeScale = 0.0f;
#endregion
#region INITAL MEMBER VARIABLE
	private	float	m_ResolutionX	    =   1024;
	private	float	m_ResolutionY	    =   576;
	private	float	m_OrthographicSize	=   1;
#endregion

	// static member variable
	private static bool isFirstLoad = true;

	/// <summary>
	/// Stage id recorded when a temporary time scale is set, with 0 meaning the scale is not tied
	/// to a stage; Update resets the scale once the current stage id differs.
	/// </summary>
	private static ushort timeScaleStageId = 0;

	/// <summary>
	/// Wall-clock moment a temporary time scale ends; SetGamePauseState pushes it later by the
	/// length of each pause.
	/// </summary>
	private static DateTime timeScaleEndTime = DateTime.Now;

	/// <summary>
	/// Moment the current pause started, or MinValue when not paused.
	/// </summary>
	private static DateTime pauseTime = DateTime.MinValue;

	/// <summary>
	/// Set true by CreateRoleToGame, and back to false when a game returns to the lobby scene or on
	/// disconnect.
	/// </summary>
	private static bool m_IsStageID = false;

	/// <summary>
	/// Run once at the end of ToMultiplayer and then cleared; a later call that passes null keeps a
	/// callback that is still pending.
	/// </summary>
	public static FinishCallBack m_ToMultiplayerEndCall = null;

	public delegate void FinishCallBack();

	public static EScene state
	{
		get{ return _state;}
		// Every change of scene state is logged through the setter.
		set{_state = value; D.Log("state:" + _state.ToString()) ;}
	}

	//问：Awake 和 Start 的区别？
	//答：
	//都是Unity对物体进行初始化时调用的方法。
	//Awake：当一个脚本实例被加载的时候Awake会被调用。就说脚本开始运行时Awake先被调用。
	//Start：当一个脚本类的实例被启用的时候Start会被调用。也就说Start是在脚本类第一次运行Update方法之前被调用。如果脚本实例起初是禁用的，那么Awake会在脚本被启用时调用。

	private void Awake ()
	{
        // Keeping this object across scene loads keeps its Update, which drives battle and stage,
        // running in every scene.
        DontDestroyOnLoad(this) ;
		Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        InitSet();

		MonoSingleton<WLDcGCM>.Inst.GetDeviceToken();

        BasicText MyBasicText = new BasicText();
        MyBasicText.Start();
	}

	/// <summary>
	/// Closes the check box whatever the answer; only a True answer sends the open-login request to
	/// the main server.
	/// </summary>
	void SendLogout( UICheckBox.ECheckResult result , object param , bool extraCheck )
	{		
		UIs.CloseUI<UICheckBox> () ;

		if( result != UICheckBox.ECheckResult.True )
		{
			return ;
		}
		
		ClientSocket.Send( EServer.Main , (byte)POpenLogin.Request ) ;
	}

	/// <summary>
	/// Resets both states, optionally clears prefs before Setting loads so the load sees the
	/// cleared values, then starts the startup chain.
	/// </summary>
	public void InitSet()
	{   
        state = EScene.Zero ;

        Loadstate = EGameState.None ;

        if ( deletePrefs )
        {
            PlayerPrefs.DeleteAll();
        }

        Setting.Inst.Load();

		CoroutineMgr.StartCoroutineEx( ToPlayLogo() );
	}

	/// <summary>
	/// For example, SetTimeScale(0.5f, 2) during stage 7 sets the scale to 0.5, records stage 7 and
	/// an end 2 s from now; Update returns the scale to 1 after those 2 s or as soon as the stage
	/// id is no longer 7. A scale equal to the current one returns early without moving the
	/// deadline, and a non-1 scale with a duration of 0 or less is ignored.
	/// </summary>
	public static void SetTimeScale( float timeScale, float duration = 0.0f )
	{
		if (Time.timeScale == timeScale)
		{
			return ;
		}
		
		if (timeScale != 1.0f)
		{
			if (duration <= 0.0f) return ;
			
			timeScaleStageId = Singleton<Stage>.Inst.stageId ;
			
			timeScaleEndTime = DateTime.Now.AddSeconds( duration ) ;
			
		}
		else
		{
			// Back to normal speed: the stage binding is cleared and the deadline is set to now,
			// so Update finds nothing left to restore.
			timeScaleStageId = 0 ;
			
			timeScaleEndTime = DateTime.Now ;
		}
		
		Time.timeScale = timeScale ;
	}

	/// <summary>
	/// A repeated call with the same value returns early, so a second pause cannot overwrite the
	/// saved scale with 0.
	/// </summary>
	public static void SetGamePauseState( bool iPauseState )
	{
		if( bPauseGame == iPauseState )
		{
			return ;
		}

		bPauseGame = iPauseState;

		if( bPauseGame == true )
		{
			saveTimeScale = Time.timeScale;
			pauseTime = DateTime.Now;
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = saveTimeScale;
			// Shifts the deadline by the pause length so the remaining slow-motion time is kept:
			// with 3 s left and a 4 s pause, the end moves 4 s later and 3 s still remain.
			timeScaleEndTime = timeScaleEndTime + (DateTime.Now - pauseTime);

			saveTimeScale = 0.0f;
			pauseTime = DateTime.MinValue;
		}
	}

	private void Update()
	{
        m_Gamestate = state;

		BattleManager.Inst.Update() ;

		Singleton<Stage>.Inst.Update() ;

		// Server time is derived from the local clock plus the offset kept on Role.
		Singleton<Role>.Inst.serverDateTime = DateTime.Now.Add( Singleton<Role>.Inst.serverTimeSpan ) ;

		// While paused the deadline is not checked, because resuming will shift it.
		if( bPauseGame == false )
		{
			// Expired, or bound to a stage (non-zero id) that is no longer the current one.
			if( DateTime.Now >= timeScaleEndTime || (timeScaleStageId != 0 && timeScaleStageId != Singleton<Stage>.Inst.stageId))
			{
				// While a sequence is playing, the reset is put off and retried on later frames.
				if (!SquencerMgr.IsPlaying)
				{
					SetTimeScale( 1.0f ) ;
				}
				
			}
		}		

		if( Input.GetKeyDown( KeyCode.Escape ))
		{
			if( UIs.GetUI<UICheckBox>() != null )
			{
				UIPanel _UIPanel = UIs.GetUI<UICheckBox>().GetComponent<UIPanel>() ;		
				_UIPanel.sortingOrder = _UIPanel.depth ;
			}

			// Uses the localized dialog texts when the title entry is non-empty, otherwise the
			// built-in Text strings; both forms answer through QuitAppCheckCallback.
			if( Text.Get( 419 ) != string.Empty )
			{
				UIs.OpenUI<UICheckBox>(
					Text.Get( 419 ), 											// 標題 
					Text.Get( 420 ),                                            // 內容
					Text.Get( 111 ),                                            // 是
					Text.Get( 112 ),                                            // 否
					string.Empty,
					new UICheckBox.CheckCallback( QuitAppCheckCallback ));
			}
			else
			{
				UIs.OpenUI<UICheckBox>(
					Text.LeaveTheGame, 											// 標題 
					Text.LeaveTheGameError,                                     // 內容
					Text.Determine,                                             // 是
					Text.Cancel,                                                // 否
					string.Empty,
					new UICheckBox.CheckCallback( QuitAppCheckCallback ));
			}
		}
	}

	/// <summary>
	/// Sets ToPlayLogo, waits one frame plus 2.5 s, plays the logo movie, sets PlayLogo, then
	/// starts ToLoadData as a separate coroutine without waiting for it.
	/// </summary>
	public static IEnumerator ToPlayLogo()
	{
		state = EScene.ToPlayLogo ;
		
		D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" );
		
		yield return null ;

		yield return new WaitForSeconds( 2.5f ) ;
        Handheld.PlayFullScreenMovie("Logo_HK.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);

		state = EScene.PlayLogo ;

		CoroutineMgr.StartCoroutineEx( ToLoadData() ) ;

	}

	/// <summary>
	/// Only from PlayLogo does this run the full load; from any other state it goes straight to the
	/// LoadData step. Afterwards the accepted-contract setting decides between login and the
	/// contract screen.
	/// </summary>
	public static IEnumerator ToLoadData()
	{
        UIs.CloseUI<UIJoystick>();

		Audio.PlayMusic(Consts.BGMusic_Login, 0);
		if( state == EScene.PlayLogo )
		{
			UIs.OpenUI<UIWaiting>( UIWaiting.EWaiting.Data ) ;

			UIs.LoadLocalUI();

			yield return CoroutineMgr.StartCoroutineEx( PlayLogoToLoadData() ).coroutine ;

			// Any state other than None after the check means a version problem, and a load that
			// did not complete means it stopped early; either way the flow stops here and never
			// reaches the terms or login screen.
			if ( RMS.VersionState != ECheckVersionState.None || Loadstate != EGameState.Complete )
			{
				yield break;
			}
		}

		state = EScene.LoadData ;

		UIs.OpenUI<UIMessage>();

		// The waiting panel may not exist here, so it is checked before use.
		UIWaiting _UIWaiting = UIs.GetUI<UIWaiting>() ;
		if (_UIWaiting)
        {
			_UIWaiting.EndInvoke();
		}

        if (Setting.Inst.acceptedContract)
        {
            CoroutineMgr.StartCoroutineEx(ToLogin());
        }

        else
        {
            // The waiting panel is closed here only on the contract path; on the login path
            // ToLogin closes it later.
            UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Data);

            CoroutineMgr.StartCoroutineEx(ToContract());
        }
	}

	/// <summary>
	/// From LoadData, starts LoadDataToContract (which sets ToContract and opens the contract UI)
	/// without waiting for it, then sets Contract one frame later.
	/// </summary>
	public static IEnumerator ToContract()
	{
		if( state == EScene.LoadData )
		{
			CoroutineMgr.StartCoroutineEx( LoadDataToContract() ) ;
		}

		yield return null;

		state = EScene.Contract ;
	}

	/// <summary>
	/// Each branch depends on the scene being left: Zero runs only the shared tail, the startup
	/// states load the login scene and open the login UI, and the game-side states set ToLogin,
	/// change scene and reopen the login UI. Every path then closes the waiting panel and ends in
	/// Login.
	/// </summary>
	public static IEnumerator ToLogin()
	{
        UIs.CloseUI<UIJoystick>();

        Singleton<Stage>.Inst.m_AD_status = true;
		Audio.PlayMusic(Consts.BGMusic_Login, 0);

		RenderSettingsController.SetRender(ERenderKind.Login, EQuality.None);

		switch( state )
		{
		case EScene.Zero:
			break;

        case EScene.LoadData:
		case EScene.Contract:
		case EScene.Login:
        {
			// The login UI is loaded with the local screens at the start; LoadDataToLogin opens it
			// with its accounts and servers filled in once the stage has loaded.
			if (UIs.GetUI<UILogin>() != null)
            {
                CoroutineMgr.StartCoroutineEx(LoadDataToLogin());
            }
			else
			{

                UIs.OpenUI<UILogin>();
			}

            yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.Login, 0, 0, 0)).coroutine;

			yield return null ;
        }
		break;

		// Coming back from role creation, its panel is closed before the scene change.
		case EScene.CreateRole:

			state = EScene.ToLogin ;

			D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;

			UIs.CloseUI<UICreateRole>()  ;

			yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.Login, 0, 0, 0)).coroutine;

			yield return null ;

			UIs.OpenUI<UILogin>() ;
			break;

		case EScene.Lobby:
		case EScene.Multiplayer:
			state = EScene.ToLogin ;

			D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;

            yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.Login,0,0,0)).coroutine;
			yield return null ;

			UIs.OpenUI<UILogin>() ;
			break;

		case EScene.Game:
			state = EScene.ToLogin ;	

			D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;

            yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.Login,0,0,0)).coroutine;
			yield return null ;

			UIs.OpenUI<UILogin>() ;
			break;

		default:
			state = EScene.ToLogin ;

			yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.Login, 0, 0, 0)).coroutine;
			yield return null ;
			UIs.OpenUI<UILogin>() ;
			break;

		}

		UIs.CloseUI<UIWaiting>( UIWaiting.EWaiting.Data ) ;
        

        
		yield return null ;

		// Login is set only after the scene change, so ToLobby, which waits while the state is
		// ToLogin, goes on from here.
		state = EScene.Login;
		UIs.OpenUI<UIHUD>();
        UIs.OpenUI<UIBuy_interface>();
		UIs.CloseUI<UIBuy_interface>();

		CameraController.Inst.m_IsLoginToLobby = true;

	}

	/// <summary>
	/// When not at Login, the battle UI is closed and ToLogin is run to completion first, so the
	/// switch below starts from the login scene.
	/// </summary>
	public static IEnumerator ToCreateRole()
	{
        if (state != EScene.Login)
        {
            UIs.CloseUI<UIBattle>();
            yield return null;
            yield return CoroutineMgr.StartCoroutineEx(ToLogin()).coroutine;
            yield return null;
        }

        UIs.CloseUI<UIJoystick>();

		Audio.PlayMusic(Consts.BGMusic_CreateRole, 0);

		RenderSettingsController.SetRender(ERenderKind.CreateRole, EQuality.None);

		// Started without being awaited; it sets ToCreateRole, and this coroutine sets CreateRole
		// at its end.
		CoroutineMgr.StartCoroutineEx( LoginToCreateRole() ) ;


		UIs.CloseUI<UILogin>() ;//2013 1205 

		yield return null ;

		// The last saved account is taken as the current one, so at least one account must exist.
		int _AccountIndex = Setting.Inst.accounts.Count - 1;
		// The key is the login server id times 1000, cast to ushort: server 3 gives 3000, while
		// server 66 gives 66000, which wraps to 464. The story movie plays only when the account
		// has no entry for that key.
		if (!Setting.Inst.accounts[_AccountIndex].m_IsNoviceLevel.ContainsKey((ushort)(Singleton<Role>.Inst.loginServerId*1000)))
        {
            Handheld.PlayFullScreenMovie("Story.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
        }
		
		
		UIs.OpenUI<UICreateRole>() ;

		yield return null;

		state = EScene.CreateRole ;	
	}

    /// <summary>
    /// Meant as a FinishCallBack; it heads for the drum only when FindRoad is set.
    /// </summary>
    public static void MultiplayerCallBack()
    {
        if (Singleton<MTenshaDanData>.Inst.FindRoad)
        {
            Singleton<MTenshaDanData>.Inst.GoToDrum();
        }
    }

	/// <summary>
	/// In the Login, CreateRole and Game-to-lobby branches the coroutine ends with yield break,
	/// skipping the shared tail, so the frame rate stays at its earlier value. Only the other paths
	/// reach the tail that sets 20. iCallBack is called only in the Game branch.
	/// </summary>
	public static IEnumerator ToLobby(FinishCallBack iCallBack = null)
	{
		// A login made on the login screen while its scene still loads goes on once it is in.
		while (state == EScene.ToLogin)
			yield return null;
        UIs.OpenUI<UIJoystick>();

		Audio.PlayMusic(7008, 0);
		RenderSettingsController.SetRender(ERenderKind.Main, EQuality.None);
		switch( state )
		{
		case EScene.Login:		
			state = EScene.ToLobby ;
			D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;

            Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.Login, true, true);

			UIs.OpenUI<UIMain>();
            UIs.OpenUI<UIJoystick>();
			UIs.OpenUI<UIHUD>();
            UIs.OpenUI<UIMain_interface>();

			if (!UIs.Visible<UIRoleMoreInfo>())
			{
				UIs.OpenUI<UIChat>();
			}
			
            state = EScene.Lobby;

			yield return null ;

			while (UIs.GetUI<UIMain>() == null)
			{
				yield return null;
			}
			
			// The enter-city request is sent only after UIMain exists, checked each frame.
			Singleton<Role>.Inst.SendToEnterCity( 0 ) ;

            yield break;

		case EScene.CreateRole:
			UIs.FreeUI<UICreateRole>() ;
            Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.Login, true, true);
            UIs.current.m_UILightController.gameObject.SetActive(false);

			UIs.OpenUI<UIMain>() ;
            UIs.OpenUI<UIJoystick>();
			UIs.OpenUI<UIHUD>() ;
            UIs.OpenUI<UIMain_interface>();

			if (!UIs.Visible<UIRoleMoreInfo>())
			{
				UIs.OpenUI<UIChat>();
			}

            state = EScene.Lobby;

			yield return null ;

			while (UIs.GetUI<UIMain>() == null)
			{
				yield return null;
			}

			Singleton<Role>.Inst.SendToEnterCity( 0 ) ;
			yield break;

		// m_IsTownSize picks the way back. If it is neither Lobby nor World, only the shared tail
		// runs: the state goes from ToLobby to Lobby and the callback is not called.
		case EScene.Game:
			state = EScene.ToLobby ;

			D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;
            if (Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.Lobby)
            {
                UIs.OpenUI<UIMain>();
                m_IsStageID = false;
                UIs.OpenUI<UIJoystick>();

                UIs.OpenUI<UIHUD>();
                UIs.OpenUI<UIMain_interface>();
                if (!UIs.Visible<UIRoleMoreInfo>())
                {
                    UIs.OpenUI<UIChat>();
                }
                state = EScene.Lobby;
                yield return null;

                while (UIs.GetUI<UIMain>() == null)
                {
                    yield return null;
                }

                Singleton<Role>.Inst.SendToEnterCity(0);
                if (iCallBack != null)
                {
                    iCallBack();
                }
                yield break;
            }

            else if(Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.World)
            {
                yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.World, 0, 0, 0)).coroutine;
                
                if (iCallBack != null)
                {
                    iCallBack();
                }
            }

            break;

		case EScene.Multiplayer:
			state = EScene.ToLobby ;

			D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;


			Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.City, true, true);

            // UIMain is used here without a null check, so it must already exist when leaving
            // Multiplayer.
            UIs.GetUI<UIMain>().UpdataUI(false,true);
			yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.Lobby, 1, 0, 0)).coroutine;
			Singleton<Role>.Inst.SendToEnterCity( 0 ) ;

			yield return null ;
            UIs.GetUI<UIMain>().UpdataUI(true,true);
			break;
		
		// Already heading to multiplayer: only the shared tail runs.
		case EScene.ToMultiplayer:
			break;

		}

		yield return null ;
        UIs.OpenUI<UIJoystick>();

		UIs.OpenUI<UIHUD>() ;
        UIs.OpenUI<UIMain_interface>();

		if (!UIs.Visible<UIRoleMoreInfo>())
		{
			UIs.OpenUI<UIChat>();
		}
		
		state = EScene.Lobby ;

        Application.targetFrameRate = 20 ;
	}
	
	/// <summary>
	/// From Login this hands off to CreateRoleToGame, which starts ToGame again. By then the state
	/// is ToGame, so the second run matches no case, opens the battle UI for the stage and ends in
	/// Game.
	/// </summary>
	public static IEnumerator ToGame( EOtherTeamIndex i_PVP = EOtherTeamIndex.Non )
	{
        UIs.CloseUI<UIJoystick>();

        UIs.GetUI<UIHUD>().ShowAllHUD(true);

        CameraController.Inst.m_Camera.cullingMask = -4129;


        switch( state )
		{
		case EScene.Login:
			UIs.CloseUI<UILogin>() ;//2013 1205 

			yield return null ;
			state = EScene.ToGame ;

			D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;

		    Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.Login, true, true);
            Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.City, true, true);
            UIs.current.m_UILightController.gameObject.SetActive(false);
            CameraController.Inst.ShowCamera(true, 0.01f, 1000);
			yield return null ;

			CoroutineMgr.StartCoroutineEx( CreateRoleToGame() ) ;
			yield break ;

		case EScene.Lobby:
			CoroutineMgr.StartCoroutineEx( LobbyToGame() ) ;
			UIs.CloseUI<UIMain_interface>();
			break ;

		case EScene.Multiplayer:
			CoroutineMgr.StartCoroutineEx( MultiplayerToGame() ) ;
			UIs.CloseUI<UIMain_interface>();
			break ;
		}

		yield return null;

		// Arena opens the PVP battle UI with i_PVP, WorldBoss and GuildChallenge open no battle UI
		// here, and every other kind opens UIBattle.
		switch (Singleton<Stage>.Inst.kind)
		{
		case EStage.Arena:
            UIs.OpenUI<UIBattle_PVP>(i_PVP);
			break;

		case EStage.WorldBoss:
		case EStage.GuildChallenge:
			break;

		default:
			UIs.OpenUI<UIBattle>();
			break;
		}

		
		UIs.OpenUI<UIHUD>() ;
		UIs.OpenUI<UIChat>();

		state = EScene.Game ;

        Application.targetFrameRate = 30;

	}
	
	/// <summary>
	/// The stage is entered with server verification before the scene change. From Lobby, Game or
	/// Multiplayer the City scene is loaded with the given ids; any other state skips the scene
	/// change but still opens the UI and ends in Multiplayer.
	/// </summary>
	public static IEnumerator ToMultiplayer(ushort stageId, ushort zoneId, ushort activityId, FinishCallBack iCallBack = null)
	{
		if (iCallBack != null)
		{
			m_ToMultiplayerEndCall = iCallBack;
		}
        UIs.OpenUI<UIJoystick>();
		Audio.PlayMusic(Consts.BGMusic_Lobby, 0);
		RenderSettingsController.SetRender(ERenderKind.City, EQuality.None);
        

		Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.Lobby, false, false);

		BattleManager.EnterStage( stageId , ProtocolIndex.LeaveTown , EVerifier.Server , (BattleManager.BattleType)EStage.Dungeon ) ;

		switch( state )
		{
		case EScene.Lobby:

			state = EScene.ToMultiplayer ;

			UIs.GetUI<UIMain>().UpdataUI(false,true);
			yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.City, stageId, zoneId, activityId)).coroutine;
			yield return null ;

			UIs.GetUI<UIMain>().UpdataUI(true,true);
			break;

		case EScene.Game:
			state = EScene.ToMultiplayer ;

			D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;

			yield return CoroutineMgr.StartCoroutineEx( Singleton<Stage>.Inst.ChangeScene( EStaticScene.City , stageId , zoneId , activityId ) ).coroutine ;

			yield return null ;

            break;
        case EScene.Multiplayer:

            yield return CoroutineMgr.StartCoroutineEx( Singleton<Stage>.Inst.ChangeScene( EStaticScene.City , stageId , zoneId , activityId ) ).coroutine ;

			yield return null ;

			UIs.GetUI<UIMain>().m_MBypass.SetActive( false ) ;
			break ;
		}

		UIs.OpenUI<UIHUD>() ;

		if(  !Singleton<MRealPVPManage>.Inst.Hide_interface )
		{
			UIs.OpenUI<UIMain_interface>();
		}

		UIs.OpenUI<UIChat>();

		yield return null;

		// Chat is closed again if the role info panel is showing, matching the other transitions,
		// which skip chat in that case.
		if (UIs.GetUI<UIRoleMoreInfo>() !=  null && UIs.Visible<UIRoleMoreInfo>())
		{
			UIs.CloseUI<UIChat>();
		}


		// The stored callback runs after the UI is set up and just before the state becomes
		// Multiplayer, then it is cleared.
		if (m_ToMultiplayerEndCall != null)
		{
			m_ToMultiplayerEndCall();
			m_ToMultiplayerEndCall = null;
		}

		state = EScene.Multiplayer ;
	}

    #region START
	/// <summary>
	/// Each stage sets Loadstate before it runs, so an early exit leaves Loadstate short of
	/// Complete, which ToLoadData checks.
	/// </summary>
	public static IEnumerator PlayLogoToLoadData()
	{
		state = EScene.ToLoadData ;

		D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;

		if (Network.player.ipAddress.ToString().Equals("0.0.0.0"))
		{
			ClientSocket.Inst.OpenDisconnectChckBox(false);
			yield break;
		}

		// These SDKs start only on the first load; isFirstLoad is cleared at the end, so the timer
		// and plugins likewise start once.
		if (isFirstLoad)
		{
			Singleton<FBs>.Inst.FBInit();
            TalkingData.Start();
		}       

		RMSGlobal.ResetRMS();

		yield return CoroutineMgr.StartCoroutineEx(RMSGlobal.LoadResourcePath()).coroutine;

		// The version state is checked after the resource path loads, again after the FTP list,
		// and again after the assets load.
		if(!RMSGlobal.CheckVersionState(true))
		{
			yield break;
		}

		// Retries the FTP list load until it succeeds, with no retry limit.
		while(!Data.Inst.IsLoadFTPTxt) 	//直到成功抓取FTP檔案清單
		{
			yield return CoroutineMgr.StartCoroutineEx(Data.Inst.LoadFTPtxt()).coroutine;
		}
		
		D.Log( "RMS狀態:" + RMS.VersionState.ToString() ) ;
		// 驗證版本有錯直接府回錯誤
		
		if(!RMSGlobal.CheckVersionState(true))
		{
			yield break;
		}
		
		yield return null;

		Loadstate = EGameState.LoadAssets ;
		yield return CoroutineMgr.StartCoroutineEx( RMS.StartLoad() ).coroutine ;

		if( !RMSGlobal.CheckVersionState(true)  )
		{
			yield break;
		}		
		
        UIs.GetUI<UIWaiting>().InitTexture();

		Loadstate = EGameState.LoadData ;
		yield return CoroutineMgr.StartCoroutineEx( Data.Inst.StartLoad() ).coroutine ;

		Loadstate = EGameState.LoadUI ;
		yield return CoroutineMgr.StartCoroutineEx( UIs.StartLoad() ).coroutine ;

		Loadstate = EGameState.LoadCoimbineInfo;
		yield return CoroutineMgr.StartCoroutineEx(CombineManager.StartLoad()).coroutine;

        yield return CoroutineMgr.StartCoroutineEx(TextureManager.DLADThanSave()).coroutine;

        yield return CoroutineMgr.StartCoroutineEx(Singleton<Role>.Inst.LoadDefaultPosInCity()).coroutine;
		
		// Complete is set before unused assets are unloaded and file hashes are loaded; those
		// steps still finish before this coroutine returns to ToLoadData.
		Loadstate = EGameState.Complete ;

		yield return Resources.UnloadUnusedAssets() ;

        yield return CoroutineMgr.StartCoroutineEx(FileVerify.LoadFileHash(false)).coroutine;

		GC.Collect() ;
		
		Singleton<Stage>.Inst.Initialize() ;

		if (isFirstLoad)
		{
			
			isFirstLoad = false;
			StageTimer.StartTimer();
			Singleton<PluginManager>.Inst.InitPlugin();
		}
    }
    #endregion

	public static IEnumerator LoadDataToContract()
	{
		state = EScene.ToContract ;
		
		UIs.OpenUI<UIContract>() ;


		yield return null;
	}

	/// <summary>
	/// Waits until the stage has finished loading, then opens the login UI with its argument set to
	/// true.
	/// </summary>
	public static IEnumerator LoadDataToLogin()
	{
		state = EScene.ToLogin ;

        Notifications.Init();
		
		while( Singleton<Stage>.Inst.state == EStageState.Loading )
		{
			yield return null ;
		}

		UIs.OpenUI<UILogin>(true) ;
		yield return null ;
	}



	public static IEnumerator LoginToCreateRole()
	{
		state = EScene.ToCreateRole ;
		D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;

		Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.Login, false, false);

		yield return null ;
	}
	
	/// <summary>
	/// The first stage after role creation is fixed at 102; the stage change and ToGame are both
	/// started before the stage is entered with client verification.
	/// </summary>
	public static IEnumerator CreateRoleToGame()
	{
        Singleton<Role>.Inst.m_CurPuzzleID = 102;
        m_IsStageID = true;
        Singleton<Role>.Inst.m_IsDialogueSign = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Data.Inst.stageData[Singleton<Role>.Inst.m_CurPuzzleID].m_StageSign);
		BattleManager.m_TreasureNum = 0;

        DamageCalculate.SetRandomIndex(1, 65535);

		Singleton<Stage>.Inst.ChangeStage( Singleton<Role>.Inst.m_CurPuzzleID, 0, EActivityType.None);
		CoroutineMgr.StartCoroutineEx( ToGame() ) ;

		
		Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.World, true, true);
		BattleManager.EnterStage( Singleton<Role>.Inst.m_CurPuzzleID , new ProtocolIndex( 10 , 59 ) , EVerifier.Client , (BattleManager.BattleType)EStage.Dungeon ) ;

        StageData _Data;
        if (Data.Inst.stageData.TryGetValue(Singleton<Role>.Inst.m_CurPuzzleID, out _Data))
        { Singleton<Role>.Inst.m_IsDialogueSign = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray,_Data.m_StageSign); }


        yield return null ;


	}	
	
	/// <summary>
	/// Like MultiplayerToGame, this only marks ToGame and sets a scene visibility; ToGame finishes
	/// the switch.
	/// </summary>
	public static IEnumerator LobbyToGame()
	{
		state = EScene.ToGame ;
		
		D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;		
		
		Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.Lobby, false, false);
		yield return null ;
	}

	public static IEnumerator MultiplayerToGame()
	{
		state = EScene.ToGame ;
		D.Log( "[ff0000]-----------目前遊戲狀態" + state.ToString() + "----------[-]" ) ;		

		Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.City, true, true);
		
		yield return null;
	}

	/// <summary>
	/// Notifications are scheduled only when the state is Login or later in the enum's order.
	/// </summary>
	private void OnDestroy()
	{
        TalkingData.End();
        if (state >= EScene.Login)
        {
            Notifications.SetNotificationsTime();
        }
	}

	//smart 重開遊戲再內恢
	private static void RetryCallback( UICheckBox.ECheckResult result , object param , bool extraCheck )
	{		
		switch( result )
		{
		case UICheckBox.ECheckResult.True:
			Application.Quit() ;
			break;
			
		case UICheckBox.ECheckResult.False:
			break;
			
		default:
			return ;
		}
		
		UIs.CloseUI<UICheckBox>()  ;		
	}

	//off按鈕：離開遊戲
	private void QuitCheckCallback( UICheckBox.ECheckResult result , object param , bool extraCheck )
	{		
		switch( result )
		{
		case UICheckBox.ECheckResult.True:
			Application.Quit() ;
			break;
			
		case UICheckBox.ECheckResult.False:
			break;
			
		default:
			return ;
		}

		UIs.CloseUI<UICheckBox> () ;		
	}

	/// <summary>
	/// Acts only on True. It resets each panel that is loaded, resets the singletons, closes all UI
	/// and starts ToLogin. Then it clears queued socket and battle commands, stops the battle,
	/// destroys the guide singleton and saves settings.
	/// </summary>
	public static void DisconnectCheckCallback( UICheckBox.ECheckResult result , object param = null , bool extraCheck = false )
	{
        if (result != UICheckBox.ECheckResult.True)
        {
            return;
        }

        SquencerMgr.Skip();

        UIs.CloseUI<UICheckBox>();

        m_IsStageID = false;

        if (UIs.GetUI<UILogin>() != null)
        {
            UIs.GetUI<UILogin>().m_IsPlayWhiteBG = true;
            UIs.GetUI<UILogin>().UpdateAccount();
            UIs.GetUI<UILogin>().m_TWLoginBtn.isEnabled = true;
        }

        if (UIs.GetUI<UIMain>() != null && UIs.GetUI<UIMain>().m_Main_NPC.gameObject.activeSelf)
        {
            UIs.GetUI<UIMain>().ReturnUI();
        }

        if (UIs.GetUI<UIWelfare_Surprise>() != null)
        {
            UIs.FreeUI<UIWelfare_Surprise>();
        }

        if (UIs.GetUI<UIMyRoles>() != null)
        {
            UIs.GetUI<UIMyRoles>().InitSet();
        }

        if (UIs.GetUI<UIRoleMoreInfo>() != null)
        {//初始化角色頭像(通知更新起始事件)
            UIs.GetUI<UIRoleMoreInfo>().InitSet();
        }

        if (UIs.GetUI<UIPermanentRed>() != null)
        {
            UIs.GetUI<UIPermanentRed>().InitSet();
        }

        if (UIs.GetUI<UISophisticated>() != null)
        {
            UIs.GetUI<UISophisticated>().InitSet();
        }

		if (UIs.GetUI<UIBloody_Octagon>() != null)
		{
			UIs.GetUI<UIBloody_Octagon>().DisconnectSet();
		}
        if (UIs.GetUI<UIExploits>() != null)
        {
            UIs.GetUI<UIExploits>().DisconnectSet();
        }

        UIDebug.m_IsShowLog = false;

        Singleton<SaleManager>.Inst.Reset();
        Singleton<SevenDayManager>.Inst.Reset();
        Singleton<GuildChallengeSingleton>.Inst.ResetData();

        Singleton<Role>.Inst.m_IsDialogueSign = false;

        CameraController.Inst.InitSet();
        // CloseAll comes after the per-panel resets, so those resets act on panels that are still
        // loaded.
        UIs.CloseAll();
        
        

        // Started here without being awaited; the remaining cleanup runs before the coroutine goes
        // past its first yield.
        CoroutineMgr.StartCoroutineEx(ToLogin());

        ClientSocket.Inst.ClearSaveCommand();

        BattleManager.ClearSaveCommand(null);

        BattleManager.Inst.Stop();

        Singleton<RookieGuideMgr>.DestroyInst();

        Setting.Inst.Save();
	}
	
	/// <summary>
	/// Changes to stage 0 and waits until the stage has left the Loading state.
	/// </summary>
	public static IEnumerator Restart()
	{
        Singleton<Stage>.Inst.ChangeStage(0, 0, EActivityType.None);

		while( Singleton<Stage>.Inst.state == EStageState.Loading )
		{
			yield return null ;
		}
	}

	/// <summary>
	/// The box is closed for every result; only True quits.
	/// </summary>
	public static void QuitAppCheckCallback( UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
        
		UIs.CloseUI<UICheckBox>();

		switch( result )
		{
			case UICheckBox.ECheckResult.True:
                D.Log( "-------離開遊戲--------" );
                Application.Quit();
			break;
		}
	}

    /// <summary>
    /// Any focus change closes the waiting panel that was opened for the Facebook SDK.
    /// </summary>
    private void OnApplicationFocus()
    {
		UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.FacebookSDK);
    }

    private void OnApplicationPause(bool iPause)
    {
        // Notifications are scheduled only on pausing (not resuming), and only once the state is
        // Login or later.
        if (iPause && state >= EScene.Login)
        {
            Notifications.SetNotificationsTime();
        }
    }

    private void OnApplicationQuit()
    {
        // Settings are saved on quit, as they are after a disconnect.
        Setting.Inst.Save();
    }
}
