/*
 * Shows a posed 3D model for a pre-battle stage screen, either the player's lead warrior or an
 * NPC, along with one weapon particle. InitData picks the star and model id, from the deploy
 * team's first hero, an activity's master team or a given NPC id. It then assigns m_ModelID, whose
 * setter creates Appearance and ModelController lazily, picks the animator by gender, starts
 * UpdateBody and lights the particle. DestoryModel sets the id to zero and hides that particle.
 */
using UnityEngine;
using System;

/// <summary>
/// 關卡-對戰陣型戰鬥前資訊用的 3D Model
/// </summary>
public class MStageInfo3DModle : MonoBehaviour
{
    public enum EType
    {
        Player,
        NPC
    }

    /// <summary>
    /// Must be set before m_ModelID, since the setter reads it. Appearance is built only once, so
    /// its model kind stays as the first type used.
    /// </summary>
    private EType m_Type;

    /// <summary>
    /// 有用到的參數
    /// </summary>
    [SerializeField]
    private GameObject m_ModelRoot;

    //模型
    public UInt16 m_ModelID { get { return ModelID; } set { ModelID = value; if (ModelID > 0) { if (m_Appearance == null) { m_Appearance = new Appearance(0, (m_Type == EType.Player) ? EModelKind.Hero : EModelKind.NPC, ModelID); } m_Appearance.m_DataIndex = ModelID; m_Appearance.star = m_Star; m_Appearance.AnimControllerName = (m_Appearance.gender == EGender.Boy) ? "Animator_00010" : "Animator_00011"; if (m_ModelController == null) { m_ModelController = m_ModelRoot.AddComponent<ModelController>(); } m_ModelController.enabled = true; CoroutineMgr.StartCoroutineEx(m_ModelController.UpdateBody(m_ModelController.transform, m_Appearance, EModelUseKind.User2D, EModelMotionKind.Pose, (m_Type == EType.Player) ? 1 : 2)); SetWeaponParitcle(); } else if (ModelID == 0 && m_ModelController != null && m_ModelController.m_Model != null) { ModelID = 0; m_ModelController.Clear(); m_ModelController.enabled = false; GameObject.Destroy(m_ModelController.m_Model); } } }
    private UInt16 ModelID;

    //Model顯示
    //模型三大件：容器、ModelController、數據
    private Appearance m_Appearance;
    private ModelController m_ModelController;
    
    private Byte m_Star;//星級

    [SerializeField]
    private GameObject[] m_ParitcleAy=new GameObject[4];
    private Byte m_ParitcleIndex;
    public void InitData(EType iType,UInt16 iNpcID=0,ETeamIndex iTeam= ETeamIndex.Stage)
    {
        gameObject.SetActive(true);
        UInt16 iWarriorID = 0;
        m_Type = iType;
        if (iType == EType.Player)
        {
            iWarriorID = (UInt16)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(Byte)iTeam].HeroIDAy[0];
            WarriorSaveData data = Singleton<Warrior>.Inst.GetWarriorByID(iWarriorID);
            m_Star = data.star;
            m_ModelID = data.npcId;
        }
        else
        {
            m_ModelID = iNpcID; 
        }
    }
    public void InitData(EActivityType i_ActivityID = EActivityType.None)
    {
        gameObject.SetActive(true);
        UInt32 iWarriorID = 0;
        m_Type = EType.Player;
        uint[] team = Singleton<Team>.Inst.GetMasterTeam(i_ActivityID);
        // An empty master team falls back to warrior id 0.
        if (team.Length > 0)
        {
            iWarriorID = team[0];
        }
        WarriorSaveData data = Singleton<Warrior>.Inst.GetWarriorByID((UInt16)iWarriorID);
        m_Star = data.star;
        m_ModelID = data.npcId;
    }
    private void SetWeaponParitcle()
    {
        
        for (int i = 0; i < 4; i++)
        {
            m_ParitcleAy[i].SetActive(false);
        }
        // Weapon values 1 to 4 map to slots 0 to 3; for example, weapon 2 lights slot 1. All four
        // slots are hidden first, so only one shows.
        m_ParitcleIndex = (Byte)((Byte)m_Appearance.weapon - 1);
        
        m_ParitcleAy[(Byte)m_ParitcleIndex].SetActive(true);
    }
    public void DestoryModel()
    {
        m_ModelID = 0;
        // Hides the slot chosen by the last SetWeaponParitcle call.
        m_ParitcleAy[(Byte)m_ParitcleIndex].SetActive(false);
    }

}
