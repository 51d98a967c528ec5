/*
 * Shows a download panel for a set of bundle packages. Opening it with a package array starts a
 * coroutine that downloads them, while Update copies the download progress into the bar and
 * slider. The panel closes itself when the download ends. On success the caller's callback runs
 * once; on failure a check box opens instead.
 */
using UnityEngine;
using System.Collections;

public class UIDLAssetsBundle : UIController
{
	public delegate void Callback();
	
	Callback	m_CallBack;
	
	[SerializeField]
	private UILabel	m_Label_Title;
	[SerializeField]
	private UILabel m_Label_Info;
	[SerializeField]
	private UILabel	m_Label_DLBar;
	[SerializeField]
	private UISlider	m_Slider;
	
	private	EBundlePackage[] m_DLBundlePackageAy = null;
	private void Update()
	{
		// Progress is copied only while the global state is DLingZip, so in other states the bar
		// keeps its last value.
		if ( RMSGlobal.m_RMSState == ERMSState.DLingZip )
		{
			m_Label_DLBar.text = string.Format( "{0} {1}", RMS.loadText, RMSGlobal.m_CurFileProgressStr );
			m_Slider.value = RMSGlobal.m_CurFilePercent;
		}
	}

	protected override void OnLoadComplete()
	{
		base.OnLoadComplete();
		isStaticInScene = true;
		
		m_Label_Title.text = Text.Get( 544 );
		m_Label_Info.text = Text.Get( 545 );
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		base.OnOpenUI(callByPrevius, paramList);
		
		if (paramList.Length > 0)
		{
			m_Label_DLBar.text = string.Empty;
			m_Slider.value = 0;
			
			m_DLBundlePackageAy = (EBundlePackage[])paramList[0];
		}
		if (paramList.Length > 1)
			m_CallBack = (Callback)paramList[1];
		// The text ids must be passed boxed as uint, because any other boxed numeric type makes
		// this unboxing cast throw.
		if (paramList.Length > 2)
			m_Label_Title.text = Text.Get( (uint)paramList[2] );
		if (paramList.Length > 3)
			m_Label_Info.text = Text.Get( (uint)paramList[3] );
		
		// An empty package array closes the panel at once, and no download starts.
		if (m_DLBundlePackageAy.Length > 0)
			CoroutineMgr.StartCoroutineEx(StartDownLoad());
		else
			UIs.CloseUI<UIDLAssetsBundle> ();
		
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		return base.OnCloseUI(paramList);
	}
	IEnumerator StartDownLoad()
	{
		D.Log("BasePackage Start Down Load");
		yield return CoroutineMgr.StartCoroutineEx(RMS.DownLoadBasePackage( m_DLBundlePackageAy )).coroutine;
		D.Log("BasePackage Down Load Finish");
		
		if ( RMSGlobal.IsDLPackage( m_DLBundlePackageAy ) == true )
		{
			Audio.PlaySound(3004);
			if (m_CallBack != null)
			{
				m_CallBack();
				// The callback is cleared after it runs so it cannot run a second time.
				m_CallBack = null;
			}
			else
				D.Log("[ERROR]m_CallBack = null");
		}
		else
		{
			UIs.OpenUI<UICheckBox>( Text.Get( 561 ),Text.Get(562), Text.Get(111),string.Empty , string.Empty, new UICheckBox.CheckCallback(RMSGlobal.Callback_Package_Disconect));
		}
		UIs.CloseUI<UIDLAssetsBundle>();
		yield return true;
	}
}
