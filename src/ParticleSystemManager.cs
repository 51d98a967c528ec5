/*
 * Loads particle prefabs through CombineManager into the AssetManager cache. Each prefab costs
 * one, so the limit Awake picks from the device memory level (96, 64 or 48) counts prefabs, and
 * Update runs the base eviction every frame.
 */
using System.Collections;
using UnityEngine;
using ResourceManagement;

/// <summary>
/// Cache of particle effect prefabs keyed by particle id. Every prefab costs 1, so maxAssetCost
/// is a prefab count.
/// </summary>
public class ParticleSystemManager : AssetManager<ushort, GameObject>
{
	private const int PARTICLE_CACHED_L = 96;
	private const int PARTICLE_CACHED_M = 64;
	private const int PARTICLE_CACHED_S = 48;

	/// <summary>
	/// A failed load leaves the asset null and isOK false, which AllocAsset turns into a resource
	/// with no asset.
	/// </summary>
	private IEnumerator LoadParticle(ushort iParticleID, AssetLoadResult ldres)
	{
		RMSUnityObject obj = new RMSUnityObject();
		yield return CoroutineMgr.StartCoroutineEx(CombineManager.GetEffect(obj, Function.GetParticleAssetName(iParticleID))).coroutine;
		ldres.alloctype = ResAllocType.Resource;
		ldres.asset = obj.data as GameObject;
		ldres.isOK = ldres.asset != null;
	}

	protected override IEnumerator GetAssetLoader(ushort iParticleID, AssetLoadResult ldres, object parameter)
	{
		return LoadParticle(iParticleID, ldres);
	}

	protected override int EstimateAssetCost(ushort key, GameObject asset)
	{
		return 1;
	}

	void Awake()
	{
		switch (Singleton<DeviceInfo>.Inst.GetSystemMemoryLv())
		{
			case DeviceInfo.Level.HIGH:
				base.maxAssetCost = PARTICLE_CACHED_L;
				break;
			case DeviceInfo.Level.MIDDLE:
				base.maxAssetCost = PARTICLE_CACHED_M;
				break;
			default:
				base.maxAssetCost = PARTICLE_CACHED_S;
				break;
		}
	}

	void Update()
	{
		base.Update();
	}
}
