using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle-side stage data: the stage row, the logic row of the current phase and the points and
/// NPCs that the phase's plant places. Setting StageID loads the first phase; 0 clears.
/// </summary>
public class StageDataLoader
{
	public enum ELoadState
	{
		None,
		LoadingFirstPhase
	}

	private ushort m_StageID;
	private PlantData m_PlantData;

	public ELoadState LoadState { get; private set; }

	public StageData m_NowStageData;
	public StageLogicData m_NowStageLogicData;

	/// <summary>
	/// True when the current phase is in another scene than the one before it, so the client
	/// loads it.
	/// </summary>
	public bool bClientNeedLoadingPhase;

	/// <summary>
	/// The phase's start points, in plant order; the first is m_StartPointPos.
	/// </summary>
	public List<HEVector3> m_PointPos = new List<HEVector3>();
	public List<Quaternion> m_PointDir = new List<Quaternion>();
	public HEVector3 m_StartPointPos = HEVector3.zero;
	public Quaternion m_StartPointDir = Quaternion.identity;
	public HEVector3 m_EnemyPointPos = HEVector3.zero;
	public Quaternion m_EnemyPointDir = Quaternion.identity;
	/// <summary>
	/// The phase's NPC plant objects; parameter is the NPC stage id.
	/// </summary>
	public List<PlantObjectData> m_Npcs = new List<PlantObjectData>();

	public ushort StageID
	{
		get
		{
			return m_StageID;
		}
		set
		{
			m_StageID = value;
			m_NowStageLogicData = null;
			m_PlantData = null;
			m_PointPos.Clear();
			m_PointDir.Clear();
			m_Npcs.Clear();
			bClientNeedLoadingPhase = false;
			if (m_StageID == 0)
			{
				m_NowStageData = default(StageData);
				LoadState = ELoadState.None;
				return;
			}
			m_NowStageData = Singleton<Data>.Inst.stageData[m_StageID];
			LoadState = ELoadState.LoadingFirstPhase;
			CoroutineMgr.StartCoroutineEx(LoadFirstPhase(m_StageID));
		}
	}

	private IEnumerator LoadFirstPhase(ushort iStageID)
	{
		yield return CoroutineMgr.StartCoroutineEx(LoadPhase(m_NowStageData.m_StageBranchId)).coroutine;
		if (m_StageID == iStageID)
		{
			bClientNeedLoadingPhase = false;
			LoadState = ELoadState.None;
		}
	}

	/// <summary>
	/// Moves to the success or fail branch of the current phase.
	/// </summary>
	public IEnumerator ToStagePhase(EStagePhase iPhase)
	{
		ushort branch = iPhase == EStagePhase.Next_Success ? m_NowStageLogicData.SuccessBranch : m_NowStageLogicData.FailBranch;
		yield return CoroutineMgr.StartCoroutineEx(LoadPhase(branch)).coroutine;
	}

	/// <summary>
	/// The last fight phase has no phase after a success.
	/// </summary>
	public bool IsNowLastFightPhase()
	{
		return m_NowStageLogicData != null && m_NowStageLogicData.SuccessBranch == 0;
	}

	private IEnumerator LoadPhase(ushort iLogicID)
	{
		StageLogicData last = m_NowStageLogicData;
		m_NowStageLogicData = Singleton<Data>.Inst.m_DicStageLogicData[iLogicID];
		bClientNeedLoadingPhase = last != null && last.sceneId != m_NowStageLogicData.sceneId;

		if (m_PlantData == null || m_PlantData.Id != m_NowStageLogicData.plantId)
		{
			RMSSystemObject obj = new RMSSystemObject();
			yield return CoroutineMgr.StartCoroutineEx(Singleton<Data>.Inst.LoadPlantData(m_NowStageLogicData.plantId, obj)).coroutine;
			m_PlantData = obj.data as PlantData;
			if (m_PlantData == null)
				m_PlantData = new PlantData(m_NowStageLogicData.plantId, 0);
		}

		m_PointPos.Clear();
		m_PointDir.Clear();
		m_Npcs.Clear();
		m_StartPointPos = HEVector3.zero;
		m_StartPointDir = Quaternion.identity;
		m_EnemyPointPos = HEVector3.zero;
		m_EnemyPointDir = Quaternion.identity;
		bool haveEnemyPoint = false;
		foreach (PlantObjectData plantObject in m_PlantData.objects)
		{
			if (plantObject.phase != m_NowStageLogicData.phase)
				continue;
			switch (plantObject.kind)
			{
				case EPlantObject.StartPoint:
					if (m_PointPos.Count == 0)
					{
						m_StartPointPos = plantObject.position;
						m_StartPointDir = plantObject.rotation;
					}
					m_PointPos.Add(plantObject.position);
					m_PointDir.Add(plantObject.rotation);
					break;
				case EPlantObject.EnemyPoint:
					if (!haveEnemyPoint)
					{
						m_EnemyPointPos = plantObject.position;
						m_EnemyPointDir = plantObject.rotation;
						haveEnemyPoint = true;
					}
					break;
				case EPlantObject.Npc:
					m_Npcs.Add(plantObject);
					break;
			}
		}
	}
}
