#if DEBUG_LEVEL_LOG
    #define DEBUG_LOG
#endif
#if DEBUG_LEVEL_ERROR
    #define DEBUG_ERROR
#endif

using UnityEngine;
using Holoville.HOTween;


public class MBtnSkill : MonoBehaviour
{
    const ushort PalticleID = 5014;
    public byte m_TriggerInfo = 0;                      //技能號碼
    [SerializeField]
    UISprite m_Sprite_Skill = null;                     //技能
    [SerializeField]
    UISprite m_Sprite_SkillCD = null;                   //技能冷卻
    [SerializeField]
    UISprite m_Sprite_Lock;                             //按鈕鎖定
    public bool m_ShowEmpty;                            //按鈕鎖定需拿掉
    public EffectReferenceHelper m_Eff;
    [SerializeField]
    GameObject[] m_Particle;                            //技能告耗盡發光技能使用後閃光
    public bool m_Hold;                                 //按住移動,放開施放技能用,一般技能用不到
    public ushort m_SKillID = 0;

    public EBtnCDType _CD;
    /// <summary>
    /// 閃光開關
    /// </summary>
    public bool Shiny
    {
        get
        {
            return false;
        }
        set
        {
        }
    }

    private bool IsLock = false;
    /// <summary>
    /// 按鈕鎖定
    /// </summary>
    public bool m_IsLock
    {
        get
        {
            return IsLock;
        }
        set
        {
            IsLock = value;
            if (m_Sprite_Lock != null)
            {
                if (m_ShowEmpty == false)
                {
                    m_Sprite_Lock.gameObject.SetActive(IsLock);
                }
                else
                {
                    if (m_ShowEmpty == true)
                        m_Sprite_Lock.gameObject.SetActive(false);
                }

                if (IsLock)
                {
                    m_Particle[0].SetActive(false);
                }
            }
        }
    }

    void Start()
    {
        m_IsLock = false;
    }


    public void CreatEff()
    {
    }

    void EffCallBack()
    {
        if (this.transform.childCount > 1)
        {
            m_Eff = this.transform.GetComponentInChildren<EffectReferenceHelper>();
            if (m_Eff == null)
            {
                D.LogError("Eff = null");
            }
        }
    }

    public void DestoryEff()
    {
    }

    /// <summary>
    /// 按住事件控制,控制角色移動等
    /// </summary>
    public void Press()
    {
        m_Hold = true;
    }
    /// <summary>
    /// 放開事件控制，控制角色移動等
    /// </summary>
    public void Release()
    {
        m_Hold = false;
    }

    /// <summary>
    /// 手動關閉粒子
    /// </summary>
    public void StopPartical()
    {
        if (m_Particle.Length > 1)
        {
            m_Particle[1].SetActive(false);
        }
    }

    public void SetFillAmount(float iFillAmount, bool iParticlePlay)
    {
        if (IsLock)
        {
            return;
        }

        m_Sprite_SkillCD.fillAmount = iFillAmount;
        _CD = (m_Sprite_SkillCD.fillAmount == 0) ? EBtnCDType.Start : (m_Sprite_SkillCD.fillAmount == 1) ? EBtnCDType.Ready : EBtnCDType.Running;

        if (m_Particle.Length == 0)
        {
            return;
        }
        ParticleSystem m_Ps = null;
        if (m_Particle[0] != null)
        {
            m_Ps = m_Particle[0].GetComponent<ParticleSystem>();
        }


        if (iParticlePlay == false)
        {
            _CD = EBtnCDType.StopPartical;
        }

        switch (_CD)
        {

            case EBtnCDType.Ready:
                if (iParticlePlay == true)
                {
                    m_Particle[0].SetActive(true);
                    if (m_Particle.Length > 1)
                    {
                        m_Particle[1].SetActive(true);
                        if (m_Particle[1].GetComponent<ParticleSystem>().isPlaying == false)
                        {
                            m_Particle[1].GetComponent<ParticleSystem>().Play();
                        }
                    }
                }
                break;
            case EBtnCDType.Start:
                m_Sprite_SkillCD.gameObject.SetActive(false);
                m_Ps.Play();
                break;
            case EBtnCDType.Running:
                m_Sprite_SkillCD.gameObject.SetActive(true);
                m_Particle[0].SetActive(false);
                if (m_Particle.Length > 1)
                {
                    m_Particle[1].SetActive(false);
                }
                break;
            case EBtnCDType.StopPartical:
                if (m_Particle.Length > 1)
                {
                    m_Particle[1].SetActive(false);
                }
                break;
            default:
                if (m_Particle != null && m_Ps.isStopped == false)
                {
                    m_Particle[0].SetActive(false);
                }
                break;
        }
    }
}
