/// <summary>
/// 打击结果标记: one bit per EHitFlag (Dodge is bit 1), sent and received as one byte.
/// </summary>
public struct HitFlag
{
	public byte flag;

	public bool this[EHitFlag iFlag]
	{
		get
		{
			return Function.GetFlag(flag, (int)iFlag);
		}
		set
		{
			flag = Function.SetFlag(flag, (int)iFlag, value);
		}
	}

	public bool m_Dodge
	{
		get { return this[EHitFlag.Dodge]; }
	}

	public bool m_Critical
	{
		get { return this[EHitFlag.Critical]; }
	}
}
