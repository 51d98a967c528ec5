using UnityEngine;
using NetProtocol;
using RS = NetProtocol.RS;
using IPI = NetProtocol.IPI;
using EGI = NetProtocol.EGI;
using EPI = NetProtocol.EPI;
using EMC = NetProtocol.EMC;

/// <summary>
/// Keeps a label and a sprite together on one object.
/// </summary>
public class BypassData : MonoBehaviour
{
    public UILabel m_UILabel;
    public UISprite m_UISprite;
}
