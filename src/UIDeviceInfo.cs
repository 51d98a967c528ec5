/*
 * A debug panel shows one of four views, chosen by the first open parameter. View 1 shows device
 * score and memory, view 2 shows the log switch, view 3 shows the bundle package list with delete
 * buttons, and view 4 shows download lists fetched as JSON. The panel closes at once if opened
 * without parameters. Package deletion edits RMSGlobal's local asset list, saves it, reloads the
 * package table and redraws the package view. AddLog keeps a capped, colored, time-stamped log in
 * a label, independent of the current view.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIDeviceInfo : UIController
{
    /// <summary>
    /// Holds the view selector from paramList[0]. Values other than 1 to 4 leave all four sections
    /// as they were.
    /// </summary>
    public int m_Intent = 0;

    /// <summary>
    /// Names are collected here first and removed afterwards, because removing from the dictionary
    /// while enumerating its Values would throw.
    /// </summary>
    private List<string> _DeleteKey = new List<string>();

    /// <summary>
    /// This is the color tag put before each log entry. If AddLog gets an iColor outside 1 to 3,
    /// the previous tag is reused.
    /// </summary>
    public string m_ColorHex;

    /// <summary>
    /// Holds the concatenation of every entry in m_LogList, written whole into LogValue and rebuilt
    /// after each trim.
    /// </summary>
    public string m_GiveHimAStick;

	public UILabel Score;

	public UILabel Summary;

	public UILabel SMemory;

	public UILabel GMemory;

    public UIInput Info;

    public UILabel LogSwitch;

    public UILabel LogValue;

    public UIPanel LogPanel;

    /// <summary>
    /// Entries are kept oldest first. When a new entry arrives at 101 entries, the first 50 are
    /// dropped, leaving 51 before the new one is added.
    /// </summary>
    public List<string> m_LogList = new List<string>();

    public UILabel PackageInfomation;

    public GameObject m_ButtonBase;

    /// <summary>
    /// Holds one delete button per package. A button is matched by a GameObject name equal to the
    /// enum name, so reopening view 3 does not clone buttons twice.
    /// </summary>
    public List<GameObject> m_ButtonList;

    public UILabel m_Label_Resource;

    public UILabel m_Label_Package;

    public Transform m_Transform_DeviceInfo;

    public Transform m_Transform_DebugLog;

    public Transform m_Transform_Package;

    public Transform m_Transform_Download;

    /// <summary>
    /// These start empty so the name loops below still work if a download fails.
    /// </summary>
    private AssetInfoList m_AssetInfoList_DownloadResource = new AssetInfoList();

    private AssetInfoList m_AssetInfoList_DownloadPackage = new AssetInfoList();

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        if (1 <= paramList.Length)
        {
            // paramList[0] must be a boxed int, or the unboxing cast throws.
            m_Intent = (int)paramList[0];
        }
        else
        {
            UIs.CloseUI<UIDeviceInfo>();
            return;
        }

        switch (m_Intent)
        {
            case 1:
                m_Transform_DeviceInfo.SetActive(true);
                m_Transform_DebugLog.SetActive(false);
                m_Transform_Package.SetActive(false);
                m_Transform_Download.SetActive(false);

                this.Score.text = Singleton<DeviceInfo>.Inst.CalScore().ToString();
                this.Summary.text = Singleton<DeviceInfo>.Inst.GetDeviceSummary();
                this.SMemory.text = SystemInfo.systemMemorySize.ToString();
                this.GMemory.text = SystemInfo.graphicsMemorySize.ToString();
                this.Info.value = Singleton<DeviceInfo>.Inst.ShowDetail();
                break;
            case 2:
                m_Transform_DeviceInfo.SetActive(false);
                m_Transform_DebugLog.SetActive(true);
                m_Transform_Package.SetActive(false);
                m_Transform_Download.SetActive(false);

                this.LogSwitch.text = UIDebug.m_IsShowLog ? "關閉" : "開啟";
                break;
            case 3:
                m_Transform_DeviceInfo.SetActive(false);
                m_Transform_DebugLog.SetActive(false);
                m_Transform_Package.SetActive(true);
                m_Transform_Download.SetActive(false);

                this.ShowPackage();
                break;

            case 4:
                m_Transform_DeviceInfo.SetActive(false);
                m_Transform_DebugLog.SetActive(false);
                m_Transform_Package.SetActive(false);
                m_Transform_Download.SetActive(true);
                // Runs as a coroutine because it waits on two web requests in turn.
                CoroutineMgr.StartCoroutineEx(ShowDownloadInfo());
                break;
        }
    }

    private IEnumerator ShowDownloadInfo()
    {
        // Labels are cleared first and then rebuilt, one name per line.
        this.m_Label_Resource.text = string.Empty;
        this.m_Label_Package.text = string.Empty;
        string _URL = RMSGlobal.GetSaveDataUrl("DLResourcesList.txt");
        WWW _WWW = new WWW(_URL);
        yield return _WWW;
        // On a request error, the list from the last successful load, or the initial empty list,
        // is shown instead.
        if (string.IsNullOrEmpty(_WWW.error))
        {
            this.m_AssetInfoList_DownloadResource = JsonConvert.DeserializeObject<AssetInfoList>(_WWW.text);
        }
        _WWW.Dispose();
        _WWW = null;
        foreach (AssetsInfo iAssetInfo in this.m_AssetInfoList_DownloadResource.Infos.Values)
        {
            this.m_Label_Resource.text += iAssetInfo.Name + "\n";
        }
        this.m_Label_Resource.gameObject.GetComponent<BoxCollider>().size = new Vector2(this.m_Label_Resource.localSize.x, this.m_Label_Resource.localSize.y * 2);

        _URL = RMSGlobal.GetSaveDataUrl("DLBasePackageList.txt");
        _WWW = new WWW(_URL);
        yield return _WWW;
        if (string.IsNullOrEmpty(_WWW.error))
        {
            this.m_AssetInfoList_DownloadPackage = JsonConvert.DeserializeObject<AssetInfoList>(_WWW.text);
        }
        _WWW.Dispose();
        _WWW = null;

        foreach (AssetsInfo iAssetInfo in this.m_AssetInfoList_DownloadPackage.Infos.Values)
        {
            this.m_Label_Package.text += iAssetInfo.Name + "\n";
        }
        this.m_Label_Package.gameObject.GetComponent<BoxCollider>().size = new Vector2(this.m_Label_Package.localSize.x, this.m_Label_Package.localSize.y * 2);
    }

    private void ShowPackage()
    {
        string _Content = string.Empty;
        bool _CanDownload = false;
        // Each index 0 to Count-1 is treated as an EBundlePackage key. A missing key leaves
        // _CanDownload false, so that package shows as not downloaded.
        for (int i = 0; i < RMSGlobal.m_BundlePackageCourse.Count; i++)
        {
            RMSGlobal.m_BundlePackageCourse.TryGetValue((EBundlePackage)i, out _CanDownload);
            _Content += "\n" + ((EBundlePackage)i).ToString() + " - " + (_CanDownload ? "存在" : "未下載");

            // These marker entries still appear in the text but get no delete button.
            if (i == (int)EBundlePackage.A0_None ||
                i == (int)EBundlePackage.A00_Begin ||
                i == (int)EBundlePackage.A01_Total ||
                i == (int)EBundlePackage.A02_First ||
                i == (int)EBundlePackage.A99_End)
            {
                continue;
            }

            bool _CheckButton = false;
            for (int j = 0; j < m_ButtonList.Count; j++)
            {
                if (m_ButtonList[j].name == ((EBundlePackage)i).ToString())
                {
                    _CheckButton = true;
                    break;
                }
            }

            if (_CheckButton == false)
            {
                GameObject _Button = Instantiate(m_ButtonBase) as GameObject;
                _Button.name = ((EBundlePackage)i).ToString();
                _Button.transform.parent = m_ButtonBase.transform.parent;
                _Button.transform.localScale = Vector3.one;
                // Buttons are laid out in columns of ten: x starts at -350 and moves 150 per
                // column, and y starts at 200 and drops 40 per row. For example, i = 13 gives x =
                // -200, y = 80.
                _Button.transform.localPosition = new Vector3(-350 + (i / 10 * 150), 200 - (i % 10 * 40), 0);
                _Button.FindChild("Animation/Label").GetComponent<UILabel>().text = ((EBundlePackage)i).ToString();
                m_ButtonList.Add(_Button);
            }
        }

        // The template is hidden so only the clones show.
        m_ButtonBase.SetActive(false);
        PackageInfomation.text = _Content;

        // Reloads the local asset info list in the background. The text above was built from
        // m_BundlePackageCourse, not from this list.
        CoroutineMgr.StartCoroutineEx(RMSGlobal.F12_InitPAInfoList());
    }

    /// <summary>
    /// iObj is a clicked clone whose name is the package's enum name. Every local asset whose
    /// package has that name is removed, then the saved stage may be lowered. After that, the list
    /// is saved, the package table reloaded, the save stage refreshed and the view redrawn.
    /// </summary>
    public void OnClick_DeletePackage(GameObject iObj)
    {
        _DeleteKey.Clear();
        int _iPackage = 0;
        foreach (AssetsInfo iAssetInfo in RMSGlobal.m_PAInfoList_Local.Infos.Values)
        {
            if (iAssetInfo.Package.ToString() == iObj.name)
            {
                _DeleteKey.Add(iAssetInfo.Name);
                // If no asset matches, _iPackage stays 0, so the stage check below does nothing.
                _iPackage = (int)iAssetInfo.Package;
            }
        }

        for (int i = 0; i < _DeleteKey.Count; i++)
        {
            if (RMSGlobal.m_PAInfoList_Local.Infos.ContainsKey(_DeleteKey[i]))
            {
                RMSGlobal.m_PAInfoList_Local.Infos.Remove(_DeleteKey[i]);
            }
        }

        // Only packages after A02_First can lower the save stage. For example, with package 7 and
        // SaveStageID 9, the stage becomes 6; with SaveStageID 5, it is left alone.
        if (_iPackage > (int)EBundlePackage.A02_First
            && Singleton<Setting>.Inst.SaveStageID >= _iPackage)
        {
            Singleton<Setting>.Inst.SaveStageID = (ushort)(_iPackage - 1);
        }

        RMSData _RMSData = new RMSData();
        _RMSData.F12_SaveDLResourceList();
        RMSGlobal.LoadBundlePackageCourse();
        RMSGlobal.m_IsCheckSaveStage = false;
        Function.RefreshSaveStage();
        ShowPackage();
    }

    /// <summary>
    /// Each entry is two newlines, the color tag, the server time, a dash and the text. A string
    /// iFormat is used as a format for iParamList; any other object is concatenated as is.
    /// </summary>
    public void AddLog(int iColor, object iFormat, params object[] iParamList)
    {
        switch (iColor)
        {
            case 1:
                m_ColorHex = "[FFFFFF]";
                break;
            case 2:
                m_ColorHex = "[FBEF66]";
                break;
            case 3:
                m_ColorHex = "[FF5555]";
                break;
        }

        string _Content = string.Empty;
        if (iFormat is string)
        {
            _Content = "\n\n" + m_ColorHex + Singleton<Role>.Inst.serverDateTime + " - " + string.Format((iFormat as string), iParamList);
        }
        else
        {
            _Content = "\n\n" + m_ColorHex + Singleton<Role>.Inst.serverDateTime + " - " + iFormat;
        }

        if (m_LogList.Count > 100)
        {
            // Trims the oldest half and rebuilds the joined text from what remains.
            m_LogList.RemoveRange(0, 50);
            m_GiveHimAStick = string.Empty;

            for (int i = 0; i < m_LogList.Count; i++)
            {
                m_GiveHimAStick += m_LogList[i];
            }

            // Scrolls the panel back to its start, since the text just got shorter.
            LogPanel.transform.localPosition = new Vector3(0, -25, 0);
            LogPanel.clipOffset = Vector2.zero;
        }

        m_LogList.Add(_Content);
        m_GiveHimAStick += _Content;
        LogValue.text = m_GiveHimAStick;
        // The collider is resized after every append so it follows the label's new size.
        LogValue.gameObject.GetComponent<BoxCollider>().size = new Vector2(LogValue.localSize.x, LogValue.localSize.y * 2);
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        return base.OnCloseUI(paramList);
    }

    public void OnClick_Clear()
    {
        this.LogValue.text = string.Empty;
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UIDeviceInfo>();
    }

    /// <summary>
    /// UIDebug.m_IsShowLog is static, so the switch holds across panel openings. The label text is
    /// set to match its new state.
    /// </summary>
    public void OnClick_LogSwitch()
    {
        UIDebug.m_IsShowLog = !UIDebug.m_IsShowLog;
        this.LogSwitch.text = UIDebug.m_IsShowLog ? "關閉" : "開啟";
    }
}
