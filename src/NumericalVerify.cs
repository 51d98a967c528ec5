using System.Collections.Generic;

/// <summary>
/// 数值验证: in PVP battles the client works the fight out itself; each kill is recorded with the
/// hit that made it (its rolls and both roles' state) and sent with the battle result for the
/// server to check. The last packet is kept so it can be sent again before a resent leave.
/// </summary>
public static class NumericalVerify
{
	private static List<HitVerify> m_KillHits = new List<HitVerify>();

	private static Packet m_VerifyPacket = new Packet();

	/// <summary>
	/// iDead was killed by the skill hit DamageCalculate recorded on it; iOriHP is its HP before.
	/// </summary>
	public static void RecordSkillHit(FightUnit iDead, uint iOriHP)
	{
		HitVerify hit = iDead.m_LastBeSkillHit;
		hit.BeAttacker.HP = iOriHP;
		Record(hit);
	}

	public static void RecordStatusHit(FightUnit iDead, uint iOriHP, Status iStatus)
	{
		HitVerify hit = new HitVerify();
		hit.HitKind = (byte)ERoleHitKind.Status;
		if (iStatus != null)
		{
			hit.HitDataID = iStatus.ID;
			hit.HitLevel = iStatus.Level;
			hit.OriDamage = (uint)System.Math.Max(iStatus.HurtValue, 0);
			if (iStatus.Attacker != null)
			{
				hit.AttackID = VerifyID(iStatus.Attacker);
				hit.Attacker = new UnitVerify(iStatus.Attacker);
			}
		}
		hit.BeAttackerID = VerifyID(iDead);
		hit.BeAttacker = new UnitVerify(iDead);
		hit.BeAttacker.HP = iOriHP;
		hit.RealDamage = iOriHP;
		Record(hit);
	}

	/// <summary>
	/// iDead died from the damage iCounter reflected: iHitValue is the hit iCounter took and
	/// iCounterValue what it sent back.
	/// </summary>
	public static void RecordCounterDamager(FightUnit iDead, FightUnit iCounter, int iHitValue, int iCounterValue)
	{
		HitVerify hit = new HitVerify();
		hit.HitKind = (byte)ERoleHitKind.StrikeBack;
		hit.AttackID = VerifyID(iCounter);
		hit.Attacker = new UnitVerify(iCounter);
		hit.BeAttackerID = VerifyID(iDead);
		hit.BeAttacker = new UnitVerify(iDead);
		hit.OriDamage = (uint)System.Math.Abs(iHitValue);
		hit.RealDamage = (uint)System.Math.Abs(iCounterValue);
		Record(hit);
	}

	private static void Record(HitVerify iHit)
	{
		// Every record has the same size in the packet, so a unit not known is sent empty.
		if (iHit.Attacker.Statuses == null)
		{
			iHit.Attacker.Statuses = new StatusVerify[40];
		}
		if (iHit.BeAttacker.Statuses == null)
		{
			iHit.BeAttacker.Statuses = new StatusVerify[40];
		}
		m_KillHits.Add(iHit);
	}

	private static byte VerifyID(FightUnit iUnit)
	{
		return (byte)(iUnit.m_RoleID % BattleManager.PVPRoleIDOffset);
	}

	/// <summary>
	/// Sends the result and the recorded kills, then starts the record of the next battle.
	/// </summary>
	public static void SendFightVerifyData(byte iResult, ushort iStageID, byte iIndex)
	{
		m_VerifyPacket.Clear();
		m_VerifyPacket.Add(iResult);
		m_VerifyPacket.Add(iStageID);
		m_VerifyPacket.Add(iIndex);
		m_VerifyPacket.Add((byte)m_KillHits.Count);
		for (int i = 0; i < m_KillHits.Count; i++)
		{
			m_VerifyPacket.Add(m_KillHits[i]);
		}
		m_KillHits.Clear();
		SendClientVerifyPacket();
	}

	public static void SendClientVerifyPacket()
	{
		if (m_VerifyPacket.Length == 0)
		{
			return;
		}
		Packet temp = Packet.GetTemp();
		temp.Add(m_VerifyPacket.GetData(), 0, m_VerifyPacket.Length);
		ClientSocket.Send((byte)EClientSocket.MixedVerify, (byte)ServerVerifyProtocal.FightVerify, temp, true, false);
	}

	public static void ClearPacket()
	{
		m_VerifyPacket.Clear();
		m_KillHits.Clear();
	}
}
