/*
 * Holds inspector-set references to a dialog entry's name label and frame button.
 */
using UnityEngine;

public class MRecordDialogInfo : MonoBehaviour {


	public UILabel m_Label_DialogName;

	public UIButton m_Sprite_DialogFrame;

}
