/*
 * Plain data holder pairing a hero id with a token count and star byte.
 */
using UnityEngine;

// 帮会推荐英雄
public class PlzSupHeroData
{
	public ushort m_HeroId;
	public int m_TokenNum;
	public byte m_Star;
}
