/*
 * Spawns chests that hop out of a killed role and then fly to the player's role. CreateTreasures
 * finds the dead role and starts a coroutine. The coroutine loads the prefab once into a static
 * field and places one object per chest on a ring. Each chest's Update then runs three timed
 * stages counted from its own start time. A static list tracks live chests so ClearCache can
 * destroy them and forget the prefab. OnDestroy keeps that list in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宝箱: the chests a killed role that carried treasure drops. They hop out around it, lie there
/// a moment and then fly to the player's role and vanish.
/// </summary>
public class TreasureController : MonoBehaviour
{
	private const string TreasureObjName = "Obj_4001";
	private const float DropDuration = 0.5f;
	private const float LieDuration = 1f;
	private const float FlySpeed = 15f;

	private static GameObject s_Prefab;
	private static List<TreasureController> s_Treasures = new List<TreasureController>();

	private uint m_PlayerID;
	private Vector3 m_From;
	private Vector3 m_DropPos;
	private float m_StartTime;

	public static void CreateTreasures(uint iPlayerID, uint iRoleID, byte iNum)
	{
		RoleController role;
		// Zero chests or an unknown role ID creates nothing.
		if (iNum == 0 || !Singleton<Stage>.Inst.roles.TryGetValue(iRoleID, out role))
		{
			return;
		}
		CoroutineMgr.StartCoroutineEx(Create(iPlayerID, role.position, iNum));
	}

	private static IEnumerator Create(uint iPlayerID, Vector3 iCenter, byte iNum)
	{
		if (s_Prefab == null)
		{
			RMSUnityObject obj = new RMSUnityObject();
			yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(TreasureObjName, obj)).coroutine;
			s_Prefab = obj.data as GameObject;
		}
		for (int i = 0; i < iNum; i++)
		{
			// If the prefab did not load, an empty object with the same name is used, so the chest
			// still moves.
			GameObject go = s_Prefab != null ? (GameObject)Object.Instantiate(s_Prefab) : new GameObject(TreasureObjName);
			TreasureController treasure = go.AddComponent<TreasureController>();
			treasure.m_PlayerID = iPlayerID;
			treasure.m_From = iCenter;
			// The chests land on a ring 1.5 units around the dead role.
			Vector3 offset = Quaternion.Euler(0f, 360f * i / iNum, 0f) * Vector3.forward * 1.5f;
			// With 4 chests, i = 1 turns forward by 90 degrees, giving an offset of 1.5 units
			// along x. The point is then dropped onto the floor.
			treasure.m_DropPos = Singleton<Stage>.Inst.GetFloorPosition(iCenter + offset, 0.2f);
			treasure.m_StartTime = Time.time;
			go.transform.position = iCenter;
			s_Treasures.Add(treasure);
		}
	}

	void Update()
	{
		float t = Time.time - m_StartTime;
		if (t < DropDuration)
		{
			float k = t / DropDuration;
			// The added height 4k(1 - k) is 0 at both ends and reaches 1 unit at k = 0.5, so the
			// chest travels in an arc.
			transform.position = Vector3.Lerp(m_From, m_DropPos, k) + Vector3.up * (4f * k * (1f - k));
			return;
		}
		if (t < DropDuration + LieDuration)
		{
			transform.position = m_DropPos;
			return;
		}
		RoleController player;
		// A chest whose player role is gone is removed at once.
		if (!Singleton<Stage>.Inst.roles.TryGetValue(m_PlayerID, out player))
		{
			Destroy(gameObject);
			return;
		}
		// The chest aims at half the player's height rather than at the feet.
		Vector3 target = player.position + Vector3.up * player.height * 0.5f;
		transform.position = Vector3.MoveTowards(transform.position, target, FlySpeed * Time.deltaTime);
		// A square distance under 0.25 means the chest is closer than 0.5 units.
		if ((transform.position - target).sqrMagnitude < 0.25f)
		{
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		s_Treasures.Remove(this);
	}

	public static void ClearCache()
	{
		for (int i = s_Treasures.Count - 1; i >= 0; i--)
		{
			if (s_Treasures[i] != null)
			{
				Destroy(s_Treasures[i].gameObject);
			}
		}
		s_Treasures.Clear();
		// The next drop loads the prefab again.
		s_Prefab = null;
	}
}
