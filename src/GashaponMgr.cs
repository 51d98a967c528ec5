/*
 * Groups gashapon item IDs by box kind for display. For each kind it keeps two lists, rebuilt from
 * the loaded item data by RefreshData. The first holds items flagged Show and is capped at
 * REVEAL_MAX. The second holds all of the kind's items and is capped at MARIO_MAX. It also holds
 * one localized text per kind, filled by RefreshEnsureContext. Every per-kind array is indexed by
 * kind minus one, so None and Total have no slot and the getters return null or an empty string
 * for them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class GashaponMgr : Singleton<GashaponMgr>
{
    #region define
    public const byte REVEAL_MAX = 5;
	public const byte MARIO_MAX = 36;
    #endregion

    #region field
    private bool m_IsServerControl;
    private string[] m_EnsureString;
    private List<UInt16>[] m_RevealID;   //暱稱榜跑馬燈
	private List<UInt16>[] m_MarioID;   //扭蛋動態圖
    #endregion

    #region function
    public bool IsServerControl
    {
        get { return m_IsServerControl; }
    }
    protected override void Init()
    {
        m_IsServerControl = false;
        // Sized Total - 1 so slot 0 belongs to the first kind after None; the text slots stay null
        // until RefreshEnsureContext runs, since Init does not call it.
        m_EnsureString = new string[(int)EGashaponKind.Total - 1];
        m_RevealID = new List<UInt16>[(int)EGashaponKind.Total - 1];
        for (int i = 0; i < m_RevealID.Length; i++)
        {
            m_RevealID[i] = new List<UInt16>();
        }
		m_MarioID = new List<UInt16>[(int)EGashaponKind.Total - 1];
		for (int i = 0; i < m_MarioID.Length; i++) {
			m_MarioID[i] = new List<UInt16> ();
		}
        RefreshData();
    }
    public void RefreshEnsureContext()
    {
        // Only these three kinds get a text; any other kind keeps whatever its slot held.
        m_EnsureString[(byte)EGashaponKind.Zodiac - 1] = Text.Get(620041);
        m_EnsureString[(byte)EGashaponKind.Element - 1] = Text.Get(620042);
        m_EnsureString[(byte)EGashaponKind.Covenant - 1] = Text.Get(620032);
    }
    public string GetEnsureContext(EGashaponKind iBoxKind)
    {
        if (iBoxKind <= EGashaponKind.None || iBoxKind >= EGashaponKind.Total)
        {
            return string.Empty;
        }
        return m_EnsureString[(byte)iBoxKind - 1];
    }
    public void RefreshData(bool iServerControl = false)
    {
		for (int i = 0; i < m_RevealID.Length; i++) {
			m_RevealID[i].Clear();
		}
		for (int i = 0; i < m_MarioID.Length; i++) {
			m_MarioID[i].Clear();
		}
        EGashaponKind iGEK;
		// The caps keep the first items met in the dictionary's enumeration order; e.g. a sixth
		// Show item of one kind is left out of the reveal list but still enters the second list
		// while that list has fewer than 36 entries.
		foreach (GashaponItemDataType rGashaponData in Singleton<Data>.Inst.m_GashaponItemData.Values)
		{
            iGEK = (EGashaponKind)rGashaponData.Kind;
			//暱稱
            if (rGashaponData.Reveal == (byte)EGashaponReveal.Show && iGEK > EGashaponKind.None && iGEK < EGashaponKind.Total)
			{
				if (m_RevealID[(byte)iGEK - 1].Count < REVEAL_MAX)
				{
					m_RevealID[(byte)iGEK - 1].Add(rGashaponData.ItemID);
				}
			}
            //跑馬
            if (iGEK > EGashaponKind.None && iGEK < EGashaponKind.Total)
            {
                if (m_MarioID[(byte)iGEK - 1].Count < MARIO_MAX)
                {
                    m_MarioID[(byte)iGEK - 1].Add(rGashaponData.ItemID);
                }
            }
		}
        m_IsServerControl = iServerControl;
    }
    public List<UInt16> GetRevealList(EGashaponKind iBoxKind)
	{
        if (iBoxKind <= EGashaponKind.None || iBoxKind >= EGashaponKind.Total)
        {
            return null;
        }
        // Returns the stored list itself, so a later RefreshData clears and refills the list the
        // caller holds.
        return m_RevealID[(byte)iBoxKind - 1];
	}
	public List<UInt16> GetMarioList(EGashaponKind iBoxKind)
	{
        if (iBoxKind <= EGashaponKind.None || iBoxKind >= EGashaponKind.Total)
        {
            return null;
        }
        return m_MarioID[(byte)iBoxKind - 1];
	}
    #endregion
}
