/*
 * Caches assets by key with hold counts. AllocAsset loads a key once (other callers wait while it
 * loads), adds its cost to the total and counts a hold; ReleaseAsset undoes a hold and drops the
 * resource at zero unless it is OnDemand. Update evicts by oldest lastUseTime while the total
 * exceeds maxAssetCost, skipping Fixed, then runs the resign callbacks. UseAssetNow refreshes
 * lastUseTime to push a resource back in that order. Removing only drops the entry and its cost;
 * the asset object is not destroyed here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ResourceManagement
{
	/// <summary>
	/// Cache of loaded assets by key. Each asset costs EstimateAssetCost; once the total passes
	/// maxAssetCost, Update drops the least recently used OnDemand and Disposable assets, in use or
	/// not, and tells their holders through OnAssetResign.
	/// </summary>
	public abstract class AssetManager<TKey, TAsset> : MonoBehaviour where TAsset : Object
	{
		public delegate void OnAssetResign(AssetResource res);

		public class AssetResource
		{
			public TKey key;
			public TAsset asset;
			public ResAllocKind kind;
			public ResAllocType alloctype;
			public int cost;
			public int refCount;
			public float lastUseTime;
			internal List<OnAssetResign> resigns = new List<OnAssetResign>();

			public bool isValid
			{
				get { return asset != null; }
			}
		}

		public class AssetLoadResult
		{
			public bool isOK;
			public TAsset asset;
			public ResAllocType alloctype;
		}

		public class AllocAssetResult
		{
			public AssetResource result;
		}

		/// <summary>
		/// Left at 0, the next Update evicts every resource that is not Fixed.
		/// </summary>
		public int maxAssetCost = 0;

		protected Dictionary<TKey, AssetResource> allocAssets = new Dictionary<TKey, AssetResource>();

		/// <summary>
		/// Keys being loaded, so a second AllocAsset for the same key waits instead of loading
		/// twice.
		/// </summary>
		private HashSet<TKey> m_Loading = new HashSet<TKey>();

		private int m_TotalCost = 0;

		protected abstract IEnumerator GetAssetLoader(TKey key, AssetLoadResult ldres, object parameter);

		protected abstract int EstimateAssetCost(TKey key, TAsset asset);

		/// <summary>
		/// Leaves in res.result the asset, or a resource whose asset is null when loading failed.
		/// Every allocation is one hold, given back by ReleaseAsset; a kind asked for again
		/// replaces the kind held.
		/// </summary>
		public IEnumerator AllocAsset(TKey key, ResAllocKind kind, AllocAssetResult res, OnAssetResign onResign = null, object parameter = null)
		{
			while (m_Loading.Contains(key))
			{
				yield return null;
			}

			AssetResource resource;
			if (!allocAssets.TryGetValue(key, out resource))
			{
				AssetLoadResult ldres = new AssetLoadResult();
				m_Loading.Add(key);
				yield return GetAssetLoader(key, ldres, parameter);
				m_Loading.Remove(key);

				// A failed load is neither cached nor counted, so a later call tries again.
				if (!ldres.isOK || ldres.asset == null)
				{
					res.result = new AssetResource();
					res.result.key = key;
					yield break;
				}

				resource = new AssetResource();
				resource.key = key;
				resource.asset = ldres.asset;
				resource.alloctype = ldres.alloctype;
				resource.cost = EstimateAssetCost(key, ldres.asset);
				allocAssets.Add(key, resource);
				m_TotalCost += resource.cost;
			}

			// The newest kind applies for every holder, e.g. an OnDemand asset asked for as Fixed
			// stops being evicted.
			resource.kind = kind;
			resource.refCount++;
			resource.lastUseTime = Time.realtimeSinceStartup;
			if (onResign != null)
			{
				resource.resigns.Add(onResign);
			}
			res.result = resource;
		}

		public void ReleaseAsset(TKey key)
		{
			ReleaseAsset(key, null);
		}

		public void ReleaseAsset(TKey key, OnAssetResign onResign)
		{
			AssetResource resource;
			if (!allocAssets.TryGetValue(key, out resource))
			{
				return;
			}
			if (onResign != null)
			{
				resource.resigns.Remove(onResign);
			}
			if (resource.refCount > 0)
			{
				resource.refCount--;
			}
			// At zero holds an OnDemand resource stays cached until Update evicts it; any other
			// kind is dropped at once, without resign callbacks.
			if (resource.refCount == 0 && resource.kind != ResAllocKind.OnDemand)
			{
				RemoveAsset(resource);
			}
		}

		public void UseAssetNow(TKey key)
		{
			AssetResource resource;
			if (allocAssets.TryGetValue(key, out resource))
			{
				resource.lastUseTime = Time.realtimeSinceStartup;
			}
		}

		protected void Update()
		{
			while (m_TotalCost > maxAssetCost)
			{
				AssetResource oldest = null;
				foreach (AssetResource resource in allocAssets.Values)
				{
					// Holds are not checked, so a resource in use can be evicted; only Fixed is
					// skipped.
					if (resource.kind != ResAllocKind.Fixed && (oldest == null || resource.lastUseTime < oldest.lastUseTime))
					{
						oldest = resource;
					}
				}
				if (oldest == null)
				{
					// Only Fixed resources remain, so the total may stay above the limit.
					return;
				}
				ResignAsset(oldest);
			}
		}

		private void ResignAsset(AssetResource resource)
		{
			RemoveAsset(resource);
			// The entry is removed and the list copied first, so a callback that releases or
			// reallocates the key sees it gone and cannot disturb this loop.
			OnAssetResign[] resigns = resource.resigns.ToArray();
			resource.resigns.Clear();
			for (int i = 0; i < resigns.Length; i++)
			{
				resigns[i](resource);
			}
		}

		private void RemoveAsset(AssetResource resource)
		{
			allocAssets.Remove(resource.key);
			m_TotalCost -= resource.cost;
		}
	}
}
