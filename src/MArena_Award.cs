/*
 * Runs one reward box in the arena award screen. BoxSize shows the box closed and hides its
 * reward. SetItemPic fills in the reward's item frame and coloured name. ClickBoxBtn opens the box
 * once, using the button's sprite name as the opened flag, and may start UIArena_Award.OpenElseBox
 * on this component.
 */
using UnityEngine;

public class MArena_Award : MonoBehaviour
{
    private const byte m_BoxSize = (byte)158;
    public GameObject m_BoxBtn;
    public UISprite m_BoxPic;
    public GameObject m_ItemObj;
    public GameObject m_OpenBoxParticle;            //開箱特效
    public GameObject m_SelectBox;

    //物品
    public UILabel m_ItemName;
    private GameObject m_ItemFrameObj;
    private ItemData m_ItemData;
    private UIItemFrame m_FrameData;

	public void SetItemPic(ushort iItemID = 0, byte iCount = 1)
    {
        // An ID of 0, which is also the default, only logs a warning and leaves the display
        // unchanged.
        if (iItemID <= 0)
        {
            D.LogWarning("物品ID不正常" + iItemID);
            return;
        }

        // The item frame is created on the first call and reused after that, placed at the
        // template's position under the same parent.
        if (m_ItemFrameObj == null)
        {
            m_ItemFrameObj = UIs.GetUI<UIFrame>().GetItemFrameObj(true, false, false, false, false, false, false, false);
            m_FrameData = m_ItemFrameObj.GetComponent<UIItemFrame>();
        }
        m_ItemFrameObj.transform.parent = m_ItemObj.transform.parent;
        m_ItemFrameObj.transform.localScale = Vector3.one;
        m_ItemFrameObj.transform.localPosition = m_ItemObj.transform.localPosition;

        m_FrameData.SetCommonInfoItem(iItemID, true, iCount);
        m_FrameData.m_ItemNumLabel.text = iCount.ToString();
        m_FrameData.m_ItemNumLabel.SetActive(true);
        
        m_ItemFrameObj.SetActive(true);
        

        m_ItemData = Singleton<Data>.Inst.itemData[iItemID];
        // The name is wrapped in the colour code for the item's colour and closed with NGUI's
        // "[-]" colour end tag.
        m_ItemName.text = Consts.Hero_Tier_ColorCode[(byte)m_ItemData.color] + Text.Get(m_ItemData.name) + "[-]";
        m_ItemName.SetActive(true);
    }
    
    public void BoxSize()
    {
        m_BoxBtn.GetComponent<UIButton>().normalSprite = "Database_off";
        if (m_ItemFrameObj != null)
        {
            m_ItemFrameObj.SetActive(false);
            m_ItemName.SetActive(false);
        }
        m_OpenBoxParticle.SetActive(false);
    }
    public void SelectBox(bool iIsSW = false)
    {
        m_SelectBox.SetActive(iIsSW);
    }

    public void ClickBoxBtn()
    {
        // The sprite name is the only opened state, so a second click does nothing until BoxSize
        // sets it back.
        if (m_BoxBtn.GetComponent<UIButton>().normalSprite == "Database_open")
        {
            D.Log("開過了");
            return;
        }
        

        m_OpenBoxParticle.SetActive(true);
        m_BoxBtn.GetComponent<UIButton>().normalSprite = "Database_open";
        // OpenElseBox runs only while the award UI exists and has not set m_IsOpenBox.
        if (UIs.GetUI<UIArena_Award>() != null && !UIs.GetUI<UIArena_Award>().m_IsOpenBox)
        {
            StartCoroutine(UIs.GetUI<UIArena_Award>().OpenElseBox(this.gameObject));
        }
    }
}
