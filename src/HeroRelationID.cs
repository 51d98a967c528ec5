using System;

/// <summary>一條俠客牽連: m_ID[0] 俠客ID, m_ID[1] 牽連索引</summary>
public class HeroRelationID
{
	public ushort[] m_ID = new ushort[2];

	public HeroRelation m_HeroRelation;
}
