/*
 * Drives the friend-helper button in battle: it shows the friend hero's type and icon, how many
 * calls remain, a cooldown fill and glow particles, and the helper's HP bars. init binds the
 * button to the battle's friend hero, or locks (hides) it when there is none, and sets the use
 * count to its maximum. CallFriend is the gate that says whether a call is allowed. SetFriendRole
 * then records that the helper has entered and spends one use. UpdateCD runs each tick to turn the
 * cooldown into a fill amount and a phase, and UpdateHP mirrors the helper's health while it is
 * present.
 */
using UnityEngine;



public class MBtnFriend : MonoBehaviour
{
    /// <summary>
    /// Cooldown length in seconds, used only when ResetHero is given a completion time.
    /// </summary>
    private const float m_FriendCDMAX = 9.5f; //冷卻時間
    [SerializeField]
    UISprite                    m_Icon = null;                  //技能
    [SerializeField]
    UILabel                     m_CounterLabel = null;          //技能
    [SerializeField]
    UISprite                    m_CD = null;                  //真實用的技能冷卻
    [SerializeField]
    UILabel                     m_HeroType;                     //英雄類型
    private  CastDelay          m_Friend_CD;
    private bool                m_Friendisexist;
    private byte                m_F_BattleTimes_HIDE = 0;

    [SerializeField]
    UISlider                    m_HPBar;
    [SerializeField]
    UISlider                    m_HPBarUnder;

    public EBtnCDType           m_CDphase = EBtnCDType.Start;   //血條技能冷卻區 型態
    private RoleController      m_Hero;
    [SerializeField]
    GameObject[]                m_Particle;                     //技能告耗盡發光技能使用後閃光

    private bool m_IsLock_HIDE = false;
    EFeature m_Feature {
        set{
            EFeature k = value;
            // Feature values start at 1, so feature 1 reads index 0 of both lookup tables.
            string name = Text.Get(Consts.HeroTypeOneWord[(byte)k-1]);                                              //英雄類型
            m_HeroType.text = name;
            m_HeroType.color = Consts.HeroKindColor[(byte)k-1];
        }
    }
    /// <summary>
    /// 技能次數
    /// </summary>


