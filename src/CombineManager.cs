/*
 * Loads Unity assets by name through RMS.LoadEx and keeps them in four static name-keyed caches:
 * effects, prefabs, textures and animator controllers. It then builds character template models
 * from a prefab, a texture and an animator controller. Results reach callers through an
 * RMSUnityObject holder whose data field is set once the coroutine, run via CoroutineMgr, has
 * finished. GetCombineModel keeps one hidden template per combined name under the persistent
 * object set in Awake, so Awake must have run first, and it hands out clones of that template;
 * CombiningResources makes a second request for a name wait until the first build ends. StartLoad
 * preloads three shared effects.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombineManager : MonoBehaviourEx {

    /// <summary>
    /// Parent of every cached template. It is set in Awake and kept across scene loads, so
    /// templates survive scene changes until Release_AllCombinedModel destroys them.
    /// </summary>
    static GameObject m_CombineCache = null;

    static RMSUnityObject m_Object = new RMSUnityObject();    

    /// <summary>
    /// Name-keyed caches filled by the four Get* loaders. Entries are only ever added here, so a
    /// loaded asset stays referenced by these static dictionaries.
    /// </summary>
    static Dictionary<string, UnityEngine.Object> EffectResources = new Dictionary<string, UnityEngine.Object>();
    static Dictionary<string, UnityEngine.Object> PrefabResources = new Dictionary<string, UnityEngine.Object>();
    static Dictionary<string, UnityEngine.Object> AvatarResources = new Dictionary<string, UnityEngine.Object>();
    static Dictionary<string, UnityEngine.Object> AnimatorResources = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Combined names whose template is being built. A second GetCombineModel call for the same
    /// name polls each frame until the name leaves this set.
    /// </summary>
    static HashSet<string> CombiningResources = new HashSet<string>();

    /// <summary>
    /// One hidden, inactive template per combined name; GetCombineModel hands out clones of these,
    /// never the templates themselves.
    /// </summary>
    static Dictionary<string, GameObject> Dic_CombinedResources = new Dictionary<string,GameObject>();

    /// <summary>
    /// Shared effects set by StartLoad; each keeps its earlier value, null at first, if its load
    /// fails.
    /// </summary>
    public static UnityEngine.Object Effect_Shadow = null;
    public static UnityEngine.Object Effect_MoveDust = null;
    public static UnityEngine.Object Effect_Direction = null;
    
    /// <summary>
    /// Particle IDs that StartLoad turns into asset names through Function.GetParticleAssetName,
    /// for the dust, ring and shadow effects.
    /// </summary>
    static ushort m_MoveDustID = 10000;
    static ushort m_DirectionID = 2;
    static ushort m_ProjectorID = 9;

    /// <summary>
    /// Must run before GetCombineModel builds anything, because templates are parented to
    /// m_CombineCache. DontDestroyOnLoad keeps the cache and its templates through scene changes.
    /// </summary>
    void Awake()
    {
        m_CombineCache = this.gameObject;
        DontDestroyOnLoad(this.gameObject);
    }

    public static IEnumerator StartLoad()
    {
        // A fresh holder is used for each effect, so a failed load leaves the matching static
        // field untouched instead of copying the previous effect's data. The three loads run one
        // after another.
        RMSUnityObject _TempObject = new RMSUnityObject();

        // 塵土
        yield return CoroutineMgr.StartCoroutineEx(GetEffect(_TempObject, Function.GetParticleAssetName(m_MoveDustID))).coroutine;

        if (_TempObject.data != null)
        {
            Effect_MoveDust = _TempObject.data;
        }

        _TempObject = new RMSUnityObject();
        
        // 待機線圈
        yield return CoroutineMgr.StartCoroutineEx(GetEffect(_TempObject, Function.GetParticleAssetName(m_DirectionID))).coroutine;

        if (_TempObject.data != null)
        {
            Effect_Direction = _TempObject.data;
        }

        _TempObject = new RMSUnityObject();
        
        // 陰影
        yield return CoroutineMgr.StartCoroutineEx(GetEffect(_TempObject, Function.GetParticleAssetName(m_ProjectorID))).coroutine;

        if (_TempObject.data != null)
        {
            Effect_Shadow = _TempObject.data;
        }
    }

    /// <summary>
    /// Sets iTempObject.data from the effect cache, or loads a GameObject asset and caches it on
    /// success. A failed load ends early with nothing cached, so the next request for that name
    /// tries again.
    /// </summary>
    public static IEnumerator GetEffect(RMSUnityObject iTempObject, string iAssetName)
    {
        // 在Dictionary裏面引用
        if (EffectResources.ContainsKey(iAssetName))
        {
            iTempObject.data = EffectResources[iAssetName];
        }
        else
        {
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(iAssetName, iTempObject)).coroutine;
            // Uses UnityEngine.Object's bool conversion, so a destroyed object also counts as a
            // failed load.
            if (!iTempObject.data) yield break;
            // Checked again because another coroutine may have cached the same name while this one
            // waited on the load; Dictionary.Add would throw on a duplicate key.
            if (!EffectResources.ContainsKey(iAssetName))
            {
                EffectResources.Add(iAssetName, iTempObject.data);
            }
        }
    }

    /// <summary>
    /// Same caching scheme as GetEffect, for GameObject prefabs; both model builders load through
    /// it.
    /// </summary>
    static IEnumerator GetPrefab(RMSUnityObject iTempObject, string iAssetName)
    {
        // 在Dictionary裏面引用
        if (PrefabResources.ContainsKey(iAssetName))
        {
            iTempObject.data = PrefabResources[iAssetName];
        }
        else
        {
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(iAssetName, iTempObject)).coroutine;
            if (!iTempObject.data) yield break;
            if (!PrefabResources.ContainsKey(iAssetName))
            {
                PrefabResources.Add(iAssetName, iTempObject.data);
            }
        }
    }

    /// <summary>
    /// Same caching scheme as GetEffect, but the asset is loaded as a Texture for a model's
    /// _MainTex.
    /// </summary>
    public static IEnumerator GetAvatar(RMSUnityObject iTempObject, string iAssetName)
    {
        // 在Dictionary裏面引用
        if (AvatarResources.ContainsKey(iAssetName))
        {
            iTempObject.data = AvatarResources[iAssetName];
        }
        else
        {
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<Texture>(iAssetName, iTempObject)).coroutine;
            if (!iTempObject.data) yield break;
            if (!AvatarResources.ContainsKey(iAssetName))
            {
                AvatarResources.Add(iAssetName, iTempObject.data); 
            }
        }
    }

    /// <summary>
    /// Same caching scheme as GetEffect, for RuntimeAnimatorController assets. A failed load leaves
    /// the holder's data null, and callers assign that null to the Animator as it is.
    /// </summary>
    static IEnumerator GetAnimController(RMSUnityObject iTempObject, string iAssetName)
    {
        // 在Dictionary裏面引用
        if (AnimatorResources.ContainsKey(iAssetName))
        {
            iTempObject.data = AnimatorResources[iAssetName];
        }
        else
        {
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<RuntimeAnimatorController>(iAssetName, iTempObject)).coroutine;
            
            if (!iTempObject.data) yield break;

            if (!AnimatorResources.ContainsKey(iAssetName))
            {
                AnimatorResources.Add(iAssetName, iTempObject.data);
            }
        }
    }


    /////////////////////////////////////////////////////////////////////////
    /// 
    /// RotateModel
    /// 非孿生裁切時的資料提供
    /// 
    /////////////////////////////////////////////////////////////////////////

    public static IEnumerator GetStaticModel(Appearance iAppearance, Vector3 iPosition, Quaternion iRotation)
    {
        // Places an uncached model instance under PlantController.current at the given local
        // position and rotation, scaled uniformly by iAppearance.scale; nothing is returned to the
        // caller. If the prefab fails to load, nothing is created. If the texture is missing,
        // _MainTex is set to null.
        GameObject _TempModel = null;
        
        RMSUnityObject _Object = null;

        Renderer _Renderer = null;

        CombineModelParas _ModelParas = iAppearance.m_CombineModelParas;

        _Object = new RMSUnityObject();                

        #region 模型資料讀取
        
        // 模型讀取
        yield return CoroutineMgr.StartCoroutineEx(GetPrefab(_Object, _ModelParas.ModelName)).coroutine;

        if (_Object.data != null)
        {
            _TempModel = (GameObject)(GameObject.Instantiate(_Object.data));
            _TempModel.name = GetCombineName(iAppearance);

            _TempModel.transform.parent = PlantController.current.transform;
            _TempModel.transform.localPosition = iPosition;
            _TempModel.transform.localRotation = iRotation;
            _TempModel.transform.localScale = Vector3.one * iAppearance.scale;

            // The prefab needs a Renderer on itself or on a child. Layer 30 is set only on that
            // renderer's object, not on the whole hierarchy.
            _Renderer = _TempModel.GetComponentInChildren<Renderer>();
            _Renderer.gameObject.layer = 30;

            _TempModel.SetActive(true);

            #region 材質讀取

            _Object = new RMSUnityObject();

            // 圖檔讀取
            yield return CoroutineMgr.StartCoroutineEx(GetAvatar(_Object, _ModelParas.MaterialName)).coroutine;
            
            // Renderer.material gives this instance its own material copy, so the texture and
            // shininess do not change other models that share the prefab's material.
            _Renderer.material.SetTexture("_MainTex", (_Object.data != null) ? (Texture)_Object.data : null);
            _Renderer.material.SetFloat("_Shininess", 0.03f);

            #endregion
        }

        #endregion
    }

    /// <summary>
    /// 【註】：孿生裁切，需注意的地方，有可能外層會備份一個模型，同時使用的時候，可能會出現異常狀況
    /// </summary>
    public static IEnumerator GetCombineModel(string iCombinedName, Appearance iAppearance, RMSUnityObject iCombineModel = null)
    {
        // Cleared first so that a caller sees null if the build fails.
        if (iCombineModel != null)
        {
            iCombineModel.data = null;
        }

        // Waits a frame at a time while another call builds the same name. Afterwards the template
        // is either cached, or that build failed and this call builds it again below.
        while (CombiningResources.Contains(iCombinedName))
            yield return null;

        // On a cache hit with no holder there is nothing to hand out, so the call just ends.
        if (Dic_CombinedResources.ContainsKey(iCombinedName))
        {
            if (iCombineModel != null)
            {
                Animator _OriAnimator = Dic_CombinedResources[iCombinedName].GetComponent<Animator>();

                if (_OriAnimator != null)
                {
                    string _AnimControllerName = iAppearance.m_CombineModelParas.AnimControllerName;

                    // The template's controller is swapped when it is missing or named differently
                    // from the one requested. Because the template is shared, later clones of this
                    // name also get the new controller.
                    if (_OriAnimator.runtimeAnimatorController == null || _OriAnimator.runtimeAnimatorController.name != _AnimControllerName)
                    {
                        RMSUnityObject _RMS = new RMSUnityObject();

                        yield return CoroutineMgr.StartCoroutineEx(GetAnimController(_RMS, _AnimControllerName)).coroutine;

                        _OriAnimator.runtimeAnimatorController = _RMS.data as RuntimeAnimatorController;
                    }
                }

                // Each caller gets its own clone while the template stays in the cache; clones
                // copy the template's inactive state.
                iCombineModel.data = Instantiate(Dic_CombinedResources[iCombinedName]);
            }

            yield break;
        }        

        // No yield lies between the cache check above and this Add, so two builds of one name
        // cannot both reach this point.
        CombiningResources.Add(iCombinedName);

        Animator _Animator = null;
        GameObject _TempModel = null;
        
        RMSUnityObject _RMSObject = null;

        Renderer _Renderer = null;

        CombineModelParas _ModelParas = iAppearance.m_CombineModelParas;

        string _ModelName = string.Empty;
        string _MaterialName = string.Empty;

        _RMSObject = new RMSUnityObject();
        
        // When Role.Inst.m_IOS_Submittal is set, the Woman and Animator_00005 skeletons use a
        // fixed model name in place of ModelName.
        switch (_ModelParas.m_Skeleton)
        {
            case ESkeleton.Woman:
            case ESkeleton.Animator_00005:
                _ModelName = Role.Inst.m_IOS_Submittal ? "Mesh_Woman_40" : _ModelParas.ModelName;
                break;
            default:
                _ModelName = _ModelParas.ModelName;
                break;
        }

        #region 模型讀取

        // 模型讀取
        yield return CoroutineMgr.StartCoroutineEx(GetPrefab(_RMSObject, _ModelName)).coroutine;

        if (_RMSObject.data != null)
        {
            _TempModel = (GameObject)(GameObject.Instantiate(_RMSObject.data));
            _TempModel.name = iCombinedName;            

            // Built under m_CombineCache at zero offset; only the clones are placed by callers.
            _TempModel.transform.parent = m_CombineCache.transform;
            _TempModel.transform.localPosition = Vector3.zero;
            _TempModel.transform.localRotation = Quaternion.identity;
            // Uniform scale per skeleton: Big gets 1.2, Man and Animator_00004 get 1.05, and all
            // others get 1.0.
            switch (_ModelParas.m_Skeleton)
            {
                case ESkeleton.Big:
                    _TempModel.transform.localScale = Vector3.one * 1.2f;
                    break;
                case ESkeleton.Man:
                case ESkeleton.Animator_00004:
                    _TempModel.transform.localScale = Vector3.one * 1.05f;
                    break;
                case ESkeleton.Woman:
                case ESkeleton.Animator_00005:
                    _TempModel.transform.localScale = Vector3.one * 1.0f;
                    break;
                default:
                    _TempModel.transform.localScale = Vector3.one * 1.0f;
                    break;
            }

            _Renderer = _TempModel.GetComponentInChildren<Renderer>();
            _Animator = _TempModel.GetComponent<Animator>();
            _TempModel.AddComponent<MecanimController>();
            _Renderer.gameObject.layer = 8;

            // Kept inactive so the cached template never shows in the scene.
            _TempModel.gameObject.SetActive(false);           

            _RMSObject = new RMSUnityObject();
            // Under the same flag, three skeleton groups switch to fixed texture names; all other
            // skeletons use MaterialName.
            switch (_ModelParas.m_Skeleton)
            {
                case ESkeleton.Woman:
                case ESkeleton.Animator_00005:
                    _MaterialName = Role.Inst.m_IOS_Submittal ? "Avatar_Woman_40@1" : _ModelParas.MaterialName;
                    break;
                case ESkeleton.Animator_00016:
                    _MaterialName = Role.Inst.m_IOS_Submittal ? "Avatar_Monster_16@2" : _ModelParas.MaterialName;
                    break;
                case ESkeleton.Animator_00017:
                    _MaterialName = Role.Inst.m_IOS_Submittal ? "Avatar_Monster_17@2" : _ModelParas.MaterialName;
                    break;
                default:
                    _MaterialName = _ModelParas.MaterialName;
                    break;
            }

            yield return CoroutineMgr.StartCoroutineEx(GetAvatar(_RMSObject, _MaterialName)).coroutine;

            _Renderer.material.SetTexture("_MainTex", (_RMSObject.data != null) ? (Texture)_RMSObject.data : null);
            _Renderer.material.SetFloat("_Shininess", 0.03f);
        }
        
        #endregion

        // Only prefabs with an Animator on their root get a controller; a failed load sets it to
        // null.
        if (_Animator)
        {
            _RMSObject = new RMSUnityObject();

            yield return CoroutineMgr.StartCoroutineEx(GetAnimController(_RMSObject, _ModelParas.AnimControllerName)).coroutine;

            _Animator.runtimeAnimatorController = _RMSObject.data != null ? (RuntimeAnimatorController)_RMSObject.data : null;
        }        

        // The clone is taken after the texture and controller are applied, so the caller's copy is
        // complete.
        if(_TempModel != null && iCombineModel != null)
        {
            // 實例
            iCombineModel.data = Instantiate(_TempModel);
        }

        // Combine Model
        if (_TempModel != null) Dic_CombinedResources.Add(iCombinedName, _TempModel);

        // Removed even when the prefab failed and nothing was cached, so waiting callers resume
        // and a later call builds the template again.
        CombiningResources.Remove(iCombinedName);

        // Completion is held back by one more frame.
        yield return null;
    }
    
    /// <summary>
    /// 釋放孿生裁切模型
    /// </summary>
    public static void Release_AllCombinedModel()
    {
        // Destroys every template only once more than 30 are cached; with 30 or fewer the call
        // does nothing. Clones already handed out are separate objects and are not destroyed.
        if(Dic_CombinedResources.Count > 30)
        {
            foreach(KeyValuePair<string, GameObject> kvp in Dic_CombinedResources)
            {
                GameObject.Destroy(kvp.Value);                
            }

            Dic_CombinedResources.Clear();
        }
    }

    /// <summary>
    /// 孿生貼圖名稱
    /// </summary>
    public static string GetCombineName(Appearance iAppearance)
    {
        // The format is ModelName:MaterialName, so model Mesh_A with material Tex_B gives
        // "Mesh_A:Tex_B". GetStaticModel uses this as the instance name.
        return string.Format("{0}:{1}", iAppearance.m_CombineModelParas.ModelName, iAppearance.m_CombineModelParas.MaterialName);
    }
}
