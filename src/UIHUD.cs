/*
 * Manages floating HUD numbers. GetNumber takes an object from a pool, hides its label and
 * hit-status children, and tracks it with a one-second lifetime. Update counts each lifetime down
 * by frame time, and StoreNumber returns expired objects to the pool. OnLoadComplete scales and
 * offsets the HUD to cancel the UIRoot transform.
 */
using System.Collections.Generic;
using UnityEngine;
using ResourceManagement;

public class UIHUD : UIController
{
    /// <summary>
    /// Handle for one pooled number; showTime is its remaining lifetime in seconds.
    /// </summary>
    public class NumberInfo
    {
        public float showTime;
        public GameObject number = null;
        public UILabel label = null;
        public UISprite sprite = null;
        public Animation m_Animation = null;
        public UIWidget m_Block = null;
        public UIWidget m_Dodge = null;
        public UIWidget m_Destiny = null;
    }

    public Vector3 m_UIOffsetPOS { get; private set; }

    public GameObject hudObject = null;
    public GameObject hudNumberObject = null;
    public GameObjectPool hudNumberPool;

    private List<NumberInfo> numberList = new List<NumberInfo>();

    private void Start()
    {
        // The pool exists only after Start, so GetNumber depends on this having run.
        hudNumberPool = new GameObjectPool(hudNumberObject, Vector3.zero, Quaternion.identity);
    }

    void Update()
    {
        float dt = Time.deltaTime;
        // Backwards, as StoreNumber removes the item from this list.
        for (int i = numberList.Count - 1; i >= 0; i--)
        {
            numberList[i].showTime -= dt;
            if (numberList[i].showTime <= 0)
            {
                StoreNumber(numberList[i]);
            }
        }
    }

    protected override void OnLoadComplete()
    {
		if (UIRoot.list [0].FindChild ("UICamera") != null) {
			// The scale undoes the UIRoot scale and, when present, the UICamera child's scale: a
			// root scale of 0.0025 with no camera child gives a scale of 400.
			transform.localScale = Vector3.one * (1 / UIRoot.list [0].transform.localScale.x)/UIRoot.list[0].FindChild("UICamera").localScale.x;
		} else {
			transform.localScale = Vector3.one * 1 / UIRoot.list [0].transform.localScale.x;
		}

        hudObject.gameObject.SetActive(false);
        hudNumberObject.gameObject.SetActive(false);

        m_UIOffsetPOS = GameObject.Find("UIRoot").gameObject.transform.localPosition;
        // Moving by the negated root position times the new scale cancels the root's offset.
        transform.localPosition = -m_UIOffsetPOS * transform.localScale.x;
    }

    public NumberInfo GetNumber()
    {
        // Every child that shows a result starts hidden, so the caller turns on only the ones it
        // needs.
        NumberInfo info = new NumberInfo();
        info.showTime = 1;
        info.number = hudNumberPool.New();
        info.number.SetActive(true);
        info.label = info.number.GetComponentInChildren<UILabel>();
        if(info.label)
        {
            info.label.gameObject.SetActive(false);
        }

        info.m_Animation = info.number.GetComponentInChildren<Animation>();
        info.m_Block = info.number.GetComponent<UIWidget>("HitStatus/Block");
        if (info.m_Block)
        {
            info.m_Block.gameObject.SetActive(false);
        }
        info.m_Dodge = info.number.GetComponent<UIWidget>("HitStatus/Dodge");
        if (info.m_Dodge)
        {
            info.m_Dodge.gameObject.SetActive(false);
        }
        info.m_Destiny = info.number.GetComponent<UIWidget>("HitStatus/Destiny");
        if (info.m_Destiny)
        {
            info.m_Destiny.gameObject.SetActive(false);
        }

        numberList.Add(info);
        return info;
    }

    public void StoreNumber(NumberInfo info)
    {
        //改變Parent回到Pool
        info.number.transform.parent = this.transform;
        // Re-enables the children that GetNumber hid, so the object enters the pool in the same
        // state it left it.
        if (info.label)
        {
            info.label.gameObject.SetActive(true);
        }
        if (info.m_Dodge)
        {
            info.m_Dodge.gameObject.SetActive(true);
        }
        if (info.m_Block)
        {
            info.m_Block.gameObject.SetActive(true);
        }
        if (info.m_Destiny)
        {
            info.m_Destiny.gameObject.SetActive(true);
        }
        hudNumberPool.Store(info.number);
        numberList.Remove(info);
    }

    public void ClearHUDNumber()
    {
        // The count is read first and index 0 is used each time, because StoreNumber removes the
        // entry it stores.
        int count = numberList.Count;
        for(int i = 0; i < count; i++)
        {
            StoreNumber(numberList[0] );
        }
    }
    public void ShowAllHUD(bool iShowHUD)
    {
        // Hiding works through panel alpha, so the object stays active and Update keeps expiring
        // numbers while the HUD is hidden.
        if ( iShowHUD)
            GetComponent<UIPanel>().alpha = 1;
        else
            GetComponent<UIPanel>().alpha = 0;
    }
}
