/*
 * Drives one party member's button in battle: its HP bars, a cooldown mask taken from a shared
 * hero frame, a selection scale and a hotkey trigger. An initBtn overload binds the button to a
 * role in the stage's roles and builds the frame child on first use. UpdateHP and Check_Die follow
 * that role's health, and the first HP bar reaching 0 marks the button dead. OnBtnClick sends
 * m_TriggerInfo to the player's AI as a hotkey, and dead buttons ignore clicks and fill updates.
 */
using UnityEngine;


public class MBtnRole : MonoBehaviour
{

    private UIHeroFrame m_BaseFrame;
    public byte        m_TriggerInfo = 0;                  //技能號碼
    public EffectReferenceHelper m_Eff;
    public  ESect m_Sect;
    public bool m_isDead = false;
    UISprite            RoleCD;

    [SerializeField]
    UISlider            m_HPBar;
    [SerializeField]
    UISlider            m_HPBarUnder;

    private RoleController  m_Hero;
    private bool            m_PVP = true;

    private bool _m_Selected = false;
    /// <summary>
    /// Selected buttons are drawn at full scale and unselected ones at 80%.
    /// </summary>
    Vector3 m_Select = new Vector3(1.0f,1.0f,1.0f);
    Vector3 m_UnSelect = new Vector3(0.8f,0.8f,0.8f);
    public bool m_IsLock = false;

   public void UpdateHP(RoleController iRoleCon)
    {
        // Dead buttons keep their last HP values; a null argument refreshes the bound hero.
        if (m_Hero != null && m_isDead == false)
        {
            if (iRoleCon == m_Hero || iRoleCon == null)
            {
                m_HPBar.value = m_Hero.hpRate;
                Holoville.HOTween.HOTween.To(m_HPBarUnder, 0.5f, new Holoville.HOTween.TweenParms().Prop("value", m_HPBar.value).Delay(1.0f));
            }
        }
    }
    /// <summary>
    /// Resets only the main bar to full; the under bar is left as it is.
    /// </summary>
    public void UpdateHP()
    {
        m_HPBar.value = 1;
    }
    public void CheckR_PVP()
    {
        if(m_Hero == null)
        {
            gameObject.SetActive(false);
        }
    }

    public void Check_Die()
    {

        // Death is judged from the displayed bar reaching exactly 0, not from the role itself. The
        // button is unbound and the cooldown mask is filled; in PVP the frame's mask object is
        // shown, and otherwise a selected button asks UIBattle to move on.
        if(m_HPBar.value ==0)
        {
            m_isDead = true;
            m_Hero = null;
            RoleCD.fillAmount = 1;
            if(m_PVP){
                 m_BaseFrame.m_MaskObj.SetActive(true);
                 m_Hero = null;
                }
            else
            {
                if (Select==true)
                    UIs.GetUI<UIBattle>().ChangeToNEXT();
            }

        }
    }

    public bool Select
    {
        get { return _m_Selected;}
        set 
        { 
                // While locked, neither the scale nor the stored flag changes.
                if(m_IsLock==false)
                {
                    base.gameObject.LocalScale(value?m_Select:m_UnSelect);
                _m_Selected= value;  
                }
        }
    }

