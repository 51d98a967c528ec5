/*
 * Holds one label reference and one sprite reference for other code to read.
 */
using UnityEngine;

public class BypassData : MonoBehaviour
{
    public UILabel m_UILabel;
    public UISprite m_UISprite;
}
