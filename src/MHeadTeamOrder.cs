/*
 * Holds a head slot's play-order object and the label that shows its number.
 */
using UnityEngine;

public class MHeadTeamOrder : MonoBehaviour
{
    public GameObject m_PlayOrderObj;
    public UILabel m_PlayOrderLab;
}