    void Start()
    {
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


    public EGender GetHeroGender() {

        if (m_Hero != null) {
            return m_Hero.appearance.gender;
        }

        // EGender.Max is returned when no role is bound.
        return EGender.Max;
    }

    public bool setCamera()
    {
        // The camera follows only a bound, living hero on the attacker side.
        if(m_Hero != null && m_Hero.isDead==false && m_Hero.force == (byte)Force.EForce.Attacker)
        {
            Singleton<Stage>.Inst.SetCamera(true,m_Hero);
            return true;    
        }
        
        return false;
    }
    public void initBtn(uint iRoleID, WarriorIconData i_WID = default(WarriorIconData),bool i_PVP = true, ESect isect = ESect.Max)
    {


        m_PVP = i_PVP;
        // The sect is stored only for non-PVP buttons.
        if (!i_PVP)
        {
            m_Sect = isect;
        }
        // The hero frame is created once and reused on later calls; m_TriggerInfo 1 marks the
        // button as the leader.
        if (m_BaseFrame == null)
        {
            GameObject obj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            obj.name = gameObject.name;
            m_BaseFrame = obj.GetComponent<UIHeroFrame>();
            gameObject.AddChild(obj);
            // 设置位置
            obj.LocalPostion(Vector3.zero);
            obj.LocalScale(Vector3.one);
            RoleCD = m_BaseFrame.m_MaskObj.GetComponent<UISprite>();
            if (m_TriggerInfo == 1)
            {
                m_BaseFrame.SetLeader();
            }
        }
        // An icon of 0 leaves the frame's head image as it was.
        if (i_WID.Icon != 0)
        {
            m_BaseFrame.SetPVPHeadBTN(i_WID, m_PVP);
        }
        m_BaseFrame.gameObject.SetActive(true);
        m_IsLock = false;
        m_isDead = false;

        gameObject.SetActive(true);
        if (Singleton<Stage>.Inst.roles.ContainsKey(iRoleID))
        {
            m_Hero = Singleton<Stage>.Inst.roles[iRoleID];
        }
        else
        {
            m_Hero = null;
        }
        m_HPBarUnder.value = 1;
        UpdateHP();
    }



    public void initBtn(uint iRoleID, WarriorSaveData iWD)
    {
        ESect sect = ESect.Max;
        // Passing ESect.Max makes the other overload treat the button as PVP.
        initBtn(iRoleID,sect, iWD);
    }
    public void initBtn(uint iRoleID, ESect isect, WarriorSaveData iWD)
    {
        m_PVP = false;
        if (m_BaseFrame == null)
        {
            GameObject obj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            obj.name = gameObject.name;
            m_BaseFrame = obj.GetComponent<UIHeroFrame>();
            gameObject.AddChild(obj);
            // 设置位置
            obj.LocalPostion(Vector3.zero);
            obj.LocalScale(Vector3.one);
            RoleCD = m_BaseFrame.m_MaskObj.GetComponent<UISprite>();
            if (m_TriggerInfo == 1)
            {
                m_BaseFrame.SetLeader();
            }
        }
        if (isect == ESect.Max)
        {
            m_PVP = true;

            //防止觀看戰鬥戰報時, 沒有ESect使頭像無法秀出,聲明忽略==>並視為PVP
        }
        m_BaseFrame.SetBattleHeadBTN(iWD, m_PVP);

        
        m_IsLock = false;
        m_isDead = false;
        gameObject.SetActive(true);
        m_Sect= isect;
        m_Hero = null;
        // PVP starts with full bars and an empty cooldown mask. Non-PVP copies the role's current
        // HP rate to both bars, so the under bar does not ease down from full.
        if (m_PVP)
        {
            m_HPBar.value = 1;
            m_HPBarUnder.value = 1;
            RoleCD.fillAmount = 0;
            if (Singleton<Stage>.Inst.roles.ContainsKey(iRoleID))
            {
                m_Hero = Singleton<Stage>.Inst.roles[iRoleID];
            }
        }
        else
        {
            UpdateHP();
            if (Singleton<Stage>.Inst.roles.ContainsKey(iRoleID))
            {
                m_Hero = Singleton<Stage>.Inst.roles[iRoleID];
                m_HPBar.value = m_Hero.hpRate;
                m_HPBarUnder.value = m_HPBar.value;
            }
        }
    }

    public void CloseBtn()
    {
        m_IsLock = true;
        this.gameObject.SetActive(false);
    }

    public void SetFillAmount(float iFillAmount)
    {
        // Updates are ignored while locked, after death, or before initBtn has created the mask.
        if (m_IsLock || m_isDead || RoleCD == null)
        {
            return;
        }
        RoleCD.fillAmount = iFillAmount;
    }

    public void OnBtnClick()
    {
        // Clicks do nothing without a player, a player AI, or while the button is dead.
        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }

        if (Singleton<Stage>.Inst.player.AI == null)
        {
            return;
        }

        if (m_isDead)
        {
            return;
        }
        D.Log("Use SKill ID = " + m_TriggerInfo);
        Singleton<Stage>.Inst.player.AI.UseHotKey(m_TriggerInfo);
    }
}
