using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellFired;

/// <summary>
/// Plays the stage cutscenes, one at a time: the SEQ_ view is loaded through RMS, played to the
/// end of its timeline or until skipped, and the callback then gets its parameter. Roles that
/// appear meanwhile are kept hidden and shown again at the end. A dialog in the cutscene pauses
/// it until ContinueDialogSeq, or until the auto skip time has passed.
/// </summary>
public static class SquencerMgr
{
	public delegate void ObjectCallBack(object parameter);

	private static bool s_IsPlaying = false;
	private static ushort s_LastSeqID = 0;
	private static USSequencer s_Sequencer;
	private static ObjectCallBack s_Callback;
	private static object s_Param;
	private static bool s_Skip = false;
	private static float s_AutoSkipTime = 0f;
	private static CoroutineMgr.CoroutineEx s_Coroutine;
	private static List<uint> s_InvisibleRoleIDs = new List<uint>();
	private static Dictionary<ushort, GameObject> s_PreLoadData = new Dictionary<ushort, GameObject>();

	public static bool IsPlaying
	{
		get { return s_IsPlaying; }
	}

	/// <summary>
	/// The cutscene played last, kept until ClearSeqData.
	/// </summary>
	public static ushort LastSeqIDSave
	{
		get { return s_LastSeqID; }
	}

	public static void Play(ushort iSeqID, uint iMessageID, Transform iParent, Transform iPosition, ObjectCallBack iCallback, object iParam)
	{
		Clear();
		s_IsPlaying = true;
		s_LastSeqID = iSeqID;
		s_Callback = iCallback;
		s_Param = iParam;
		s_Skip = false;
		s_Coroutine = CoroutineMgr.StartCoroutineEx(PlaySequence(iSeqID, iMessageID, iParent, iPosition));
	}

	/// <summary>
	/// Plays nothing and only answers the callback.
	/// </summary>
	public static void NOPlay(ushort iSeqID, Transform iParent, Transform iPosition, ObjectCallBack iCallback, object iParam)
	{
		if (iCallback != null)
		{
			iCallback(iParam);
		}
	}

	public static void Skip()
	{
		if (s_IsPlaying)
		{
			s_Skip = true;
		}
	}

	/// <summary>
	/// Skips only while that cutscene plays.
	/// </summary>
	public static void Skip(ushort iSeqID)
	{
		if (s_IsPlaying && s_LastSeqID == iSeqID)
		{
			s_Skip = true;
		}
	}

	public static void SetAutoSkipTime(float iTime)
	{
		s_AutoSkipTime = Time.realtimeSinceStartup + iTime;
	}

	public static void ContinueDialogSeq()
	{
		s_AutoSkipTime = 0f;
		if (s_Sequencer != null && !s_Sequencer.IsPlaying)
		{
			UIs.CloseUI<UIDialog>();
			s_Sequencer.Play();
		}
	}

	public static void AddInvisibleRoleID(uint iRoleID)
	{
		if (!s_InvisibleRoleIDs.Contains(iRoleID))
		{
			s_InvisibleRoleIDs.Add(iRoleID);
		}
	}

	/// <summary>
	/// Stops the cutscene without answering its callback.
	/// </summary>
	public static void Clear()
	{
		if (s_Coroutine != null)
		{
			s_Coroutine.Stop();
			s_Coroutine = null;
		}
		DestroySequencer();
		s_IsPlaying = false;
		s_Callback = null;
		s_Param = null;
		s_Skip = false;
		s_AutoSkipTime = 0f;
	}

	public static void ClearSeqData()
	{
		s_LastSeqID = 0;
		s_InvisibleRoleIDs.Clear();
	}

	public static void ClearPreLoadData()
	{
		s_PreLoadData.Clear();
	}

	public static void Reset()
	{
		Clear();
		ClearSeqData();
		ClearPreLoadData();
	}

	private static IEnumerator PlaySequence(ushort iSeqID, uint iMessageID, Transform iParent, Transform iPosition)
	{
		GameObject prefab;
		if (!s_PreLoadData.TryGetValue(iSeqID, out prefab) || prefab == null)
		{
			RMSUnityObject obj = new RMSUnityObject();
			yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(Function.GetSequencerAssetName(iSeqID), obj)).coroutine;
			prefab = obj.data as GameObject;
			if (prefab != null)
			{
				s_PreLoadData[iSeqID] = prefab;
			}
		}

		if (prefab != null)
		{
			GameObject instance = Object.Instantiate(prefab) as GameObject;
			if (iParent != null)
			{
				instance.transform.parent = iParent;
			}
			if (iPosition != null)
			{
				instance.transform.position = iPosition.position;
				instance.transform.rotation = iPosition.rotation;
			}
			s_Sequencer = instance.GetComponent<USSequencer>();
			if (s_Sequencer != null)
			{
				s_Sequencer.Play();
				while (!s_Skip && s_Sequencer.RunningTime < s_Sequencer.Duration)
				{
					// A dialog pauses the cutscene; the auto skip time goes on with it.
					if (!s_Sequencer.IsPlaying && s_AutoSkipTime > 0f && Time.realtimeSinceStartup >= s_AutoSkipTime)
					{
						ContinueDialogSeq();
					}
					yield return null;
				}
			}
			else
			{
				Object.Destroy(instance);
			}
			DestroySequencer();
		}

		ShowInvisibleRoles();
		s_IsPlaying = false;
		s_Coroutine = null;
		if (iMessageID > 0)
		{
			UIs.AddCenterMessage(Text.Get(iMessageID));
		}
		ObjectCallBack callback = s_Callback;
		object param = s_Param;
		s_Callback = null;
		s_Param = null;
		if (callback != null)
		{
			callback(param);
		}
	}

	private static void DestroySequencer()
	{
		if (s_Sequencer != null)
		{
			s_Sequencer.Stop();
			Object.Destroy(s_Sequencer.gameObject);
			s_Sequencer = null;
		}
	}

	private static void ShowInvisibleRoles()
	{
		for (int i = 0; i < s_InvisibleRoleIDs.Count; i++)
		{
			RoleController role;
			if (Singleton<Stage>.Inst.roles.TryGetValue(s_InvisibleRoleIDs[i], out role) && role != null)
			{
				role.SetActive(true);
			}
		}
		s_InvisibleRoleIDs.Clear();
	}
}
