/*
 * Shows one relation of a hero: its description, a frame for each member, and whether the relation
 * is in force. SetHeroRelationDisplay fills the member frames in HeroIDs order. It counts the
 * relation as in force only when every listed member is owned.
 */
using UnityEngine;

/// <summary>
/// 俠客的一條核心關係: 說明、成員頭像與是否已成立.
/// </summary>
public class MHeroRelationFrame : MonoBehaviour
{
	public UILabel m_LabDescription;
	public UIHeroFrame[] m_MemberFrames;	// 依 HeroRelation.HeroIDs 的順序
	public GameObject m_ActiveObj;			// 關係已成立

	public ushort m_HeroID;					// 擁有這條關係的俠客
	public ushort m_RelationIndex;			// 在該俠客 Relations 中的位置

	/// <summary>iCheckOwned: 依目前擁有的俠客判斷是否成立; 否則視為已成立(剛成立的關係).</summary>
	public void SetHeroRelationDisplay(HeroRelation iRelation, ushort iHeroID, ushort iRelationIndex, bool iCheckOwned = true)
	{
		m_HeroID = iHeroID;
		m_RelationIndex = iRelationIndex;
		m_LabDescription.text = Text.Get(iRelation.DescriptionStrIndex);
		bool isActive = true;
		for (int i = 0; i < m_MemberFrames.Length; i++)
		{
			// Frames past the end of HeroIDs, and IDs of 0, show an empty frame and do not affect
			// the result. With no members at all, the relation counts as in force.
			byte memberID = i < iRelation.HeroIDs.Length ? iRelation.HeroIDs[i] : (byte)0;
			if (memberID == 0)
			{
				m_MemberFrames[i].SetEmpty();
				continue;
			}
			m_MemberFrames[i].SetOnlyHeroIcon(memberID);
			isActive &= Singleton<Warrior>.Inst.warriors.ContainsKey(memberID);
		}
		// With iCheckOwned false the marker is always shown, whatever heroes are owned.
		m_ActiveObj.SetActive(!iCheckOwned || isActive);
	}
}
