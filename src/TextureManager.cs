using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using ResourceManagement;

public class TextureManager : AssetManager<string, Texture>
{
	public delegate void LoadEndCallback(Texture texture, object parameter);
    public static List<UnityEngine.Texture> textureAy;

   	/// <summary>
   	/// Cache caps, one per graphics memory level, picked by GetAssetSize and assigned to
   	/// maxAssetCost in Start.
   	/// </summary>
   	static int maxAssetSize_L = 5242980;
   	static int maxAssetSize_M = 4194404;
   	static int maxAssetSize_S = 3145828;

    private static TextureManager _textureManager = null;
    private static Texture baseTexture;

    /// <summary>
    /// When the role's m_IOS_Submittal flag is set, requests for any of these names are redirected
    /// to Consts.m_IOS_Texture.
    /// </summary>
    private static string[] _TextureAy = { "BG_9901", "BG_9902", "BG_9903", "BG_9904", "BG_9905", "BG_9906", "BG_9907", "BG_9908", "BG_9909", "BG_9910" ,
                                           "BG_8001","BG_8002","BG_8003","BG_8004","BG_8005","BG_8006","BG_8007","BG_8008","BG_8009","BG_8010" ,

                                           "BG_8011", "BG_8012", "BG_8013", "BG_8014", "BG_8015" , "BG_9928" , "BG_9929" , "BG_9930" , "BG_9931" , "BG_9934"
                                         , "BG_9935" , "BG_9936" , "BG_9937"};//IOS送審修改

    private static TextureManager Singleton
    {
        get
        {
            // The first access creates the manager and also loads the fallback texture from
            // Resources at Texture/BaseTexture.
            if (_textureManager == null)
            {
                _textureManager = ManagerObject.AddManager<TextureManager>();
                baseTexture = Resources.Load("Texture/BaseTexture") as Texture;
            }

            return _textureManager;
        }
    }
    
    /// <summary>
    /// 不准时当前没有Texture 将用此材质贴图
    /// </summary>
    public static Texture BaseTexture
    {
        get { return baseTexture; }
        set { baseTexture = value; }
    }

