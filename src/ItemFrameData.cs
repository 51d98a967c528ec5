/*
 * Two data holders pair an item ID with a count; one also stores experience.
 */
using UnityEngine;

public class c_ItemFrameData : MonoBehaviour
{
    public ushort m_ItemID;
    public int m_Number;
    public int m_Exp;
}

public class c_EnchantingData
{
    public ushort m_ItemID;
    public int m_Number;
}
