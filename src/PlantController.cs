using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 种植: builds the plant objects of a scene (start points, triggers, NPC locks, goals, models)
/// from the plant file of the stage and hands each to the stage. One instance lives for the whole
/// game.
/// </summary>
public class PlantController : MonoBehaviour
{
	private static PlantController s_Current;

	private List<PlantObjectController> m_Objects = new List<PlantObjectController>();

	public static PlantController current
	{
		get
		{
			if (s_Current == null)
			{
				GameObject go = new GameObject("PlantController");
				DontDestroyOnLoad(go);
				s_Current = go.AddComponent<PlantController>();
			}
			return s_Current;
		}
	}

	public static bool loadingPlant { get; private set; }

	/// <summary>
	/// 0 to 1 while a plant loads.
	/// </summary>
	public static float loadProgress { get; private set; }

	/// <summary>
	/// The plant last loaded; its objects are numbered from 1 (plantId).
	/// </summary>
	public static PlantData data { get; private set; }

	public void LoadPlantAsync(ushort iPlantId, Stage iStage)
	{
		loadingPlant = true;
		loadProgress = 0f;
		CoroutineMgr.StartCoroutineEx(LoadPlant(iPlantId, iStage));
	}

	private IEnumerator LoadPlant(ushort iPlantId, Stage iStage)
	{
		RMSSystemObject obj = new RMSSystemObject();
		yield return CoroutineMgr.StartCoroutineEx(Singleton<Data>.Inst.LoadPlantData(iPlantId, obj)).coroutine;
		data = obj.data as PlantData;
		if (data == null)
		{
			data = new PlantData(iPlantId, 0);
		}

		for (int i = 0; i < data.objects.Count; i++)
		{
			PlantObjectData objectData = data.objects[i];
			GameObject go = new GameObject("Plant_" + (i + 1) + "_" + objectData.kind);
			go.layer = Consts.Unity_Layer_PlantObject;
			go.transform.parent = transform;
			PlantObjectController plantObject = go.AddComponent<PlantObjectController>();
			plantObject.Initialization((ushort)(i + 1), objectData);
			m_Objects.Add(plantObject);

			if (!string.IsNullOrEmpty(objectData.model))
			{
				RMSUnityObject model = new RMSUnityObject();
				yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(objectData.model, model)).coroutine;
				if (model.data != null && plantObject != null)
				{
					plantObject.SetChildObject((GameObject)Instantiate(model.data), objectData.model);
				}
			}

			iStage.ObjectAppear(plantObject);
			loadProgress = (i + 1f) / data.objects.Count;
		}

		loadProgress = 1f;
		loadingPlant = false;
	}

	/// <summary>
	/// Removes the objects of the current plant.
	/// </summary>
	public void Finalization()
	{
		for (int i = 0; i < m_Objects.Count; i++)
		{
			if (m_Objects[i] != null)
			{
				Destroy(m_Objects[i].gameObject);
			}
		}
		m_Objects.Clear();
		data = null;
	}
}
