/*
 * A help button that opens its own tutorial page.
 */
using UnityEngine;

/// <summary>
/// 問號按鈕: 開啟自己那一頁說明.
/// </summary>
public class MOpenTutorial : MonoBehaviour
{
	public byte m_TutorialPage;

	public void OnClick_OpenUI()
	{
		UIs.OpenUI<UITutorial>(m_TutorialPage);
	}
}
