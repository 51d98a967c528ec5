/*
 * Downloads game asset files and loads them at runtime. LoadAllAssets and LoadPackageAssets first
 * read the server and local JSON lists into RMSGlobal statics and compare entries by MD5. They
 * then start one async WebRequest per changed file. Callbacks on worker threads stream each file
 * to disk and report completion through a locked shared list and counter. The coroutine polls that
 * counter, merges finished entries into the local list and saves it. The loaders LoadAsync,
 * LoadResource, LoadScene and LoadSceneObj share per-bundle load state and waiting counts, and
 * unload a bundle once its last waiter finishes unless it is locked; they look names up in
 * AssetsInfoList, which LoadAllAssets fills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

[Serializable]
public partial class RMSData  {
    // 影響所有Load Resource,Load Prefab,Load Texture
    private LoadInfo loading = new LoadInfo();
    private static Dictionary<string, int> vr;
    //取得Server 到目前為止所累積下載的檔案大小
    public float downloadFile;
    //取得Server 到目前為止所累積下載的檔案總數
    public float totalFile = -1;
    // 預下載的檔案資訊
    public AssetInfoList AssetsInfoList = new AssetInfoList();
    /// <summary>
    /// Set to null when LoadScene starts and assigned the LoadLevelAsync operation once the bundle
    /// is ready. It stays null if the name is not listed or the bundle fails to load, so callers
    /// polling it must handle null.
    /// </summary>
    public AsyncOperation loadSceneAsyncOperation = null;
    private bool mLoadStarted = false;
    public bool loadStarted { get { return mLoadStarted; } }
    /// <summary>
    /// Set true only at the normal end of LoadAllAssets, also when the download branch is skipped.
    /// Every early yield break in that method leaves it false.
    /// </summary>
    private bool mLoadFinished = false;
    public bool loadFinished { get { return mLoadFinished; } }
    /// <summary>
    /// Holds bundle names (AssetName values, not item names) that must stay loaded after their
    /// waiting count reaches zero. The loaders check it before calling UnloadAssets.
    /// </summary>
    private HashSet<string> mLockAssetsList = new HashSet<string>();
    //正在使用的WWW 類別集合
    private Dictionary<string, UsingWWWInfo> mUsingWWWList = new Dictionary<string, UsingWWWInfo>();
    //正在使用的資源集合
    private Dictionary<string, UsingAssetsInfo> mUsingAssetsList = new Dictionary<string, UsingAssetsInfo>();
    //正在等待使用的資源集合
    private Dictionary<string, int> mWaitingAssetsList = new Dictionary<string, int>();
    // 目前載入進度(0~1)
    public float totalProgress { get { return totalFile > 0 ? downloadFile / totalFile + loading.Progress / totalFile : 0; } }
    //重置載入動作
    public void ClearLoad() {
        // Resets only the two flags; loaded bundles, waiting counts and AssetsInfoList are left as
        // they are.
        mLoadStarted = false;
        mLoadFinished = false;
    }
    /// <summary>
    /// 去除字串
    /// </summary>
    /// <param name="path">原始字串</param>
    /// <param name="chkstr">指定去除目作</param>
    /// <param name="kind">小於0回傳左邊 大於等於0回傳右邊</param>
    public string GetSubString(string path, string chkstr, int kind) {
        // Uses the last occurrence of chkstr, and a match at index 0 is treated like no match.
        // Example with path "a/b/c.txt" and chkstr "/": kind -1 gives "a/b", kind 1 gives "c.txt",
        // and kind 0 gives "/c.txt", because kind is also the offset added to the match position.
        int _StrLoc = path.LastIndexOf(chkstr);
        if (_StrLoc <= 0) {
            return string.Empty;
        }
        if (kind < 0) {
            return path.Substring(0, _StrLoc);
        }
        return path.Substring(_StrLoc + kind);
    }
    public void AddData(string key, AssetsInfo data) {
        try {
            // A duplicate key keeps the first entry and only logs a warning; later data for the
            // same key is dropped.
            if (!AssetsInfoList.Infos.ContainsKey(key)) {
                AssetsInfoList.Infos.Add(key, data);
            } else {
                Debug.LogWarning("Repeat to add : " + data.Path);
            }
        } catch {
            // Any exception from the add, such as a null key, is logged here instead of being
            // thrown to the caller.
            Debug.LogError("Add Data Error : " + key);
        }
    }
    /// <summary>
    /// 指定檔案路徑並設定檔案大小
    /// </summary>
    /// <param name="key">檔名</param>
    /// <param name="size">檔案大小</param>
    public void SetDataSize(string key, long size) {
        // A key that is not in the list is ignored silently, with no entry created.
        if (AssetsInfoList.Infos.ContainsKey(key)) { AssetsInfoList.Infos[key].Size = size; }
    }
    /// <summary>
    /// 指定檔案路徑並設定CRC驗證碼
    /// </summary>
    /// <param name="key">檔名</param>
    /// <param name="CRC">驗證碼</param>
    public void SetDataCRC(string key, uint CRC) {
        // Same rule as SetDataSize: only existing entries are updated.
        if (AssetsInfoList.Infos.ContainsKey(key)) { AssetsInfoList.Infos[key].CRC = CRC; }
    }
    #region PackageAssets Function
    /// <summary>
    /// Downloads only the base packages named in iPackageAy. Unlike LoadAllAssets, it does not
    /// unpack the archives or read the resource list.
    /// </summary>
    public IEnumerator LoadPackageAssets(EBundlePackage[] iPackageAy)
    {
        //[Step1]確認server是否需要更新
        yield return CoroutineMgr.StartCoroutineEx(InitPAInfoList()).coroutine;

        // InitPAInfoList yields no result value; a missing server list is reported only by setting
        // RMS.VersionState, so this state check is what stops the sequence.
        if (!RMSGlobal.CheckVersionState(false))
        {
            D.Log("[Error]InitPAInfoList Not Finish!!");
            yield break;
        }

        yield return CoroutineMgr.StartCoroutineEx(DownLoadBasePackage(iPackageAy)).coroutine;

        RMSGlobal.LoadBundlePackageCourse();

        // The package lists are released after use, so any later download pass must run
        // InitPAInfoList again before DownLoadBasePackage.
        RMSGlobal.m_PAInfoList_FTP = null;
        RMSGlobal.m_PAInfoList_Local = null;
    }
    #endregion PackageAssets Function

    #region Mono Function
    public IEnumerator LoadAllAssets()
    {
        //[Step0]
        yield return CoroutineMgr.StartCoroutineEx(InitPAInfoList()).coroutine;
        if (!RMSGlobal.CheckVersionState(false))
        {
            D.Log("[Error]InitPAInfoList Not Finish!!");
            yield break;
        }

        //判斷是否要下載(在本機不下載)
        bool _IsDownLoad = false;
        // In the editor, download only happens when IsDownLoadAssetsBundle is set. When it is
        // skipped, AssetsInfoList keeps its current contents and mLoadFinished is still set at the
        // end.
        if (RMSGlobal.IsEditor && (!RMSGlobal.IsDownLoadAssetsBundle))
            _IsDownLoad = false;
        else
            _IsDownLoad = true;

        if (_IsDownLoad)
        {
            EBundlePackage[] _DLPackage = RMSGlobal.FullPackage;
            // When m_IsDownLoadAll is set, the base-package download is skipped, but DeCompress
            // below still runs on whatever the local package list holds.
            if (!RMSGlobal.m_IsDownLoadAll)
            {
                //[Step2]載入Global使用的BasePackageList
                yield return CoroutineMgr.StartCoroutineEx(DownLoadBasePackage(_DLPackage)).coroutine;
                if(!RMSGlobal.CheckVersionState(false))
                {
                    D.Log("[Error]DownLoadBasePackage Not Finish!!");
                    yield break;
                }
                RMSGlobal.LoadBundlePackageCourse();
            }

            // Unpacks every local package entry whose IsCompress flag is false, which includes the
            // server entries just merged in by DownLoadBasePackage. Progress is saved back to
            // BasePackageList.
            yield return CoroutineMgr.StartCoroutineEx(DeCompress(RMSGlobal.m_PAInfoList_Local, "BasePackageList", ".zfp")).coroutine;

            //[Step3]初始化RS List
            yield return CoroutineMgr.StartCoroutineEx(InitRSInfoList()).coroutine;
            if (!RMSGlobal.CheckVersionState(false))
            {
                D.Log("[Error]InitRSInfoList Not Finish!!");
                yield break;
            }

            //[Step4]載入Game使用的AssetBundle
            TimeTools _TT = new TimeTools("DL Assets Bundle");
            // Needs both resource lists from InitRSInfoList; it reads m_RSInfoList_FTP and
            // m_RSInfoList_Local without null checks.
            yield return CoroutineMgr.StartCoroutineEx(LoadFromAssetsBundle()).coroutine;
            if (!RMSGlobal.CheckVersionState(false))
            {
                D.Log("[Error]LoadFromAssetsBundle Not Finish!!");
                yield break;
            }
            _TT.Stop();

            //[Step5]
            AssetsInfoList = RMSGlobal.m_RSInfoList_FTP;
     
        }

        // All download statics are cleared here; the server list object survives only through
        // AssetsInfoList.
        RMSGlobal.m_RSInfoList_FTP = null;
        RMSGlobal.m_RSInfoList_Local = null;
        RMSGlobal.m_PAInfoList_FTP = null;
        RMSGlobal.m_PAInfoList_Local = null;
        RMSGlobal.m_DownLoadList = null;

        mLoadFinished = true;
    }
    private IEnumerator InitRSInfoList()
    {
        string _URL = string.Empty;

        //[Step0]取得server RS List
        _URL = RMSGlobal.GetServerListUrl(string.Format("{0}{1}", "ResourceList", ".txt"));
        // This request is polled every 0.1 s so RMSGlobal can show a percentage string while the
        // state is Checking.
        WWW _WWW = new WWW(_URL);
        RMSGlobal.m_RMSState = ERMSState.Checking;
        while (_WWW.progress < 1)
        {
            RMSGlobal.m_CurFilePercent = _WWW.progress;
            RMSGlobal.m_CurFileProgressStr = string.Format("[bbff00]( {0}% )[-]", (RMSGlobal.m_CurFilePercent * 100f).ToString("F1"));
            yield return new WaitForSeconds(0.1f);
        }
        RMSGlobal.m_CurFilePercent = 1;
        RMSGlobal.m_CurFileProgressStr = string.Format("[bbff00]( {0}% )[-]", (RMSGlobal.m_CurFilePercent * 100f).ToString("F1"));
        RMSGlobal.m_RMSState = ERMSState.None;
        // Yielding the request again after the loop makes sure it has finished before error and
        // text are read.
        yield return _WWW;

        if (string.IsNullOrEmpty(_WWW.error))
        {
            // On error the static is left unassigned, and the null checks at the end of the method
            // turn that into LoadCheckError.
            RMSGlobal.m_RSInfoList_FTP = JsonConvert.DeserializeObject<AssetInfoList>(_WWW.text);
        }
        else
        {
            D.LogError("[WWW DL] m_RSInfoList_FTP Error!!");
        }
        _WWW.Dispose();
        _WWW = null;

        //[Step1]取得local RS List
        _URL = RMSGlobal.GetSaveDataUrl(string.Format("{0}{1}", "ResourceList", ".txt"));
        _WWW = new WWW(_URL);
        yield return _WWW;
        if (string.IsNullOrEmpty(_WWW.error))
        {
            RMSGlobal.m_RSInfoList_Local = JsonConvert.DeserializeObject<AssetInfoList>(_WWW.text);
        }
        else
        {
            D.LogError("[WWW DL] m_RSInfoList_Local Error!!");
        }
        _WWW.Dispose();
        _WWW = null;

        // A missing or unreadable local ResourceList ends the load with LoadCheckError, just as a
        // missing server list does. The local check runs first.
        if (RMSGlobal.m_RSInfoList_Local == null)
        {
            D.Log("Load m_RSInfoList_Local Error");
            D.Log("----------載入伺服器資源列表(ResourcesList)錯誤---------");
            RMS.VersionState = EVersionState.LoadCheckError;
            yield break;
        }
        if (RMSGlobal.m_RSInfoList_FTP == null)
        {
            D.Log("Load m_RSInfoList_FTP Error");
            D.Log("----------載入伺服器資源列表(ResourcesList)錯誤---------");
            RMS.VersionState = EVersionState.LoadCheckError;
            yield break;
        }
    }
    /// <summary>
    /// Fetches the server and then the local BasePackageList into RMSGlobal. Only a missing server
    /// list is treated as fatal; a missing local list just leaves m_PAInfoList_Local unassigned.
    /// </summary>
    private IEnumerator InitPAInfoList()
    {
        string _URL = string.Empty;

        //[Step0]取得server BasePackageList
        _URL = RMSGlobal.GetServerListUrl(string.Format("{0}{1}", "BasePackageList", ".txt"));
        WWW _WWW = new WWW(_URL);
        _WWW = new WWW(_URL);
        yield return _WWW;
        if (string.IsNullOrEmpty(_WWW.error))
        {
            RMSGlobal.m_PAInfoList_FTP = JsonConvert.DeserializeObject<AssetInfoList>(_WWW.text);
        }
        _WWW.Dispose();
        _WWW = null;


        //[Step1]取得local BasePackageList
        _URL = RMSGlobal.GetSaveDataUrl("BasePackageList.txt");
        _WWW = new WWW(_URL);
        yield return _WWW;
        if (string.IsNullOrEmpty(_WWW.error))
        {
            RMSGlobal.m_PAInfoList_Local = JsonConvert.DeserializeObject<AssetInfoList>(_WWW.text);
        }
        _WWW.Dispose();
        _WWW = null;

        // Runs before the null check, so it is called whether or not the lists loaded.
        RMSGlobal.LoadBundlePackageCourse();
        if (RMSGlobal.m_PAInfoList_FTP == null)
        {
            D.Log("Load BasePackage List Error");
            D.Log("----------載入伺服器資源列表(BasePackage)錯誤---------");
            RMS.VersionState = EVersionState.LoadCheckError;
            yield break;
        }

    }
    //[Step]重置VersionList中Reset檔
    private void ResetLoaclResourcesList(ref AssetInfoList iLocal, ref AssetInfoList iServer, string iName)
    {
        // Copies the server entry for iName into the local list, adding or overwriting it, and
        // does nothing if the server has no such key. The name the caller passes must therefore
        // match iServer's keys. The local list ends up holding the same entry object as the server
        // list, so later changes such as IsCompress show in both.
        if (!iServer.Infos.ContainsKey(iName)) return;
        if (!iLocal.Infos.ContainsKey(iName))
        {
            iLocal.Infos.Add(iName, iServer.Infos[iName]);
        }
        else
        {
            iLocal.Infos[iName] = iServer.Infos[iName];
        }
    }
    public IEnumerator LoadLateAssets()
    {
        yield return null;
    }

    /// <summary>
    /// Runs on a thread-pool thread once the response headers arrive. It starts the chunked read
    /// that ReadCallBack continues, 10240 bytes at a time into bufferRead.
    /// </summary>
    private void RespCallback(IAsyncResult iResult)
    {
        RequestState _RqState = (RequestState)iResult.AsyncState;
        _RqState.StartLoad();
        _RqState.response = _RqState.request.EndGetResponse(iResult);
        _RqState.responseStream = _RqState.response.GetResponseStream();
        try
        {
            IAsyncResult _ReadResult = _RqState.responseStream.BeginRead(_RqState.bufferRead, 0, 10240, new AsyncCallback(ReadCallBack), _RqState);
        }
        catch (Exception _Ex)
        {
            D.Log(_Ex.Message);
        }
    }
    /// <summary>
    /// Each call handles one finished chunk and issues the next BeginRead from inside itself, until
    /// EndRead returns 0 at end of stream. Completion and failure reach the polling coroutine only
    /// through the shared list, the counter and m_RMSState.
    /// </summary>
    private void ReadCallBack(IAsyncResult iResult)
    {
        RequestState _RqState = (RequestState)iResult.AsyncState;
        try
        {
            int _NumRead = _RqState.responseStream.EndRead(iResult);
            if (_NumRead > 0)
            {
                // Adds up the bytes received across all parallel downloads; together with
                // Total_Size this gives byte progress.
                RMSGlobal.CurFlow_Size += _NumRead;
                if (_RqState.saveStream == null)
                {
                    // The file is created on the first non-empty chunk with FileMode.Create, which
                    // overwrites an older copy. An empty response body never creates a file.
                    _RqState.saveStream = new FileStream(_RqState.mSavePath, FileMode.Create);
                }
                _RqState.saveStream.Write(_RqState.bufferRead, 0, _NumRead);

                try
                {
                    IAsyncResult _ReadResult = _RqState.responseStream.BeginRead(_RqState.bufferRead, 0, 10240, new AsyncCallback(ReadCallBack), _RqState);
                }
                catch (Exception _Ex)
                {
                    D.Log(_Ex.Message.ToString());
                }
            }
            else
            {
                // The same lock guards the coroutine's drain of m_TmpDLList, so the list is never
                // changed while it is being iterated. The name is queued before the counter is
                // raised, so the poller always finds it.
                lock (RMSGlobal.m_TmpDLList)
                {
                    RMSGlobal.m_TmpDLList.Add(_RqState.m_Name);
                    RMSGlobal.m_CurDownLoadCount++;
                }
                _RqState.EndLoad();
                _RqState = null;
            }
        }
        catch (Exception _Ex)
        {
            D.Log(_Ex.Message);
            D.Log(_RqState.m_AssetsName);
            // The polling loop in LoadFromAssetsBundle sees this state and calls
            // SelectErrorState("EndRead failure"), which sets NetworkError.
            RMSGlobal.m_RMSState = ERMSState.Error;
        }
    }
    private IEnumerator LoadFromPatchData(EBundlePackage[] iPackageAy, bool iIscompare = false)
    {
        if (RMS.VersionState == EVersionState.SaveDataError) { yield break; }        
    }
    // 下載伺服器清單上本機沒有或MD5不同的AssetBundle, 每下載完一批就存一次本機清單
    private IEnumerator LoadFromAssetsBundle()
    {
        RMSGlobal.Total_Size = 0;
        RMSGlobal.CurFlow_Size = 0;
        RMSGlobal.m_DownLoadList = new AssetInfoList();
        foreach (AssetsInfo _Tmp in RMSGlobal.m_RSInfoList_FTP.Infos.Values)
        {
            AssetsInfo _Local = null;
            // An entry is skipped only when the local list has the same Name with the same MD5 and
            // the bundle file exists in save data. A changed MD5 or a deleted file forces a new
            // download.
            if (RMSGlobal.m_RSInfoList_Local.Infos.TryGetValue(_Tmp.Name, out _Local) && _Local.MD5 == _Tmp.MD5
                && RMSGlobal.ChkSaveDataHaveAB(_Tmp.AssetName + RMSGlobal.RESOURCES_EXTENSION))
            {
                continue;
            }
            // Rejects an AssetName that would resolve outside persistentDataPath, for example one
            // containing "..", before any request or file write is made for it.
            if (!IsInsideDataPath(RMSGlobal.GetSaveDataPath(_Tmp.AssetName + RMSGlobal.RESOURCES_EXTENSION)))
            {
                D.LogError("Invalid asset name : " + _Tmp.AssetName);
                continue;
            }
            // A Name that appears twice is downloaded and counted in Total_Size only once.
            if (!RMSGlobal.m_DownLoadList.Infos.ContainsKey(_Tmp.Name))
            {
                RMSGlobal.m_DownLoadList.Infos.Add(_Tmp.Name, _Tmp);
                RMSGlobal.Total_Size += _Tmp.Size;
            }
        }
        RMSGlobal.m_RMSState = RMSGlobal.m_DownLoadList.Infos.Count > 0 ? ERMSState.DLAssetsBundle : ERMSState.None;
        RMSGlobal.m_CurDownLoadCount = 0;
        RMSGlobal.m_AllDownLoadCount = RMSGlobal.m_DownLoadList.Infos.Count;
        // All requests start at once with no limit on concurrency; the completion order is
        // whatever the callbacks produce.
        foreach (AssetsInfo _Tmp in RMSGlobal.m_DownLoadList.Infos.Values)
        {
            string _FileName = _Tmp.AssetName + RMSGlobal.RESOURCES_EXTENSION;
            RequestState _RS = new RequestState(_Tmp.Name, _Tmp.AssetName, RMSGlobal.GetServerUrl(_FileName), RMSGlobal.GetSaveDataPath(_FileName));
            _RS.request = System.Net.WebRequest.Create(_RS.mLoadPath);
            _RS.request.BeginGetResponse(new AsyncCallback(RespCallback), _RS);
        }
        int _LastCurDownLoadCount = 0;
        while (RMSGlobal.m_CurDownLoadCount < RMSGlobal.m_AllDownLoadCount)
        {
            // The list is drained and saved only when the counter has grown, so finished files are
            // recorded on disk batch by batch. An interrupted run keeps those files recorded and
            // skips them next time by the MD5 check.
            if (_LastCurDownLoadCount < RMSGlobal.m_CurDownLoadCount)
            {
                _LastCurDownLoadCount = RMSGlobal.m_CurDownLoadCount;
                lock (RMSGlobal.m_TmpDLList)
                {
                    for (int x = 0; x < RMSGlobal.m_TmpDLList.Count; x++)
                    {
                        ResetLoaclResourcesList(ref RMSGlobal.m_RSInfoList_Local, ref RMSGlobal.m_RSInfoList_FTP, RMSGlobal.m_TmpDLList[x]);
                    }
                    RMSGlobal.m_TmpDLList.Clear();
                }
                SaveResourceList("ResourceList", RMSGlobal.m_RSInfoList_Local);
            }
            // One failed download stops the whole pass; files that were already merged stay saved.
            if (RMSGlobal.m_RMSState == ERMSState.Error)
            {
                SelectErrorState("EndRead failure");
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        // This catches files that finish between the last drain and the loop exit. Example: with 3
        // downloads and 2 already merged, the third raises the counter to 3, the while condition
        // fails, and this final drain merges it.
        lock (RMSGlobal.m_TmpDLList)
        {
            for (int x = 0; x < RMSGlobal.m_TmpDLList.Count; x++)
            {
                ResetLoaclResourcesList(ref RMSGlobal.m_RSInfoList_Local, ref RMSGlobal.m_RSInfoList_FTP, RMSGlobal.m_TmpDLList[x]);
            }
            RMSGlobal.m_TmpDLList.Clear();
        }
        SaveResourceList("ResourceList", RMSGlobal.m_RSInfoList_Local);
        // Reset here so the next pass can start polling from 0. DownLoadBasePackage relies on this
        // reset, because it does not clear the counter itself.
        RMSGlobal.m_CurDownLoadCount = 0;
        RMSGlobal.m_DownLoadList.Infos.Clear();
        RMSGlobal.m_RMSState = ERMSState.None;
    }
    // Download patch
    public IEnumerator DownLoadBasePackage(EBundlePackage[] iPackageAy)
    {
        RMSGlobal.Total_Size = 0;
        RMSGlobal.CurFlow_Size = 0;
        string _AssetsName = string.Empty;
        RMSGlobal.m_DownLoadList = new AssetInfoList();

        //將本次需要下載的檔案
        if (RMSGlobal.m_PAInfoList_Local.Infos.Count == 0)
        {
            foreach (AssetsInfo _Tmp in RMSGlobal.m_PAInfoList_FTP.Infos.Values)
            {
                if (GUtil.In<EBundlePackage>(_Tmp.Package, iPackageAy))
                {
                    if (!IsInsideDataPath(string.Format("{0}/{1}{2}", Application.persistentDataPath, _Tmp.AssetName, ".zfp")))
                    {
                        D.LogError("Invalid asset name : " + _Tmp.AssetName);
                        continue;
                    }
                    // The download list is keyed by AssetName, so two server entries sharing an
                    // AssetName make Dictionary.Add throw and end the coroutine.
                    RMSGlobal.m_DownLoadList.Infos.Add(_Tmp.AssetName, _Tmp);
                    RMSGlobal.Total_Size += _Tmp.Size;
                }
            }
        }
        else
        {
            foreach (AssetsInfo _Tmp in RMSGlobal.m_PAInfoList_FTP.Infos.Values)
            {
                if (GUtil.In<EBundlePackage>(_Tmp.Package, iPackageAy))
                {
                    AssetsInfo _Local = null;
                    // The local list is looked up by Name while the download list is keyed by
                    // AssetName; the match therefore uses the entry's Name.
                    if (RMSGlobal.m_PAInfoList_Local.Infos.TryGetValue(_Tmp.Name, out _Local) && _Local.MD5 == _Tmp.MD5)
                    {
                        continue;
                    }
                    if (!IsInsideDataPath(string.Format("{0}/{1}{2}", Application.persistentDataPath, _Tmp.AssetName, ".zfp")))
                    {
                        D.LogError("Invalid asset name : " + _Tmp.AssetName);
                        continue;
                    }
                    RMSGlobal.m_DownLoadList.Infos.Add(_Tmp.AssetName, _Tmp);
                    RMSGlobal.Total_Size += _Tmp.Size;
                }
            }
        }
        RMSGlobal.m_RMSState = RMSGlobal.m_DownLoadList.Infos.Count > 0 ? ERMSState.DLingZip : ERMSState.None;
        //下載.zip
        string _URL = string.Empty;
        string _FormatStr = "{0}/{1}{2}";
        string _FilePath = string.Empty;
        TimeTools _TT = new TimeTools("DownLoad Zip");
        RMSGlobal.m_AllDownLoadCount = RMSGlobal.m_DownLoadList.Infos.Count;
        // m_CurDownLoadCount is not cleared at the start of this method. The loop assumes it is 0
        // from the reset at the end of a previous pass.
        int _LastCurDownLoadCount = 0;
        foreach (AssetsInfo _Tmp in RMSGlobal.m_DownLoadList.Infos.Values)
        {
            _AssetsName = _Tmp.AssetName;
            _URL = RMSGlobal.GetBasePackageUrl(_AssetsName + ".zfp");
            // This is the same persistentDataPath/AssetName.zfp path that the IsInsideDataPath
            // checks above validated.
            _FilePath = string.Format(_FormatStr, Application.persistentDataPath, _AssetsName, ".zfp");
            RequestState _RS = new RequestState(_Tmp.Name, _Tmp.AssetName, _URL, _FilePath);
            _RS.request = System.Net.WebRequest.Create(_RS.mLoadPath);
            IAsyncResult _Result = _RS.request.BeginGetResponse(new AsyncCallback(ZipRespCallback), _RS);
            D.Log("Start Load = " + _Tmp.AssetName);
        }
        while (RMSGlobal.m_CurDownLoadCount < RMSGlobal.m_AllDownLoadCount)
        {
            if ((_LastCurDownLoadCount < RMSGlobal.m_CurDownLoadCount))
            {
                _LastCurDownLoadCount = RMSGlobal.m_CurDownLoadCount;

                lock (RMSGlobal.m_TmpDLList)
                {
                    for (int x = 0; x < RMSGlobal.m_TmpDLList.Count; x++)
                    {
                        // ZipReadCallBack queues AssetName values, so the merge copies only
                        // entries whose key in m_PAInfoList_FTP is that AssetName.
                        ResetLoaclResourcesList(ref  RMSGlobal.m_PAInfoList_Local, ref RMSGlobal.m_PAInfoList_FTP, RMSGlobal.m_TmpDLList[x]);
                    }
                    RMSGlobal.m_TmpDLList.Clear();
                }
                SaveResourceList("BasePackageList", RMSGlobal.m_PAInfoList_Local);
            }

            if (RMSGlobal.m_RMSState == ERMSState.Error)
            {
                SelectErrorState("EndRead failure");
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        // Final drain for downloads that finish just as the loop condition fails, as in
        // LoadFromAssetsBundle.
        lock (RMSGlobal.m_TmpDLList)
        {
            for (int x = 0; x < RMSGlobal.m_TmpDLList.Count; x++)
            {
                ResetLoaclResourcesList(ref RMSGlobal.m_PAInfoList_Local, ref RMSGlobal.m_PAInfoList_FTP, RMSGlobal.m_TmpDLList[x]);
            }
            RMSGlobal.m_TmpDLList.Clear();
        }
        SaveResourceList("BasePackageList", RMSGlobal.m_PAInfoList_Local);
        RMSGlobal.m_CurDownLoadCount = 0;
        RMSGlobal.m_DownLoadList.Infos.Clear();
        _TT.Stop();
        RMSGlobal.m_RMSState = ERMSState.None;
        // Unloads unused assets and forces a collection once downloads end, releasing memory used
        // during the pass.
        yield return Resources.UnloadUnusedAssets();

        System.GC.Collect();
    }
    /// <summary>
    /// Same as RespCallback, but chains into ZipReadCallBack so that finished archives are reported
    /// by AssetName.
    /// </summary>
    private void ZipRespCallback(IAsyncResult iResult)
    {
        RequestState _RqState = (RequestState)iResult.AsyncState;
        _RqState.StartLoad();
        _RqState.response = _RqState.request.EndGetResponse(iResult);
        _RqState.responseStream = _RqState.response.GetResponseStream();
        try
        {
            IAsyncResult _ReadResult = _RqState.responseStream.BeginRead(_RqState.bufferRead, 0, 10240, new AsyncCallback(ZipReadCallBack), _RqState);
        }
        catch (Exception _Ex)
        {
            D.Log(_Ex.Message);
        }
    }
    private void ZipReadCallBack(IAsyncResult iResult)
    {
        RequestState _RqState = (RequestState)iResult.AsyncState;
        try
        {
            int _NumRead = _RqState.responseStream.EndRead(iResult);
            if (_NumRead > 0)
            {
                RMSGlobal.CurFlow_Size += _NumRead;
                if (_RqState.saveStream == null)
                {
                    _RqState.saveStream = new FileStream(_RqState.mSavePath, FileMode.Create);
                }
                _RqState.saveStream.Write(_RqState.bufferRead, 0, _NumRead);

                try
                {
                    IAsyncResult _ReadResult = _RqState.responseStream.BeginRead(_RqState.bufferRead, 0, 10240, new AsyncCallback(ZipReadCallBack), _RqState);
                }
                catch (Exception _Ex)
                {
                    D.Log(_Ex.Message.ToString());
                }
            }
            else
            {
                lock (RMSGlobal.m_TmpDLList)
                {
                    // Reports AssetName rather than Name, matching the AssetName keys of the zip
                    // download list.
                    RMSGlobal.m_TmpDLList.Add(_RqState.m_AssetsName);
                    RMSGlobal.m_CurDownLoadCount++;
                }
                D.Log("[DL Finsh] " + _RqState.m_AssetsName);
                _RqState.EndLoad();
                _RqState = null;
            }
        }
        catch (Exception _Ex)
        {
            D.Log("ERROE = " + _Ex.Message);
            // The error state is picked up by the polling loop in DownLoadBasePackage.
            RMSGlobal.m_RMSState = ERMSState.Error;
        }
    }

    //將壓縮檔解開
    public IEnumerator DeCompress(AssetInfoList iCompressList, string iSaveName, string iForma)
    {
        // Processes every entry in iCompressList whose IsCompress is false and marks each as done.
        // It saves the list under iSaveName after every file, then deletes the archive files.
        RMSGlobal.Total_Size = 0;
        RMSGlobal.CurFlow_Size = 0;
        string _AssetsName = string.Empty;
        RMSGlobal.m_RMSState = ERMSState.DeCompressing;
        RMSGlobal.m_CompressList.Infos.Clear();


        AssetsInfo _Local = null;
        foreach (AssetsInfo _Tmp in iCompressList.Infos.Values)
        {
            if (!_Tmp.IsCompress)
            {
                // Entries are grouped by AssetName. A later entry sharing an AssetName is marked
                // done at once because the first entry's unpack covers the same file. Example:
                // entries A and B both with AssetName "x" give one unpack, and B is flagged
                // immediately.
                if (!RMSGlobal.m_CompressList.Infos.TryGetValue(_Tmp.AssetName, out _Local))
                {
                    RMSGlobal.m_CompressList.Infos.Add(_Tmp.AssetName, _Tmp);
                    RMSGlobal.Total_Size += _Tmp.Size;
                }
                else
                {
                    _Tmp.IsCompress = true;
                }
            }
        }
        TimeTools _TT = new TimeTools("UnCompress " + iForma + " Count = " + RMSGlobal.m_CompressList.Infos.Count);


        RMSGlobal.m_AllCompressCount = RMSGlobal.m_CompressList.Infos.Count;
        string _FormatStr = "{0}/{1}{2}";
        string _FilePath = string.Empty;
        string _SavePath = string.Empty;
        foreach (string _Name in RMSGlobal.m_CompressList.Infos.Keys)
        {
            _FilePath = string.Format(_FormatStr, Application.persistentDataPath, _Name , iForma);
            // Both the archive path and the .unity3d output path must resolve inside
            // persistentDataPath; otherwise the entry is skipped and stays not unpacked.
            if (!IsInsideDataPath(_FilePath) || !IsInsideDataPath(string.Format(_FormatStr, Application.persistentDataPath, _Name, ".unity3d")))
            {
                D.LogError("Invalid asset name : " + _Name);
                continue;
            }

            // An extension other than ".zfp" or ".u3d" unpacks nothing, but the entry is still
            // marked done below.
            switch (iForma)
            {
                case ".zfp":
                    {
                        // FileMode.Open throws if the archive is missing, which ends the
                        // coroutine. The file stays open across the yield until the using block
                        // exits.
                        using (FileStream _FS = new FileStream(_FilePath, FileMode.Open))
                        {
                            using (BinaryReader _BR = new BinaryReader(_FS))
                            {
                                //反壓縮併讀取
                                yield return CoroutineMgr.StartCoroutineEx(Singleton<CompressManager>.Inst.DataReadAndDeCompress(_BR.ReadBytes((int)_FS.Length))).coroutine;
                            }
                        }
                    }
                    break;
                case ".u3d":
                    _SavePath = string.Format(_FormatStr, Application.persistentDataPath, _Name, ".unity3d");
                    yield return CoroutineMgr.StartCoroutineEx(Singleton<CompressManager>.Inst.Decompress(_FilePath, _SavePath)).coroutine;
                    // Only the .u3d branch advances CurFlow_Size; .zfp unpacking does not report
                    // byte progress.
                    RMSGlobal.CurFlow_Size += RMSGlobal.m_CompressList.Infos[_Name].Size;
                    break;
            }
            RMSGlobal.m_CompressList.Infos[_Name].IsCompress = true;
            RMSGlobal.m_CurUnCompressCount++;
            //在Waiting輸出前做存檔
            ResetLoaclResourcesList(ref iCompressList, ref RMSGlobal.m_CompressList, _Name);
            // Saving after every file means an interruption leaves the finished files marked, so
            // they are not unpacked again.
            SaveResourceList(iSaveName, iCompressList);
        }
        _TT.Stop();

        //Delete .zip
        RMSGlobal.m_RMSState = ERMSState.DeleteZip;
        string _FileName = string.Empty;
        // Deletes the archive file of every entry in the list if it exists, whether or not it was
        // unpacked in this run.
        foreach (AssetsInfo _Tmp in iCompressList.Infos.Values)
        {
            _FileName = string.Format("{0}{1}", _Tmp.AssetName, iForma);
            _FilePath = RMSGlobal.GetSaveDataPath(_FileName);
            if (File.Exists(_FilePath)) { File.Delete(_FilePath); }

        }
        RMSGlobal.m_RMSState = ERMSState.None;
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    //確認路徑位於persistentDataPath之內
    private static bool IsInsideDataPath(string iFilePath)
    {
        try
        {
            string _Base = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(iFilePath).StartsWith(_Base, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }
    private bool CheckNeedLoad(string fileName, RMSGlobal.PackageKind packageKind, bool needLoad)
    {
        // Returns needLoad unchanged; fileName and packageKind do not affect the result.
        return needLoad;
    }
    //是否切換SD Card To Internal 和 SD Card To SD Card
    private bool SwitchDownLoadBasePackage(int dataCount, long totalsize)
    {
        // Either condition alone is enough. Example: 10 entries totalling 80,000,000 pass by size,
        // and 60 tiny entries pass by count.
        if (dataCount >= 60 || totalsize >= 73400320L)
        {
            return true;
        }
        return false;
    }
    //指定錯誤狀态
    private void SelectErrorState(string errorStr)
    {
        // Matching is by substring and case-sensitive, and disk-related text is checked before
        // network text. Every caller shown passes "EndRead failure", which maps to NetworkError.
        if (errorStr.IndexOf("Disk full") >= 0 || errorStr.IndexOf("Sharing violation") >= 0)
        {
            RMS.VersionState = EVersionState.SaveDataError;
        }
        else if (errorStr.IndexOf("ConnectFailure") >= 0 || errorStr.IndexOf("EndRead failure") >= 0)
        {
            RMS.VersionState = EVersionState.NetworkError;
        }
        else
        {
            RMS.VersionState = EVersionState.LoadCheckError;
        }
    }
    // 異步載入
    public IEnumerator LoadAsync(string name, EndAsyncEvent endAsyncEvent, Action endload)
    {
        // In the Local branch the bundle must already be registered in mUsingAssetsList under the
        // asset name itself; a missing key throws KeyNotFoundException.
        if (RMSGlobal.LoadType == ERMSLoadType.Local)
        {
            yield return null;
            UnityEngine.Object result = null;
            AssetBundleRequest request = mUsingAssetsList[name].Asset.LoadAsync(name, typeof(UnityEngine.Object));
            yield return request;
            result = request.asset;

            if (endAsyncEvent != null)
            {
                endAsyncEvent(name, result);
            }
            if (endload != null)
            {
                endload();
            }
        }
        else
        {
            // name must be in AssetsInfoList, which throws if it is not. Loading state is keyed by
            // the bundle's AssetName, so several assets share one bundle entry.
            string aAssetsName = AssetsInfoList.Infos[name].AssetName;
            if (!mWaitingAssetsList.ContainsKey(aAssetsName))
            {
                mWaitingAssetsList.Add(aAssetsName, 0);
            }

            // The count is raised before any yield so that concurrent requests for the same bundle
            // keep it from being unloaded while one of them is still waiting.
            mWaitingAssetsList[aAssetsName]++;

            if (!mUsingAssetsList.ContainsKey(aAssetsName))
            {
                mUsingAssetsList.Add(aAssetsName, new UsingAssetsInfo());
            }

            // A New bundle is loaded by this caller. Loading means another coroutine is fetching
            // it, so this one waits. Ok falls through and uses the loaded bundle.
            switch (mUsingAssetsList[aAssetsName].State)
            {
                case ELoadState.New:
                    mUsingAssetsList[aAssetsName].State = ELoadState.Loading;

                    WWW www = new WWW(RMSGlobal.GetUrlPath(aAssetsName));
                    yield return www;
                    mUsingAssetsList[aAssetsName].Asset = www.assetBundle;
                    // A failed load sets the state back to New, so the next request tries again
                    // instead of waiting forever.
                    mUsingAssetsList[aAssetsName].State = mUsingAssetsList[aAssetsName].Asset ? ELoadState.Ok : ELoadState.New;
                    www.Dispose();
                    www = null;
                    break;
                case ELoadState.Loading:
                    while (mUsingAssetsList[aAssetsName].State == ELoadState.Loading) { yield return null; }
                    break;
            }

            // On failure the callbacks still run, with a null asset, so callers always get a
            // completion signal.
            if (!mUsingAssetsList[aAssetsName].Asset)
            {
                if (endAsyncEvent != null)
                {
                    endAsyncEvent(name, null);
                }
                if (endload != null)
                {
                    endload();
                }
                mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
                yield break;
            }

            AssetBundleRequest request = mUsingAssetsList[aAssetsName].Asset.LoadAsync(name, typeof(UnityEngine.Object));
            yield return request;

            if (endAsyncEvent != null)
            {
                endAsyncEvent(name, request.asset);
            }
            if (endload != null)
            {
                endload();
            }

            // Example: two requests for assets in bundle "b" raise its count to 2. The first to
            // finish drops it to 1 and keeps the bundle; the second drops it to 0 and unloads "b"
            // unless it is locked.
            mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
            if (!mLockAssetsList.Contains(aAssetsName))
            {
                if (mWaitingAssetsList[aAssetsName] <= 0)
                {
                    UnloadAssets(aAssetsName);
                }
            }
        }
    }
    // 異步載入Resource 資源
    public IEnumerator LoadResource<T>(string name, RMSUnityObject resource)
    {
        // Cleared first so a missing name or a failed bundle load leaves null, which callers can
        // test.
        resource.data = null;
        if (RMSGlobal.LoadType == ERMSLoadType.Local)
        {
            if (!AssetsInfoList.Infos.ContainsKey(name)) { yield break; }

            yield return null;
            // The Local branch loads through Resources using the entry's Path, so no bundle or
            // waiting count is involved.
            resource.data = Resources.Load(AssetsInfoList.Infos[name].Path, typeof(T));
        }
        else
        {
            if (!AssetsInfoList.Infos.ContainsKey(name)) { yield break; }
            string aAssetsName = AssetsInfoList.Infos[name].AssetName;
            if (!mWaitingAssetsList.ContainsKey(aAssetsName))
            {
                mWaitingAssetsList.Add(aAssetsName, 0);
            }
            mWaitingAssetsList[aAssetsName]++;
            if (!mUsingAssetsList.ContainsKey(aAssetsName))
            {
                mUsingAssetsList.Add(aAssetsName, new UsingAssetsInfo());
            }

            switch (mUsingAssetsList[aAssetsName].State)
            {
                case ELoadState.New:
                    mUsingAssetsList[aAssetsName].State = ELoadState.Loading;
                    string wwwPath;
                    // Bundles come from save data except in the editor without
                    // USE_ASSETS_IN_UNITY_EDITOR. In the editor case GetUrlPath gives the source.
                    if (RMSGlobal.USE_ASSETS_IN_UNITY_EDITOR || !RMSGlobal.IsEditor)
                    {
                        string checkFileName = aAssetsName + ".unity3d";
                        // A bundle missing from save data is downloaded there first, and the
                        // method waits until isDone. The load below then reads from the save-data
                        // URL whether or not that download succeeded; a failure shows up as a null
                        // bundle.
                        if (!RMSGlobal.ChkSaveDataHaveAB(checkFileName) && IsInsideDataPath(RMSGlobal.GetSaveDataPath(checkFileName)))
                        {
                            SaveDownloader.AsyncRes res = new SaveDownloader.AsyncRes();
                            res.readTimeout = 5f;
                            string _ServerURL = RMSGlobal.GetServerUrl(checkFileName);
                            string _SaveDataPath = RMSGlobal.GetSaveDataPath(checkFileName);
                            yield return CoroutineMgr.StartCoroutineEx(SaveDownloader.StartDownload(res, _ServerURL, _SaveDataPath, true, 3)).coroutine;
                            while (!res.isDone)
                            {
                                yield return null;
                            }

                        }
                        wwwPath = RMSGlobal.GetSaveDataUrl(checkFileName);
                    }
                    else
                    {
                        wwwPath = RMSGlobal.GetUrlPath(aAssetsName);
                    }

                    WWW www = new WWW(wwwPath);
                    yield return www;

                    mUsingAssetsList[aAssetsName].Asset = www.assetBundle;
                    mUsingAssetsList[aAssetsName].State = mUsingAssetsList[aAssetsName].Asset ? ELoadState.Ok : ELoadState.New;
                    www.Dispose();
                    www = null;
                    break;

                case ELoadState.Loading:
                    while (mUsingAssetsList[aAssetsName].State == ELoadState.Loading) { yield return null; }
                    break;
            }

            if (!mUsingAssetsList[aAssetsName].Asset)
            {
                mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
                yield break;
            }

            // Synchronous load of the named asset; the bundle is still counted as in use until the
            // decrement below.
            resource.data = mUsingAssetsList[aAssetsName].Asset.Load(name, typeof(T));

            mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
            if (!mLockAssetsList.Contains(aAssetsName))
            {
                if (mWaitingAssetsList[aAssetsName] <= 0)
                {
                    UnloadAssets(aAssetsName);
                }
            }
        }

    }

    public IEnumerator LoadScene(string name)
    {
        loadSceneAsyncOperation = null;
        if (!AssetsInfoList.Infos.ContainsKey(name))
        {
            Debug.LogWarning("Asset Not Found : " + name);
            yield break;
        }
        string aAssetsName = AssetsInfoList.Infos[name].AssetName;
        if (!mWaitingAssetsList.ContainsKey(aAssetsName))
        {
            mWaitingAssetsList.Add(aAssetsName, 0);
        }
        mWaitingAssetsList[aAssetsName]++;

        if (!mUsingAssetsList.ContainsKey(aAssetsName))
        {
            mUsingAssetsList.Add(aAssetsName, new UsingAssetsInfo());
        }

        switch (mUsingAssetsList[aAssetsName].State)
        {
            case ELoadState.New:
                mUsingAssetsList[aAssetsName].State = ELoadState.Loading;
                string downloadPath = string.Empty;
                if (RMSGlobal.LoadType == ERMSLoadType.Local)
                {
                    // String.Replace removes every occurrence of "Assets", not just the prefix.
                    // Example: Path "Assets/Scenes/Town.unity" becomes dataPath +
                    // "/Scenes/Town.unity".
                    downloadPath = "file://" +
                        Application.dataPath +
                        AssetsInfoList.Infos[name].Path.Replace("Assets", string.Empty);
                }
                else
                {
                    downloadPath = RMSGlobal.GetUrlPath(aAssetsName);
                }
                string wwwPath;
                if (RMSGlobal.USE_ASSETS_IN_UNITY_EDITOR || !RMSGlobal.IsEditor)
                {
                    string checkFileName = aAssetsName + ".unity3d";
                    if (!RMSGlobal.ChkSaveDataHaveAB(checkFileName) && IsInsideDataPath(RMSGlobal.GetSaveDataPath(checkFileName)))
                    {
                        SaveDownloader.AsyncRes res = new SaveDownloader.AsyncRes();
                        res.readTimeout = 5f;
                        yield return CoroutineMgr.StartCoroutineEx(SaveDownloader.StartDownload(res, RMSGlobal.GetServerUrl(checkFileName), RMSGlobal.GetSaveDataPath(checkFileName), true, 3)).coroutine;
                        while (!res.isDone)
                        {
                            yield return null;
                        }

                    }
                    wwwPath = RMSGlobal.GetSaveDataUrl(checkFileName);
                }
                else
                {
                    wwwPath = downloadPath;
                }

                WWW www = new WWW(wwwPath);
                yield return www;

                mUsingAssetsList[aAssetsName].Asset = www.assetBundle;
                mUsingAssetsList[aAssetsName].State = mUsingAssetsList[aAssetsName].Asset ? ELoadState.Ok : ELoadState.New;
                www.Dispose();
                www = null;
                break;
            case ELoadState.Loading:
                while (mUsingAssetsList[aAssetsName].State == ELoadState.Loading) { yield return null; }
                break;
        }

        if (!mUsingAssetsList[aAssetsName].Asset)
        {
            mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
            yield break;
        }

        //Load .assets 必須使用
        mUsingAssetsList[aAssetsName].Asset.LoadAll();


        // The level is loaded by name from the bundle loaded above. The waiting count drops only
        // after the operation completes, so the bundle stays loaded throughout.
        loadSceneAsyncOperation = Application.LoadLevelAsync(name);
        yield return loadSceneAsyncOperation;

        mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
        if (!mLockAssetsList.Contains(aAssetsName))
        {
            if (mWaitingAssetsList[aAssetsName] <= 0)
            {
                UnloadAssets(aAssetsName);
            }
        }
    }
    /// <summary>
    /// Like LoadScene, but it never fetches into save data. It loads the object whose name equals
    /// the bundle's AssetName, instantiates it, and parents it under the stage's SceneRoot.
    /// </summary>
    public IEnumerator LoadSceneObj(string name)
    {
        if (!AssetsInfoList.Infos.ContainsKey(name))
        {
            D.LogWarning("Asset Not Found : " + name);
            yield break;
        }
        string aAssetsName = AssetsInfoList.Infos[name].AssetName;
        Debug.Log("--------------aAssetsName:" + aAssetsName + " ; name: " + name);
        if (!mWaitingAssetsList.ContainsKey(aAssetsName))
        {
            mWaitingAssetsList.Add(aAssetsName, 0);
        }
        mWaitingAssetsList[aAssetsName]++;

        if (!mUsingAssetsList.ContainsKey(aAssetsName))
        {
            mUsingAssetsList.Add(aAssetsName, new UsingAssetsInfo());
        }

        switch (mUsingAssetsList[aAssetsName].State)
        {
            case ELoadState.New:
                mUsingAssetsList[aAssetsName].State = ELoadState.Loading;
                string downloadPath = string.Empty;
                if (RMSGlobal.LoadType == ERMSLoadType.Local)
                {
                    downloadPath = "file://" +
                        Application.dataPath +
                        AssetsInfoList.Infos[name].Path.Replace("Assets", string.Empty);
                }
                else
                {
                    downloadPath = RMSGlobal.GetUrlPath(aAssetsName);
                }

                WWW www = new WWW(downloadPath);
                yield return www;

                mUsingAssetsList[aAssetsName].Asset = www.assetBundle;
                mUsingAssetsList[aAssetsName].State = mUsingAssetsList[aAssetsName].Asset ? ELoadState.Ok : ELoadState.New;
                www.Dispose();
                www = null;
                break;
            case ELoadState.Loading:
                while (mUsingAssetsList[aAssetsName].State == ELoadState.Loading) { yield return null; }
                break;
        }

        if (!mUsingAssetsList[aAssetsName].Asset)
        {
            mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
            yield break;
        }

   
        // The asset is looked up by aAssetsName, not name, so the bundle's main object must carry
        // the bundle's own name.
        UnityEngine.Object _Scene = (UnityEngine.Object)mUsingAssetsList[aAssetsName].Asset.Load(aAssetsName, typeof(System.Object));
        GameObject _MyScene = UnityEngine.Object.Instantiate(_Scene) as GameObject;
        _MyScene.transform.parent = Singleton<Stage>.Inst.SceneRoot.transform;
       

        mWaitingAssetsList[aAssetsName] = Mathf.Max(mWaitingAssetsList[aAssetsName] - 1, 0);
        if (!mLockAssetsList.Contains(aAssetsName))
        {
            if (mWaitingAssetsList[aAssetsName] <= 0)
            {
                UnloadAssets(aAssetsName);
            }
        }
    }
    #endregion Mono Function
    #region SaveResourcesList Function
    //List 存到指定位置
    private void SaveResourceList(string iPath, AssetInfoList iList)
    {
        // Indented JSON encoded with Encoding.Default, so the bytes depend on the platform's
        // default encoding. The ".txt" names match the files InitPAInfoList and InitRSInfoList
        // request.
        byte[] _Data = System.Text.Encoding.Default.GetBytes(JsonConvert.SerializeObject(iList, Formatting.Indented));
        RMSGlobal.SaveFile(_Data, iPath + ".txt", false, false);
    }
    public void SaveDLResourceList()
    {
        // Nothing is written when the list is null or empty; otherwise Version is stamped before
        // saving.
        if (RMSGlobal.m_RSInfoList_Local == null || RMSGlobal.m_RSInfoList_Local.Infos.Count == 0) return;
        RMSGlobal.m_RSInfoList_Local.Version = "1.0.2";
        SaveResourceList("ResourceList", RMSGlobal.m_RSInfoList_Local);
    }
    public void F12_SaveDLResourceList()
    {
        // Only a null list is skipped here, so an empty package list is still saved.
        if (RMSGlobal.m_PAInfoList_Local == null) return;
        RMSGlobal.m_PAInfoList_Local.Version = "1.0.2";
        SaveResourceList("BasePackageList", RMSGlobal.m_PAInfoList_Local);
    }
    #endregion SaveResourcesList Function
    private bool SaveResourceData(string path, byte[] datas) {
        // Writes the bytes as path + ".unity3d" through RMSGlobal.SaveFile and returns its result.
        return RMSGlobal.SaveFile(datas, path + ".unity3d", true, false);
    }
    private void UnloadAssets(string assetsName) {
        // Unload(false) frees the bundle but keeps objects already loaded from it. Removing the
        // entry makes the next request create a fresh New entry and reload. A failed entry with a
        // null bundle stays in place in the New state.
        if (mUsingAssetsList.ContainsKey(assetsName) && mUsingAssetsList[assetsName].Asset) {
            mUsingAssetsList[assetsName].Asset.Unload(false);
            mUsingAssetsList.Remove(assetsName);
        }
        if (mUsingWWWList.ContainsKey(assetsName) && mUsingWWWList[assetsName].www != null) {
            mUsingWWWList[assetsName].www.Dispose();
            mUsingWWWList.Remove(assetsName);
        }

    }
    /// <summary>
    /// Locks by bundle AssetName and loads nothing. It only stops the loaders from unloading that
    /// bundle when its waiting count reaches zero.
    /// </summary>
    public void Lock(string assetsName) {
        if (!mLockAssetsList.Contains(assetsName)) {
            mLockAssetsList.Add(assetsName);
        }
    }
    public void UnLock(string assetsName) {
        // Unlocking unloads the bundle immediately; unlocking a name that was never locked does
        // nothing.
        if (mLockAssetsList.Contains(assetsName)) {
            mLockAssetsList.Remove(assetsName);
            UnloadAssets(assetsName);
        }
    }
}
