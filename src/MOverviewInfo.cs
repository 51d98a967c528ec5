/*
 * Builds and drives the hero overview list. InitSet groups every hero ID by sect and, for the six
 * sects in the order of m_ShowSequence, records each sect's row count (eight heroes per row) and
 * header data. It then attaches eight hero frames under the Table child and creates the scroll
 * view. The scroll view calls OnDownDragUI for each row; that method turns a global row index into
 * a sect and a row within it and fills an MOverviewData. OnUIOverviewInfo opens the view and,
 * through HeroInquire and SpecifyUpdatePos, scrolls to the chosen hero, so InitSet has to run
 * before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 角色一覽數值與方法設定
/// </summary>
public class MOverviewInfo : MonoBehaviour
{
    #region variable
    #region class
    /// <summary>
    /// Row components filled by the scroll view through the ref argument in InitSet and indexed by
    /// OnDownDragUI.
    /// </summary>
    List<MOverviewData> m_DragUIData = new List<MOverviewData>();
    #endregion
    #region Int
    /// <summary>
    /// After InitSet this holds the total number of rows across all sects, not the number of
    /// heroes.
    /// </summary>
    public int
        /*初始門派對應數值*/
        m_RoleNumber = 4; //角色數量
    /// <summary>
    /// Passed to the scroll view as m_ShowNumber + 2, i.e. 5.
    /// </summary>
    int
        /*滾動條設定*/
        m_ShowNumber = 3; //顯示數量
    #endregion
    #region Object
    public GameObject
        m_Btn; //總攬資訊開關
    public Transform m_DragUI;//滾動條
    #endregion
    #region list
    /*列表設定*/
    public List<byte>
        /*角色ID*/
        m_ShingTianMenRoleID = new List<byte>(),//逍遙派角色ID
        m_FengYunGuRoleID = new List<byte>(),//風雲谷角色ID
        m_WuJiYiGungRoleID = new List<byte>(),//無極一宮角色ID
        m_DuLungJiauRoleID = new List<byte>(),//獨龍教角色ID
        m_ShiuanJianMenRoleID = new List<byte>(), //玄劍派角色ID
        m_OtherRoleID = new List<byte>(); //門派外角色ID
    /// <summary>
    /// One entry per sect in display order: header text ID, icon number and ESect value, each
    /// stored boxed.
    /// </summary>
    List<List<object>> m_SectTextData = new List<List<object>>(); //門派資料
    /// <summary>
    /// Rows per sect, in the same display order as m_SectTextData.
    /// </summary>
    List<int> m_SectDataNumber = new List<int>();
    #endregion
    #region Array
    public HeroData[] m_HeroData;
    /// <summary>
    /// Display order of the sects. InitSet reads each value as an ESect, while OverviewData maps 1
    /// to 6 straight to the lists, so both mappings must agree for HeroInquire to find the rows
    /// that OnDownDragUI built.
    /// </summary>
    public int[] m_ShowSequence = new int[] { 6,5, 1, 2, 4, 3 };
    #endregion
    #region String
    string m_SequenceID = string.Empty; //角色與順序編號
    #endregion
    #region other
    public UIScrollViewEx m_ScrollView; //列表滾動條
    #endregion
    #endregion
    #region Get and Set
    public List<MOverviewData> DragUIData { get { return m_DragUIData; } }
    #endregion
    #region Bool
    /// <summary>
    /// Shared flag raised when a slot is clicked; each MOverviewData copies it in ChooseBox.
    /// </summary>
    public bool m_IsChooseBox;
    #endregion
    #region Handle
    /// <summary>
    /// The frame whose selection marker is on; ChooseBox turns it off before marking another.
    /// </summary>
    public UIHeroFrame m_HeroFrame;
    #endregion
    #region UI
    public UIRoleMoreInfo m_UIRoleMoreInfo;
    public UILabel m_Universal_Label;//仙露數量
    #endregion
    #region Method
    #region 數值設定
    /// <summary>
    /// Must run before the view opens. The sect lists are only appended to, so each further call
    /// adds every hero again.
    /// </summary>
    public void InitSet()
    {
        #region 角色在所屬門派的HeroID添加
        m_HeroData = new HeroData[Singleton<Data>.Inst.m_HeroData.Count];
        // The array follows the enumeration order of Values, which sets the order of heroes within
        // each sect and so their slots; heroes whose sect matches none of the six cases are left
        // out.
        Singleton<Data>.Inst.m_HeroData.Values.CopyTo(m_HeroData,0);
        for (int i = 0; i < m_HeroData.Length; i++)
        {
            ESect _sect = (ESect)m_HeroData[i].Sect;
            switch (_sect)
            {
                case ESect.ShingTianMen: m_ShingTianMenRoleID.Add(m_HeroData[i].ID); break;
                case ESect.FengYunGu: m_FengYunGuRoleID.Add(m_HeroData[i].ID); break;
                case ESect.WuJiYiGung: m_WuJiYiGungRoleID.Add(m_HeroData[i].ID); break;
                case ESect.DuLungJiau: m_DuLungJiauRoleID.Add(m_HeroData[i].ID); break;
                case ESect.ShiuanJianMen: m_ShiuanJianMenRoleID.Add(m_HeroData[i].ID); break;
                case ESect.Other: m_OtherRoleID.Add(m_HeroData[i].ID); break;
            }
        }
        #endregion
        #region 門派資料-順序 門派名編號,門派印編號,門派
        // p is the display position. m_SectDataNumber and m_SectTextData both gain entry p, so
        // they stay aligned as long as every value in m_ShowSequence matches a case.
        for (int p = 0; p < 6; p++)
        {
            m_SectTextData.Add(new List<object>());
            switch ((ESect)(byte)m_ShowSequence[p])
            {
                case ESect.ShingTianMen: m_SectDataNumber.Add(Calculated(m_ShingTianMenRoleID));
                    m_SectTextData[p].Add(20049); m_SectTextData[p].Add(56); m_SectTextData[p].Add(ESect.ShingTianMen); break;
                case ESect.FengYunGu: m_SectDataNumber.Add(Calculated(m_FengYunGuRoleID)); 
                    m_SectTextData[p].Add(20050); m_SectTextData[p].Add(57); m_SectTextData[p].Add(ESect.FengYunGu); break;
                case ESect.WuJiYiGung: m_SectDataNumber.Add(Calculated(m_WuJiYiGungRoleID)); 
                    m_SectTextData[p].Add(20051); m_SectTextData[p].Add(58); m_SectTextData[p].Add(ESect.WuJiYiGung); break;
                case ESect.DuLungJiau: m_SectDataNumber.Add(Calculated(m_DuLungJiauRoleID)); 
                    m_SectTextData[p].Add(20052); m_SectTextData[p].Add(66); m_SectTextData[p].Add(ESect.DuLungJiau); break;
                case ESect.ShiuanJianMen: m_SectDataNumber.Add(Calculated(m_ShiuanJianMenRoleID)); 
                    m_SectTextData[p].Add(20053); m_SectTextData[p].Add(65); m_SectTextData[p].Add(ESect.ShiuanJianMen); break;
                case ESect.Other: m_SectDataNumber.Add(Calculated(m_OtherRoleID)); 
                    m_SectTextData[p].Add(20054); m_SectTextData[p].Add(64); m_SectTextData[p].Add(ESect.Other); break;
            }
        }
        #endregion

        // Sum of rows per sect, e.g. sects of 10, 8 and 0 heroes add 2, 1 and 0.
        m_RoleNumber = Calculated(m_ShingTianMenRoleID) + Calculated(m_FengYunGuRoleID) + Calculated(m_WuJiYiGungRoleID) + Calculated(m_DuLungJiauRoleID) + Calculated(m_ShiuanJianMenRoleID)+Calculated(m_OtherRoleID);
        Transform _t = m_DragUI.gameObject.FindChild("Table").transform;

        #region 設定角色星等資料
        // Puts a new hero frame named HeroFrameObj with a blank picture under each of Btn1 to
        // Btn8, the path that MOverviewData's m_HeroFrame getter looks up.
        for (int i = 0; i < 8; i++)
        {
            GameObject _rf = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            _rf.transform.parent = _t.FindChild("Btn_TabBak/Animation/Object/Btn" + (i + 1)).transform;
            _rf.transform.localScale = Vector3.one;
            _rf.transform.localPosition = Vector3.zero;
            _rf.name = "HeroFrameObj";
            _rf.SetActive(true);

            _rf.GetComponent<UIHeroFrame>().SetRelationHeroPic(0, true, false);
        }
        #endregion


        // The scroll view receives the total row count and uses OnDownDragUI as its fill callback.
        m_ScrollView = m_DragUI.gameObject.AddComponent<UIScrollViewEx>();
        m_ScrollView.Init<MOverviewData>(1, m_ShowNumber + 2, new Vector2(300, 185),
                                    _t.localPosition, m_RoleNumber, _t,
                                    OnDownDragUI, ref m_DragUIData,
                                    UIScrollViewEx.eScrollType.Forward);
    }
    #endregion
    #region 角色列表連結
    /// <summary>
    /// Hides the overview button and records whether the chosen hero is owned, then opens the
    /// detail view.
    /// </summary>
    public void OnUIMoreInfo()
    {
        m_Btn.SetActive(false);
        if (Singleton<Warrior>.Inst.GetWarriorIndex((ushort)m_UIRoleMoreInfo.m_RoleID) != 0)
            m_UIRoleMoreInfo.m_IsRole = true;
        else
            m_UIRoleMoreInfo.m_IsRole = false;

        m_UIRoleMoreInfo.m_UIMoreInfo.OnUIMoreInfo();
    }
    #endregion
    #region 角色一覽
    /// <summary>
    /// 開啟角色一覽
    /// </summary>
    public void OnUIOverviewInfo()
    {
        D.Log("---------角色總攬----------");
        m_UIRoleMoreInfo.SetTopLabelData(ERoleMoreInfo.UIOverviewInfo, Text.Get(20430), m_UIRoleMoreInfo.m_RoleID);
        m_UIRoleMoreInfo.CloseUI();
        this.gameObject.SetActive(true);
        m_UIRoleMoreInfo.m_3DRoleTraf.SetActive(false);
        for (int i = 0; i < m_UIRoleMoreInfo.m_SwitchingBtn.Length; i++)
            m_UIRoleMoreInfo.m_SwitchingBtn[i].gameObject.SetActive(false);
        m_Universal_Label.text = "[fcfad1]" + Text.Get(583) + ":" + Singleton<Bag>.Inst.GetItemCount(33073).ToString();

        // Resets the scroll view to the row count and, if a hero is already chosen, scrolls to its
        // row.
        m_ScrollView.RsInit(m_RoleNumber);
        if (m_UIRoleMoreInfo.m_RoleID != 0)
            SpecifyUpdatePos((uint)m_UIRoleMoreInfo.m_RoleID);
        m_UIRoleMoreInfo.m_State = ERoleMoreInfo.UIOverviewInfo;
    }
    /// <summary>
    /// 關閉角色一覽
    /// </summary>
    public void OffUIOverviewInfo() 
    {
        // Closing only hides the button and resets the state; the panel itself is left as it is.
        m_Btn.SetActive(false);
        m_UIRoleMoreInfo.m_State = ERoleMoreInfo.Zero;
    }
    /// <summary>
    /// 定義之後下滑滾動條的方法
    /// </summary>
    /// <param name="iDataIndex"></param>
    /// <param name="iObjIndex"></param>
    public void OnDownDragUI(int iDataIndex, int iObjIndex)
    {
        // Rows past the total are hidden. _arr holds running row totals, e.g. rows {2,1,3,...}
        // give {2,3,6,...}, so index 4 falls in the third sect as its row 2 (_iy 2, _ix 4 - 3 +
        // 1).
        if (iDataIndex < m_RoleNumber)
        {
            int _iy = 0;
            int[] _arr = new int[6] { m_SectDataNumber[0], 
                m_SectDataNumber[0] + m_SectDataNumber[1],
                m_SectDataNumber[0] + m_SectDataNumber[1] + m_SectDataNumber[2] ,
                m_SectDataNumber[0] + m_SectDataNumber[1] + m_SectDataNumber[2] + m_SectDataNumber[3],
                m_SectDataNumber[0] + m_SectDataNumber[1] + m_SectDataNumber[2] + m_SectDataNumber[3] + m_SectDataNumber[4],
                m_SectDataNumber[0] + m_SectDataNumber[1] + m_SectDataNumber[2] + m_SectDataNumber[3] + m_SectDataNumber[4] + m_SectDataNumber[5] };
            // Row number within the sect counting from 1, as Init reads it: with 3 rows,
            // rows 0, 1, 2 give 1, 2, 3.
            int _ix = 0;
            if (iDataIndex < _arr[0])
            {
                _ix = iDataIndex + 1; _iy = 0;
            }
            else if (iDataIndex < _arr[1])
            {
                _ix = iDataIndex - _arr[0] + 1; _iy = 1;
            }
            else if (iDataIndex < _arr[2])
            {
                _ix = iDataIndex - _arr[1] + 1; _iy = 2;
            }
            else if (iDataIndex < _arr[3])
            {
                _ix = iDataIndex - _arr[2] + 1; _iy = 3;
            }
            else if (iDataIndex < _arr[4])
            {
                _ix = iDataIndex - _arr[3] + 1; _iy = 4;
            }
            else if (iDataIndex < _arr[5])
            {
                _ix = iDataIndex - _arr[4] + 1; _iy = 5;
            }
            #region 設定門派標題資料
            // Indexes the sect table, which has one entry per sect, by the sect found above.
            m_DragUIData[iObjIndex].m_Sect = (ESect)(byte)m_SectTextData[_iy][2];
            m_DragUIData[iObjIndex].m_DataIndex = iDataIndex;  //第幾個總資料
            m_DragUIData[iObjIndex].m_SectDataIndex = _ix; //門派的第幾個總資料
            // The text ID was boxed as an int, so it is unboxed as int before the uint cast;
            // unboxing it straight to uint would throw.
            m_DragUIData[iObjIndex].m_MartialName = Text.Get((uint)(int)m_SectTextData[_iy][0]);
            // The icon number is appended to the prefix, e.g. 56 gives "ICON_056".
            m_DragUIData[iObjIndex].m_MartialSpr = "ICON_0" + m_SectTextData[_iy][1];
            m_DragUIData[iObjIndex].Init();
            #endregion

            // The row now shows other heroes, so its next ChooseBox has to refresh the selection
            // marker.
            m_DragUIData[iObjIndex].m_IsChooseBox = true;
            m_DragUIData[iObjIndex].gameObject.SetActive(true);
        }
        else
            m_DragUIData[iObjIndex].gameObject.SetActive(false);
    }

    /// <summary>
    /// Rows needed for a list at eight per row, rounding up: 0 gives 0, 8 gives 1 and 9 gives 2.
    /// </summary>
    int Calculated(List<byte> iUshort) 
    {
        if (iUshort.Count % 8 == 0)
            return iUshort.Count / 8;
        else
            return iUshort.Count / 8+1;
    }
    #endregion

    /// <summary>
    /// Returns the list itself for display position iSect. An index outside 0 to 5 throws, and a
    /// sequence value outside 1 to 6 gives a new empty list.
    /// </summary>
    public List<byte> OverviewData(int iSect)
    {
        List<byte> _list = new List<byte>();
        int _i = m_ShowSequence[iSect];
        switch (_i)
        {
            case 1: _list = m_ShingTianMenRoleID; break;
            case 2: _list = m_FengYunGuRoleID; break;
            case 3: _list = m_WuJiYiGungRoleID; break;
            case 4: _list = m_DuLungJiauRoleID; break;
            case 5: _list = m_ShiuanJianMenRoleID; break;
            case 6: _list = m_OtherRoleID; break;

        }
        return _list;
    }
    /// <summary>
    /// Sends a request to add hero iID unless the player already owns it.
    /// </summary>
    public void SendAddWarrior(ushort iID)
    {
        if (Singleton<Warrior>.Inst.GetWarriorIndex(iID) != 0)
        {
            D.Log("---------增加俠客: " + iID + " 已有-------------");
            return;
        }
        Packet _pack = new Packet();
        _pack.Add(iID);
        ClientSocket.Send((byte)99, 31, _pack, true, true);
    }
    /// <summary>
    /// 查詢角色位置
    /// </summary>
    public void HeroInquire(uint iID, ref int iIndex, ref int iDataIndex)
    {
        bool _ib = false;
        List<byte> _list;

        for (int i = 0; i < m_ShowSequence.Length; i++)
        {
            _list = OverviewData(i);
            for (int j = 0; j < _list.Count; j++)
            {
                if (_list[j] == (byte)iID)
                {
                    iIndex = i;
                    iDataIndex = j;
                    _ib = true;
                    D.Log("--------俠客: " + iID + "位置在: " + iIndex + "_" + iDataIndex + "--------");
                    // Ends the inner loop; _ib then ends the outer one.
                    break;
                }
            }
            if (_ib == true)
                break;

        }

        if (!_ib)
        {
            D.Log("--------找不到: " + iID + "--------");
        }
    }
    public void OnClick_ItemDetail()			//查仙露兌換詳細資訊
    {
        // Item ID is 40000 + RoleID + 2000, e.g. role 12 gives 42012.
        ushort _i = (ushort)(40000 + ((ushort)(m_UIRoleMoreInfo.m_RoleID + 2000)));
        UIs.OpenUI<UIItemDetail>(_i);
    }
    /// <summary>
    /// 設定指定角色
    /// </summary>
    /// <param name="iID"></param>
    public void SpecifyUpdatePos(uint iID)
    {
        // Does nothing while no hero is chosen, even if iID is nonzero.
        if (m_UIRoleMoreInfo.m_RoleID == 0)
            return;
        // Both start at 0, so a hero that HeroInquire cannot find maps to the first row.
        int _i = 0;
        int _ix = 0;
        HeroInquire(iID, ref _i, ref _ix);

        m_UIRoleMoreInfo.m_RoleID = (int)iID;

        // The hero's row: the rows of the sects shown before its own, plus its row within it.
        m_UIRoleMoreInfo.m_DataInx = _ix / 8;
        // For example, position 11 in the third displayed sect, after sects of 2 and 1 rows, gives
        // 1 + 3, so row 4.
        for (int i = 0; i < _i; i++)
            m_UIRoleMoreInfo.m_DataInx += m_SectDataNumber[i];
        // Position within the sect list, the same value OnClicRole stores, so % 8 still gives the
        // slot.
        m_UIRoleMoreInfo.m_RoleDataInx = _ix;

        // Stops any running SpringPanel movement so it does not pull the list away from the jump
        // target.
        if (m_ScrollView.GetComponent<SpringPanel>() != null)
            m_ScrollView.GetComponent<SpringPanel>().enabled = false;
        int _in = m_UIRoleMoreInfo.m_DataInx;
        // When the hero is on the last row, the jump goes to the row before it, e.g. with 10 rows
        // row 9 jumps to 8.
        if (m_UIRoleMoreInfo.m_DataInx == m_RoleNumber - 1)
            _in = m_UIRoleMoreInfo.m_DataInx - 1;
        m_ScrollView.RsInit(m_RoleNumber);
        m_ScrollView.JumpData(_in);

    }
    #endregion
}
