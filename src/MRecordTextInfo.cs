/*
 * Holds an inspector-set reference to the shadow label of one record text entry.
 */
using UnityEngine;

public class MRecordTextInfo : MonoBehaviour {

	public UILabel m_Label_Shadow;

}
