using UnityEngine;

/// <summary>
/// The quest system of the loaded map; there is none while no map holds one.
/// </summary>
public class CQuestSystem : MonoBehaviour
{
	static CQuestSystem s_Inst;

	/// <summary>
	/// The unit that set off the current quest, if any.
	/// </summary>
	public CObjectPlayer m_QuestTriggerUnit;

	public static CQuestSystem GetInst()
	{
		return s_Inst;
	}

	void Awake()
	{
		s_Inst = this;
	}

	void OnDestroy()
	{
		if (s_Inst == this)
			s_Inst = null;
	}

	public CObjectPlayer GetQuestTriggerUnit()
	{
		return m_QuestTriggerUnit;
	}
}
