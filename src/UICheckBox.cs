using UnityEngine;

/// <summary>
/// The yes/no dialog. OpenUI parameters: title, content, yes text, no text, third button text,
/// CheckCallback, a param handed back to the callback, an extra message line and the extra
/// check handed back to the callback. A button whose text is empty stays hidden. The callback
/// closes the dialog itself; without one, any button closes it.
/// </summary>
public class UICheckBox : UIController
{
	public enum ECheckResult
	{
		True,
		False,
		Cancel,
		Yes = True,
		eYes = True,
		YES = True,
		OK = True,
		No = False,
	}

	public delegate void CheckCallback(ECheckResult result, object param, bool extraCheck);

	public UILabel m_Lab_Title;
	public UILabel m_Lab_Content;
	public GameObject m_Btn_Yes;
	public UILabel m_Lab_Yes;
	public GameObject m_Btn_No;
	public UILabel m_Lab_No;
	public GameObject m_Btn_Text;
	public UILabel m_Lab_Text;
	public UILabel m_Lab_Extra;

	private CheckCallback m_Callback;
	private object m_Param;
	private bool m_ExtraCheck;

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		base.OnOpenUI(callByPrevius, paramList);

		m_Lab_Title.text = GetText(paramList, 0);
		m_Lab_Content.text = GetText(paramList, 1);
		SetButton(m_Btn_Yes, m_Lab_Yes, GetText(paramList, 2));
		SetButton(m_Btn_No, m_Lab_No, GetText(paramList, 3));
		SetButton(m_Btn_Text, m_Lab_Text, GetText(paramList, 4));
		m_Callback = paramList.Length > 5 ? paramList[5] as CheckCallback : null;
		m_Param = paramList.Length > 6 ? paramList[6] : null;
		string extra = GetText(paramList, 7);
		m_Lab_Extra.text = extra;
		m_Lab_Extra.gameObject.SetActive(extra.Length > 0);
		m_ExtraCheck = paramList.Length > 8 && paramList[8] is bool && (bool)paramList[8];
	}

	public void Yes_OnClick()
	{
		Answer(ECheckResult.True);
	}

	public void No_OnClick()
	{
		Answer(ECheckResult.False);
	}

	public void Cancel_OnClick()
	{
		Answer(ECheckResult.Cancel);
	}

	private void Answer(ECheckResult iResult)
	{
		if (m_Callback == null)
		{
			UIs.CloseUI<UICheckBox>();
			return;
		}
		m_Callback(iResult, m_Param, m_ExtraCheck);
	}

	private static string GetText(object[] iParamList, int iIndex)
	{
		string text = iParamList.Length > iIndex ? iParamList[iIndex] as string : null;
		return text != null ? text : string.Empty;
	}

	private static void SetButton(GameObject iButton, UILabel iLabel, string iText)
	{
		iLabel.text = iText;
		iButton.SetActive(iText.Length > 0);
	}
}
