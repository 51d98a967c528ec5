using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every screen. UIs loads the view, calls CompleteLoad once, and then shows and hides
/// the screen through SetVisible; the screen itself answers through CanOpenUI, OnOpenUI and
/// OnCloseUI.
/// </summary>
public class UIController : MonoBehaviour
{
	/// <summary>
	/// Screens with havePrevious take part in UIs' back-stack: opening one hides the screen on
	/// top, closing it shows that screen again.
	/// </summary>
	public bool havePrevious = false;

	/// <summary>
	/// Static screens are never counted nor evicted by UIs' limit on loaded screens.
	/// </summary>
	public bool isStaticInScene = false;

	/// <summary>
	/// The open animation of the "Animation" child is played on each open while this is set.
	/// </summary>
	protected bool m_IsCheckAni = true;

	private DateTime m_OpenTime = DateTime.MinValue;

	private bool m_IsDownload = false;

	private bool m_IsClosing = false;

	/// <summary>
	/// Screens recorded here were left for a popup and are opened again, with the parameters
	/// they had, when this screen comes back from the back-stack.
	/// </summary>
	private List<KeyValuePair<Type, object[]>> m_PopupRecords = new List<KeyValuePair<Type, object[]>>();

	public DateTime openTime
	{
		get { return m_OpenTime; }
		set { m_OpenTime = value; }
	}

	public bool isVisible
	{
		get { return gameObject.activeSelf; }
	}

	/// <summary>
	/// True for a view that came from a downloaded bundle; UIs unloads those with the bundles.
	/// </summary>
	public bool isDownload
	{
		get { return m_IsDownload; }
	}

	public void CompleteLoad(bool iIsDownload)
	{
		m_IsDownload = iIsDownload;
		OnLoadComplete();
		// A loaded screen stays hidden until UIs opens it.
		gameObject.SetActive(false);
	}

	public virtual bool CanOpenUI(params object[] paramList)
	{
		return true;
	}

	public void SetVisible(bool iVisible, bool iCallByPrevious, params object[] paramList)
	{
		if (iVisible)
		{
			// The back-stack reshows a screen only when it is hidden: a screen that closes another
			// while it opens would otherwise open itself again without end.
			if (iCallByPrevious && isVisible)
				return;
			openTime = DateTime.Now;
			gameObject.SetActive(true);
			if (m_IsCheckAni)
			{
				PlayOpenAnimation();
			}
			OnOpenUI(iCallByPrevious, paramList != null ? paramList : new object[0]);
			if (iCallByPrevious)
			{
				Popup_Reopen();
			}
		}
		else if (!m_IsClosing)
		{
			// A screen that closes itself (or its callers) while closing is already on its way out.
			m_IsClosing = true;
			try
			{
				if (OnCloseUI(paramList))
				{
					gameObject.SetActive(false);
				}
			}
			finally
			{
				m_IsClosing = false;
			}
		}
	}

	protected virtual void OnLoadComplete()
	{
	}

	protected virtual void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
	}

	/// <summary>
	/// Returns false to keep the screen open.
	/// </summary>
	protected virtual bool OnCloseUI(params object[] paramList)
	{
		return true;
	}

	public Transform FindChild(string iPath)
	{
		return transform.Find(iPath);
	}

	public static Transform FindChild(GameObject iObj, string iPath)
	{
		return iObj.transform.Find(iPath);
	}

	public void Popup_Clear()
	{
		m_PopupRecords.Clear();
	}

	public void Popup_AddRecord<T>(params object[] paramList)
	{
		m_PopupRecords.Add(new KeyValuePair<Type, object[]>(typeof(T), paramList));
	}

	private void Popup_Reopen()
	{
		if (m_PopupRecords.Count == 0)
		{
			return;
		}
		KeyValuePair<Type, object[]>[] records = m_PopupRecords.ToArray();
		m_PopupRecords.Clear();
		for (int i = 0; i < records.Length; ++i)
		{
			UIs.OpenUI(records[i].Key, records[i].Value);
		}
	}

	private void PlayOpenAnimation()
	{
		Transform child = transform.Find("Animation");
		if (child == null)
		{
			return;
		}
		Animation openAnimation = child.GetComponent<Animation>();
		if (openAnimation != null)
		{
			openAnimation.Play();
		}
	}
}
