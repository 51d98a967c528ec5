/*
 * Shows the fight-result panel. OnOpenUI checks and stores a result type, a message and two
 * callbacks, plus optional captions for the two buttons. SetResultDisplay then hides
 * UIMain_interface, shows only the buttons whose caption text is non-empty, and turns on the
 * success or fail effect. Each button runs its stored callback and then reopens UIMain_interface.
 */
using UnityEngine;
using System;

/// <summary>
/// 戰鬥結果 UI.
/// </summary>
public class UIFightResult : UIController
{
	/// <summary>
	/// OpenUI 所需的最小參數數量.
	/// </summary>
	private const int Minimum_Param_Needed = 4;
	// Inspector.
	public UILabel m_LabelMessage;
	public UIButton m_BtnClose;
	public UILabel m_LabelClose;
	public UIButton m_BtnRedo;
	public UILabel m_LabelRedo;
	public GameObject m_SuccessEffectObj;
	public GameObject m_FailEffectObj;
	// Private.
	private EFightResult m_FightResultType;
	/// <summary>
	/// Run by the close button; it comes from paramList[2].
	/// </summary>
	private Action m_CloseAction;
	/// <summary>
	/// Run by the redo button; it comes from paramList[3].
	/// </summary>
	private Action m_ReboAction;

	/// <summary>
	/// 加載 UI 完成.
	/// </summary>
	protected override void OnLoadComplete() 
	{ 
		base.OnLoadComplete();
		
		D.Log("Base.OnLoadComplete() at UIFightResult.");
		
		// The click handlers are wired once, after loading, not on every opening.
		UIEventListener.Get(m_BtnClose.gameObject).onClick = OnClick_CloseUI;
		UIEventListener.Get(m_BtnRedo.gameObject).onClick = OnClick_Redo;
	}
	
	/// <summary>
	/// 打開 UI 動畫開始前.
	/// </summary>
	/// <param name="callByPrevius"> 調用是否為上一個介面 </param>
	/// <param name="paramList">
	/// 參數列表，(1)結果型態[EFightResult], (2)文字[String], 
	/// (3)關閉的 Action[Action], (4)重來的 Action[Action], (5)關閉文字[String], (6)重來文字[String]
	/// </param>
	protected override void OnOpenUI(bool callByPrevius, object[] paramList) 
	{
		base.OnOpenUI(callByPrevius, paramList);
		
		D.Log("Base.OnOpenUI() at UIFightResult.");
		
		// 參數防呆.
		if ( paramList.Length < Minimum_Param_Needed ) 
		{
			// Each failed check logs an error and returns before anything is stored, so the panel
			// keeps the values from its previous opening.
			D.LogError("Param.Length Error.");
			return;
		}
		if ( paramList[ 0 ] is EFightResult == false ) 
		{
			D.LogError("Param[0] Error.");
			return;
		}
		if ( (paramList[ 1 ] is string == false) && (paramList[ 0 ] is string == false) ) 
		{
			D.LogError("Param[1] Error.");
			return;
		}
		if ( paramList[ 2 ] is Action == false ) 
		{
			D.LogError("Param[2] Error.");
			return;
		}
		if ( paramList[ 3 ] is Action == false ) 
		{
			D.LogError("Param[3] Error.");
			return;
		}
		// 暫存參數.
		m_FightResultType = (EFightResult)( (int)paramList[ 0 ] );
		m_LabelMessage.text = (string)paramList[ 1 ];
		m_CloseAction = (Action)paramList[ 2 ];
		m_ReboAction = (Action)paramList[ 3 ];
		// The captions are optional and are overwritten only when passed. Example: with 5
		// parameters only the close caption is set, and the redo label keeps its earlier text,
		// which then decides that button's visibility.
		if ( paramList.Length >= Minimum_Param_Needed + 1 ) 
		{
			m_LabelClose.text = ( paramList[ Minimum_Param_Needed ] ) as string;
		}
		if ( paramList.Length >= Minimum_Param_Needed + 2 ) 
		{
			m_LabelRedo.text = (paramList[ Minimum_Param_Needed + 1 ]) as string;
		}
		SetResultDisplay();
	}

	/// <summary>
	/// 設定顯示結果樣貌.
	/// </summary>
	private void SetResultDisplay() 
	{
		UIs.CloseUI<UIMain_interface>();
		// 依據文字是否為空，設置按鈕是否隱藏.
		m_BtnClose.SetActive( !m_LabelClose.text.IsNullOrEmpty() );
		m_BtnRedo.SetActive( !m_LabelRedo.text.IsNullOrEmpty() );
		// 特效與結果有效物件.
		m_SuccessEffectObj.SetActive( false );
		m_FailEffectObj.SetActive( false );
		// 結果類型.
		if ( m_FightResultType == EFightResult.Success ) 
		{
			m_SuccessEffectObj.SetActive( true );
		}
		else if ( m_FightResultType == EFightResult.Fail ) 
		{
			m_FailEffectObj.SetActive( true );
		}
	}
	
	/// <summary>
	/// 點擊『關閉』按鈕.
	/// </summary>
	/// <param name="iButton"></param>
	private void OnClick_CloseUI(GameObject iButton) 
	{
		// The callback runs before UIMain_interface is reopened.
		m_CloseAction();
		UIs.OpenUI<UIMain_interface>();
	}

	/// <summary>
	/// 點擊『重來』按鈕.
	/// </summary>
	/// <param name="iButton"></param>
	private void OnClick_Redo(GameObject iButton) 
	{
		m_ReboAction();
		UIs.OpenUI<UIMain_interface>();
	}
}
