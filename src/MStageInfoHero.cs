/*
 * Shows one hero icon in a pre-battle formation screen, with an optional effect object used as a
 * highlight. On first use, Init builds the hero frame from UIFrame and parents it here, makes a
 * hidden copy of the effect prefab, then fills the frame as the player's warrior (level and star)
 * or as an NPC. RefreshFriend refills it from a friend's leader hero. CheckFire and SetFire toggle
 * the effect, and m_ID gates SetLeader.
 */
using UnityEngine;
using System;
/// <summary>
/// 關卡-對戰陣型戰鬥前資訊用的武將單位圖示
/// </summary>
public class MStageInfoHero : MonoBehaviour
{
    /// <summary>
    /// 有用到的參數
    /// </summary>
    private UIHeroFrame m_Frame;

    private GameObject m_Effect;
    /// <summary>
    /// Stays 0 while no hero is set; SetLeader and RefreshFriend depend on it.
    /// </summary>
    private UInt16 m_ID=0;

    [SerializeField]
    private UILabel m_Label;

    /// <summary>
    /// 第一次初始化UI
    /// </summary>
    /// <param name="iHeroID"></param>
    /// <param name="iIsPlayer"></param>
    /// <param name="iIsMask"></param>
    /// <param name="iClick"></param>
    /// <param name="iIsLv"></param>
    public void Init(UInt16 iHeroID, GameObject iEff, Boolean iIsPlayer = false, Boolean iIsMask = false, UIEventListener.VoidDelegate iClick = null, bool iIsLv = true, bool iIsColor=true)
    {
        // A zero id hides the frame and effect and returns before m_ID changes, so the previous id
        // is kept.
        if (iHeroID == 0)
        {
            if (m_Frame != null)
            {
                Extension.SetActive(m_Frame, false);
            }
            if (m_Effect != null)
            {
                m_Effect.SetActive(false);
            }
            return;
        }
        m_ID = iHeroID;
        
        if (m_Frame == null)
        {
            GameObject iWarriorFrame = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            iWarriorFrame.name = gameObject.name;
            m_Frame = iWarriorFrame.GetComponent<UIHeroFrame>();
            Extension.AddChild(gameObject, iWarriorFrame);
            Extension.LocalPostion(iWarriorFrame, Vector3.zero);
            Extension.LocalScale(iWarriorFrame, Vector3.one);
        }
        // A copy is made only when a prefab is given and none exists yet; later prefabs are
        // ignored.
        if(iEff!=null)
        if (m_Effect == null)
        {
            m_Effect = GameObject.Instantiate(iEff) as GameObject;
            Extension.AddChild(this.gameObject, m_Effect);
            Extension.LocalPostion(m_Effect, Vector3.zero);
            Extension.LocalScale(m_Effect, Vector3.one);
            m_Effect.SetActive(false);//選隊時不展示武將上的Effect效果
        }

        UInt16 iLv = 0;
        // When iIsLv is false, level 0 is passed to the frame.
        if (iIsLv)
        {
            iLv = Singleton<Warrior>.Inst.GetWarriorByID(m_ID).level;
        }
        
        if (iIsPlayer)
        {
            m_Frame.SetStageFrinedOfWar(m_ID, iIsMask, iLv,Singleton<Warrior>.Inst.GetWarriorByID(m_ID).star,iIsColor);
        }
        else
        {
            m_Frame.SetStageNPC(m_ID, iIsMask);
        }
        Extension.SetActive(m_Frame, true);
        if (iClick != null)
        {
            // Get adds a listener if needed, so a later InitOnClick finds one and leaves this
            // handler in place.
            UIEventListener.Get(m_Frame.gameObject).onClick = iClick;    //Frame事件監聽
        }

        if (m_Label != null)
        {
            m_Label.text = Text.Get(550062);
        }
    }
    public void RefreshFriend(FriendSaveData iData)
    {

        // Null data clears the id, and the icon sprite and level object are then hidden.
        if (iData != null)
        {
            // The friend's leader hero at index 0 supplies the id, level and grade.
            m_ID = iData.LeaderHero[0].HeroID;
			m_Frame.SetStageFrinedOfWar(m_ID, false, iData.LeaderHero[0].HeroLv, iData.LeaderHero[0].HeroGrade,true);
        }
        else if (iData == null)
        {
            m_ID = 0;
            m_Frame.SetStageFrinedOfWar(m_ID, false, 0, 0,true);
        }
        
        Extension.SetActive(m_Frame.m_IconSprite, m_ID == 0 ? false : true);
        m_Frame.m_LVObj.SetActive(m_ID==0?false:true);
        Extension.SetActive(m_Frame, true);
        
    }
    
    public void CheckFire(UInt32[] iFireAy)
    {
        if (m_Effect == null)
        {
            return;
        }
        Boolean fire = false;
        // The effect shows if the hero's Sect matches any entry. A hero missing from m_HeroData,
        // or an empty array, leaves it hidden.
        for (Int32 i = 0; i < iFireAy.Length; i++)
        {
            if (!Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)m_ID))
            {
                break;
            }
            if (Singleton<Data>.Inst.m_HeroData[(byte)m_ID].Sect == (byte)iFireAy[i])
            {
                fire = true;
                break;
            }
        }

        m_Effect.SetActive(fire);
    }
    public void SetFire(Boolean iActive)
    {
        if (m_Effect != null)
        {
            m_Effect.SetActive(iActive);
        }
    }
    public void DestoryEff()
    {
        if (m_Effect == null)
        {
            return;
        }
        GameObject.Destroy(m_Effect);
    }

    public void SetLeader(Boolean iActive)
    {
        // Ignored while no hero is set.
        if (m_ID <= 0)
        {
            return;
        }
        if (iActive)
        {
            m_Frame.SetLeader();
        }
        else
        {
            m_Frame.CloseLeaderPic();
        }
    }

    public void InitOnClick(UIEventListener.VoidDelegate iOnClick)
    {
        // A handler is attached only when the frame has no listener yet.
        if (m_Frame.GetComponent<UIEventListener>() == null)
        {
            Extension.AddComponent<UIEventListener>(m_Frame).onClick = iOnClick;
        }
    }
    public UInt16 GetID()
    {
        return m_ID;
    }
	public void SetFriend()
	{
		m_Frame.SetFriend();
	}
    public void SetBreakLabel(bool iActive)
    {
        Extension.SetActive(m_Label, iActive);
    }

}
