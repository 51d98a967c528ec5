/*
 * Pooled battle message slot that UIBattleMessage fills, layers by panel depth and shows.
 */
using UnityEngine;

public class MBattleMessageComponent : MonoBehaviour {

	public UIPanel		m_UIPanel;
	public int			m_ID;
	public byte			m_Kind;
	public UILabel	m_LabelTopMessage;
	public UILabel	m_LabelBotMessage;

}
