/*
 * A clickable tile whose hero and background textures, title and click handler are set by
 * assigning write-only properties. Textures load by name on demand. The click handler is added to
 * a UIEventTrigger on both this object and m_SelfObj, and each trigger is created if missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MRealTimePVPMainButtom : MonoBehaviour
{
    #region 介面參數

    [SerializeField]
    private GameObject m_SelfObj;

    [SerializeField]
    private UITexture m_TextList_BG;
    [SerializeField]
    private UITexture m_TextList_Hero;
    [SerializeField]
    private UISprite m_BackGroound;
    [SerializeField]
    private UISprite BackGroound_Light;
    [SerializeField]
    private GameObject m_TitleObj;
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UISprite m_TieltBackGroound;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    #endregion

    #region 製作入口

    #region 材質名稱

    public string SetTextList_BG
    {
        set { SetTexture(value, m_TextList_BG); }
    }

    public string SetTextList_Hero
    {
        set { SetTexture(value, m_TextList_Hero); }
    }
    #endregion

    #region 標題
    public string SetTitleText
    {
        set { m_TitleLabel.text = value; }
    }
    #endregion

    #region 按鈕回乎專叉


    /// <summary>
    /// Each assignment adds to the triggers' onClick lists rather than replacing the handler, so
    /// assigning twice leaves both handlers registered.
    /// </summary>
    public EventDelegate.Callback Callback
    {
        set {
            SetEvent(m_SelfObj, value);
            SetEvent(gameObject, value);
        }
    }

    #endregion

    #endregion

    #region 區域函式

    void Start()
    {
        // Makes sure a UIButtonScale exists, then sets it to scale this transform: unchanged on
        // hover and 95% while pressed.
        if (!gameObject.GetComponent<UIButtonScale>())
        {
            gameObject.AddComponent<UIButtonScale>();
        }
        {
            UIButtonScale _Temp = gameObject.GetComponent<UIButtonScale>();
            _Temp.tweenTarget = transform;
            _Temp.hover = Vector3.one;
            _Temp.pressed = new Vector3(0.95f, 0.95f, 0.95f);
        }
        
    }

    private void SetTexture(string iName, UITexture iITexture)
    {
        TextureManager.Load(iName, iITexture, ResourceManagement.ResAllocKind.OnDemand);
    }

    private void SetEvent(GameObject iGO, EventDelegate.Callback iCallback)
    {
        if (!iGO.GetComponent<UIEventTrigger>())
        {
            iGO.AddComponent<UIEventTrigger>();
        }

        UIEventTrigger _Temp = iGO.GetComponent<UIEventTrigger>();
        EventDelegate.Add(_Temp.onClick, iCallback);
    }
    #endregion
}
