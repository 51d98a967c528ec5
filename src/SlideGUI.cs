/*
 * Recycles a fixed pool of row or column objects for a scrolling NGUI panel. Clones of a hidden
 * sample are placed one cell apart, and as the panel moves, ReData shifts a single pooled object
 * from one end of the run to the other. Calls go constructor, optional SetSlideXY, InPutObjData,
 * then ReData on each scroll change. Callers read the pool, m_ChangeTimes and the moved object's
 * data index through the three getters. ResetData clears the counters and ResetUI puts objects and
 * panel back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class SlideGUI
{

      int m_ChangeTimes;  //排列位置數
    int m_Index;        //判斷左或右邊往上的方向
    bool m_IsSaveRightORLeft; //記錄上一個方向時幾下面或上面
    /// <summary>
    /// Cell size along the scroll axis, taken from the grid or from SetSlideXY. It stays 0 when the
    /// grid is null and SetSlideXY is not called.
    /// </summary>
    float m_LayerDistance;
    /// <summary>
    /// True for horizontal, where objects step right along x; false for vertical, where they step
    /// down along y.
    /// </summary>
    bool m_IsXorY;
    int m_ReloadCount; //個數
    int m_InstantiateCount;//數量
    int m_TotalData;
    List<GameObject> m_SaveObj = new List<GameObject>();
    Transform m_ObjPanel;
    byte m_SaveNowNum;

    UIGrid m_Grid;
    GameObject m_SaveSample;

    Vector2 m_SavePanelPos; //記錄剛開始Panel的座標
    Vector2 m_SavePanelOffset; //記錄剛開始offset的座標
    bool m_IsPanelPos; //是否有讀取過了，沒讀取過才存座標
    /// <summary>
    /// An arrangement other than horizontal or vertical leaves the constructor before the sample is
    /// stored. The sample is hidden and serves only as the template for clones.
    /// </summary>
    public SlideGUI(UIGrid iGrid,GameObject iObj)
    {
        m_Grid = iGrid ;
        if (iGrid != null)
        {
            switch (iGrid.arrangement)
	        {
                case UIGrid.Arrangement.Horizontal:
                    m_IsXorY = true;
                    break;

                case UIGrid.Arrangement.Vertical:
                    m_IsXorY = false;
                    break;
                default:
                        D.Log("錯誤!!");
                    return;
	        }

            if (m_IsXorY)
            {
                m_LayerDistance = iGrid.cellWidth;
            }
            else
            {
                m_LayerDistance = iGrid.cellHeight ;
            } 
        }



        ///假物件
        m_SaveSample = iObj;
        m_SaveSample.SetActive(false);
    }


    /// <summary>
    /// Overrides the axis and distance set by the constructor. Only the distance for the chosen
    /// axis is used, and an unknown arrangement changes nothing.
    /// </summary>
    public void SetSlideXY(UIGrid.Arrangement ieKind,float iDistanceX = 0,float iDistanceY = 0)
    {
            switch (ieKind)
	        {
                case UIGrid.Arrangement.Horizontal:
                    m_IsXorY = true;
                    break;

                case UIGrid.Arrangement.Vertical:
                    m_IsXorY = false;
                    break;
                default:
                        D.Log("錯誤!!");
                    return;
	        }

            if (m_IsXorY)
            {
                m_LayerDistance = iDistanceX;
            }
            else
            {
                m_LayerDistance = iDistanceY ;
            } 
        
    }

    /// <summary>
    /// The pool only grows: existing clones are reused, and any beyond the new count are hidden.
    /// The panel position and clip offset are saved only on the first call; ResetUI returns to
    /// them.
    /// </summary>
    public void InPutObjData(Transform iPanel,int iReloadCount,int iObjTotal,int iTotalData)
    {
        
        m_TotalData = iTotalData; 

        if (iObjTotal > iTotalData)
        {
            m_InstantiateCount = iTotalData;
        }
        else
        {
            m_InstantiateCount = iObjTotal;
        }

        m_ReloadCount = iReloadCount;

        m_ObjPanel = iPanel;

        if (!m_IsPanelPos)
        {
            Vector2 iVector = m_ObjPanel.transform.localPosition;
            m_SavePanelPos = new Vector2(iVector.x, iVector.y);

            iVector = m_ObjPanel.GetComponent<UIPanel>().clipOffset;
            m_SavePanelOffset = new Vector2(iVector.x, iVector.y);
            m_IsPanelPos = true;
        }



        for (int i = 0; i < m_InstantiateCount; i++)
        {
            if (m_SaveObj.Count >= m_InstantiateCount)
            {
                break;
            }
            // With clones already present, the loop jumps to the next free slot. For example, 3
            // clones and a count of 5 adds clones at slots 3 and 4, then stops.
            if (m_SaveObj.Count > 0 && i == 0)
            {
                i = m_SaveObj.Count;
            }
            GameObject iTemp = NGUITools.AddChild(m_SaveSample.transform.parent.gameObject, m_SaveSample);
            iTemp.SetActive(true);
            m_SaveObj.Add(iTemp);

            if (m_IsXorY)
            {
                // Slot i sits i cells right of the sample, or i cells below it on the vertical
                // axis.
                iTemp.transform.localPosition = new Vector2(m_SaveSample.transform.localPosition.x + i * m_LayerDistance, m_SaveSample.transform.localPosition.y);
            }
            else
            {
                iTemp.transform.localPosition = new Vector2(m_SaveSample.transform.localPosition.x, m_SaveSample.transform.localPosition.y + i * -m_LayerDistance);
            }

        }

        for (int i = 0; i < m_SaveObj.Count; i++)
        {
            m_SaveObj[i].SetActive(m_InstantiateCount > i);
        }

        if (m_Grid != null)
        {
            m_Grid.enabled = true;
            m_Grid.Reposition();
        }




        m_Index = m_InstantiateCount;
        m_IsSaveRightORLeft = true;
    }

    public List<GameObject> m_SendObjData()
    {
        return m_SaveObj;
    }

    public int m_SendChangeTimes()
    {
        return m_ChangeTimes;
    }

    /// <summary>
    /// Returns m_Index plus m_ChangeTimes. After every shift, this is one above the slot the moved
    /// object was placed in.
    /// </summary>
    public int m_SendIndex()
    {
        return m_Index + m_ChangeTimes;
    }



    /// <summary>
    /// Vertical example with distance 100 and m_ReloadCount 2: at m_ChangeTimes 0, a panel offset
    /// of 300 or more shifts forward to 1. Back at 1, an offset under 200 shifts back to 0, so the
    /// band between does nothing. Forward shifts stop once every data row beyond the pool has been
    /// brought in.
    /// </summary>
    public void ReData()
    {
        if (m_ObjPanel == null)
        {
            return;
        }

        

        if (!m_IsXorY)
        {
            if (m_TotalData - m_InstantiateCount >= m_ChangeTimes + 1)
            {
                
                if (Math.Abs(m_ObjPanel.localPosition.y) - (m_LayerDistance * m_ReloadCount) >= m_LayerDistance * (m_ChangeTimes + 1))
                {
                    // m_Index jumps only when the direction changes, by pool size minus one. With
                    // 5 objects, forward shifts give m_SendIndex 6 and then 7, placing the moved
                    // object at slots 5 and 6. A shift back then lowers m_Index from 5 to 1 and
                    // gives 2, with object 1 placed at slot 1.
                    if (!m_IsSaveRightORLeft)
                    {
                        m_Index += m_InstantiateCount - 1;
                    }
                    m_SaveNowNum++;
                    m_ChangeTimes++;
                    SwitchObjIn();
                    m_IsSaveRightORLeft = true;
                    D.Log("向上了");
                }
            }
            if (m_ChangeTimes > 0)
            {
                if ((m_ChangeTimes + m_ReloadCount) * m_LayerDistance - Math.Abs(m_ObjPanel.localPosition.y) > m_LayerDistance)
                {
                    if (m_IsSaveRightORLeft)
                    {
                        m_Index -= m_InstantiateCount - 1;
                    }
                    m_SaveNowNum--;
                    m_ChangeTimes--;
                    SwitchObjOut();
                    m_IsSaveRightORLeft = false;
                    D.Log("向下了");

                }
            }

        }
        else  //  這一塊是左右
        {
            if (m_TotalData - m_InstantiateCount >= m_ChangeTimes + 1)
            {
                
                if (Math.Abs(m_ObjPanel.localPosition.x) - (m_LayerDistance * m_ReloadCount) >= m_LayerDistance * (m_ChangeTimes + 1))
                {
                    
                    if (!m_IsSaveRightORLeft)
                    {
                        m_Index += m_InstantiateCount - 1;
                    }
                    m_SaveNowNum++;
                    m_ChangeTimes++;
                    SwitchObjIn();
                    m_IsSaveRightORLeft = true;
                }
            }
            if (m_ChangeTimes > 0)
            {
                if ((m_ChangeTimes + m_ReloadCount) * m_LayerDistance - Math.Abs(m_ObjPanel.localPosition.x) > m_LayerDistance)
                {
                    if (m_IsSaveRightORLeft)
                    {
                        m_Index -= m_InstantiateCount - 1;

                    }
                    m_SaveNowNum--;
                    m_ChangeTimes--;
                    SwitchObjOut();
                    m_IsSaveRightORLeft = false;
                    D.Log("向左了");
                }
            }

        } 
    }

    /// <summary>
    /// Moves object (m_ChangeTimes - 1) modulo pool size to slot pool size + m_ChangeTimes - 1,
    /// copying the cross-axis coordinate from a pooled object. With 5 objects, m_ChangeTimes 1
    /// moves object 0 to slot 5, and m_ChangeTimes 6 moves object 0 again to slot 10.
    /// </summary>
    void SwitchObjIn()
    {
        if (!m_IsXorY)
        {
            m_SaveObj[(m_ChangeTimes - 1) % m_InstantiateCount].transform.localPosition = new Vector2(m_SaveObj[m_ChangeTimes % (m_InstantiateCount - 1)].transform.localPosition.x, m_SaveSample.transform.localPosition.y + -m_LayerDistance * (m_InstantiateCount + m_ChangeTimes-1));
        }
        else
        {
            m_SaveObj[(m_ChangeTimes - 1) % m_InstantiateCount].transform.localPosition = new Vector2(m_SaveSample.transform.localPosition.x + m_LayerDistance *(m_InstantiateCount + m_ChangeTimes-1), m_SaveObj[m_ChangeTimes % (m_InstantiateCount - 1)].transform.localPosition.y);
        }
    }


    /// <summary>
    /// Runs after m_ChangeTimes is lowered and moves object m_ChangeTimes modulo pool size back to
    /// slot m_ChangeTimes. With 5 objects, going from 1 to 0 returns object 0 to slot 0.
    /// </summary>
    void SwitchObjOut()
    {
        if (!m_IsXorY)
        {
            m_SaveObj[m_ChangeTimes % m_InstantiateCount].transform.localPosition = new Vector2(m_SaveObj[m_ChangeTimes % (m_InstantiateCount - 1)].transform.localPosition.x, m_SaveSample.transform.localPosition.y + -m_LayerDistance * m_ChangeTimes);
        }
        else
        {
            m_SaveObj[m_ChangeTimes % m_InstantiateCount].transform.localPosition = new Vector2(m_SaveSample.transform.localPosition.x + m_LayerDistance *m_ChangeTimes, m_SaveObj[m_ChangeTimes % (m_InstantiateCount - 1)].transform.localPosition.y);
        }
    }



    /// <summary>
    /// Clears counters only; the pool, the direction flag and the saved panel position are kept.
    /// </summary>
    public void ResetData ()
    {
        m_ChangeTimes = 0;
        m_Index = 0;
        m_ReloadCount = 0;
        m_InstantiateCount = 0;
        m_TotalData = 0;
        m_SaveNowNum = 0; 
    }

    /// <summary>
    /// Puts each pooled object back at slot i along the axis, keeping its cross-axis coordinate. It
    /// then restores the panel position and clip offset saved by the first InPutObjData.
    /// </summary>
    public void ResetUI ()
    {
        if (m_SaveObj != null)
        {
            for (int i = 0; i < m_SaveObj.Count; i++)
            {
                if (m_IsXorY)
                {
                    m_SaveObj[i].transform.localPosition = new Vector2(m_SaveSample.transform.localPosition.x + m_LayerDistance * i, m_SaveObj[i].transform.localPosition.y);
                }
                else
                {
                    m_SaveObj[i].transform.localPosition = new Vector2(m_SaveObj[i].transform.localPosition.x, m_SaveSample.transform.localPosition.y + m_LayerDistance * -i);
                }
            }
        }


        if (m_ObjPanel != null)
        {
            m_ObjPanel.transform.localPosition = m_SavePanelPos;
            m_ObjPanel.GetComponent<UIPanel>().clipOffset = m_SavePanelOffset;
        }
        
    }
}