    IEnumerator LoadPic(string textureName, AssetLoadResult ldres, object parameter)
    {
        ldres.isOK = false;
        ldres.alloctype = ResAllocType.Resource;
        RMSUnityObject rmsUnityObject = new RMSUnityObject();

        // The parameter is unboxed as an int, so a non-int parameter throws InvalidCastException.
        // Kind 1 loads through RMS.LoadEx and kind 2 through Resources.Load. Null or zero leaves
        // the result empty and not OK, and other values load nothing.
        int kind = 0;
        if (parameter != null)
        {
            kind = (int)parameter;
        }

        if (kind > 0)
        {
            if (kind == 1)
            {
                yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<Texture>(textureName, rmsUnityObject)).coroutine;
                ldres.asset = rmsUnityObject.data as Texture;
            }
            else if (kind == 2)
            {
                ldres.asset = Resources.Load(textureName) as Texture;
            }

            if (ldres.asset)
            {
                ldres.isOK = true;
            }
        }
        else
        {
            ldres.asset = null;
            ldres.isOK = false;
        }

    }


    protected override IEnumerator GetAssetLoader(string textureName, AssetLoadResult ldres, object parameter)
    {
        return LoadPic(textureName, ldres, parameter);
    }

    protected override int EstimateAssetCost(string key, Texture asset)
    {
        // Cost is the pixel count, so a 1024 by 1024 texture costs 1,048,576, and five of them
        // (5,242,880) fit under the high-level cap of 5242980.
        return asset.width * asset.height;
    }

    void Start()
    {
        textureAy = new List<Texture>();
        //設定最大快取空間
        maxAssetCost = GetAssetSize();
    }

    int GetAssetSize()
    {
        switch (global::Singleton<DeviceInfo>.Inst.GetGraphicsMemoryLv())
        {
            case DeviceInfo.Level.HIGH:
                return maxAssetSize_L;
            case DeviceInfo.Level.MIDDLE:
                return maxAssetSize_M;
            case DeviceInfo.Level.LOW:
                return maxAssetSize_S;
            // Any level not listed falls back to the smallest cap.
            default:
                return maxAssetSize_S;
        }
    }

    void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Replaces every textureAy entry that equals the resource's asset with the base texture, so
    /// holders of the list fall back to it.
    /// </summary>
    static void OnTextureResign(AssetResource res)
    {
        for (int i = 0; i < textureAy.Count; i++)
        {
            if (textureAy[i] == res.asset)
            {
                textureAy[i] = baseTexture;
            }
        }
    }

    public static TextureManager GetSingleton()
    {
        return Singleton;
    }

    public static void Load(string textureName)
    {
        Load(textureName, ResAllocKind.OnDemand);
    }

    public static void Load(string textureName, UITexture uiTexture, ResAllocKind iResAllocKind = ResAllocKind.OnDemand)
    {
        Load(textureName, iResAllocKind, LoadCallback, uiTexture);
    }

    public static void Load(string textureName, LoadEndCallback callback, UITexture uiTexture, ResAllocKind iResAllocKind = ResAllocKind.OnDemand)
    {
        Load(textureName, iResAllocKind, callback, uiTexture);
    }

    static void LoadCallback(Texture texture, object parameter)
    {
        // Only a UITexture parameter is updated, and anything else, including null, is ignored.
        if (parameter == null)
            return;

        if (!(parameter is UITexture))
            return;

        ((UITexture)parameter).mainTexture = texture;
    }

    static void Load(string textureName, ResAllocKind iResAllocKind, LoadEndCallback callback = null, object parameter = null)
    {
        CoroutineMgr.StartCoroutineEx(LoadTexture(textureName, iResAllocKind, callback, parameter));
    }

    static IEnumerator LoadTexture(string textureName, ResAllocKind iResAllocKind, LoadEndCallback callback, object parameter)
    {
        if (global::Singleton<Role>.Inst.m_IOS_Submittal == true)  //IOS送審修改
        {
            for (int i = 0; i < _TextureAy.Length; ++i)
            {
                if (textureName == _TextureAy[i])
                {
                    textureName = Consts.m_IOS_Texture;
                }
            }
        }//IOS送審修改

        AllocAssetResult res = new AllocAssetResult();
        RMSUnityObject rmsObject = new RMSUnityObject();

        // The trailing 1 matches the kind that LoadPic treats as an RMS.LoadEx load.
        yield return Singleton.AllocAsset(textureName, iResAllocKind, res, OnTextureResign, 1);
        if (res.result.isValid)
        {
            textureAy.Add(res.result.asset);
            rmsObject.data = res.result.asset;
        }

        // The callback runs even when allocation fails. It receives rmsObject.data, which is set
        // to the asset only on success.
        if (callback != null)
        {
            callback((Texture)rmsObject.data, parameter);
        }
    }

    public static void ResourcesLoad(string textureName, UITexture uiTexture)
    {
        ResourcesLoad(textureName, LoadCallback, uiTexture);
    }

    public static void ResourcesLoad(string textureName, LoadEndCallback callback = null, object parameter = null)
    {
        CoroutineMgr.StartCoroutineEx(LoadResourcesTexture(textureName, callback, parameter));
    }

    static IEnumerator LoadResourcesTexture(string textureName, LoadEndCallback callback, object parameter)
    {
        AllocAssetResult res = new AllocAssetResult();
        RMSUnityObject rmsObject = new RMSUnityObject();

        yield return Singleton.AllocAsset(textureName, ResAllocKind.OnDemand, res, OnTextureResign, 2);
        if (res.result.isValid)
        {
            textureAy.Add(res.result.asset);
            rmsObject.data = res.result.asset;
        }

        if (callback != null)
        {
            callback((Texture)rmsObject.data, parameter);
        }
    }

    public static IEnumerator LoadTextureByWWW(string iFileName, string iUrl)
    {
        WWW _WWW = new WWW(iUrl);
        yield return _WWW;

        if (string.IsNullOrEmpty(_WWW.error))
        {
            string _SavePath = RMSGlobal.GetSaveDataPath(iFileName);
            // FileMode.Create overwrites any existing file of that name. Nothing is written when
            // the download reports an error.
            using (FileStream _FS = new FileStream(_SavePath, FileMode.Create))
            {
                _FS.Write(_WWW.bytes, 0, _WWW.bytes.Length);
                _FS.Dispose();
            }
        }
    }


    public static IEnumerator DLADThanSave()
    {
        string _FileName = string.Empty;
        string _Url = string.Empty;

        // Downloads run one after another, with file names built from Consts.LoginADTextureName
        // using indices 1 to 5.
        for (int i = 0; i < 5; i++)
        {
            _FileName = string.Format(Consts.LoginADTextureName, (i + 1).ToString());
            _Url = string.Format(Consts.LoginADUrl, _FileName);
            yield return CoroutineMgr.StartCoroutineEx(LoadTextureByWWW(_FileName, _Url)).coroutine;
        }
    }

    public static IEnumerator LoadTextureAtPath(string iTextureName, LoadEndCallback iCallback, object iParameter)
    {
        // Yields once before starting, so the request begins on a later frame.
        yield return true;
        string _SavePath = RMSGlobal.GetSaveDataUrl(iTextureName);
        WWW _WWW = new WWW(_SavePath);
        yield return _WWW;

        // On failure the callback receives null. On success the texture is also tracked in
        // textureAy.
        if (string.IsNullOrEmpty(_WWW.error))
        {
            Texture _Texture = _WWW.texture;
            textureAy.Add(_Texture);
            if (iCallback != null) { iCallback(_Texture, iParameter); }
        }
        else
        {
            if (iCallback != null) { iCallback(null, iParameter); }
        }
    }

    public static IEnumerator LoadTextureFromUrl(string iUrlName, LoadEndCallback iCallback, object iParameter)
    {
        WWW _WWW = new WWW(iUrlName);
        yield return _WWW;

        if (string.IsNullOrEmpty(_WWW.error))
        {
            Texture _Texture = _WWW.texture;
            textureAy.Add(_Texture);
            if (iCallback != null) { iCallback(_Texture, iParameter); }
        }
        else
        {
            if (iCallback != null) { iCallback(null, iParameter); }
        }
    }

    public static void SetBaseTexture(Texture texture)
    {
        baseTexture = texture;
    }

}
