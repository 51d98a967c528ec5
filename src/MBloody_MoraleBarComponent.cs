/*
 * Holds editor-assigned references for a morale bar (slider, effect transforms, lift-off button
 * with cost label, left and right bench effects, value and bonus labels) and adds no behavior.
 */
using UnityEngine;

public class MBloody_MoraleBarComponent : MonoBehaviour {

	#region Public - Editor Referance
	public UISlider m_MoraleSliderBar = null;
	public Transform[] m_MoraleEffectTrans;
	public UIButton m_BtnMoraleLiftOff;
	public UILabel m_LabelMoraleLiftCost;
	public GameObject m_EffectBenchObj_L;
	public GameObject m_EffectBenchObj_R;
	public UILabel m_LabelMoraleValue;
	public UILabel m_LabelMoraleBonus;
	#endregion
	
	#region Public - Normal Variable

	#endregion
	
	#region MonoBehaviour
	#endregion
} // Class_End
