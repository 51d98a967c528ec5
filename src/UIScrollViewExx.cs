/*
 * Recycles a fixed pool of cloned template objects so an NGUI scroll view can show a longer data
 * list. Init lays the clones out as a grid. Each frame, Update compares the panel's local position
 * with a reference point; once the panel has moved past one cell, it moves a row or column of
 * clones to the other end and reports their new data index through OnSetData. The array stays in
 * display order, via Bubble_Sort or ResetArray, because each shift takes clones from its ends.
 * Update reads m_View, which only Init sets, so Init must run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Pairs a pooled clone with the data index it currently shows; Bubble_Sort orders the pool by
/// m_Index.
/// </summary>
public class UIScrollViewExxObject
{
    public GameObject Self;
    public int m_Index;
    public UIScrollViewExxObject(GameObject iGbj, int iIndex)
    {
        Self = iGbj;
        m_Index = iIndex;
    }
}
/// <summary>
/// Scrolls a list of m_DataCount entries through a fixed pool of m_GbjCount slots, moving m_Limit
/// slots at a time from one end to the other as the panel moves more than one cell.
/// </summary>
public class UIScrollViewExx : MonoBehaviour
{
    public delegate void OnSet(GameObject iGbjindex, int iIndex);
    private UIPanel m_Panel;
    private SpringPanel m_SpringPanel;
    public GameObject m_Parent;
    /// <summary>
    /// m_X and m_Y hold the panel's current local position. m_PreX and m_PreY are the reference it
    /// is compared against, stepped by one cell per shift and reset to the current position every
    /// three seconds.
    /// </summary>
    public float m_Y;
    public float m_X;
    public float m_PreY;
    public float m_PreX;
    private UIScrollView m_View;
    /// <summary>
    /// Data index of the last pooled or overflow entry; Init sets it to iCount - 1 and each forward
    /// shift advances it.
    /// </summary>
    public int m_Index;
    private int m_CellHeight;
    private int m_CellWidth;
    private int m_GbjCount;
    public UIScrollViewExxObject[] m_UIScrollViewExxArray;
    public OnSet OnSetData;
    /// <summary>
    /// Number of clones per row in vertical mode and per column in horizontal mode, and so the
    /// number moved per shift.
    /// </summary>
    public int m_Limit = 2;
    public bool m_IsOverFlow;
    private bool m_IsLoop = true;
    /// <summary>
    /// Extra clones made near the end of a non-looping list when fewer than m_Limit entries remain;
    /// the next backward shift destroys them.
    /// </summary>
    public List<GameObject> m_List = new List<GameObject>();
    private float m_ResetTime;
    private int m_DisNumber;
    private int m_DataCount;
    private GameObject m_GbjSlot;
    /// <summary>
    /// Creates iCount clones of iTemp under a new Slot child and places them on a grid. OnSetData
    /// is not called here, so data is filled afterwards; InitAddComponent does this for indices 0
    /// to iCount - 1.
    /// </summary>
    public void Init(Transform iTemp,int iCount,int iDataCount,int iLimit,int iCellHeight,int iCellWidth,OnSet iOnSet,UIScrollView.Movement iMoveMent,bool iIsLoop)
    {
        m_IsLoop = iIsLoop;
        m_DataCount = iDataCount;
        m_GbjCount = iCount;
        m_Limit = iLimit;
        m_View = GetComponent<UIScrollView>();
        m_Panel = GetComponent<UIPanel>();
        m_SpringPanel = GetComponent<SpringPanel>();
        m_View.movement = iMoveMent;
        int _Row = 0;
        int _Col = 0;
        int _Col2 = 0;
        m_CellHeight = iCellHeight;
        m_CellWidth = iCellWidth;
        OnSetData = iOnSet;
        m_UIScrollViewExxArray = new UIScrollViewExxObject[iCount];
        Vector3 _V3 = iTemp.transform.localPosition;
        m_Index = iCount - 1;
        m_GbjSlot = new GameObject("Slot");
        this.AddChild(m_GbjSlot);
        m_GbjSlot.LocalScale(Vector3.one);

        // Vertical: m_Limit clones per row, with rows going down; with m_Limit 2, clones 0 to 3
        // land in cells (0,0), (1,0), (0,1) and (1,1).
        if(iMoveMent == UIScrollView.Movement.Vertical)
        {
            for (int i = 0; i < iCount; i++)
            {
                m_UIScrollViewExxArray[i] = new UIScrollViewExxObject(Instantiate(iTemp.gameObject) as GameObject, i);
                m_UIScrollViewExxArray[i].Self.transform.parent = m_GbjSlot.transform;
                m_UIScrollViewExxArray[i].Self.transform.localScale = Vector3.one;
                m_UIScrollViewExxArray[i].Self.transform.localPosition = new Vector3(_V3.x + _Row * m_CellWidth, _V3.y - _Col * m_CellHeight, 0);
                m_UIScrollViewExxArray[i].Self.name = i.ToString();
                _Row++;
                if (_Row >= m_Limit)
                {
                    _Col++;
                    _Row = 0;
                }
            }
            
        }
        else
        {
            // Horizontal: m_Limit clones per column, with columns going right; with m_Limit 2,
            // clone 2 starts the second column.
            for (int i = 0; i < iCount; i++)
            {
                m_UIScrollViewExxArray[i] = new UIScrollViewExxObject(Instantiate(iTemp.gameObject) as GameObject, i);
                m_UIScrollViewExxArray[i].Self.transform.parent = m_GbjSlot.transform;
                m_UIScrollViewExxArray[i].Self.transform.localScale = Vector3.one;
                m_UIScrollViewExxArray[i].Self.transform.localPosition = new Vector3(_V3.x + _Col2 * m_CellWidth, _V3.y - _Row * m_CellHeight, 0);
                m_UIScrollViewExxArray[i].Self.name = i.ToString();
                _Row++;
                if (_Row >= m_Limit)
                {
                    _Col2++;
                    _Row = 0;
                }
            }
        }
        // The template is hidden only after all clones are made, so the clones keep its active
        // state.
        iTemp.gameObject.SetActive(false);
    }
    /// <summary>
    /// Runs Init, adds component T to each clone, then fills clone i with data index i.
    /// </summary>
    public void InitAddComponent<T>(Transform iTemp, int iCount, int iDataCount, int iLimit, 
        int iCellHeight, int iCellWidth, OnSet iOnSet, UIScrollView.Movement iMoveMent, bool iIsLoop) where T : Component
    {
        Init(iTemp, iCount, iDataCount, iLimit, iCellHeight, iCellWidth, iOnSet, iMoveMent, iIsLoop);
        for (int i = 0; i < m_UIScrollViewExxArray.Length; i++)
        {
            m_UIScrollViewExxArray[i].Self.AddComponent<T>();
            OnSetData(m_UIScrollViewExxArray[i].Self, i);
        }
    }
    void Update()
    {
        // Every three seconds the reference snaps to the current position, so any movement smaller
        // than one cell is discarded at that point.
        m_ResetTime = m_ResetTime + Time.deltaTime;
        if (m_ResetTime>3)
        {
            m_PreX = transform.localPosition.x;
            m_X = m_PreX;
            m_PreY = transform.localPosition.y;
            m_Y = m_PreY;
            m_ResetTime = 0;
        }
        if (m_View.movement == UIScrollView.Movement.Vertical)
        {
            m_Y = transform.localPosition.y;
            // Forward step, when the panel's y has grown by more than one cell. Only one shift
            // happens per frame, since the reference then advances by a single cell.
            if (m_Y-m_PreY>m_CellHeight && m_Index < m_DataCount)
            {
                D.Log("往上");
                // A full row of data remains, so the first m_Limit clones (the top row after
                // sorting) drop below the bottom by (m_GbjCount / m_Limit) rows. Example: 6
                // clones, m_Limit 2 and cell 100 move them down 300; the integer division drops
                // any partial row.
                if (m_Index + m_Limit < m_DataCount)
                {
                    for (int i = 0; i < m_Limit; i++)
                    {
                        m_Index++;
                        GameObject _Gbj = m_UIScrollViewExxArray[i].Self;
                        Vector3 _V3 = _Gbj.transform.localPosition;
                        _Gbj.transform.localPosition = new Vector3(_V3.x, _V3.y - (m_GbjCount / m_Limit) * m_CellHeight, 0);
                        m_UIScrollViewExxArray[i].m_Index = m_Index;
                        OnSetData(m_UIScrollViewExxArray[i].Self,m_Index);
                    }
                    Bubble_Sort(m_UIScrollViewExxArray);
                }
                else
                {
                    // Less than a full row remains, so m_DataCount - 1 - m_Index extra clones are
                    // made instead of moving pooled ones. Example: 9 entries, m_Index 7 and
                    // m_Limit 2 give one clone showing index 8.
                    m_DisNumber = m_DataCount - 1 - m_Index;
                    for (int i = 0; i < m_DisNumber; i++)
                    {
                        m_Index++;
                        GameObject _Gbj = Instantiate(m_UIScrollViewExxArray[i].Self) as GameObject;
                        _Gbj.name = "OverFlow" + (i+1).ToString();
                        _Gbj.transform.parent = m_GbjSlot.transform;
                        Vector3 _V3 = m_UIScrollViewExxArray[i].Self.transform.localPosition;
                        _Gbj.transform.localScale = Vector3.one;
                        _Gbj.transform.localPosition = new Vector3(_V3.x, _V3.y - (m_GbjCount / m_Limit) * m_CellHeight, 0);
                        m_List.Add(_Gbj);
                        OnSetData(m_List[m_List.Count - 1],m_Index);
                    }
                }
                m_PreY += m_CellHeight;
            }
            else if(m_PreY-m_Y > m_CellHeight)
            {
                // Returns when no earlier row exists, leaving m_PreY as is so the test repeats
                // each frame. Example with 6 clones and m_Limit 2: m_Index 7 passes (7 - 6 - 2 + 1
                // = 0) and the moved clones get indices 1 and 0, while m_Index 6 returns.
                if (m_Index - m_GbjCount - m_Limit + 1 <0)
                    return;
                if (m_List.Count == 0)
                {
                    int _Time = 0;
                    for (int i = 0; i < m_Limit; i++)
                    {
                        // Takes clones from the end of the array, which hold the highest indices,
                        // and moves them above the top row.
                        Vector3 _V3 = m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - _Time - 1].Self.transform.localPosition;
                        m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - _Time - 1].Self.transform.localPosition =
                            new Vector3(_V3.x, _V3.y + (m_GbjCount / m_Limit) * m_CellHeight, 0);
                        m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - _Time - 1].m_Index = m_Index - m_GbjCount;
                        OnSetData(m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - _Time - 1].Self, m_Index - m_GbjCount);
                        m_Index--;
                        _Time++;
                    }
                    Bubble_Sort(m_UIScrollViewExxArray);

                }
                else
                {
                    // When overflow clones exist, they are destroyed instead of moving pooled
                    // clones, and m_Index steps back once per clone, matching the forward overflow
                    // step.
                    for (int i = 0; i < m_List.Count; i++)
                    {
                        Destroy(m_List[i]);
                        m_Index--;
                    }
                    m_List.Clear();
                }
                m_PreY -= m_CellHeight;
            }
        }
        else if (m_View.movement == UIScrollView.Movement.Horizontal)
        {
            m_X = transform.localPosition.x;
            // Non-looping horizontal mode mirrors the vertical logic: moving the panel left
            // advances the data, and clones shift right by (m_GbjCount / m_Limit) columns.
            if (!m_IsLoop)
            {
                if (m_PreX-m_X > m_CellWidth && m_Index < m_DataCount)
                {
                    if (m_Index + m_Limit < m_DataCount)
                    {
                        for (int i = 0; i < m_Limit; i++)
                        {
                            m_Index++;
                            GameObject _Gbj = m_UIScrollViewExxArray[i].Self;
                            Vector3 _V3 = _Gbj.transform.localPosition;
                            _Gbj.transform.localPosition = new Vector3(_V3.x + (m_GbjCount / m_Limit) * m_CellWidth, _V3.y, 0);
                            m_UIScrollViewExxArray[i].m_Index = m_Index;
                            OnSetData(m_UIScrollViewExxArray[i].Self, m_Index);
                        }
                        Bubble_Sort(m_UIScrollViewExxArray);
                    }
                    else
                    {
                        m_DisNumber = m_DataCount - 1 - m_Index;
                        for (int i = 0; i < m_DisNumber; i++)
                        {
                            m_Index++;
                            GameObject _Gbj = Instantiate(m_UIScrollViewExxArray[i].Self) as GameObject;
                            _Gbj.name = "OverFlow" + (i + 1).ToString();
                            _Gbj.transform.parent = m_UIScrollViewExxArray[0].Self.transform.parent;
                            _Gbj.transform.localScale = Vector3.one;
                            Vector3 _V3 = m_UIScrollViewExxArray[i].Self.transform.localPosition;
                            _Gbj.transform.localPosition = new Vector3(_V3.x + (m_GbjCount / m_Limit) * m_CellWidth, _V3.y, 0);
                            m_List.Add(_Gbj);
                            OnSetData(m_List[m_List.Count - 1], m_Index);
                        }
                    }
                    m_PreX -= m_CellWidth;
                }
                else if (m_X - m_PreX > m_CellWidth)
                {
                    if (m_Index - m_GbjCount - m_Limit + 1 < 0)
                        return;
                    if (m_List.Count == 0)
                    {
                        for (int i = 0; i < m_Limit; i++)
                        {
                            Vector3 _V3 = m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - i - 1].Self.transform.localPosition;
                            m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - i - 1].Self.transform.localPosition =
                               new Vector3(_V3.x - (m_GbjCount / m_Limit) * m_CellWidth, _V3.y, 0);
                            m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - i - 1].m_Index = m_Index - m_GbjCount;
                            OnSetData(m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - i - 1].Self, m_Index - m_GbjCount);
                            m_Index--;
                        }
                        Bubble_Sort(m_UIScrollViewExxArray);
                    }
                    else
                    {
                        for (int i = 0; i < m_List.Count; i++)
                        {
                            Destroy(m_List[i].gameObject);
                            m_Index--;
                        }
                        m_List.Clear();
                    }
                    m_PreX += m_CellWidth;
                }
            }
            else
            {
                // Looping mode: indices wrap, so there is no end-of-data overflow, and after
                // m_DataCount - 1 the next index is 0.
                if (m_PreX - m_X > m_CellWidth)
                {
                    for (int i = 0; i < m_Limit; i++)
                    {
                        m_Index++;
                        if (m_Index > m_DataCount-1)
                        {
                            m_Index = 0;
                        }
                        GameObject _Gbj = m_UIScrollViewExxArray[i].Self;
                        Vector3 _V3 = _Gbj.transform.localPosition;
                        _Gbj.transform.localPosition = new Vector3(_V3.x + (m_GbjCount / m_Limit) * m_CellWidth, _V3.y, 0);
                        m_UIScrollViewExxArray[i].m_Index = m_Index;
                        OnSetData(m_UIScrollViewExxArray[i].Self, m_Index);
                    }
                    // Wrapped indices would break index order, so the array is rotated instead of
                    // sorted, moving the first m_Limit clones (now rightmost) to the end.
                    ResetArray(m_UIScrollViewExxArray,true);
                    m_PreX -= m_CellWidth;
                }
                else if (m_X - m_PreX > m_CellWidth)
                {
                    for (int i = 0; i < m_Limit; i++)
                    {
                        Vector3 _V3 = m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - i - 1].Self.transform.localPosition;
                        m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - i - 1].Self.transform.localPosition =
                           new Vector3(_V3.x - (m_GbjCount / m_Limit) * m_CellWidth, _V3.y, 0);

                        // Going back past index 0 wraps around. Example: 10 entries, 4 clones and
                        // m_Index 2 give 2 - 4 < 0, so the clone gets 10 - 1 - (4 - 1 - 2) = 8.
                        if (m_Index - m_GbjCount < 0)
                        {
                            m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - i - 1].m_Index = m_DataCount - 1 - (m_GbjCount - 1 - m_Index);
                            OnSetData(m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - i - 1].Self,
                                m_DataCount - 1 - (m_GbjCount - 1 - m_Index));
                        }
                        else
                        {   
                            m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - i - 1].m_Index = m_Index - m_GbjCount;
                            OnSetData(m_UIScrollViewExxArray[m_UIScrollViewExxArray.Length - i - 1].Self, m_Index - m_GbjCount);
                        }
                        m_Index--;
                        if (m_Index < 0)
                        {
                            // Wraps to m_DataCount-1, so the next backward step continues from
                            // the last entry.
                            m_Index = m_DataCount - 1;
                        }
                    }
                    // Rotates the last m_Limit clones, now leftmost, to the front.
                    ResetArray(m_UIScrollViewExxArray,false);
                    m_PreX += m_CellWidth;
                }
            }
        }
    }
    /// <summary>
    /// Sorts the pool ascending by m_Index in place, so position 0 holds the lowest index, which
    /// forward shifts take first.
    /// </summary>
    void Bubble_Sort<T>(T[] iData) where T : UIScrollViewExxObject
    {
        for (int i = iData.Length - 1; i > 0; i--)
        {
            for (int j = 0; j < i; j++)
            {
                if (iData[j].m_Index > iData[j + 1].m_Index)
                {
                    T _Tmep = iData[j];
                    iData[j] = iData[j + 1];
                    iData[j + 1] = _Tmep;
                }
            }
        }
    }
    /// <summary>
    /// Rotates the array by m_Limit through a temporary buffer. Example with m_Limit 2 on
    /// [a,b,c,d,e,f]: head gives [c,d,e,f,a,b], otherwise [e,f,a,b,c,d]. Array.Copy treats the
    /// overlapping in-array copy as if the source were saved first.
    /// </summary>
    void ResetArray<T>(T[] iData,bool iIsGoHead)
    {
        T[] _Data;
        _Data = new T[m_Limit];
        if (iIsGoHead)
        {
            Array.Copy(iData, 0, _Data, 0, _Data.Length);
            Array.Copy(iData, m_Limit, iData, 0, iData.Length - m_Limit);
            Array.Copy(_Data, 0, iData,iData.Length - m_Limit, _Data.Length);
        }
        else
        {
            Array.Copy(iData, iData.Length - m_Limit, _Data,0, _Data.Length);
            Array.Copy(iData,0,iData,m_Limit ,iData.Length-m_Limit);
            Array.Copy(_Data, 0, iData, 0, _Data.Length);
        }
        _Data = null;
    }
}
