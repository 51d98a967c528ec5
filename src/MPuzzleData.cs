/*
 * A stage icon on the chapter map. InitData places and names it from the normal-difficulty stage
 * and records which difficulties the role has cleared. SetLevelData then shows the stars up to the
 * chosen difficulty and the lock. Every stage lookup goes through GetStage, which adds the
 * difficulty index to m_ID. A click opens the stage info for the current difficulty, once the
 * role's stage sign check passes. An id of 0, or one with no normal stage, hides the icon.
 */
using System;
using UnityEngine;

/// <summary>
/// 章節地圖上的一個關卡圖示. m_ID 是普通難度的關卡, 困難與英雄是 m_ID + 難度.
/// </summary>
public class MPuzzleData : MonoBehaviour
{
	public UILabel m_Label_Name;
	public UISprite[] m_Sprite_Star;		// 依難度的通關星
	public GameObject m_LockObj;
	public Transform m_ModelRoot;			// 大關卡的模型放在這裡

	public ushort m_ID;
	/// <summary>
	/// One entry per difficulty, indexed by the EPuzzleLevel value.
	/// </summary>
	public bool[] m_IsPuzzleFinishAy = new bool[(int)EPuzzleLevel.Max];

	private EPuzzleLevel m_Level;

	void Awake()
	{
		UIEventListener.Get(gameObject).onClick = OnClick_Puzzle;
	}

	private StageData GetStage(EPuzzleLevel iLevel)
	{
		StageData data;
		Singleton<Data>.Inst.stageData.TryGetValue((ushort)(m_ID + (int)iLevel), out data);
		return data;
	}

	/// <summary>iID 0 是空格.</summary>
	public void InitData(ushort iID, EPuzzleLevel iLevel)
	{
		m_ID = iID;
		StageData data = iID == 0 ? null : GetStage(EPuzzleLevel.Normal);
		gameObject.SetActive(data != null);
		if (data == null)
		{
			return;
		}
		transform.localPosition = new Vector3(data.m_PosX, -data.m_PosY, 0f);
		m_Label_Name.text = Text.Get(data.m_Name);
		for (int i = 0; i < m_IsPuzzleFinishAy.Length; i++)
		{
			StageData levelData = GetStage((EPuzzleLevel)i);
			// A difficulty counts as cleared only if its stage exists, has a nonzero sign and the
			// role's flag for that sign is set.
			m_IsPuzzleFinishAy[i] = levelData != null && levelData.m_StageSign > 0 && Singleton<Role>.Inst.GetRDBFlag(levelData.m_StageSign);
		}
		SetLevelData(iLevel);
	}

	public void SetLevelData(EPuzzleLevel iLevel)
	{
		m_Level = iLevel;
		if (m_ID == 0)
		{
			return;
		}
		for (int i = 0; i < m_Sprite_Star.Length; i++)
		{
			// Star i shows only for a cleared difficulty at or below the chosen one: at level 1
			// with only difficulty 0 cleared, star 0 alone shows.
			m_Sprite_Star[i].gameObject.SetActive(i <= (int)iLevel && m_IsPuzzleFinishAy[i]);
		}
		// As CheckStageSign decides, without its refusal message (that one is for a click).
		StageData stage = GetStage(iLevel);
		m_LockObj.SetActive(stage == null || !Singleton<Role>.Inst.GetRDBFlag(stage.m_PreposStageSignOne)
			|| (stage.m_PreposStageSignTwo > 0 && !Singleton<Role>.Inst.GetRDBFlag(stage.m_PreposStageSignTwo)));
	}

	/// <summary>加上這個圖示的星數: 每個通關的完美關卡(大小關標記 2)一顆.</summary>
	public void GetStarCount(ref int iCount)
	{
		if (m_ID == 0)
		{
			return;
		}
		for (int i = 0; i < m_IsPuzzleFinishAy.Length; i++)
		{
			StageData data = GetStage((EPuzzleLevel)i);
			// data is read only for cleared difficulties, which InitData marks only when the stage
			// exists.
			if (m_IsPuzzleFinishAy[i] && data.m_StageTypeToBigorSmall == 2)
			{
				iCount++;
			}
		}
	}

	public bool CheckFinish(EPuzzleLevel iLevel)
	{
		return m_ID != 0 && m_IsPuzzleFinishAy[(int)iLevel];
	}

	/// <summary>把"目前進度"的特效放到這個圖示上.</summary>
	public void SetIcontEffect(GameObject iEffect)
	{
		iEffect.transform.parent = transform;
		iEffect.transform.localPosition = Vector3.zero;
		iEffect.SetActive(true);
	}

	public void SetIcontArrow(GameObject iArrow)
	{
		iArrow.transform.parent = transform;
		iArrow.transform.localPosition = Vector3.zero;
		iArrow.SetActive(true);
	}

	public void DestoryModel()
	{
		if (m_ModelRoot == null)
		{
			return;
		}
		for (int i = m_ModelRoot.childCount - 1; i >= 0; i--)
		{
			Destroy(m_ModelRoot.GetChild(i).gameObject);
		}
	}

	private void OnClick_Puzzle(GameObject iObj)
	{
		// The difficulty is the one last given to SetLevelData.
		ushort stageID = (ushort)(m_ID + (int)m_Level);
		if (!Singleton<Role>.Inst.CheckStageSign(stageID))
		{
			return;
		}
		Singleton<Role>.Inst.m_CurPuzzleID = stageID;
		UIs.OpenUI<UIStageInfo>(EStageInfoType.Puzzle, stageID);
	}
}