    private byte m_F_BattleTimes
    {
        // Setting the count also refreshes the badge: above zero its parent shows the number, at
        // zero the whole badge is hidden.
        get
        {
            return m_F_BattleTimes_HIDE;
        }
        set
        {
            m_F_BattleTimes_HIDE = value;
            if (m_F_BattleTimes > 0)
            {
                m_CounterLabel.transform.parent.gameObject.SetActive(true);
                m_CounterLabel.text = m_F_BattleTimes_HIDE.ToString();
            }
            else
            {
                m_CounterLabel.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    public bool m_IsLock
    {
        get
        {
            return m_IsLock_HIDE;
        }
        set
        {
            // Locking hides the whole button, and UpdateCD, SetFillAmount and UpdateHP all return
            // early while locked.
            gameObject.SetActive(!value);
            m_IsLock_HIDE = value;
        }
    }


    void Start()
    {

    }

    public void init(byte iFriendBattle)
    {
        byte id = BattleManager.GetFriendHeroID();
        // No friend hero (ID 0) or iFriendBattle equal to 1 locks the button, and nothing below
        // this branch runs.
        if (id == 0 || iFriendBattle == 1)
        {
            m_IsLock = true;
        }
        else
        {
            m_IsLock = false;
            HeroData hd;
            if (Singleton<Data>.Inst.m_HeroData.TryGetValue(id, out hd))
            {
                m_Feature = hd.Feature;
                m_Icon.spriteName = hd.IconIndex.ToString();
            }
        else
        {
            D.Log("HeroData" + id + "Error!!");
        }
        m_F_BattleTimes = BattleManager.GetFriendHelpMaxTimes();
        if (m_Friend_CD != null)
        {
            // Moves any running cooldown's completion time to now before ResetHero below clears
            // the cooldown, the hero and the present flag.
            m_Friend_CD.completeTime = Time.time;
        }
        m_Friendisexist = false;
        m_CDphase = EBtnCDType.Ready;
        ResetHero();
 }
    }

    public void SetFriendRole()
    {
        // The helper is looked up under role key 4 in the stage's roles; one use is spent only
        // when it is found.
        if (Singleton<Stage>.Inst.roles.TryGetValue(4, out m_Hero))
        {
            m_Friendisexist = true;
            m_F_BattleTimes--;
        }
    }

    public bool CallFriend()
    {
        // A call is allowed only with uses left, no helper already on the field, and no cooldown
        // or a finished one.
        if (m_F_BattleTimes > 0 && m_Friendisexist == false)
        {
            if (m_Friend_CD == null || m_Friend_CD.complete == true)
            {
                return true;
            }
        }
        return false;
    }

    public void UpdateCD(bool iShiny)
    {
        if (m_IsLock)
        {
            return;
        }
        float fAmount = 1;
        if (m_Friend_CD != null)
        {
            if (m_Friend_CD.complete == false)
            {
                // While cooling down the fill is 1 minus the completion rate, e.g. a rate of 0.25
                // gives a fill of 0.75; with no cooldown or a finished one the fill is 0.
                fAmount = m_Friend_CD.completeRate;
            }
        }
        // With no uses left the fill is 1 - 1 = 0, so the button takes the empty Start state
        // that matches CallFriend refusing.
        if (m_F_BattleTimes == 0)
            fAmount = 1;

        SetFillAmount(1 - fAmount, iShiny);
    }

    private void SetFillAmount(float iFillAmount, bool iParticlePlay)
    {
        if (m_IsLock)
        {
            return;
        }

        m_CD.fillAmount = iFillAmount;
        // A present helper wins over the fill value; otherwise a fill of exactly 0 is Start,
        // exactly 1 is Ready, and anything between is Running. When particles are turned off, the
        // phase is always replaced by StopPartical.
        m_CDphase = (m_Friendisexist) ? EBtnCDType.FriendExsit : (m_CD.fillAmount == 0) ? EBtnCDType.Start : (m_CD.fillAmount == 1) ? EBtnCDType.Ready : EBtnCDType.Running;
        if (!iParticlePlay)
        {
            m_CDphase = EBtnCDType.StopPartical;
        }

        ParticleSystem m_Ps = null;
        if (m_Particle[0] != null)
        {
            m_Ps = m_Particle[0].GetComponent<ParticleSystem>();
        }
        switch (m_CDphase)
        {
            case EBtnCDType.FriendExsit:
                m_CD.gameObject.SetActive(false);
                m_Particle[1].SetActive(true);
                m_Particle[2].SetActive(false);
                break;
            case EBtnCDType.Ready:
                // Reaching Ready drops the cooldown and the hero through ResetHero, and also
                // refills the HP bar.
                ResetHero();
                if (iParticlePlay)
                {
                    m_Particle[0].SetActive(true);
                    if (m_Particle.Length > 1)
                    {
                        m_Particle[1].SetActive(false);
                        m_Particle[2].SetActive(true);
                        m_Particle[2].GetComponent<Animation>().Play();
                    }
                }
                break;
            case EBtnCDType.Start:
                // In Start, the glow plays only while uses remain; with none left the dark
                // cooldown mask shows and all three particle objects are off.
                if (m_F_BattleTimes != 0)
                {
                    if (m_Ps.isPlaying == false)
                        m_Ps.Play();
                    m_CD.gameObject.SetActive(false);
                }
                else
                {
                    m_CD.gameObject.SetActive(true);
                    m_Particle[0].SetActive(false);
                    m_Particle[1].SetActive(false);
                    m_Particle[2].SetActive(false);
                }


                ResetHero();
                break;
            case EBtnCDType.Running:
                m_CD.gameObject.SetActive(true);
                m_Particle[0].SetActive(false);
                if (m_Particle.Length > 1)
                {
                    m_Particle[1].SetActive(false);
                }
                break;
            case EBtnCDType.StopPartical:
                m_Particle[1].SetActive(false);
                m_Particle[2].SetActive(false);
                break;
            default:
                if (m_Particle != null && m_Ps.isStopped == false)
                {
                    m_Particle[0].SetActive(false);
                }
                break;
        }
    }

    public void ResetHero(float i_completeTime = 0)
    {
        // A nonzero time starts a 9.5 second cooldown that ends at that time; zero means no
        // cooldown, the Ready phase and a full HP bar. Both paths unbind the hero and clear the
        // present flag.
        if (i_completeTime != 0)
        {
            m_Friend_CD = new CastDelay(m_FriendCDMAX);
            m_Friend_CD.completeTime = i_completeTime;
        }
        else
        {
            m_Friend_CD = null;
            m_CDphase = EBtnCDType.Ready;
            m_HPBar.value = 1;
        }
        m_Hero = null;
        m_Friendisexist = false;
    }

    public void UpdateHP(RoleController iRoleCon = null)
    {
        if (m_IsLock)
        {
            return;
        }

        if (m_Hero != null)
        {
            // A null argument refreshes the bound hero; any other role is ignored. The under bar
            // eases to the new value over 0.5 s after a 1 s delay, so it trails the main bar as
            // damage is taken.
            if (iRoleCon == m_Hero || iRoleCon == null)
            {
                m_HPBar.value = m_Hero.hpRate;
                Holoville.HOTween.HOTween.To(m_HPBarUnder, 0.5f, new Holoville.HOTween.TweenParms().Prop("value", m_HPBar.value).Delay(1.0f));
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

}
