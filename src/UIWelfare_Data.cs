/*
 * Holds the data of one welfare list entry, and Init maps an entry id to the scroll view tab and
 * row that show it.
 */
#define  DEBUG_LEVEL_LOG

using UnityEngine;

public class UIWelfare_Data : MonoBehaviour
{
    public byte     m_IsGetFlag;
    public ushort   m_welfareID;
    public ushort   m_ScrollViewKind;    //ScrollView所屬分頁
    public ushort   m_ScrollViewSort;    //ScrollView分頁所屬第幾排
    public ushort   m_MallwelfareID1;   //實際活動ID
    public ushort   m_MallwelfareID2;   //實際活動ID2
    public UISprite m_Sprite;
    
    public void Init( int iID )
    {
        // The row always equals the id, and the tabs run 0, 4, 3, 2, 6, 5 for ids 0 to 5, so id 2
        // goes to tab 3, row 2. Other ids leave both fields unchanged.
        switch ( iID ) {
            case 0: m_ScrollViewKind = 0;
                    m_ScrollViewSort = 0;
                    break;
            case 1: m_ScrollViewKind = 4;
                    m_ScrollViewSort = 1;
                    break;
            case 2: m_ScrollViewKind = 3;
                    m_ScrollViewSort = 2;
                    break;
            case 3: m_ScrollViewKind = 2;
                    m_ScrollViewSort = 3;
                    break;
            case 4: m_ScrollViewKind = 6;
                    m_ScrollViewSort = 4;
                    break;
            case 5: m_ScrollViewKind = 5;
                      m_ScrollViewSort = 5;
                    break;
        }
    }
}
