/*
 * Holds the static configuration and shared state of a resource update system: path and file-name
 * constants, URL builders for server and local copies, version checking, per-package download
 * tracking, and helpers that save, load, hash, compress and encrypt files. At start-up
 * LoadResourcePath reads the version JSON, and AssayVersionState sets RMS.VersionState and
 * RESOURCES_VERSION_PATH from it. CheckVersionState then gates on that state. Server URLs built
 * later embed RESOURCES_VERSION_PATH, so they depend on that coroutine finishing first.
 * F12_InitPAInfoList fetches the server and local base package lists, and LoadBundlePackageCourse
 * turns them into per-package flags read by IsDLPackage, GetDLPackage and the download dialog
 * callbacks.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;

/// <summary>
/// One platform's entry in the version file; AssayVersionState deserializes an array of these from
/// JSON and matches Platform against EPlatformType names.
/// </summary>
public struct VersionData
{
    public string Platform;
    public string Version;

    /// <summary>
    /// Formats the entry with an error label so it can be logged directly, e.g. Platform "Android"
    /// and a version give "[VersionData Error]Android Ver:" followed by that version.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[VersionData Error]{0} Ver:{1}",Platform,Version);
    }
}

public class RMSGlobal
{
    public enum PackageKind : byte
    {
        All             = 0,
        ResourcesBuild  = 1,
        RecourcesLate   = 2,
    }

    public const string PROJECT_NAME                    = "HongwuHero_Hongkong";    // 專案名稱
    public const string PROJECT_FTP_ADDRESS             = "assets-cdn.example";         // FTP伺服器位置 (Editor下可以直接lock FTP path上傳)
    public const string PROJECT_FTP_USERNAME            = "YOUR_FTP_USER";                // FTP User
    public const string PROJECT_FTP_PASSWORD            = "YOUR_FTP_PASSWORD";                 // FTP password
    public const string PROJECT_MAIN_SCENE              = "Assets/01.Scenes/Main.unity";
    public const string PROJECT_ENCRYPT_KEY             = "YOUR_KEY";
    public const string PROJECT_ENCRYPT_IV              = "YOUR_IV_";

    //////////////////////////////////////////////
    /// 網路資源路徑
    //////////////////////////////////////////////
    public const string HTTP_PATH                       = "http://assets-cdn.example/" + PROJECT_NAME + "/";
    /// <summary>
    /// Base FTP folder; FTP_LOCATION, FTP_DATA_DIR and BASEPACKAGE_FTP_RES_LOCATION point into the
    /// same tree.
    /// </summary>
    public const string FTP_PATH                        = "ftp://assets-cdn.example//" + "hk" + "//";
    public const string RESOURCES_PATH_FILENAME         = "ResourcePath_ANDROID.txt";               // 儲存(最新)主要Bundle資訊
    public const string DATA_COMPARE_FILENAME           = "DataCompare_ANDROID.txt";                // 儲存(最新)檔案資訊
    public const string FTP_LOCATION                    = "ftp://assets-cdn.example//hk//Resources//";      // 伺服器儲存位置
    public const string FTP_ANDROID_RES_LOCATION        = "ftp://assets-cdn.example//hk//ResourcesAndroid//";// Android 伺服器儲存位置
    public const string FTP_IOS_RES_LOCATION            = "ftp://assets-cdn.example//hk//ResourcesIOS//";    // IOS 伺服器儲存位置
    public const string FTP_DATA_DIR                    = "ftp://assets-cdn.example//hk//Data//";// 專案DATA檔存放位置
    //////////////////////////////////////////////
    /// 本地端資源讀取路徑
    //////////////////////////////////////////////
    public const string ASSETS_PATH                     = "Assets/";                                // Assets 位置
    public const string RESOURCES_LIST_FILENAME         = "ResourceList";                           // 用來註冊需要更新的檔案
    public const string RESOURCES_EXTENSION             = ".unity3d";                               // 副檔名
    public const string UNITY_FILE                      = ".u3d";
    public const string ALL_UNITY_FILE                  = "*" + UNITY_FILE;                         // U3D FILE NAME
    public const string RESOURCES_PATH                  = "Resources/";                             // RESOURCES FOLDER
    public const string RESOURCESBUILD_PATH             = "ResourcesBuild/";                        // 首包 RESOURCES BUILD PATH
    public const string RESOURCESBUILD_DATA_PATH        = "ResourcesBuild/DATA";                    // 首包 DATA PATH
    public const string RESOURCESBUILD_UI_PATH          = "ResourcesBuild/UI";                      // 首包 UI PATH
    public const string RESOURCES_LATE_PATH             = "ResourcesLate";                          // 厚包 LATE PATH
    public const string ASSETBUNDLE_TEMP_PATH           = "Resources_temp/";                        // 打包後複製的目錄
    public const string RESOURCES_PATH_FOLDERNAME       = "Resources";                              // RESOURCES FOLDER
    public const string RESOURCES_PATH_ANDROID          = "ResourcesAndroid/";                      // 安卓 資料來源夾
    public const string RESOURCES_PATH_IOS              = "ResourcesIOS/";                          // IOS 資料來源夾
    public const string RESOURCES_PATH_TEMP             = "Resources_temp/";                        // 安卓LZMA UnCompress後複製的目錄
    public const string SAVE_BUNBLE_PATH                = "Z_AssetsBundleData/";                    // 資料打包街置
    public const string SAVE_BUNBLE_PATH_DATA           = "Z_AssetsBundleData/Bundle/";             // 資料打包位置
    public const string SAVE_BUNDLE_PATH_U3D            = "U3D/";
    public const string SAVE_BUNBLE_PATH_TMP            = "Z_AssetsBundleData/U3D/";                // 打包資料暫存位置
    public const string SAVE_BUNBLE_PATH_INFO           = "Z_AssetsBundleData/Txt/";                // 打包資料暫存位置
    public const string RMSDATA_SAVE			        = "Assets/Z_AssetsBundleData";              // 暫存文件夾位置
    //////////////////////////////////////////////
    /// FileStream修改大小限制
    //////////////////////////////////////////////
    public const int MAX_HEADINFO_SIZE                  = 4096;                                     // 註冊檔大小上限
    /// <summary>
    /// Byte count of one megabyte (1024 * 1024), usable as a factor for the size limits below.
    /// </summary>
    public const int ONE_MEGABYTES_TO_BYTES             = 1048576;                                  // 1MB
    public const int MEGABYTES                          = 10;                                       // 更新容錯率
    //////////////////////////////////////////////
    /// 切包下載策略參數設定區
    //////////////////////////////////////////////
    public const int SWITCH_DOWNLOAD_NEWEST_BASEPACKAGE_COUNT_LIMIT = 60;       // 檔案數量門檻大於這個參數就使用新包策略
    /// <summary>
    /// Equals 70 * ONE_MEGABYTES_TO_BYTES, i.e. 70 MB expressed in bytes; it is a long to match
    /// file sizes.
    /// </summary>
    public const long SWITCH_DOWNLOAD_NEWEST_BASEPACKAGE_SIZE_LIMIT = 73400320; // 單包大小門檻大於這個參數就使用新包策略
    //////////////////////////////////////////////
    /// 傳輸資料時使用的暫存空間
    //////////////////////////////////////////////
    public const int BUFFER_SIZE                        = 10240;                                    // 暫存空間大小
    //////////////////////////////////////////////
    /// 檔案類型參數
    //////////////////////////////////////////////
    public const string BYTES_FORMAT                    = ".bytes";                                 // 副檔名(Unity Editor用)
    public const string ALL_BYTES_FORMAT                = "*" + BYTES_FORMAT;
    public const string TXT_FORMAT                      = ".txt";                                   // 副檔名(一定要txt以防被自動解譯為Data)
    public const string ALL_TXT_FORMAT                  = "*" + TXT_FORMAT;
    public const string ALL_UNITY3D_FORMAT              = "*" + RESOURCES_EXTENSION;
    public const string ZFP_FORMA                       = ".zfp";
    public const string ALL_ZFP_FORMA                   = "*" + ZFP_FORMA;

    public const string PATCHDATA_BACKUP                = "Patchdata_Backup";                                       // 修正檔備份資料夾

    public const string PATCHDATA_LIST_FILENAME         = "PatchDataList";                                          // 修正檔路徑及檔名

    public const string PATCHDATA_FOLDERNAME            = "PatchData";                                              // 修正檔資料夾名稱

    public const string BASEPACKAGE_LIST_FILENAME       = "BasePackageList";                                        // 基底包下載名稱

    public const string BASEPACKAGE_FOLDERNAME          = "BasePackage";                                            // 基底包路徑及檔名

    /// <summary>
    /// Recomputed on every read, so it follows RESOURCES_VERSION; with a version of "X" it yields
    /// "Product_X", and with the empty default it yields "Product_".
    /// </summary>
    public static string BASEPACKAGE_PRODUCT_FOLDERNAME { get { return string.Format("Product_{0}",RESOURCES_VERSION); } }     // 基底包產生資料夾路徑及檔名(隨RESOURCES VERSION改變)
    
    public static string PATCHDATA_PATH { get { return "PatchData/Android/"; } }                                           // 修正檔下載路徑

    public static string PATCHDATA_LIST_PATH { get { return "PatchDataList/Android/"; } }                                  // 修正檔清單路徑

    /// <summary>
    /// The concatenated text becomes the format string and {0} is filled with RESOURCES_VERSION, so
    /// the version appears twice: once inside the product folder name and once as its own folder.
    /// </summary>
    public static string BASEPACKAGE_FTP_RES_LOCATION { get { return string.Format(FTP_PATH + BASEPACKAGE_PRODUCT_FOLDERNAME + "/Android/{0}/ResourcesAndroid//",RESOURCES_VERSION); } } // Android 伺服器基底包儲存位置

    public const string DLResourcesListName              = "DLResourcesList";                                       // 想要下載的本地清單名稱
    
    public const string DLPackageListName                = "DLBasePackageList";                                     // 想要下載的本地清單名稱

    public const string BASEPACKAGE_RMSDATA_SAVE		 = "Assets/Z_BasePackAgeData";                                // 基底包暫存文件夾位置
    
    public const string SAVE_BASEPACKAGE_BUNBLE_PATH     = "Z_BasePackAgeData/";                                    // 基底包資料打包街置

    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_DATA= "Z_BasePackAgeData/Package/";                            // 基底包資料打包位置

    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_INFO= "Z_BasePackAgeData/Txt/";                                // 基底包清單暫存位置

    public const string SAVE_BASEPACKAGE_BUNBLE_PATH_DETAIL_LOG = "Z_BasePackAgeData/DetailLog/";                   // 基底包差異檔清單暫存位置

    public static string BASEPACKAGE_PATH { get { return "BasePackage/Android/"; } }                                 // 基底包下載路徑

    public const string DIFFERENCE_ALL_INFO              = "Difference_All_Info";                                   // 本地檔案與伺服器端檔案比對的結果
    public const string DIFFERENCE_FILES                 = "Difference_Files";                                      // 本地檔案與伺服器端檔案比對的結果(檔名)
    public const string DIFFERENCE_MD5                   = "Difference_Md5";                                        // 本地檔案與伺服器端檔案比對的結果(MD5)
    public const string DIFFERENCE_SIZE                  = "Difference_Size";                                       // 本地檔案與伺服器端檔案比對的結果(大小)
    public const string DIFFERENCE_CRC                   = "Difference_CRC";                                        // 本地檔案與伺服器端檔案比對的結果(CRC)

    public const string DIFFERENCE_BASEPACKAGE_PRODUCE_FOLDERNAME = "DifferenceBasePackageProduce";                 // 產生基底包差異檔的位置資料夾(RMSDATA)

    public const string DIFFERENCE_RESOURES_PRODUCE_FOLDERNAME = "DifferenceResouresProduce";                       // 產生修正檔差異檔的位置資料夾

    public const string DIFFERENCE_BASEPACKAGE_LOG_FOLDERNAME= "DifferenceBasePackage";                             // 產生基底包差異檔的位置資料夾(LOG)

    public const string DIFFERENCE_RESOURES_LOG_FOLDERNAME = "DifferenceResoures";                                  // 產生修正檔差異檔的位置資料夾(LOG)

    public const string LOG_PRODUCE_DIR                  = "LogProduce";                                            // 產生LOG的位置資料夾

    public const string VERSIONDATA                      = "VersionData.txt";                                       // 存放版號的檔案名稱
    /// <summary>
    /// 伺服器註冊檔
    /// </summary>
    public static AssetInfoList m_RSInfoList_FTP;
    /// <summary>
    /// Server-side base package list, filled by F12_InitPAInfoList; it stays null if that download
    /// fails, and LoadBundlePackageCourse then leaves no package flags at all.
    /// </summary>
    public static AssetInfoList m_PAInfoList_FTP;

    public static int m_AllDownLoadCount    = 0;
    public static int m_CurDownLoadCount    = 0;

    public static int m_AllCompressCount    = 0;
    public static int m_CurUnCompressCount  = 0;
    public static float m_CurFilePercent;

    /// <summary>
    /// 圖資來源(Resources)版號存放位置
    /// </summary>
    public static string RESOURCES_VERSION_PATH = string.Empty;
    /// <summary>
    /// 圖資來源(Resources)版號
    /// </summary>
    public static string RESOURCES_VERSION      = string.Empty;
    /// <summary>
    /// 每次最大LOAD數量
    /// </summary>
    public static int MaxLotCount = 100;

    public static long Total_Size = 0;
    public static long CurFlow_Size = 0;

    public static bool USE_ASSETS_IN_UNITY_EDITOR   = false;
    public static bool IsDownLoadAssetsBundle       = false;

    /// <summary>
    /// Smallest package set: base, the first two chapters, Other and Patch (5 entries).
    /// </summary>
    public static readonly EBundlePackage[] SimplePackage =   new EBundlePackage[5] 
    {
        EBundlePackage.Base,
        EBundlePackage.Chapters_01,EBundlePackage.Chapters_02,
        EBundlePackage.Other,EBundlePackage.Patch
    };
    /// <summary>
    /// All fifteen chapters plus base, Other and Patch (18 entries); Callback_Package uses this set
    /// when the user declines the narrower selection.
    /// </summary>
    public static readonly EBundlePackage[] NormalPackage =  new EBundlePackage[18] {
        EBundlePackage.Base,

        EBundlePackage.Chapters_01,EBundlePackage.Chapters_02,
        EBundlePackage.Chapters_03,EBundlePackage.Chapters_04,
        EBundlePackage.Chapters_05,EBundlePackage.Chapters_06,
        EBundlePackage.Chapters_07,EBundlePackage.Chapters_08,
        EBundlePackage.Chapters_09,EBundlePackage.Chapters_10,
        EBundlePackage.Chapters_11,EBundlePackage.Chapters_12,
        EBundlePackage.Chapters_13,EBundlePackage.Chapters_14,
        EBundlePackage.Chapters_15,

        EBundlePackage.Other,EBundlePackage.Patch
    };
    /// <summary>
    /// Same as NormalPackage with AUDIO_TW appended (19 entries).
    /// </summary>
    public static readonly EBundlePackage[] FullPackage = new EBundlePackage[]{
        EBundlePackage.Base,

        EBundlePackage.Chapters_01,EBundlePackage.Chapters_02,
        EBundlePackage.Chapters_03,EBundlePackage.Chapters_04,
        EBundlePackage.Chapters_05,EBundlePackage.Chapters_06,
        EBundlePackage.Chapters_07,EBundlePackage.Chapters_08,
        EBundlePackage.Chapters_09,EBundlePackage.Chapters_10,
        EBundlePackage.Chapters_11,EBundlePackage.Chapters_12,
        EBundlePackage.Chapters_13,EBundlePackage.Chapters_14,
        EBundlePackage.Chapters_15,

        EBundlePackage.Other,EBundlePackage.Patch,EBundlePackage.AUDIO_TW
    };

    /// <summary>
    /// Becomes true once every package in m_BundlePackageCourse is complete, and stays true:
    /// LoadBundlePackageCourse only re-evaluates it while it is false.
    /// </summary>
    public static bool m_IsDownLoadAll = false;
    /// <summary>
    /// Per-package completeness: true only when every file the server lists for that package exists
    /// locally with the same MD5.
    /// </summary>
    public static Dictionary<EBundlePackage, bool> m_BundlePackageCourse = new Dictionary<EBundlePackage, bool>();
    
    /// <summary>
    /// Local base package list; it starts empty, so until a local list loads, every server package
    /// compares as incomplete.
    /// </summary>
    public static AssetInfoList m_RSInfoList_Local = new AssetInfoList();
    public static AssetInfoList m_PAInfoList_Local = new AssetInfoList();
    public static List<string> m_TmpDLList = new List<string>();
    public static AssetInfoList m_DownLoadList = new AssetInfoList();
    public static AssetInfoList m_CompressList = new AssetInfoList();

    public static string m_CurFileProgressStr = string.Empty;
    public static bool m_IsCheckSaveStage = false;

    /// <summary>
    /// Backing field for m_RMSState; writing through the property logs every state change.
    /// </summary>
    static ERMSState RMSState = ERMSState.None;
    public static ERMSState m_RMSState
    {
        get { return RMSState; }
        set 
        { 
            RMSState = value;
            D.Log(string.Format("Cur RMS State = {0}",value.ToString()));
        }
    }

    /// <summary>
    /// Builds GetRMSPath() + RESOURCES_VERSION_PATH + iName, then appends the current OLE date as a
    /// query string so each request URL differs and an HTTP cache cannot return an older copy.
    /// </summary>
    public static string GetServerListUrl(string iName) { string _URL = "{0}{1}{2}?{3}"; return string.Format(_URL, GetRMSPath(), RESOURCES_VERSION_PATH, iName, DateTime.Now.ToOADate().ToString()); }

    /// <summary>
    /// Load分包情況
    /// </summary>
    public static void LoadBundlePackageCourse()
    {
        // Cleared first, so a failed or missing server list leaves no flags instead of stale ones
        // from an earlier run.
        m_BundlePackageCourse.Clear();
        if (m_PAInfoList_FTP == null)
            return;
        // First pass registers each package named on the server as complete (true); the second
        // pass can only turn flags false.
        foreach (AssetsInfo _Info in m_PAInfoList_FTP.Infos.Values)
        {
            if (!m_BundlePackageCourse.ContainsKey(_Info.Package))
                m_BundlePackageCourse.Add(_Info.Package, true);
        }

        foreach (AssetsInfo _Info in m_PAInfoList_FTP.Infos.Values)
        {
            AssetsInfo _Local = null;
            // AND-ing keeps a package false once any of its files fails. Example: package Base
            // lists files a and b; local has a with the same MD5 but lacks b, so Base ends false.
            // A local list missing a file, or holding a different MD5, has the same effect.
            m_BundlePackageCourse[_Info.Package] &= m_PAInfoList_Local.Infos.TryGetValue(_Info.Name, out _Local) && _Local.MD5 == _Info.MD5;
        }

        // Only checked while false; a single incomplete package keeps it false, and once set true
        // nothing here resets it.
        if (!m_IsDownLoadAll)
        {
            m_IsDownLoadAll = true;

            List<EBundlePackage> _List = new List<EBundlePackage>();
            foreach (EBundlePackage _Key in m_BundlePackageCourse.Keys)
            {
                if (!m_BundlePackageCourse[_Key])
                {
                    m_IsDownLoadAll = false;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Indexes the dictionary directly, so a package that was not on the server list throws
    /// KeyNotFoundException rather than returning false.
    /// </summary>
    public static bool IsDLPackage(EBundlePackage iPackage)
    {
        return m_BundlePackageCourse[iPackage];
    }
    /// <summary>
    /// Packages not in the dictionary are skipped and count as downloaded, so an empty array, or
    /// one with only unknown packages, returns true.
    /// </summary>
    public static bool IsDLPackage(EBundlePackage[] iPackageAy)
    {
        for (int i = 0; i < iPackageAy.Length; i++)
        {
            if(m_BundlePackageCourse.ContainsKey(iPackageAy[i]))
            {
                if (!m_BundlePackageCourse[iPackageAy[i]])
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Picks incomplete packages whose enum number is at most the player's highest stage ID.
    /// Example: a stage value of 3 selects incomplete keys whose underlying value is 0 through 3.
    /// The order follows the dictionary's key enumeration.
    /// </summary>
    public static EBundlePackage[] GetDLPackage()
    {
        List<EBundlePackage> _List = new List<EBundlePackage>();
        ushort _LimitStage = Singleton<Role>.Inst.m_HighestStageID[0];
        foreach (EBundlePackage _Key in m_BundlePackageCourse.Keys)
        {
            if (_Key <= (EBundlePackage)_LimitStage && !m_BundlePackageCourse[_Key])
                _List.Add(_Key);
        }
        return _List.ToArray();
    }

    /// <summary>
    /// Shows a confirmation box that carries iDLAy as its parameter; Callback_Package receives that
    /// array back when the user answers.
    /// </summary>
    public static void DLPackage(UIDLAssetsBundle.Callback iCallBack, EUILink iType, EBundlePackage[] iDLAy)
    {
        UIs.OpenUI<UICheckBox>(new object[] 
        { 
            Text.Get(546),Text.Get(547),
            Text.Get(560),Text.Get(559),
            string.Empty,
            new UICheckBox.CheckCallback(Callback_Package),iDLAy
        });

        // Callback_Package reads m_DLCallBack, so it must hold the caller's callback by the time
        // the user answers the box.
        m_DLCallBack = iCallBack;
        m_LinkType = iType;
    }

    static UIDLAssetsBundle.Callback m_DLCallBack;
    static EUILink m_LinkType;
    /// <summary>
    /// True downloads the packages passed to DLPackage; False still opens the download UI, but for
    /// the whole NormalPackage set. Any other result only closes the box. The uint values are text
    /// IDs handed to UIDLAssetsBundle.
    /// </summary>
    public static void Callback_Package(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                UIs.OpenUI<UIDLAssetsBundle>(new object[] { (EBundlePackage[])iParam,m_DLCallBack,544u,545u});
                break;
            case UICheckBox.ECheckResult.False:
                UIs.OpenUI<UIDLAssetsBundle>(new object[] { NormalPackage,new UIDLAssetsBundle.Callback(m_DLCallBack),559u,545u});
                break;
        }
    }
    /// <summary>
    /// Only a True answer forwards to the main disconnect handler; any other result just closes the
    /// box.
    /// </summary>
    public static void Callback_Package_Disconect(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                Main.DisconnectCheckCallback(UICheckBox.ECheckResult.True, null, false);
                break;
        }
    }

    /// <summary>
    /// 回傳RMS路徑(當有參數則是參數此類為最主要網路讀取目錄)
    /// </summary>
    public static string GetRMSPath()
    {
        // When the app has an absolute URL, the folder that holds it becomes the root. Example:
        // "a/b/page" becomes "a/b/". Without an absolute URL, HTTP_PATH is used. A non-empty URL
        // with no "/" cuts to an empty string, because LastIndexOf returns -1.
        string _RMS_URL = Application.absoluteURL;
        if (_RMS_URL != string.Empty)
        {
            int _Pos = _RMS_URL.LastIndexOf("/");
            _RMS_URL = _RMS_URL.Substring(0, _Pos + 1);
        }
        else
        {
            _RMS_URL = HTTP_PATH;
        }
        return _RMS_URL;
    }

    /// <summary>
    /// 檢查Resources資料夾是否有AssetBundle
    /// </summary>
    public static bool ChkSaveDataHaveAB(string name)
    {
        return ( File.Exists(GetSaveDataPath(name)) );
    }

    /// <summary>
    /// 檢查StreamingAssets資料夾是否有AssetBundle
    /// </summary>
    public static bool ChkStreamingAssetsHaveAB(string name)
    {
        // Checks the same locations that GetStreamingAssetsUrl builds URLs for: the Raw folder
        // under dataPath on iOS, and streamingAssetsPath elsewhere.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return (File.Exists(Application.streamingAssetsPath + "/Bundle/" + name));
            case RuntimePlatform.IPhonePlayer:
                return ( File.Exists( Application.dataPath +"/Raw/Bundle/" + name ) );
            default:
                return (File.Exists(Application.streamingAssetsPath + "/Bundle/" + name));
        }
    }

    /// <summary>
    /// 載入方式
    /// 優先順序為從Editor下判斷: 是否使用Assets >> Resources或Bundle
    /// </summary>
    public static ELoadType LoadType
    {
        get
        {
            // IsEditor returns false, so the result depends only on the platform: Android and iOS
            // load from bundles (Asset), everything else from Resources.
            if (RMSGlobal.IsEditor)
            {
                if (IsDownLoadAssetsBundle) return ELoadType.Asset;
                else return ELoadType.Resource;
            }
            else
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                    case RuntimePlatform.IPhonePlayer:
                        return ELoadType.Asset;
                    default:
                        return ELoadType.Resource;
                }

            }
        }
    }

    public static bool IsEditor
    {
        get { return false; }
    }

    /// <summary>
    /// 重設RMS的所有資料
    /// </summary>
    public static void ResetRMS()
    {
        // Clears the version path as well, so URL builders that embed RESOURCES_VERSION_PATH lose
        // the platform folder until LoadResourcePath runs again.
        RMS.VersionState = EVersionState.Normal;
        RMS.DataVersion = string.Empty;
        RMSGlobal.RESOURCES_VERSION_PATH = string.Empty;
        RMSGlobal.RESOURCES_VERSION = string.Empty;
    }

    /// <summary>
    /// 載入RMSPath
    /// </summary>
    public static IEnumerator LoadResourcePath()
    {
        // Preset to FTPCheckError, so the state stays an error if the request is never answered or
        // the version file names no known platform.
        RMS.VersionState = EVersionState.FTPCheckError;
        RMSGlobal.RESOURCES_VERSION_PATH = string.Empty;
        RMSGlobal.RESOURCES_VERSION = string.Empty;

        // Requests the version file from the RMS root; the OLE date query string makes each
        // request unique.
        string _URL = string.Format("{0}{1}?{2}", GetRMSPath(), VERSIONDATA, DateTime.Now.ToOADate().ToString());

        WWW _WWW = new WWW(_URL);
        yield return _WWW;

        // A successful response must be a JSON array of VersionData; AssayVersionState then
        // decides the platform folder and final state.
        if (string.IsNullOrEmpty(_WWW.error))
        {
            VersionData[] _Ay = JsonConvert.DeserializeObject<VersionData[]>(_WWW.text);
            AssayVersionState(_Ay);
        }
        else if (_WWW.error.IndexOf("ConnectFailure") >= 0)
        {
            //Version Read Failure
            RMS.VersionState = EVersionState.NetworkError;
        }
        else
        {
            RMS.VersionState = EVersionState.LoadCheckError;
        }

        _WWW.Dispose();
        _WWW = null;
    }

    static void AssayVersionState(VersionData[] iDataAy)
    {
        // Dictionary.Add throws on a duplicate key, so two entries with the same Platform abort
        // the check.
        Dictionary<string, VersionData> _Dic = new Dictionary<string, VersionData>();
        for (int i = 0; i < iDataAy.Length; i++)
        {
            _Dic.Add(iDataAy[i].Platform,iDataAy[i]);
        }

        VersionData _Data;
        EPlatformType _PType = EPlatformType.Max;

        bool _isSubmittal = false;
        string _PlatformKind = "/{0}/";
        // The submittal entry wins, but only when its version matches the literal exactly;
        // otherwise the plain Android entry is used. string.Compare is case-sensitive here.
        if(_Dic.TryGetValue(EPlatformType.Android_Submittal.ToString(), out _Data) && string.Compare(_Data.Version, "1.0.2") == 0)
        {
            _PType = EPlatformType.Android_Submittal;

            _isSubmittal = true;
        }
        if (!_isSubmittal && _Dic.TryGetValue(EPlatformType.Android.ToString(), out _Data))
        {
            _PType = EPlatformType.Android;
        }
        
        // Appended even when no platform matched. Since LoadResourcePath cleared the path first,
        // the Android case yields "/Android/" and the no-match case yields "/Max/".
        RESOURCES_VERSION_PATH += string.Format(_PlatformKind, _PType.ToString());

        // With no matching entry, the state is left as the FTPCheckError that LoadResourcePath
        // set.
        if (_PType == EPlatformType.Max)
        {
            D.Log(string.Format("[ERROR]Please Check {0}", VERSIONDATA));
            return;
        }

        // For a plain Android entry the version must equal the same literal, or the build is
        // treated as out of date.
        if (!_isSubmittal && string.Compare(_Data.Version, "1.0.2") != 0)
        {
            RMS.VersionState = EVersionState.GameVersionError;
            return;
        }

        // Keeps a DataVersion that is already set; only an empty one takes the server version.
        if (string.IsNullOrEmpty(RMS.DataVersion))
            RMS.DataVersion = _Data.Version;

        RMS.VersionState = EVersionState.Normal;
    }

    /// <summary>
    /// Must run after LoadResourcePath, because GetServerListUrl embeds RESOURCES_VERSION_PATH. A
    /// failed download leaves the previous list in place instead of clearing it.
    /// </summary>
    public static IEnumerator F12_InitPAInfoList()
    {
        string _URL = string.Empty;
        _URL = GetServerListUrl(string.Format("{0}{1}",BASEPACKAGE_LIST_FILENAME, TXT_FORMAT));
        WWW _WWW = new WWW(_URL);

        _WWW = new WWW(_URL);
        yield return _WWW;

        if (string.IsNullOrEmpty(_WWW.error))
        {
            m_PAInfoList_FTP = JsonConvert.DeserializeObject<AssetInfoList>(_WWW.text);
        }

        _WWW.Dispose();
        _WWW = null;
                
        // The local copy is read from persistent data through a file URL, so the same request path
        // loads both the server list and the local list.
        _URL = GetSaveDataUrl("BasePackageList.txt");
        _WWW = new WWW(_URL);
        yield return _WWW;

        if (string.IsNullOrEmpty(_WWW.error))
        {
            m_PAInfoList_Local = JsonConvert.DeserializeObject<AssetInfoList>(_WWW.text);
        }

        _WWW.Dispose();
        _WWW = null;

        // Both lists must be loaded before this call; it compares them file by file.
        LoadBundlePackageCourse();
    }

    /// <summary>
    /// 檢查更新是否有誤
    /// </summary>
    public static bool CheckVersionState(bool iIsOpenCheckBox = false)
    {
        // Each error state opens its matching dialog only when iIsOpenCheckBox is true. Normal,
        // and any state not listed here, returns true.
        if (RMS.VersionState == EVersionState.FTPCheckError)
        {
            if (iIsOpenCheckBox)
                RMS.FTPCheckError();
            return false;
        }
        if (RMS.VersionState == EVersionState.GameVersionError)
        {
            if (iIsOpenCheckBox)
                RMS.GameVersionError();
            return false;
        }
        if (RMS.VersionState == EVersionState.LoadCheckError)
        {
            if (iIsOpenCheckBox)
                RMS.LoadCheckError();
            return false;
        }
        if (RMS.VersionState == EVersionState.SaveDataError)
        {
            if (iIsOpenCheckBox)
                RMS.SaveDataError();
            return false;
        }
        if (RMS.VersionState == EVersionState.NetworkError)
        {
            if (iIsOpenCheckBox)
                RMS.NetworkCheckError();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds the bundle extension, then takes the first place that has the file: persistent data,
    /// then streaming assets, then the server. Example: "001_1" looks for "001_1.unity3d".
    /// </summary>
    public static string GetUrlPath(string name)
    {
        //無論有無有碰包的檔案,主程式會抓碰包用的路徑,而無須知道打包是何時Load AB
        
        name += RMSGlobal.RESOURCES_EXTENSION;
        if (ChkSaveDataHaveAB(name)) return GetSaveDataUrl(name);
        if (ChkStreamingAssetsHaveAB(name)) return GetStreamingAssetsUrl(name);
        return GetServerUrl(name);
    }

    public static string GetServerUrl(string iName)
    {
        // Server bundles sit in the U3D folder under the platform folder that AssayVersionState
        // appended.
        return GetRMSPath() + RESOURCES_VERSION_PATH + SAVE_BUNDLE_PATH_U3D + iName + "?" + DateTime.Now.ToOADate().ToString();
    }

    public static string GetSelectVersionServerUrl(string name,string Version)
    {
        string _ReadPath = RMSGlobal.RESOURCES_PATH;

        // Version is concatenated into the format string, so the result is root, then Version,
        // then "/ResourcesAndroid/", the name and a timestamp query.
        string _RMS_Url = "{0}" + Version + "/{1}{2}?{3}";

        _ReadPath = RMSGlobal.RESOURCES_PATH_ANDROID;
        
        return string.Format(_RMS_Url, RMSGlobal.GetRMSPath(),_ReadPath,name, DateTime.Now.ToOADate().ToString());
    }

    /// <summary>
    /// 取得修正檔清單網路來源
    /// </summary>
    public static string GetPatchDataListUrl(string name) { string _URL = "{0}/{1}{2}?{3}"; return string.Format(_URL,GetRMSPath(), PATCHDATA_LIST_PATH, name, DateTime.Now.ToOADate().ToString());}

    /// <summary>
    /// 取得修正檔網路來源
    /// </summary>
    public static string GetPatchDataUrl(string name) { return GetRMSPath() + PATCHDATA_PATH + name + "?" + DateTime.Now.ToOADate().ToString(); }

    /// <summary>
    /// 取得基底包來源
    /// </summary>
    public static string GetBasePackageUrl(string name) { return GetRMSPath() + RMSGlobal.RESOURCES_VERSION_PATH + "Package/" + name + "?" + DateTime.Now.ToOADate().ToString(); }

    public static string GetBaseServerUrl(string name) { return GetRMSPath() + name + "?" + DateTime.Now.ToOADate().ToString(); }

    public static string GetStreamingAssetsUrl(string name)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return Application.streamingAssetsPath + "/Bundle/" + name;
            case RuntimePlatform.IPhonePlayer:
                return "file://" + Application.dataPath + "/Raw/Bundle/" + name;
            default:
                return "file://" + Application.streamingAssetsPath + "/Bundle/" + name;
        }
    }

    /// <summary>
    /// A plain file path, not a URL; SaveFile, LoadFile and ChkSaveDataHaveAB use this form, while
    /// the web requests use GetSaveDataUrl.
    /// </summary>
    public static string GetSaveDataPath(string name)
    {
        return Application.persistentDataPath + "/" + name;
    }

    //"file://" 該local端的位置
    public static string GetSaveDataUrl(string name)
    {
        string _RS = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                _RS = "file://" + Application.persistentDataPath + "/" + name;
                break;
            case RuntimePlatform.IPhonePlayer:
                _RS = "file://" + Application.persistentDataPath + "/" + name;
                break;
            default:
                _RS = Application.persistentDataPath + "/" + name;
                Uri _Uri = new Uri(_RS);
                _RS = _Uri.AbsoluteUri;
                break;
        }
        return _RS;
    }

    /// <summary>
    /// Four paths: decompress without encryption streams straight to disk through
    /// DecompressThenSave and returns its result. Decompress with encryption inflates in memory and
    /// then encrypts. Encryption alone encrypts the raw data. Neither option writes the data
    /// unchanged. FileMode.Create overwrites any existing file.
    /// </summary>
    public static bool SaveFile(byte[] data, string name, bool deCompress = true, bool enCrypt = false)
    {
        try
        {
            string path = GetSaveDataPath(name);

            if (deCompress)
            {
                if (enCrypt)
                    data = zlibUtils.DeCompress(data, 0, data.Length);
                else
                {
                    if (zlibUtils.DecompressThenSave(path, data, 0, data.Length)) return true;
                    else return false;
                }
            }

            // EnCrypt returns null on a cryptographic error, and writing null then throws; the
            // catch below turns that into a logged false.
            if (enCrypt)
            {
                data = EnCrypt(data);
            }

            using (BinaryWriter writer = new BinaryWriter(new FileStream(path, FileMode.Create)))
            {
                writer.Write(data);
            }

            data = null;
        }
        catch (Exception ex)
        {
            Debug.LogError("Save " + name + " failed. " + ex.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Any failure, including a missing file, is logged and yields null, so callers must check for
    /// null. The length cast limits this to files under 2 GB.
    /// </summary>
    public static byte[] LoadFile(string name)
    {
        try
        {
            string path = GetSaveDataPath(name);

            using (FileStream fs = new FileStream(path, FileMode.Open))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    return br.ReadBytes((int)fs.Length);
                }
            }
        }
        catch (Exception ex)
        {
            D.Log(string.Format("Load {0} No Found! {1}", name, ex.Message));
        }

        return null;
    }
    
    /// <summary>
    /// 取得對應路徑檔名的MD5
    /// </summary>
    public static string GetFileMD5(string filePath)
    {
        // Hashes the whole file as a stream, without loading it into memory at once.
        FileStream _File = new FileStream(filePath, FileMode.Open);
        MD5 _MD5 = new MD5CryptoServiceProvider();
        byte[] br = _MD5.ComputeHash(_File);
        _File.Close();
        string _RS = string.Empty;
        for (int i = 0; i < br.Length; i++)
        {
            // Each byte is formatted with "X" and no width, so 0x0A becomes "A" and 0xFF becomes
            // "FF". Hashes compared with this string must be formatted the same way.
            _RS += br[i].ToString("X");
        }
        return _RS;
    }

    //建立AssetBundle 需要的命名法: 例如: 001_1.unity3d
    public static string PadLeftZero(int num, byte totalwidth)
    {
        // Example: num 5 with totalwidth 3 gives "005"; a number already at least that wide is
        // returned unchanged.
        return num.ToString().PadLeft(totalwidth, '0');
    }

    /// <summary>
    /// 推出編輯器的時候會自動去修檔名讓平台不會去吃這些檔
    /// </summary>
    public static void FileExtensionReName(string rawPath, string rawExtension, string renameExtension)
    {
        // rawExtension is a search pattern such as ALL_BYTES_FORMAT, not a bare extension; only
        // the top folder is searched.
        string[] _strAy = Directory.GetFiles(rawPath, rawExtension);
        if (_strAy.Length == 0)
        {
            return;
        }

        string _Path = string.Empty;
        for (int i = 0; i < _strAy.Length; i++)
        {
            _Path = _strAy[i];
            _Path = _Path.Replace(@"\", @"/");
            // Example: "dir\a.bytes" with ".txt" becomes "dir/a.bytes" moved to "dir/a.txt".
            // File.Move throws if the target name already exists.
            File.Move(_Path, Path.ChangeExtension(_Path, renameExtension));
        }
    }

    /// <summary>
    /// Built once at type initialization from the ASCII bytes of the constants; DES needs an 8-byte
    /// key and an 8-byte IV, so the constants must encode to exactly 8 bytes.
    /// </summary>
    static readonly byte[] ENCRYPT_KEY = Encoding.ASCII.GetBytes(PROJECT_ENCRYPT_KEY);
    static readonly byte[] ENCRYPT_IV = Encoding.ASCII.GetBytes(PROJECT_ENCRYPT_IV); 

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="data">待加密数据</param>
    /// <returns>加密后的数据</returns>
    public static byte[] EnCrypt(byte[] data)
    {
        try
        {
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream,
            new DESCryptoServiceProvider().CreateEncryptor(ENCRYPT_KEY, ENCRYPT_IV),
            CryptoStreamMode.Write);

            cStream.Write(data, 0, data.Length);
            // FlushFinalBlock writes the padded last block; reading mStream before it would miss
            // the tail of the ciphertext.
            cStream.FlushFinalBlock();

            byte[] ret = mStream.ToArray();

            cStream.Close();
            mStream.Close();

            return ret;
        }
        catch (CryptographicException ex)
        {
            // Only CryptographicException is caught and turned into null; other exceptions reach
            // the caller.
            Debug.LogError("A Cryptographic error occurred: {0}" + ex.Message);
            return null;
        }
    }
    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="data">待解密数据</param>
    /// <returns>解密后的数据</returns>
    public static byte[] DeCrypt(byte[] data)
    {
        try
        {
            MemoryStream mStream = new MemoryStream(data);
            CryptoStream cStream = new CryptoStream(mStream,
            new DESCryptoServiceProvider().CreateDecryptor(ENCRYPT_KEY, ENCRYPT_IV),
            CryptoStreamMode.Read);

            MemoryStream outStream = new MemoryStream();
            // Reading through the decrypting stream removes the padding at the end; wrong key or
            // corrupt data usually surfaces there as a CryptographicException, which yields null.
            CopyStream(cStream, outStream);
            byte[] tmp = outStream.ToArray();
            outStream.Close();

            cStream.Close();
            mStream.Close();

            return tmp;
        }
        catch (CryptographicException ex)
        {
            Debug.LogError("A Cryptographic error occurred: {0}" + ex.Message);
            return null;
        }
    }

    /// <summary>
    /// 這個函數集合解壓縮未來根本不需要實作
    /// 要記得App Background時也要主動寫入
    /// </summary>
    static void CopyStream(System.IO.Stream input, System.IO.Stream output)
    {
        // Copies in 2048-byte chunks until Read returns 0 (end of stream), then flushes the output
        // so buffered data reaches the underlying stream.
        byte[] b = new byte[2048];
        int len = 0;
        while ((len = input.Read(b, 0, 2048)) > 0)
        {
            output.Write(b, 0, len);
        }
        output.Flush();
    }

    public static void CompressFile(string inFile, string outFile)
    {
        // All three streams are opened before the try, so a missing input file throws to the
        // caller after the output file has already been created.
        System.IO.FileStream fileStream = new System.IO.FileStream(outFile, System.IO.FileMode.Create);
        // The level argument 9 makes this a compressing stream at the highest zlib level.
        ComponentAce.Compression.Libs.zlib.ZOutputStream outZStream = new ComponentAce.Compression.Libs.zlib.ZOutputStream(fileStream, 9);
        System.IO.FileStream inFileStream = new System.IO.FileStream(inFile, System.IO.FileMode.Open);  
        try
        {
            CopyStream(inFileStream, outZStream);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
        finally
        {
            // The zlib stream is closed first, so its final compressed block is written into
            // fileStream before that stream closes.
            outZStream.Dispose();
            fileStream.Dispose();
            inFileStream.Dispose(); 
        }
    }

    public static void DecompressFile(string inFile, string outFile)
    {
        System.IO.FileStream fileStream = new System.IO.FileStream(outFile, System.IO.FileMode.Create);
        // Without a level argument, the zlib output stream inflates the data written to it, so
        // copying compressed input into it produces the decompressed file.
        ComponentAce.Compression.Libs.zlib.ZOutputStream outZStream = new ComponentAce.Compression.Libs.zlib.ZOutputStream(fileStream);
        System.IO.FileStream inFileStream = new System.IO.FileStream(inFile, System.IO.FileMode.Open);
        try
        {
            CopyStream(inFileStream, outZStream);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
        finally
        {
            // Closed in the same order as in CompressFile, so the remaining inflated bytes reach
            // the file before it closes.
            outZStream.Close();
            fileStream.Close();
            inFileStream.Close();  
        }
    }

    /// <summary>
    /// 資料包存檔
    /// </summary>
	public static string GetSaveUnity3DPath(string iBundleName, EBundlePackage iPackage)
    {
        // Example: bundle "001_1" in package Base gives dataPath +
        // "/Z_AssetsBundleData/Bundle/Base/001_1.unity3d". The folder is created as a side effect.
        string _Path = string.Format("{0}/{1}{2}/", Application.dataPath, RMSGlobal.SAVE_BUNBLE_PATH_DATA, iPackage.ToString());
        string _Ext = string.Format("{0}{1}", iBundleName, RESOURCES_EXTENSION);

        if (!Directory.Exists(_Path))
        {
            Directory.CreateDirectory(_Path);
        }

        return string.Format("{0}{1}", _Path, _Ext);
    }
    public static string GetSaveU3DPath(string iBundleName, EBundlePackage iPackage)
    {
        // Same layout as GetSaveUnity3DPath, but under the U3D temp folder and with the ".u3d"
        // extension.
        string _Path = string.Format("{0}/{1}{2}/", Application.dataPath, RMSGlobal.SAVE_BUNBLE_PATH_TMP, iPackage.ToString());
        string _Ext = string.Format("{0}{1}", iBundleName, RMSGlobal.UNITY_FILE);
        if (!Directory.Exists(_Path))
        {
            Directory.CreateDirectory(_Path);
        }
        return string.Format("{0}{1}", _Path, _Ext);
    }
    public static string GetSaveZipPath(string iBundleName)
    {
        // Has no package subfolder: every base package archive lands directly in the Package
        // folder with the ".zfp" extension.
        string _Path = string.Format("{0}/{1}", Application.dataPath, RMSGlobal.SAVE_BASEPACKAGE_BUNBLE_PATH_DATA);
        string _Ext = string.Format("{0}{1}", iBundleName, RMSGlobal.ZFP_FORMA);

        if (!Directory.Exists(_Path))
        {
            Directory.CreateDirectory(_Path);
        }

        return string.Format("{0}{1}", _Path, _Ext);
    }
    public static string GetSaveInfoPath(string iBundleName,string iPath)
    {
        // iPath is joined without a separator, so it must end with "/", as SAVE_BUNBLE_PATH_INFO
        // does. Example: "Z_AssetsBundleData/Txt/" with "Base" gives
        // ".../Z_AssetsBundleData/Txt/Base.txt".
        string _Path = string.Format("{0}/{1}", Application.dataPath, iPath);
        string _Ext = string.Format("{0}{1}", iBundleName, RMSGlobal.TXT_FORMAT);
        if (!Directory.Exists(_Path))
        {
            Directory.CreateDirectory(_Path);
        }
        return string.Format("{0}{1}", _Path, _Ext);
    }
}
