/*
 * Holds a number label and effect labels for inspector wiring.
 */
using UnityEngine;


public class eSophisticatedData : MonoBehaviour
{
    public UILabel m_Number;

    public UILabel[] m_Effect = new UILabel[5];

}
