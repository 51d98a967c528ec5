/*
 * Plays pooled particle effects by numeric id and retires them when they finish. A Play overload
 * starts a coroutine that loads the effect prefab once per id through the particle-system manager,
 * so concurrent requests share one load. It then allocates an EffectData from that id's group and
 * places it in world space, under a transform or on a model, and registers it in playingEffects.
 * Each frame, Update may pause off-screen or over-budget effects, then collects finished or dead
 * ones. It returns finished ones to their group's pool and dead ones to a shared object pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Effect : MonoBehaviourEx
{
	public delegate void EndCallback();

	/// <summary>
	/// One pooled effect instance: its spawned GameObject, its particle systems, timing and a byte
	/// of state flags. It can move between a group's used list, that group's reuse queue and the
	/// shared effectPool.
	/// </summary>
	public class EffectData : ICanIndex
	{
		public ushort particleId;

		public byte flag;

		public ParticleSysData psData;

		/// <summary>
		/// Runs at most once per play through DoEndCallback, which clears it after a successful
		/// call.
		/// </summary>
		public Effect.EndCallback endCallback;

		/// <summary>
		/// Set when the effect is attached to an AttachedEffects component; stop paths call
		/// owner.Deattach before recycling the instance.
		/// </summary>
		public AttachedEffects owner;

		public uint ownerId;

		internal GameObject gameObject;

		internal Transform transform;

		internal ParticleSystem[] particles;

		internal ArcReactor_Arc rayArc;

		internal ArcReactor_Controller rayController;

		/// <summary>
		/// Time.time when InstantiateParticle placed the effect; EstPixelCount and the pixel budget
		/// measure elapsed time from here.
		/// </summary>
		internal float startTime;

		/// <summary>
		/// A value of zero or less means no timeout, so the effect only ends when its GameObject is
		/// no longer active in the hierarchy.
		/// </summary>
		internal float duration;

		/// <summary>
		/// Reset and Clear set this back to -1.
		/// </summary>
		public int AryIndex
		{
			get;
			set;
		}

		/// <summary>
		/// Each flag property reads or writes its own flag inside the single flag byte through
		/// Function.GetFlag/SetFlag. Reset and Clear zero all of them at once.
		/// </summary>
		public bool IsPlaying
		{
			get
			{
				return Function.GetFlag(this.flag, 1);
			}
			set
			{
				this.flag = Function.SetFlag(this.flag, 1, value);
			}
		}

		public bool IsDead
		{
			get
			{
				return Function.GetFlag(this.flag, 2);
			}
			set
			{
				this.flag = Function.SetFlag(this.flag, 2, value);
			}
		}

		public bool IsLoop
		{
			get
			{
				return Function.GetFlag(this.flag, 3);
			}
			set
			{
				this.flag = Function.SetFlag(this.flag, 3, value);
			}
		}

		public bool IsAttached
		{
			get
			{
				return Function.GetFlag(this.flag, 4);
			}
			set
			{
				this.flag = Function.SetFlag(this.flag, 4, value);
			}
		}

		public bool IsInScene
		{
			get
			{
				return Function.GetFlag(this.flag, 5);
			}
			set
			{
				this.flag = Function.SetFlag(this.flag, 5, value);
			}
		}

		public bool IsPaused
		{
			get
			{
				return Function.GetFlag(this.flag, 6);
			}
			set
			{
				this.flag = Function.SetFlag(this.flag, 6, value);
			}
		}

		/// <summary>
		/// Binds this data to a freshly instantiated prefab copy. psData stays null when PSData has
		/// no entry for the id, which switches off visibility and pixel checks for it. Particles
		/// are stopped and cleared so nothing plays until InstantiateParticle starts them.
		/// </summary>
		internal void Init(ushort id, GameObject gob)
		{
			this.particleId = id;
			Effect.psDict.TryGetValue(id, out this.psData);
			this.gameObject = gob;
			this.transform = gob.transform;
			this.particles = gob.GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < this.particles.Length; i++)
			{
				this.particles[i].Stop();
				this.particles[i].Clear(true);
			}
			this.rayArc = gob.GetComponent<ArcReactor_Arc>();
			// Only arc prefabs get a controller, so rayController is non-null exactly when rayArc
			// is.
			if (this.rayArc)
			{
				this.rayController = gob.AddComponent<ArcReactor_Controller>();
			}
			else
			{
				this.rayController = null;
			}
		}

		/// <summary>
		/// Prepares a reused instance for a new play. It keeps the GameObject, particles and
		/// psData, and drops per-play state such as owner, flags and callback.
		/// </summary>
		internal void Reset()
		{
			this.ownerId = 0u;
			this.flag = 0;
			this.owner = null;
			this.AryIndex = -1;
			this.endCallback = null;
		}

		/// <summary>
		/// Parks a finished instance: it stops and clears the particles, hides the object and
		/// reparents it under the manager. The pooled copy then no longer follows, and is not
		/// destroyed with, whatever it was attached to.
		/// </summary>
		internal void Deactivate()
		{
			if (this.particles != null)
			{
				for (int i = 0; i < this.particles.Length; i++)
				{
					if (this.particles[i])
					{
						this.particles[i].Stop();
						this.particles[i].Clear();
					}
				}
			}
			if (this.gameObject)
			{
				this.gameObject.SetActive(false);
			}
			if (this.transform)
			{
				// Reading effManager creates the manager object if none exists yet.
				this.transform.parent = Effect.effManager.transform;
			}
		}

		/// <summary>
		/// Full wipe before the object goes back to the shared effectPool, including the references
		/// to the Unity objects. It leaves startTime and duration unchanged.
		/// </summary>
		internal void Clear()
		{
			this.ownerId = 0u;
			this.particleId = 0;
			this.psData = null;
			this.flag = 0;
			this.owner = null;
			this.AryIndex = -1;
			this.gameObject = null;
			this.transform = null;
			this.particles = null;
			this.rayArc = null;
			this.rayController = null;
			this.endCallback = null;
		}

		internal void Play()
		{
			if (this.particles != null)
			{
				for (int i = 0; i < this.particles.Length; i++)
				{
					if (this.particles[i])
					{
						this.particles[i].Play();
					}
				}
			}
		}

		/// <summary>
		/// Pausing stops and clears the particles but leaves IsPlaying set. A paused effect still
		/// expires by duration and still goes through normal end handling.
		/// </summary>
		internal void Pause()
		{
			if (this.IsPaused)
			{
				return;
			}
			if (this.particles != null)
			{
				for (int i = 0; i < this.particles.Length; i++)
				{
					if (this.particles[i])
					{
						this.particles[i].Stop();
						this.particles[i].Clear();
					}
				}
			}
			this.IsPaused = true;
		}

		/// <summary>
		/// Only clears IsPlaying; the manager's UpdateEffect sees the change and runs the end
		/// callback and deactivation.
		/// </summary>
		internal void Update()
		{
			if (!this.gameObject.activeInHierarchy)
			{
				this.IsPlaying = false;
			}
			if (this.duration > 0f && Time.time >= this.startTime + this.duration)
			{
				this.IsPlaying = false;
			}
		}

		/// <summary>
		/// Pauses a non-looping, layer-0 effect whose bounding sphere is outside the camera. The
		/// local center from psData goes through TransformPoint, and the radius from psData is used
		/// unchanged. A paused effect does not resume, even if it comes back into view.
		/// </summary>
		internal void CheckVisible()
		{
			if (this.psData == null)
			{
				return;
			}
			if (this.IsInScene && !this.IsPaused && !this.IsLoop && this.transform && !Effect.psChecker.IsVisible(this.transform.TransformPoint(this.psData.center), this.psData.radius))
			{
				this.Pause();
			}
		}

		/// <summary>
		/// Estimates screen pixels covered at the current moment from per-frame samples recorded at
		/// 30 frames per second. Example: elapsed 0.55 s gives 16.5, so num2=16 and num3=0.5. With
		/// pixels[15]=1000 and pixels[16]=2000 the result is 1500. At or past the last sample it
		/// returns the last sample, and before the first sample it interpolates up from 0.
		/// </summary>
		internal int EstPixelCount()
		{
			if (this.psData == null)
			{
				return 0;
			}
			float num = (Time.time - this.startTime) * 30f;
			num = Mathf.Clamp(num, 0f, (float)this.psData.frameCount);
			if (num <= 0f)
			{
				return 0;
			}
			if (num >= (float)this.psData.frameCount)
			{
				return this.psData.pixels[this.psData.frameCount - 1];
			}
			int num2 = Mathf.FloorToInt(num);
			float num3 = num - (float)num2;
			float num4;
			if (num2 == 0)
			{
				num4 = 0f;
			}
			else
			{
				num4 = (float)this.psData.pixels[num2 - 1];
			}
			return (int)Mathf.Lerp(num4, (float)this.psData.pixels[num2], num3);
		}

		/// <summary>
		/// Exceptions from the callback are logged rather than thrown, so one failing callback does
		/// not break the stop or update loop.
		/// </summary>
		internal void DoEndCallback()
		{
			try
			{
				if (this.endCallback != null)
				{
					this.endCallback();
					this.endCallback = null;
				}
			}
			catch (Exception message)
			{
				Debug.LogException(message);
			}
		}
	}

	/// <summary>
	/// Everything shared by one effect id: the loaded prefab, its local pose, cached per-particle
	/// base sizes and delays, the instances now in use and the queue of parked instances ready for
	/// reuse.
	/// </summary>
	internal class EffectGroup
	{
		internal ushort effid;

		internal GameObject prefab;

		internal Vector3 lcPosition;

		internal Quaternion lcRotation;

		/// <summary>
		/// Filled from the first instance that plays, so scale and start delay are always applied
		/// to the prefab's own values and never compound across reuse.
		/// </summary>
		internal float[] psSize;

		internal float[] psDelayTime;

		internal List<Effect.EffectData> used = new List<Effect.EffectData>();

		internal Queue<Effect.EffectData> pool = new Queue<Effect.EffectData>();

		/// <summary>
		/// Turns off playOnAwake on the prefab's particle systems, so instances stay silent until
		/// InstantiateParticle calls Play.
		/// </summary>
		internal EffectGroup(ushort id, GameObject aprefab)
		{
			this.effid = id;
			this.prefab = aprefab;
			ParticleSystem[] componentsInChildren = this.prefab.GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				ParticleSystem particleSystem = componentsInChildren[i];
				particleSystem.playOnAwake = false;
			}
			this.lcPosition = this.prefab.transform.localPosition;
			this.lcRotation = this.prefab.transform.localRotation;
		}

		/// <summary>
		/// Runs when the asset manager resigns the prefab. In-use instances are destroyed and
		/// marked IsDead, so the next update or stop routes their data to the shared pool without
		/// an end callback. Parked instances are cleared and returned to the shared pool right
		/// away.
		/// </summary>
		internal void OnPrefabResign()
		{
			for (int i = 0; i < this.used.Count; i++)
			{
				Effect.EffectData effectData = this.used[i];
				if (effectData.IsAttached)
				{
					effectData.owner.Deattach(effectData);
				}
				EffectReferenceHelper component = effectData.gameObject.GetComponent<EffectReferenceHelper>();
				if (component)
				{
					component.isTrigger = false;
				}
				UnityEngine.Object.Destroy(effectData.gameObject);
				effectData.IsDead = true;
			}
			while (this.pool.Count > 0)
			{
				Effect.EffectData effectData2 = this.pool.Dequeue();
				EffectReferenceHelper component2 = effectData2.gameObject.GetComponent<EffectReferenceHelper>();
				if (component2)
				{
					component2.isTrigger = false;
				}
				UnityEngine.Object.Destroy(effectData2.gameObject);
				effectData2.Clear();
				Effect.effectPool.Store(effectData2);
			}
		}
	}

	/// <summary>
	/// Maps each loaded effect id to its EffectGroup and hands out or takes back instances of it.
	/// </summary>
	internal class ExistsEffects
	{
		private Dictionary<ushort, Effect.EffectGroup> effects = new Dictionary<ushort, Effect.EffectGroup>();

		internal Effect.EffectGroup GetEffect(ushort id)
		{
			Effect.EffectGroup result;
			if (this.effects.TryGetValue(id, out result))
			{
				return result;
			}
			return null;
		}

		/// <summary>
		/// Returns null when the id has no loaded group. A parked instance whose GameObject was
		/// destroyed gets a new copy of the prefab. When the queue is empty, a new EffectData comes
		/// from effectPool. Copies use DontDestroyOnLoad so they survive scene loads.
		/// </summary>
		internal Effect.EffectData Alloc(ushort id)
		{
			Effect.EffectGroup effectGroup;
			if (this.effects.TryGetValue(id, out effectGroup))
			{
				Effect.EffectData effectData = null;
				if (effectGroup.pool.Count > 0)
				{
					effectData = effectGroup.pool.Dequeue();
					if (effectData.gameObject == null)
					{
						GameObject original = UnityEngine.Object.Instantiate(effectGroup.prefab) as GameObject;
						UnityEngine.Object.DontDestroyOnLoad(original);
						effectData.Init(id, original);
						EffectReferenceHelper effectReferenceHelper = original.AddComponent<EffectReferenceHelper>();
						effectReferenceHelper.data = effectData;
					}
				}
				else
				{
					GameObject original2 = UnityEngine.Object.Instantiate(effectGroup.prefab) as GameObject;
					UnityEngine.Object.DontDestroyOnLoad(original2);
					effectData = Effect.effectPool.New();
					effectData.Init(id, original2);
					EffectReferenceHelper effectReferenceHelper2 = original2.AddComponent<EffectReferenceHelper>();
					effectReferenceHelper2.data = effectData;
				}
				if (effectData != null)
				{
					effectData.Reset();
					effectGroup.used.Add(effectData);
				}
				return effectData;
			}
			return null;
		}

		/// <summary>
		/// Dictionary.Add throws if the id already has a group; Load's loadingEffects map keeps a
		/// second load of the same id from starting.
		/// </summary>
		internal Effect.EffectGroup NewUse(ushort id, GameObject prefab)
		{
			Effect.EffectGroup effectGroup = new Effect.EffectGroup(id, prefab);
			this.effects.Add(id, effectGroup);
			return effectGroup;
		}

		/// <summary>
		/// Drops the instance from its group's used list without parking it; the dead-instance
		/// paths follow this with Clear and effectPool.Store.
		/// </summary>
		internal void RemoveUsed(Effect.EffectData effect)
		{
			Effect.EffectGroup effectGroup;
			if (this.effects.TryGetValue(effect.particleId, out effectGroup))
			{
				effectGroup.used.Remove(effect);
			}
		}

		/// <summary>
		/// Parks a still-usable instance in its group's queue so a later Alloc reuses the same
		/// GameObject.
		/// </summary>
		internal void Release(Effect.EffectData effect)
		{
			Effect.EffectGroup effectGroup;
			if (this.effects.TryGetValue(effect.particleId, out effectGroup))
			{
				effectGroup.used.Remove(effect);
				effectGroup.pool.Enqueue(effect);
			}
			else
			{
				Debug.LogWarning("release not used effect");
			}
		}

		/// <summary>
		/// Keys are copied to an array first, and the dictionary is emptied only after every
		/// group's pooled and used instances are detached and destroyed.
		/// </summary>
		internal void Clear()
		{
			ushort[] array = new ushort[this.effects.Keys.Count];
			this.effects.Keys.CopyTo(array, 0);
			for (int i = 0; i < array.Length; i++)
			{
				Effect.EffectGroup effectGroup = this.effects[array[i]];
				foreach (Effect.EffectData current in effectGroup.pool)
				{
					if (current.owner)
					{
						current.owner.Deattach(current);
					}
					if (current.gameObject)
					{
						EffectReferenceHelper component = current.gameObject.GetComponent<EffectReferenceHelper>();
						if (component)
						{
							component.isTrigger = false;
						}
						UnityEngine.Object.Destroy(current.gameObject);
					}
				}
				foreach (Effect.EffectData current2 in effectGroup.used)
				{
					if (current2.owner)
					{
						current2.owner.Deattach(current2);
					}
					if (current2.gameObject)
					{
						EffectReferenceHelper component2 = current2.gameObject.GetComponent<EffectReferenceHelper>();
						if (component2)
						{
							component2.isTrigger = false;
						}
						UnityEngine.Object.Destroy(current2.gameObject);
					}
				}
			}
			this.effects.Clear();
		}

		/// <summary>
		/// The prefab comparison makes a resign notice for a different asset under the same id
		/// leave the current group alone.
		/// </summary>
		internal void Resign(ushort psid, GameObject prefab)
		{
			Effect.EffectGroup effectGroup;
			if (this.effects.TryGetValue(psid, out effectGroup) && effectGroup.prefab == prefab)
			{
				effectGroup.OnPrefabResign();
				this.effects.Remove(psid);
			}
		}
	}

	/// <summary>
	/// Carries the result of the Load coroutine back to its caller, since an iterator cannot return
	/// a value; effgp stays null when loading failed.
	/// </summary>
	internal class LoadEffRes
	{
		internal ushort psid;

		internal Effect.EffectGroup effgp;

		internal LoadEffRes(ushort id)
		{
			this.psid = id;
		}
	}

	/// <summary>
	/// Pixel-budget entry: when the effect is due to end, its estimated pixel cost and the effect
	/// itself.
	/// </summary>
	internal class EffectCost
	{
		internal float deadTime;

		internal int pixelCost;

		internal Effect.EffectData data;

		internal EffectCost(float dt, int pxcost, Effect.EffectData eff)
		{
			this.deadTime = dt;
			this.pixelCost = pxcost;
			this.data = eff;
		}

		/// <summary>
		/// Orders by deadTime ascending, so the effects closest to ending come first.
		/// </summary>
		internal static int Compare(Effect.EffectCost a, Effect.EffectCost b)
		{
			if (a.deadTime < b.deadTime)
			{
				return -1;
			}
			if (a.deadTime > b.deadTime)
			{
				return 1;
			}
			return 0;
		}
	}

	private const int EFFECT_INIT_NUM = 128;

	private const int EFFECT_POOL_CACHED = 128;

	private const int EFFECT_GROW_ADD = 32;

	private const float desire_fps = 30f;

	private static Effect _effMgr;

	private static ParticleSystemManager _psMgr;

	private static GameObject m_ParticleObject;

	/// <summary>
	/// The effects now registered as playing. Update scans it each frame, and the Stop methods
	/// search it.
	/// </summary>
	private IndexArray<Effect.EffectData> playingEffects = new IndexArray<Effect.EffectData>(128, 32);

	/// <summary>
	/// Shared pool of EffectData objects. Instances return here once their GameObject is gone or no
	/// longer theirs.
	/// </summary>
	private static ResourceManagement.ObjectPool<Effect.EffectData> effectPool = new ResourceManagement.ObjectPool<Effect.EffectData>(128, 128, null, null);

	internal static VisibleChecker psChecker = new VisibleChecker();

	/// <summary>
	/// Scratch lists reused every frame: effs collects instances to retire after iteration, and
	/// effcost collects pixel-budget candidates.
	/// </summary>
	private List<Effect.EffectData> effs = new List<Effect.EffectData>();

	private List<Effect.EffectCost> effcost = new List<Effect.EffectCost>();

	public static bool isPixelsLimited = true;

	public static bool isVisibleLimited = true;

	/// <summary>
	/// Summed EstPixelCount limit above which DoCheckPixels pauses effects.
	/// </summary>
	public static int maxFilledPixels = 4194304;

	/// <summary>
	/// Cached delegates built in Start, so the per-frame IndexArray iterations reuse the same
	/// delegate objects.
	/// </summary>
	private IndexArray<Effect.EffectData>.IterateDo _updateEffect;

	private IndexArray<Effect.EffectData>.IterateDo _checkVisible;

	private IndexArray<Effect.EffectData>.IterateSum _checkPixels;

	private static BinaryDataAssetDict<ushort, ParticleSysData> psDict = new BinaryDataAssetDict<ushort, ParticleSysData>();

	private static Effect.ExistsEffects allEff = new Effect.ExistsEffects();

	/// <summary>
	/// Ids whose prefab load is in flight, each mapped to the event that waiting Load calls yield
	/// on.
	/// </summary>
	private static Dictionary<ushort, CoroutineMgr.CoroutineEvent> loadingEffects = new Dictionary<ushort, CoroutineMgr.CoroutineEvent>();

	/// <summary>
	/// Tests for the manager without creating it, unlike effManager.
	/// </summary>
	public static bool ObjExsist
	{
		get
		{
			return Effect._effMgr != null;
		}
	}

	public static Effect effManager
	{
		get
		{
			if (Effect._effMgr == null)
			{
				Effect._effMgr = ResourceManagement.ManagerObject.AddManager<Effect>();
			}
			return Effect._effMgr;
		}
	}

	public static ParticleSystemManager psManager
	{
		get
		{
			if (Effect._psMgr == null)
			{
				Effect._psMgr = ResourceManagement.ManagerObject.AddManager<ParticleSystemManager>();
			}
			return Effect._psMgr;
		}
	}

	public static void SetCamera(Camera sceCam)
	{
		Effect.psChecker.Reset(sceCam);
	}

	/// <summary>
	/// Every branch turns pixel limiting off; Low and Medium keep the visibility check and all
	/// other levels turn it off. The render settings and light map are then switched for the same
	/// level.
	/// </summary>
	public static void UpdateQuality(EQuality iQuality)
	{
		switch (iQuality)
		{
		case EQuality.Low:
			Effect.isPixelsLimited = false;
			Effect.isVisibleLimited = true;
			break;
		case EQuality.Medium:
			Effect.isPixelsLimited = false;
			Effect.isVisibleLimited = true;
			break;
		default:
			Effect.isPixelsLimited = false;
			Effect.isVisibleLimited = false;
			break;
		}
		RenderSettingsController.SetRender(ERenderKind.None, EQuality.None, eWeatherType.None);
		LightMapManager.m_Self.SwitchLightMap(iQuality);
	}

	/// <summary>
	/// Groups are destroyed first; StopAllEffects then runs the stop path for every entry still
	/// registered as playing.
	/// </summary>
	public static void ClearAllData()
	{
		Effect.allEff.Clear();
		Effect.StopAllEffects();
	}

	/// <summary>
	/// Loads an effect id's prefab, or joins a load already in flight. A later caller waits on the
	/// first caller's event and then looks the group up again. The first caller removes its map
	/// entry before it waits a frame and triggers the event. Requests from then on read the group
	/// directly instead of waiting on an event that is about to return to the pool.
	/// </summary>
	private static IEnumerator Load(Effect.LoadEffRes res)
	{
		res.effgp = Effect.allEff.GetEffect(res.psid);
		if (res.effgp != null)
		{
			Effect.psManager.UseAssetNow(res.psid);
		}
		else
		{
			CoroutineMgr.CoroutineEvent evt = null;
			if (Effect.loadingEffects.TryGetValue(res.psid, out evt))
			{
				yield return evt;
				res.effgp = Effect.allEff.GetEffect(res.psid);
				if (res.effgp != null)
				{
					Effect.psManager.UseAssetNow(res.psid);
				}
			}
			else
			{
				evt = ResourceManagement.CommonResources.eventPool.New();
				Effect.loadingEffects.Add(res.psid, evt);
				ResourceManagement.AssetManager<ushort, GameObject>.AllocAssetResult loadres = new ResourceManagement.AssetManager<ushort, GameObject>.AllocAssetResult();
				// OnPrefabResign is registered here, so that releasing the asset later tears down
				// this id's group and instances.
				yield return Effect.psManager.AllocAsset(res.psid, ResourceManagement.ResAllocKind.OnDemand, loadres, new ResourceManagement.AssetManager<ushort, GameObject>.OnAssetResign(Effect.OnPrefabResign), null);
				GameObject prefab = loadres.result.asset;
				if (prefab != null)
				{
					res.effgp = Effect.allEff.NewUse(res.psid, prefab);
				}
				Effect.loadingEffects.Remove(res.psid);
				yield return null;
				evt.TriggerAll();
				evt.Reset();
				ResourceManagement.CommonResources.eventPool.Store(evt);
			}
		}
		yield break;
	}

	private static void OnPrefabResign(ResourceManagement.AssetManager<ushort, GameObject>.AssetResource res)
	{
		ushort key = res.key;
		GameObject asset = res.asset;
		Effect.allEff.Resign(key, asset);
	}

	/// <summary>
	/// Separate path: the prefab comes through CombineManager, is instantiated under iTransform and
	/// never enters the pool or playingEffects. m_ParticleObject only keeps the latest one.
	/// </summary>
	public static void Play(ushort iParticleID, Transform iTransform, Vector3 iPosition = default(Vector3), Vector3 iRotation = default(Vector3), float iScale = 1f, byte sortOrder = 0)
	{
		CoroutineMgr.StartCoroutineEx(Effect.Play_UILoop(iParticleID, iTransform, iPosition, iRotation, iScale, sortOrder));
	}

	private static IEnumerator Play_UILoop(ushort iParticleID, Transform iTransform, Vector3 iPosition, Vector3 iRotation, float iScale, byte sortOrder)
	{
		RMSUnityObject _TempObject = new RMSUnityObject();
		yield return CoroutineMgr.StartCoroutineEx(CombineManager.GetEffect(_TempObject, Function.GetParticleAssetName(iParticleID))).coroutine;
		if (_TempObject.data == null)
		{
			Debug.LogError(" Can't Find Particle Number: " + iParticleID);
		}
		else
		{
			Effect.m_ParticleObject = (UnityEngine.Object.Instantiate(_TempObject.data) as GameObject);
			Effect.m_ParticleObject.transform.parent = iTransform;
			Effect.m_ParticleObject.transform.localPosition = iPosition;
			Effect.m_ParticleObject.transform.localEulerAngles = iRotation;
			Effect.m_ParticleObject.transform.localScale = Vector3.one * iScale;
			// The object is kept inactive while layer, playOnAwake and sort order are set, and
			// activated afterwards, so the particles start playing with those settings.
			Effect.m_ParticleObject.SetActive(false);
			ParticleSystem[] _Particles = Effect.m_ParticleObject.GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < _Particles.Length; i++)
			{
				_Particles[i].gameObject.layer = 5;
				_Particles[i].playOnAwake = true;
				_Particles[i].renderer.sortingOrder = (int)sortOrder;
			}
			if (Effect.m_ParticleObject.GetComponent<ParticleFix>() != null)
			{
				Effect.m_ParticleObject.GetComponent<ParticleFix>().FixSortOrder(sortOrder);
			}
			else
			{
				Effect.m_ParticleObject.AddComponent<ParticleFix>().FixSortOrder(sortOrder);
			}
			Effect.m_ParticleObject.SetActive(true);
		}
	}

	public static void Play(ushort iParticleID, Vector3 iPosition, Vector3 iRotation, float iLifeTime, uint iOwnerID, ProjectionParas iProjectionParas)
	{
		CoroutineMgr.StartCoroutineEx(Effect.Play(iParticleID, false, 0, iPosition, iRotation, Vector3.one, 1f, 1f, iLifeTime, 0f, false, null, null, null, default(ParticlePart), null, iOwnerID, iProjectionParas, false, 0));
	}

	public static void Play(ushort particleId, bool loop, ModelController model, ParticlePart modelPart, float scale = 1f, float speed = 1f, float lifeTime = 0f, float startDelay = 0f, Effect.EndCallback callback = null, uint ownerId = 0u)
	{
		CoroutineMgr.StartCoroutineEx(Effect.Play(particleId, loop, model.effAttach.targetLayer, Vector3.zero, Vector3.zero, Vector3.one, scale, speed, lifeTime, startDelay, false, null, null, model, modelPart, callback, ownerId, default(ProjectionParas), false, 0));
	}

	public static void Play(ushort particleId, bool loop, int layer, Vector3 position, Vector3 rotation, float scale = 1f, float speed = 1f, float lifeTime = 0f, float startDelay = 0f, Effect.EndCallback callback = null, uint ownerId = 0u)
	{
		CoroutineMgr.StartCoroutineEx(Effect.Play(particleId, loop, layer, position, rotation, Vector3.one, scale, speed, lifeTime, startDelay, false, null, null, null, default(ParticlePart), callback, ownerId, default(ProjectionParas), false, 0));
	}

	public static void Play(ushort particleId, bool loop, Transform parent, Vector3 position, Vector3 rotation, float scale = 1f, float speed = 1f, float lifeTime = 0f, float startDelay = 0f, Effect.EndCallback callback = null, uint ownerId = 0u)
	{
		CoroutineMgr.StartCoroutineEx(Effect.Play(particleId, loop, 0, position, rotation, Vector3.one, scale, speed, lifeTime, startDelay, true, parent, null, null, default(ParticlePart), callback, ownerId, default(ProjectionParas), false, 0));
	}

	/// <summary>
	/// Arc-style effect: loop is forced on, from becomes the parent and to becomes the target that
	/// InstantiateParticle passes to the arc controller.
	/// </summary>
	public static void Play(ushort particleId, Transform from, Transform to, float lifeTime = 0f, float startDelay = 0f, uint ownerId = 0u)
	{
		if (from == null || to == null)
		{
			return;
		}
		CoroutineMgr.StartCoroutineEx(Effect.Play(particleId, true, 0, Vector3.zero, Vector3.zero, Vector3.one, 1f, 1f, lifeTime, startDelay, true, from, to, null, default(ParticlePart), null, ownerId, default(ProjectionParas), false, 0));
	}

	public static void Play(ushort particleId, bool loop, int layer, Transform parent, Vector3 position, Vector3 rotation, float scale = 1f, float speed = 1f, float lifeTime = 0f, float startDelay = 0f, Effect.EndCallback callback = null, uint ownerId = 0u, bool playAwake = false, byte sortOrder = 0)
	{
		CoroutineMgr.StartCoroutineEx(Effect.Play(particleId, loop, layer, position, rotation, Vector3.one, scale, speed, lifeTime, startDelay, true, parent, null, null, default(ParticlePart), callback, ownerId, default(ProjectionParas), playAwake, sortOrder));
	}

	public static void Play(ushort particleId, bool loop, int layer, Transform belongTransform, float scale = 1f, float startDelay = 0f, uint ownerId = 0u)
	{
		CoroutineMgr.StartCoroutineEx(Effect.Play(particleId, loop, layer, Vector3.zero, Vector3.zero, Vector3.one, scale, 1f, 0f, startDelay, true, belongTransform, null, null, default(ParticlePart), null, ownerId, default(ProjectionParas), false, 0));
	}

	public static void Play(ushort particleId, bool loop, int layer, Transform belongTransform, Vector3 offsetPosition, uint ownerId = 0u, bool playAwake = false, byte sortOrder = 0)
	{
		CoroutineMgr.StartCoroutineEx(Effect.Play(particleId, loop, layer, offsetPosition, Vector3.zero, Vector3.one, 1f, 1f, 0f, 0f, true, belongTransform, null, null, default(ParticlePart), null, ownerId, default(ProjectionParas), playAwake, sortOrder));
	}

	public static void Play(ushort particleId, bool loop, int layer, Vector3 transScale, Transform belongTransform, float scale = 1f, float startDelay = 0f, uint ownerId = 0u)
	{
		CoroutineMgr.StartCoroutineEx(Effect.Play(particleId, loop, layer, Vector3.zero, Vector3.zero, transScale, scale, 1f, 0f, startDelay, true, belongTransform, null, null, default(ParticlePart), null, ownerId, default(ProjectionParas), false, 0));
	}

	public static void Play(ushort particleId, bool loop, int layer, Transform parent, Vector3 position, float lifeTime, Effect.EndCallback callback)
	{
		CoroutineMgr.StartCoroutineEx(Effect.Play(particleId, loop, layer, position, Vector3.zero, Vector3.one, 1f, 1f, lifeTime, 0f, true, parent, null, null, default(ParticlePart), callback, 0u, default(ProjectionParas), false, 0));
	}

	/// <summary>
	/// Loads the prefab ahead of time without spawning anything. An id of 0 is ignored, and an id
	/// that is already loaded only refreshes the asset's use through UseAssetNow.
	/// </summary>
	public static IEnumerator PreLoad(ushort particleId)
	{
		if (particleId == 0)
		{
			yield break;
		}
		Effect.EffectGroup egp = Effect.allEff.GetEffect(particleId);
		if (egp != null)
		{
			Effect.psManager.UseAssetNow(particleId);
		}
		else
		{
			Effect.LoadEffRes lres = new Effect.LoadEffRes(particleId);
			yield return Effect.Load(lres);
			if (lres.effgp == null)
			{
				yield break;
			}
			egp = lres.effgp;
		}
		yield break;
	}

	/// <summary>
	/// Returns null while the id has not been loaded.
	/// </summary>
	public static GameObject GetPrefab(ushort particleId)
	{
		Effect.EffectGroup effect = Effect.allEff.GetEffect(particleId);
		return (effect != null) ? effect.prefab : null;
	}

	/// <summary>
	/// Every public overload ends up here. An id of 0, a failed load or a placement that produces
	/// no instance all fire the end callback immediately, so callers always get it once.
	/// </summary>
	private static IEnumerator Play(ushort iParticleID, bool iLoop, int iLayer, Vector3 iPosition, Vector3 iRotation, Vector3 iTransScale, float iScale, float iSpeed, float iLifeTime, float iStartDelay, bool iNeedTransform, Transform iBelongTransform, Transform iTargetTransform, ModelController iModelController, ParticlePart iModelParticlePart, Effect.EndCallback iEndCallBack, uint iOwnerID, ProjectionParas iProjectionParas, bool iPlayAwake = false, byte iSortOrder = 0)
	{
		if (iParticleID == 0)
		{
			if (iEndCallBack != null)
			{
				iEndCallBack();
			}
			yield break;
		}
		// When this Role flag is set, a few specific ids are swapped for other ids before lookup.
		if (Singleton<Role>.Inst.m_IOS_Submittal)
		{
			switch (iParticleID)
			{
			case 30009:
				iParticleID = 30000;
				break;
			case 30030:
				iParticleID = 30021;
				break;
			default:
				if (iParticleID == 40001)
				{
					iParticleID = 40000;
				}
				break;
			}
		}
		Effect.EffectGroup egp = Effect.allEff.GetEffect(iParticleID);
		if (egp != null)
		{
			Effect.psManager.UseAssetNow(iParticleID);
		}
		else
		{
			Effect.LoadEffRes lres = new Effect.LoadEffRes(iParticleID);
			yield return Effect.Load(lres);
			if (lres.effgp == null)
			{
				if (iEndCallBack != null)
				{
					iEndCallBack();
				}
				yield break;
			}
			egp = lres.effgp;
		}
		Effect.EffectData data = null;
		// With a model, a part flag of 0 spawns unattached at the model's world pose. A Floor part
		// spawns on m_BoneCenter, rotated -90 degrees about X, and is attached to the model. Any
		// other part spawns nothing and falls through to the callback.
		if (iModelController != null)
		{
			if (iModelParticlePart.flag == 0)
			{
				data = Effect.InstantiateParticle(egp, iParticleID, null, null, iModelController.transform.position, iLoop, iLayer, iModelController.transform.eulerAngles, iTransScale, iScale, iSpeed, iLifeTime, iStartDelay, iPlayAwake, iSortOrder, iEndCallBack, iProjectionParas);
			}
			else if (iModelController.m_BoneCenter != null && iModelParticlePart.Floor)
			{
				data = Effect.InstantiateParticle(egp, iParticleID, iModelController.m_BoneCenter, null, iPosition, iLoop, iLayer, Vector3.left * 90f, iTransScale, iScale, iSpeed, iLifeTime, iStartDelay, iPlayAwake, iSortOrder, iEndCallBack, iProjectionParas);
				iModelController.effAttach.Attach(data);
			}
		}
		else if (iBelongTransform != null)
		{
			// Attaching through an AttachedEffects component, created if needed, lets the owner
			// track the instance; stop paths detach it.
			data = Effect.InstantiateParticle(egp, iParticleID, iBelongTransform, iTargetTransform, iPosition, iLoop, iLayer, iRotation, iTransScale, iScale, iSpeed, iLifeTime, iStartDelay, iPlayAwake, iSortOrder, iEndCallBack, iProjectionParas);
			AttachedEffects attach = NGUITools.AddMissingComponent<AttachedEffects>(iBelongTransform.gameObject);
			attach.Attach(data);
		}
		else if (!iNeedTransform)
		{
			data = Effect.InstantiateParticle(egp, iParticleID, null, null, iPosition, iLoop, iLayer, iRotation, iTransScale, iScale, iSpeed, iLifeTime, iStartDelay, iPlayAwake, iSortOrder, iEndCallBack, iProjectionParas);
		}
		if (data != null)
		{
			if (data.gameObject && iOwnerID != 0u)
			{
				data.ownerId = iOwnerID;
			}
		}
		else if (iEndCallBack != null)
		{
			iEndCallBack();
		}
		if (data != null)
		{
			if (data.gameObject == null)
			{
				yield break;
			}
			// UI tweens inside the prefab are rewound and replayed, because a reused instance
			// would otherwise keep their finished state.
			UITweener[] _TweenAy = data.gameObject.GetComponentsInChildren<UITweener>();
			for (int i = 0; i < _TweenAy.Length; i++)
			{
				_TweenAy[i].ResetToBeginning();
				_TweenAy[i].Play();
			}
		}
		yield break;
	}

	/// <summary>
	/// Takes an instance from the group, places it, applies per-play particle settings and
	/// registers it as playing. It returns null when allocation fails or the GameObject is gone.
	/// </summary>
	private static Effect.EffectData InstantiateParticle(Effect.EffectGroup egp, ushort particleId, Transform belongTransform, Transform targetTransform, Vector3 offsetPosition, bool loop, int layer, Vector3 rotation, Vector3 transScale, float scale, float speed, float lifeTime, float startDelay, bool playAwake, byte sortOrder, Effect.EndCallback callback, ProjectionParas iProjectionParas)
	{
		Effect.EffectData effectData = Effect.allEff.Alloc(particleId);
		if (effectData == null || effectData.gameObject == null)
		{
			return null;
		}
		effectData.startTime = Time.time;
		Transform transform = effectData.transform;
		// Placement has three cases: local to belongTransform, a world pose when an offset is
		// given, or the prefab's stored local pose otherwise. In the last case a zero offset in
		// world space cannot be requested.
		if (belongTransform)
		{
			transform.parent = belongTransform;
			transform.localPosition = offsetPosition;
			transform.localRotation = Quaternion.Euler(rotation);
			transform.localScale = transScale;
		}
		else if (offsetPosition != Vector3.zero)
		{
			transform.position = offsetPosition;
			transform.rotation = Quaternion.Euler(rotation);
		}
		else
		{
			transform.localPosition = egp.lcPosition;
			transform.localRotation = egp.lcRotation;
		}
		effectData.gameObject.SetActive(true);
		ArcReactor_Arc rayArc = effectData.rayArc;
		if (rayArc && belongTransform && targetTransform)
		{
			effectData.rayController.Play(belongTransform.gameObject, targetTransform.gameObject);
		}
		ParticleSystem[] particles = effectData.particles;
		if (egp.psSize == null)
		{
			egp.psSize = new float[particles.Length];
			for (int i = 0; i < particles.Length; i++)
			{
				egp.psSize[i] = particles[i].startSize;
			}
		}
		if (egp.psDelayTime == null)
		{
			egp.psDelayTime = new float[particles.Length];
			for (int j = 0; j < particles.Length; j++)
			{
				egp.psDelayTime[j] = particles[j].startDelay;
			}
		}
		for (int k = 0; k < particles.Length; k++)
		{
			particles[k].Stop();
			particles[k].Clear(true);
			if (playAwake)
			{
				particles[k].playOnAwake = playAwake;
			}
			// Example: a base startSize of 2 with scale 1.5 gives 3. The next reuse with scale 1
			// gives 2 again, because the base comes from egp.psSize.
			particles[k].startSize = egp.psSize[k] * scale;
			particles[k].playbackSpeed = speed;
			particles[k].startDelay = egp.psDelayTime[k] + startDelay;
			// Layers are set on each particle object and on the root's direct children, but deeper
			// non-particle descendants keep their prefab layer.
			particles[k].gameObject.layer = layer;
			particles[k].renderer.sortingOrder = (int)sortOrder;
		}
		for (int l = 0; l < transform.childCount; l++)
		{
			transform.GetChild(l).gameObject.layer = layer;
		}
		effectData.IsLoop = loop;
		if (!loop)
		{
			if (callback != null)
			{
				effectData.endCallback += callback;
			}
			// A non-looping effect with no lifetime runs until its longest system ends. startDelay
			// here already includes the added delay. Example: delay 0.5 + duration 1 +
			// startLifetime 2 gives 3.5 s. Looping effects keep the passed lifeTime, and zero
			// means no timeout.
			if (lifeTime == 0f)
			{
				lifeTime = 0f;
				for (int m = 0; m < particles.Length; m++)
				{
					lifeTime = Mathf.Max(lifeTime, particles[m].startDelay + particles[m].duration + particles[m].startLifetime);
				}
			}
		}
		effectData.duration = lifeTime;
		for (int n = 0; n < particles.Length; n++)
		{
			particles[n].loop = loop;
			particles[n].Play();
		}
		// Projector settings come from iProjectionParas, which is default for every overload
		// except the world-position one with an owner id.
		if (transform.GetComponentInChildren<Projector>() != null)
		{
			Projector projector = transform.GetComponentInChildren<Projector>();
			projector.aspectRatio = iProjectionParas.m_AspectRatio;
			projector.orthographicSize = iProjectionParas.m_OrthographicSize;
		}
		effectData.IsPlaying = true;
		// Only layer-0 effects count as in scene, which limits visibility pausing and pixel-budget
		// pausing to them.
		effectData.IsInScene = (layer == 0);
		Effect.effManager.playingEffects.Add(effectData);
		return effectData;
	}

	/// <summary>
	/// Shared stop path; callers remove the entry from playingEffects first. Dead instances skip
	/// the end callback, leave their group's used list and go back to effectPool. Live ones fire
	/// the callback, are parked and rejoin their group's queue.
	/// </summary>
	private void InternalStop(Effect.EffectData effect)
	{
		if (effect.IsAttached)
		{
			effect.owner.Deattach(effect);
		}
		if (effect.IsDead)
		{
			Effect.allEff.RemoveUsed(effect);
			effect.Clear();
			Effect.effectPool.Store(effect);
		}
		else
		{
			effect.DoEndCallback();
			effect.Deactivate();
			Effect.allEff.Release(effect);
		}
	}

	public static void StopAllEffects()
	{
		// IterateAll visits each entry and Clear empties the array afterwards, instead of removing
		// entries one by one.
		Effect.effManager.playingEffects.IterateAll(new IndexArray<Effect.EffectData>.IterateDo(Effect.effManager.InternalStop));
		Effect.effManager.playingEffects.Clear();
	}

	public static void Stop(Effect.EffectData effect)
	{
		// The InArray check makes stopping an effect that is already stopped or recycled do
		// nothing.
		if (Effect.effManager.playingEffects.InArray(effect))
		{
			Effect.effManager.playingEffects.Remove(effect);
			Effect.effManager.InternalStop(effect);
		}
	}

	/// <summary>
	/// Stops only the first playing match. A null transform matches any parent; otherwise the
	/// instance's direct parent must be that transform.
	/// </summary>
	public static void Stop(ushort particleId, Transform beloneTransform = null)
	{
		Effect.EffectData effect = null;
		for (int i = 0; i < Effect.effManager.playingEffects.Count; i++)
		{
			if (Effect.effManager.playingEffects[i].particleId == particleId)
			{
				if (!(beloneTransform == null) && !(Effect.effManager.playingEffects[i].transform.parent == beloneTransform))
				{
					continue;
				}
				effect = Effect.effManager.playingEffects[i];
				break;
			}
		}
		if (effect != null)
		{
			Effect.effManager.playingEffects.Remove(effect);
			Effect.effManager.InternalStop(effect);
		}
	}

	/// <summary>
	/// Matches are gathered first and removed afterwards, so playingEffects is not changed while it
	/// is being indexed.
	/// </summary>
	public static void StopByOwnerID(uint iOwnerID)
	{
		List<Effect.EffectData> list = new List<Effect.EffectData>();
		for (int i = 0; i < Effect.effManager.playingEffects.Count; i++)
		{
			Effect.EffectData effectData = Effect.effManager.playingEffects[i];
			if (effectData.IsPlaying && effectData.gameObject)
			{
				if (iOwnerID == effectData.ownerId)
				{
					list.Add(effectData);
				}
			}
		}
		for (int j = 0; j < list.Count; j++)
		{
			Effect.effManager.playingEffects.Remove(list[j]);
			Effect.effManager.InternalStop(list[j]);
		}
		list.Clear();
	}

	/// <summary>
	/// Returns the GameObjects of the particle systems, not the effect roots, for every playing
	/// effect whose owner id is in the list.
	/// </summary>
	public static GameObject[] GetEffectsByOwnerId(params uint[] onwerIdAy)
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < Effect.effManager.playingEffects.Count; i++)
		{
			Effect.EffectData effectData = Effect.effManager.playingEffects[i];
			if (effectData.IsPlaying && effectData.gameObject)
			{
				for (int j = 0; j < onwerIdAy.Length; j++)
				{
					if (onwerIdAy[j] == effectData.ownerId)
					{
						for (int k = 0; k < effectData.particles.Length; k++)
						{
							list.Add(effectData.particles[k].gameObject);
						}
						break;
					}
				}
			}
		}
		return list.ToArray();
	}

	private void CheckVisible(Effect.EffectData effect)
	{
		effect.CheckVisible();
	}

	/// <summary>
	/// Adds the estimate of each unpaused effect to the running sum, and lists only layer-0
	/// non-looping ones as candidates for pausing.
	/// </summary>
	private int CheckPixels(Effect.EffectData data, int sum)
	{
		if (!data.IsPaused)
		{
			int num = data.EstPixelCount();
			sum += num;
			if (data.IsInScene && !data.IsLoop)
			{
				Effect.EffectCost item = new Effect.EffectCost(data.startTime + data.duration, num, data);
				this.effcost.Add(item);
			}
		}
		return sum;
	}

	/// <summary>
	/// Example: a total of 5,000,000 against 4,194,304 leaves 805,696 over. Candidates are paused
	/// in order of earliest end until their costs cover that excess. Looping and off-layer effects
	/// still count toward the total but are never paused here.
	/// </summary>
	private void DoCheckPixels()
	{
		this.effcost.Clear();
		int num = this.playingEffects.Sum(this._checkPixels);
		if (num > Effect.maxFilledPixels)
		{
			this.effcost.Sort(new Comparison<Effect.EffectCost>(Effect.EffectCost.Compare));
			int num2 = num - Effect.maxFilledPixels;
			for (int i = 0; i < this.effcost.Count; i++)
			{
				Effect.EffectCost effectCost = this.effcost[i];
				effectCost.data.Pause();
				num2 -= effectCost.pixelCost;
				if (num2 <= 0)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Finished effects get their callback and deactivation here, and dead ones are queued without
	/// either. DoEffectsUpdate then removes and recycles both kinds after iteration ends.
	/// </summary>
	private void UpdateEffect(Effect.EffectData effect)
	{
		if (effect.IsDead)
		{
			this.effs.Add(effect);
			return;
		}
		if (effect.IsPlaying)
		{
			effect.Update();
			if (!effect.IsPlaying)
			{
				effect.DoEndCallback();
				effect.Deactivate();
				this.effs.Add(effect);
			}
		}
	}

	/// <summary>
	/// Removal happens after IterateAll returns, so playingEffects is never changed while being
	/// iterated.
	/// </summary>
	private void DoEffectsUpdate()
	{
		this.effs.Clear();
		this.playingEffects.IterateAll(this._updateEffect);
		for (int i = 0; i < this.effs.Count; i++)
		{
			Effect.EffectData effectData = this.effs[i];
			this.playingEffects.Remove(effectData);
			if (effectData.IsAttached)
			{
				effectData.owner.Deattach(effectData);
			}
			if (effectData.IsDead)
			{
				Effect.allEff.RemoveUsed(effectData);
				effectData.Clear();
				Effect.effectPool.Store(effectData);
			}
			else
			{
				Effect.allEff.Release(effectData);
			}
		}
	}

	/// <summary>
	/// Visibility pausing and pixel budgeting run before expiry handling, so an effect paused this
	/// frame can still be retired in the same frame.
	/// </summary>
	private void Update()
	{
		if (Effect.isVisibleLimited)
		{
			this.playingEffects.IterateAll(this._checkVisible);
		}
		if (Effect.isPixelsLimited)
		{
			this.DoCheckPixels();
		}
		this.DoEffectsUpdate();
	}

	/// <summary>
	/// Delegates are built before the first yield, so they exist before Update first runs.
	/// </summary>
	private IEnumerator Start()
	{
		Effect.SetCamera(CameraController.Inst.camera);
		this._checkVisible = new IndexArray<Effect.EffectData>.IterateDo(this.CheckVisible);
		this._updateEffect = new IndexArray<Effect.EffectData>.IterateDo(this.UpdateEffect);
		this._checkPixels = new IndexArray<Effect.EffectData>.IterateSum(this.CheckPixels);
		yield return CoroutineMgr.StartCoroutineEx(Effect.LoadPSData()).coroutine;
		yield break;
	}

	/// <summary>
	/// psDict is replaced only when the PSData asset loads. Instances initialised before then keep
	/// a null psData and are skipped by the visibility and pixel checks.
	/// </summary>
	public static IEnumerator LoadPSData()
	{
		RMSUnityObject obj = new RMSUnityObject();
		yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<TextAsset>("PSData", obj)).coroutine;
		if (obj.data)
		{
			Effect.psDict = BinaryDataAssetDict<ushort, ParticleSysData>.CreateFromTextAsset(obj.data as TextAsset);
		}
		yield break;
	}

	public static ushort[] GetPSDKeys()
	{
		ushort[] array = new ushort[Effect.psDict.Keys.Count];
		Effect.psDict.Keys.CopyTo(array, 0);
		return array;
	}

	/// <summary>
	/// Removes an instance from every tracking list and returns the data to effectPool. It skips
	/// the end callback and leaves the GameObject untouched.
	/// </summary>
	public static void RestoreData(Effect.EffectData data)
	{
		if (data == null)
		{
			return;
		}
		if (data.owner)
		{
			data.owner.Deattach(data);
		}
		Effect.effManager.playingEffects.Remove(data);
		Effect.allEff.RemoveUsed(data);
		data.Clear();
		Effect.effectPool.Store(data);
	}
}
