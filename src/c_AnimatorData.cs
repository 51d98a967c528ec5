/*
 * Holds animator parameter values; the constructor gives m_Wait and m_Click one shared idle-kind
 * constant, m_IdleType 1 and m_AttackBehind 10.
 */
using UnityEngine;

/// <summary>動畫控制器資料表</summary>
public class c_AnimatorData
{
    public int m_Wait;
    public int m_Click;
    public float m_AttackFront;
    public float m_IdleType;
    public float m_AttackBehind;

    public c_AnimatorData()
    {
        m_Wait = Consts.MecanimF_IdleKind;
        m_Click = Consts.MecanimF_IdleKind;
        m_IdleType = 1.0f;
        m_AttackBehind = 10.0f;
    }
}
