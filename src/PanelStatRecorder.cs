/*
 * Records a UIPanel's local position, clip offset and base clip region at construction, and
 * RestoreToInit writes them back to reset a scrolled panel.
 */
using UnityEngine;

public class PanelStatRecorder {

	private UIPanel m_RecordPanel;

	private Vector3 m_InitLocalPosition;
	private Vector2 m_InitOffset;
	private Vector4 m_InitClipRegion;

	public PanelStatRecorder (GameObject iPanelObj) {
		// If the lookup throws, the error is logged and the panel stays null, so both methods then
		// only log and return.
		try {	m_RecordPanel = iPanelObj.GetComponent<UIPanel>();
		} catch {
			D.LogError("UIPanel 不存在");
		}
		
		RecordInitStat();
	}
	
	private void RecordInitStat () {
		if (m_RecordPanel == null) {
			D.LogError("UIPanel 不存在");
			return;
		}
		
		// 位置
		m_InitLocalPosition = m_RecordPanel.transform.localPosition;
		// 偏移
		m_InitOffset = m_RecordPanel.clipOffset;
		// 區域
		m_InitClipRegion = m_RecordPanel.baseClipRegion;
	}
	
	public void RestoreToInit () {
		if (m_RecordPanel == null) {
			D.LogError("UIPanel 不存在");
			return;
		}
		
		GameObject _TmpPanelObj = m_RecordPanel.gameObject;

		// A SpringPanel left enabled would keep moving the panel after the restore, so it is
		// switched off first.
		SpringPanel _SpEnable = _TmpPanelObj.GetComponent<SpringPanel>();
		if (_SpEnable != null) {
			_SpEnable.enabled = false;
		}
		
		// 還原位置
		m_RecordPanel.transform.localPosition = m_InitLocalPosition;
		// 還原偏移
		m_RecordPanel.clipOffset = m_InitOffset;
		// 還原區域
		m_RecordPanel.baseClipRegion = m_InitClipRegion;
	}
}
