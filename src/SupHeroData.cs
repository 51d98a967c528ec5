/*
 * Holds one support entry and works out on each read its expiry against server time, the member
 * name, the item name and the hero id.
 */
using System;

public class SupHeroData
{
	public byte m_Index;
	public DateTime m_EndTime;
	public ushort m_HeroBrandId;
	public byte m_SupCount;

	public bool m_IsEnd 
	{
		get { return m_EndTime < Singleton<Role>.Inst.serverDateTime; }
	}

	public string m_MemberName 
	{
		get { return Singleton<Society>.Inst.GetMemberName(m_Index); }
	}

	public string m_HeroBeandName
	{
		get {return Function.GetItemName(m_HeroBrandId, true);}
	}

	public uint m_HeroId
	{
		// Brand id 42015 yields hero id 15.
		get { return (uint)m_HeroBrandId - 42000; }
	}
}
