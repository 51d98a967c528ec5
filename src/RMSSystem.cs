/*
 * Declares small data holders for asset bundle loading and the static RMS facade used by the rest
 * of the game. RMS keeps one RMSData instance and forwards most work to it as coroutines started
 * through CoroutineMgr. It also tracks which scene is loading, caps concurrent async loads with a
 * first-in, first-out waiting list, and formats download progress. Scene and async loads first run
 * StartLoad, so they wait for RMSData's initial load. Its error methods open a UICheckBox whose
 * callback quits, restarts, or opens a store page and quits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// These are result holders: C# iterators cannot take ref or out parameters, so coroutines write
/// their result into the data property of an object the caller keeps.
/// </summary>
public class RMSUnityObject
{
    public Object data { get; set; }
}
public class RMSSystemObject
{
    public object data { get; set; }
}
public class RMSBytes
{
    public byte[] data { get; set; }
}
[System.Serializable]
public class AssetsInfo
{
    /// <summary>
    /// IsCompress starts false and CompressSize is left at 0 until set separately.
    /// </summary>
    public AssetsInfo(string name, string respath, string assetName, string md5, uint crc, long size, EBundlePackage iPackage)
    {
        Name = name;
        Path = respath;
        AssetName = assetName;
        MD5 = md5;
        CRC = crc;
        Size = size;
        Package = iPackage;
        IsCompress = false;
    }

    public string Name { get; set; }
    public string Path { get; set; }
    public string AssetName { get; set; }
    public string MD5 { get; set; }
    public uint CRC { get; set; }
    public long Size { get; set; }
    public long CompressSize { get; set; }
    public EBundlePackage Package { get; set; }
    public bool IsCompress { set; get; }

}

[System.Serializable]
public class AssetInfoList
{

    public string Version;
    public Dictionary<string, AssetsInfo> Infos;

    public AssetInfoList()
    {
        Version = string.Empty;
        Infos = new Dictionary<string, AssetsInfo>();
    }
    
}

[System.Serializable]
public class UsingAssetsInfo
{
    public ELoadState State;
    public AssetBundle Asset;

    public UsingAssetsInfo()
    {

    }
}
[System.Serializable]
public class UsingWWWInfo
{
    public ELoadState State;
    public WWW www;

    public UsingWWWInfo()
    {

    }
}
[System.Serializable]
public class GetData
{

    public GetData(int num, string name)
    {

        UseCount = num;
        AssetName = name;

    }

    public int UseCount { get; set; }
    public string AssetName { get; set; }
}

public class TempData
{
    public string MainName;
    public string AstName;
    public EndEvent TempEvent;

    public TempData(string mName, string aName, EndEvent eEvent)
    {
        MainName = mName;
        AstName = aName;
        TempEvent = eEvent;
    }

}

/// <summary>
/// Owns the WWW it is given: SetInfo and Clear dispose the previous request before replacing or
/// dropping it, so a caller must not keep using a request after handing it over.
/// </summary>
public class LoadInfo
{
    private string mName = string.Empty;
    private WWW mWWW;

    public LoadInfo()
    {

    }

    public void Clear()
    {
        mName = string.Empty;
        if (mWWW != null) mWWW.Dispose();
        mWWW = null;
    }
    public void SetInfo(string name, WWW www)
    {
        mName = name;
        if (mWWW != null) mWWW.Dispose();
        mWWW = www;
    }
    public string Name { get { return mName; } }
    public float Progress
    {
        get
        {
            try
            {
                // Reports 0 when there is no request, when the request has an error, or when
                // reading it throws, so progress never comes from a failed download.
                if (mWWW != null && string.IsNullOrEmpty(mWWW.error)) return mWWW.progress;

                return 0.0f;
            }
            catch
            {
                return 0.0f;
            }
           
        }
    }

}
public class RMS
{
	private const int MAX_ERROR_COUNT = 5;
	
	private static int errorCount = 0;

	/// <summary>
	/// Returns true once errorCount reaches 5 and resets the count in the same call, so an
	/// immediate second call returns false.
	/// </summary>
	public static bool IsErrorFull()
	{
		bool rst = errorCount >= MAX_ERROR_COUNT;
		if(rst){
			errorCount = 0;
		}
		return rst;
	}



    private static RMSData mRMSData = new RMSData();

    public static bool loadingScene { get; private set; }

    public static ushort loadingSceneId { get; private set; }

    public static float loadSceneProgress
    {
        get { return mRMSData.loadSceneAsyncOperation != null ? mRMSData.loadSceneAsyncOperation.progress : 0; }
    }

    public static string loadText 
    { 
		get 
		{
			string loadText = string.Empty;
			if(RMSGlobal.m_RMSState == ERMSState.DLingZip || RMSGlobal.m_RMSState == ERMSState.DLAssetsBundle)
			{
				// Byte counts are shown in megabytes with one decimal. A Total_Size of 52428800
				// and a CurFlow_Size of 1572864 give "1.5 MB / 50.0 MB" after the download label.
				float Total =(float)((float)RMSGlobal.Total_Size / 1024.0f /1024.0f);
				float CurFlow = (float)((float)RMSGlobal.CurFlow_Size / 1024.0f /1024.0f);
				loadText = string.Format("{0} {1} MB / {2} MB ", Text.RMSDownload, CurFlow.ToString("F1"), Total.ToString("F1"));	
			}
			else
			{
				loadText = Text.RMSDownload;
			}
			return loadText;
		}
	}

    public static float loadProgress
    {
        get
        {
            return mRMSData.totalProgress;
        }
    }

    public static float m_LoadingProgress
    {
        get
        {
            // This is float division, so a totalFile of 0 yields NaN or infinity instead of
            // throwing.
            return (float)mRMSData.downloadFile / (float)mRMSData.totalFile;
        }
    }

    public static string m_LoadingStr
    {
        get
        {
            return string.Format("{0} / {1}", mRMSData.downloadFile, mRMSData.totalFile);
        }
    }
    /// <summary>
    /// Starts RMSData's full load only if loadStarted is not yet set. When VersionState is not
    /// Normal, it clears the load and returns at once; otherwise it waits frame by frame until
    /// loadFinished.
    /// </summary>
    public static IEnumerator StartLoad()
    {
        if (!mRMSData.loadStarted)
            yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadAllAssets()).coroutine;
		// 檢查Client版本
		if(VersionState != EVersionState.Normal)
		{
			mRMSData.ClearLoad();
			yield break;
		}
        while (!mRMSData.loadFinished) yield return null;
    }



    public static IEnumerator DownLoadBasePackage(EBundlePackage[] iPackageAy)
    {
        yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadPackageAssets(iPackageAy)).coroutine;
    }


    /// <summary>
    /// Fire-and-forget form: the callback receives the loaded object, or null when nothing was
    /// found.
    /// </summary>
    public static void LoadEx<T>(string name, EndEvent endCallback)
    {

        RMSUnityObject resource = new RMSUnityObject();

        CoroutineMgr.StartCoroutineEx(LoadEx<T>(name, resource, endCallback));

    }

    /// <summary>
    /// Yieldable form without a callback; the caller reads resource.data after it completes.
    /// </summary>
    public static IEnumerator LoadEx<T>(string name, RMSUnityObject resource)
    {

        yield return CoroutineMgr.StartCoroutineEx(LoadEx<T>(name, resource, null)).coroutine;
    }
    public static string GetSceneName(ushort sceneId)
    {
        // Pads the id to five digits, so 42 gives "SCENE_00042".
        return "SCENE_" + sceneId.ToString("00000");
    }

    public static IEnumerator LoadSceneResource(ushort sceneId, RMSUnityObject iObj, object sender)
    {
        yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadResource<UnityEngine.Object>(GetSceneName(sceneId),iObj), null, sender).coroutine;

        yield return true;
    }

    public static IEnumerator LoadLightMapResource(string iLightMapName, RMSUnityObject iObj, object sender)
    {
        yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadResource<UnityEngine.Object>(iLightMapName, iObj), null, sender).coroutine;

        yield return true;
    }

    public static IEnumerator LoadFilmResource(string iFilmName, RMSUnityObject iObj, object sender)
    {
        yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadResource<UnityEngine.Object>(iFilmName, iObj), null, sender).coroutine;

        yield return true;
    }

    public static IEnumerator LoadSceneAsyncIEnu(ushort sceneId, object sender, bool iIsSceneBundle)
    {
        // Set before the coroutine starts so that LoadScene's first check passes for this request;
        // a newer request overwrites it.
        loadingSceneId = sceneId;
        loadingScene = true;

        yield return CoroutineMgr.StartCoroutineEx(LoadScene(sceneId, iIsSceneBundle), null, sender).coroutine;

        yield return true;
    }

    public static void LoadSceneAsync(ushort sceneId, object sender, bool iIsSceneBundle)
    {
        loadingSceneId = sceneId;
        loadingScene = true;

        CoroutineMgr.StartCoroutineEx(LoadScene(sceneId, iIsSceneBundle), null, sender);
    }

    public static IEnumerator LoadScene(ushort sceneId, bool iIsSceneBundle = true)
    {
        // Only the latest requested scene proceeds: if another id was requested before this
        // coroutine began, it exits. The matching check at the end lets only the latest request
        // clear loadingScene. After requests for 5 and then 7, the finishing load of 5 leaves the
        // flag set.
        if (loadingSceneId != sceneId)
            yield break;

        // Id 0 loads the "Empty" level through Application.LoadLevelAsync instead of a scene
        // through RMSData.
        if (sceneId != 0)
        {
            yield return CoroutineMgr.StartCoroutineEx(StartLoad()).coroutine;

            if (iIsSceneBundle)
                yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadScene(GetSceneName(sceneId))).coroutine;
            else
                yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadSceneObj(GetSceneName(sceneId))).coroutine;
        }
        else
        {
            yield return Application.LoadLevelAsync("Empty");
        }

        if (loadingSceneId == sceneId)
        {
            loadingScene = false;
        }
    }

    private static IEnumerator LoadEx<T>(string name, RMSUnityObject resource, EndEvent endCallback)
    {
        // Cleared first so that a reused holder cannot carry a previous result past the null check
        // below. The callback still runs when nothing was loaded.
        resource.data = null;

        yield return CoroutineMgr.StartCoroutineEx(mRMSData.LoadResource<T>(name, resource)).coroutine;
        
        if (resource.data == null)
            D.LogWarning(string.Format("RMS.LoadEx({0}) Error : Resource Not Found", (object)name));

        if (endCallback != null)
            endCallback.Invoke(resource.data);
    }

    public static IEnumerator LoadAsyncResource(EndAsyncEvent endAsyncEvent, params string[] name)
    {
        yield return CoroutineMgr.StartCoroutineEx(StartLoad()).coroutine;

        string loadName = string.Empty;

        // Each name starts at once while fewer than MaxAsyncLoadCount loads are running; the rest
        // wait in asyncWaitingLoad. With 12 names and none running, 10 start and 2 are queued.
        for (int i = 0; i < name.Length; i++)
        {
            loadName = name[i];

            if (asyncLoadCount < MaxAsyncLoadCount)
            {
                CoroutineMgr.StartCoroutineEx(mRMSData.LoadAsync(loadName, endAsyncEvent, CheckAsyncLoad));
                asyncLoadCount++;
            }
            else
                asyncWaitingLoad.Add(new AsyncInfo(loadName, endAsyncEvent));
        }
    }

    private class AsyncInfo
    {
        public string name;
        public EndAsyncEvent endAsyncEvent;

        public AsyncInfo(string asyncName, EndAsyncEvent asyncEndAsyncEvent)
        {
            name = asyncName;
            endAsyncEvent = asyncEndAsyncEvent;
        }
    }

    private static int asyncLoadCount = 0;
    private static int MaxAsyncLoadCount = 10;

    private static List<AsyncInfo> asyncWaitingLoad = new List<AsyncInfo>();

    /// <summary>
    /// Completion callback for every started async load: it frees a slot, then starts the oldest
    /// waiting load in that slot. Each started load must call it exactly once, or asyncLoadCount
    /// drifts and the cap no longer holds.
    /// </summary>
    private static void CheckAsyncLoad()
    {
        asyncLoadCount--;

        if (asyncWaitingLoad.Count == 0)
            return;

        AsyncInfo nextLoad = asyncWaitingLoad[0];
        asyncWaitingLoad.RemoveAt(0);
        asyncLoadCount++;
        CoroutineMgr.StartCoroutineEx(mRMSData.LoadAsync(nextLoad.name, nextLoad.endAsyncEvent, CheckAsyncLoad));
    }

    /// <summary>
    /// Forwards to RMSData.Lock by asset name; DelRMSLock below forwards to UnLock the same way.
    /// </summary>
    public static void AddRMSLock(string assetsName)
    {
        mRMSData.Lock(assetsName);
    }

    public static void DelRMSLock(string assetsName)
    {
        mRMSData.UnLock(assetsName);
    }
    private static EVersionState versionState = EVersionState.Normal;
	/// <summary>
	/// StartLoad reads this after RMSData's load: any value other than Normal makes StartLoad clear
	/// the load and stop.
	/// </summary>
	public static EVersionState VersionState
	{
		set
		{
			versionState = value;
		}
		get
		{
			return versionState;
		}
	}
	private static string dataVersion = string.Empty;
	public static string DataVersion
	{
		set
		{
			dataVersion = value;
		}
		get
		{
			return dataVersion;
		}
			
	}


	/// <summary>
	/// For the version dialogs, a game version error leads to DownloadGame and a data version error
	/// leads to ReLoadGame.
	/// </summary>
	public static void GameVersionError()
	{
		UIs.OpenUI<UICheckBox>(Text.Retry, Text.GameVersionError, Text.Determine, string.Empty, string.Empty, new UICheckBox.CheckCallback(DownloadGame));
		D.Log("-------遊戲版本錯誤------");
	}
	public static void DataVersionError()
	{
		UIs.OpenUI<UICheckBox>(Text.Retry, Text.DataVersionError, Text.Determine, string.Empty, string.Empty, new UICheckBox.CheckCallback(ReLoadGame));
		D.Log("-------資料版本錯誤------");
	}
    /// <summary>
    /// This dialog and the remaining error dialogs below use CloseGame, so confirming quits the
    /// application.
    /// </summary>
    public static void LoadDataError()
    {
        UIs.OpenUI<UICheckBox>(
            Text.Retry, 
            Text.LoadDataError, 
            Text.Determine, 
            string.Empty, 
            string.Empty, 
            new UICheckBox.CheckCallback(CloseGame));
        D.Log("-------載入資料錯誤------");
    }
	public static void SaveDataError()
	{
		UIs.OpenUI<UICheckBox>(Text.Retry, Text.LoadDataError, Text.Determine, string.Empty, string.Empty, new UICheckBox.CheckCallback(CloseGame));
		D.Log("-------儲存資料錯誤------");
	}
	
	public static void LoadCheckError()
	{
		UIs.OpenUI<UICheckBox>(Text.Retry, Text.LoadCheckError, Text.Determine, string.Empty, string.Empty, new UICheckBox.CheckCallback(CloseGame));
		D.Log("-------載入檢查錯誤------");
	}
	public static void FTPCheckError()
	{
		UIs.OpenUI<UICheckBox>(Text.Retry, Text.FTPCheckError, Text.Determine, string.Empty, string.Empty, new UICheckBox.CheckCallback(CloseGame));
		D.Log("-------FTP檢查錯誤------");
	}
	public static void NetworkCheckError()
	{
		UIs.OpenUI<UICheckBox>(Text.NetworkCheckErrorTitle, Text.NetworkCheckError, Text.Determine, string.Empty, string.Empty, new UICheckBox.CheckCallback(CloseGame));
		D.Log("-------FTP檢查錯誤------");
	}
	// 下載遊戲
	private static void DownloadGame(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		string downloadUrl = "https://play.google.com/store/apps/details?id=com.example.game";
		if(!string.IsNullOrEmpty(downloadUrl)){
			// 打開Url
			Application.OpenURL(downloadUrl);
		}
        // Quits whether or not the store page was opened.
        Application.Quit();
	}
	// 重啟遊戲
	private static void ReLoadGame(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		// Closes the dialog before starting the restart coroutine.
		UIs.CloseUI<UICheckBox>();
		CoroutineMgr.StartCoroutineEx(Main.Restart());
	}
	// 關閉遊戲
	private static void CloseGame(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		Application.Quit();
	}

    public static void SaveDLResourcesList()
    {
        mRMSData.SaveDLResourceList();
    }
}
