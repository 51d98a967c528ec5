using UnityEngine;

/// <summary>
/// 状态: one status on a role, made by StatusFactory from its StatusData row and level. Duration and
/// interval come from the row's formulas in tenths of a second; a duration of 0 lasts until the
/// status is removed. A Damage status hits once when added and then once every interval.
/// </summary>
public class Status
{
	public ushort ID;

	public ushort Level;

	public StatusData statusData;

	/// <summary>
	/// The role that put the status on, set when its damage is worked out.
	/// </summary>
	public FightUnit Attacker;

	private float m_IntervalSecs;

	private float m_EndTime;

	private float m_NextEffectTime;

	private byte m_EffectCounter;

	private BeAttackParas m_BeAttackParas;

	private bool[] m_TriggerArray;

	public Status(ushort iID, ushort iLevel)
	{
		Level = iLevel;
		if (!Singleton<Data>.Inst.m_StatusData.TryGetValue(iID, out statusData))
		{
			// ID 0 marks a status that no role accepts.
			return;
		}
		ID = iID;
		DurationSecs = Function.GetFormulaResult(statusData.DurationFormula, Level) * 0.1f;
		m_IntervalSecs = Function.GetFormulaResult(statusData.IntervalFormula, Level) * 0.1f;
		m_EndTime = Time.time + DurationSecs;
		m_NextEffectTime = Time.time + m_IntervalSecs;

		EffectTimes = 1;
		if (statusData.Kind == EStatusKind.Damage && m_IntervalSecs > 0f && DurationSecs > 0f)
		{
			// For example, 5 s every 1 s hits 5 times: when added and after 1, 2, 3 and 4 s.
			EffectTimes = Mathf.Max(1, Mathf.FloorToInt(DurationSecs / m_IntervalSecs + 0.001f));
		}
	}

	public float DurationSecs { get; private set; }

	/// <summary>
	/// How many times a Damage status hits in all.
	/// </summary>
	public int EffectTimes { get; private set; }

	/// <summary>
	/// The attribute effect at this level: the row holds a formula id as the value.
	/// </summary>
	public AttributeEffect GetAttrEffect(int iIndex)
	{
		if (statusData == null || statusData.attributeAdd == null || iIndex >= statusData.attributeAdd.Length)
		{
			return default(AttributeEffect);
		}
		AttributeEffect ae = statusData.attributeAdd[iIndex];
		return new AttributeEffect(ae.kind, (ushort)Function.GetFormulaResult(ae.value, Level));
	}

	/// <summary>
	/// Strength of a Special status: its first effect's value.
	/// </summary>
	public int EffectValue
	{
		get { return GetAttrEffect(0).value; }
	}

	public bool bEnding
	{
		get { return DurationSecs > 0f && Time.time >= m_EndTime; }
	}

	/// <summary>
	/// True once for each further hit that is due. Hits after the first are counted only after
	/// SetBeAttackParas gave the hit to repeat.
	/// </summary>
	public bool CheckEffect()
	{
		if (statusData == null || statusData.Kind != EStatusKind.Damage || m_EffectCounter == 0 || m_EffectCounter >= EffectTimes)
		{
			return false;
		}
		if (Time.time < m_NextEffectTime)
		{
			return false;
		}
		m_NextEffectTime += m_IntervalSecs;
		return true;
	}

	/// <summary>
	/// iTriggerArray holds the trigger roll made for each hit, or is null.
	/// </summary>
	public void SetBeAttackParas(BeAttackParas iBeAttackParas, bool[] iTriggerArray)
	{
		m_BeAttackParas = iBeAttackParas;
		m_TriggerArray = iTriggerArray;
		m_EffectCounter = 0;
	}

	/// <summary>
	/// The next hit of the status.
	/// </summary>
	public BeAttackParas GetBeAttackParas()
	{
		m_EffectCounter++;
		BeAttackParas bap = m_BeAttackParas;
		bap.StatusCounter = m_EffectCounter;
		bap.Flag[EHitFlag.Destiny] = m_TriggerArray != null && m_EffectCounter <= m_TriggerArray.Length && m_TriggerArray[m_EffectCounter - 1];
		return bap;
	}

	/// <summary>
	/// Pushes the timers back, for example by the length of a pause.
	/// </summary>
	public void Delay(float iDeltaTime)
	{
		m_EndTime += iDeltaTime;
		m_NextEffectTime += iDeltaTime;
	}

	/// <summary>
	/// Whether this status may take the place of iOld of the same group. A higher priority always
	/// wins and a lower one never does; on equal priority the new status's replace rule decides.
	/// </summary>
	public bool CanCover(Status iOld)
	{
		if (statusData.priority != iOld.statusData.priority)
		{
			return statusData.priority > iOld.statusData.priority;
		}
		switch (statusData.ReplaceRule)
		{
			case EStatusReplaceRule.CastTime:
				return true;
			case EStatusReplaceRule.Duration:
				return DurationSecs == 0f || (iOld.DurationSecs > 0f && m_EndTime >= iOld.m_EndTime);
			case EStatusReplaceRule.Damage:
				return HurtValue >= iOld.HurtValue;
			case EStatusReplaceRule.AttributeEffect:
				return EffectValue >= iOld.EffectValue;
			default:
				return false;
		}
	}

	/// <summary>
	/// Damage value of one hit at this level.
	/// </summary>
	public int HurtValue
	{
		get { return statusData == null ? 0 : Function.GetFormulaResult(statusData.hurtValueFormula, Level); }
	}
}
