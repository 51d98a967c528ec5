/*
 * Runs a separate camera for scripted close-ups: a boss entrance in PLAY_CloseUP and skill shots
 * in the two SKill_CloseUP overloads. Each run sets m_PlayType before starting SetOnlySee, which
 * reads it to pick the culling mask and moves chosen objects and AttachedEffects onto close-up
 * layers, recording their old layers in two queues shared by all runs. Nothing restores them until
 * AfterPlayEnd, called from WaitBack or WaitBackSKILL, drains the queues, detaches the camera and
 * resets m_PlayType, the value a pending PLAY_CloseUP polls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BOSSCam : MonoBehaviourEx
{
    private const float BOSSView = 30f;
    private const float SkillView = 65f;
    [SerializeField]
    UnityEngine.Camera m_CloseUPCamera;

    private enum CloseUp_Type
    {
        none,
        BOSSShow,
        Skill,
        GC_Skill
    }
    /// <summary>
    /// none means idle; each play method sets another value and only AfterPlayEnd resets it.
    /// </summary>
    private CloseUp_Type m_PlayType;
    private RoleController m_Role;

    /// <summary>
    /// Element 0 is the mask for BOSSShow, element 1 for Skill and GC_Skill, so both must be set.
    /// </summary>
    [SerializeField]
    LayerMask[] m_onlyShowMask = new LayerMask[2];

    /// <summary>
    /// Seconds; SKill_CloseUP overwrites both from milliseconds, and WaitBackSKILL waits m_First
    /// before Camera01b and m_Secend before ending.
    /// </summary>
    [SerializeField]
    float m_First = 2.8f;
    [SerializeField]
    float m_Secend = 2f;

    float m_TotlePlayTime_BossDebut = 5f;

    /// <summary>
    /// Objects SetOnlySee re-layered, each paired with its earlier layer; AfterPlayEnd dequeues all
    /// of them to restore them.
    /// </summary>
    Queue<KeyValuePair<GameObject, int>> preObjLayerAy = new Queue<KeyValuePair<GameObject, int>>();

    Queue<KeyValuePair<AttachedEffects, int>> m_AE_Q = new Queue<KeyValuePair<AttachedEffects, int>>();

    void Start()
    {
        m_CloseUPCamera.enabled = false;
    }
    public IEnumerator PLAY_CloseUP()
    {
        // Waits, polling every 0.2 seconds plus a frame, until any earlier close-up's AfterPlayEnd
        // has reset m_PlayType.
        while (m_PlayType != CloseUp_Type.none)
        {
            yield return new WaitForSeconds(0.2f);
            yield return null;
        }

        RoleController _BOSS = Singleton<Stage>.Inst.GeneralRoleController;
        UIs.GetUI<UIHUD>().ShowAllHUD(false);
        {
            UIBattle _uiBattle = UIs.GetUI<UIBattle>();
            _uiBattle.ChatBtnShow(false);
            if (_uiBattle != null && _uiBattle.isVisible)
            {
                _uiBattle.UpdateGeneralRoleAppear();
            }
            _uiBattle.m_Alpha = false;
            _uiBattle.ShowBOSSNAME(_BOSS.RoleName);
        }
        m_CloseUPCamera.fieldOfView = BOSSView;
        m_PlayType = CloseUp_Type.BOSSShow;

        List<GameObject> _VisibleList = new List<GameObject>();
        List<GameObject> _UnVisibleList = new List<GameObject>();

        foreach (var _Role in Singleton<Stage>.Inst.roles)
        {
            if (_Role.Value != _BOSS)
            {
                _UnVisibleList.AddRange(Effect.GetEffectsByOwnerId(_Role.Value.roleId));
            }
        }
        if (_BOSS && _BOSS.m_ModelController)
        {
            // The renderer may not exist yet, and its GameObject must be re-layered, so this
            // yields frame by frame until it does.
            while (_BOSS.m_ModelController.renderer == null)
            {
                yield return null;
            }
            _VisibleList.Add(_BOSS.m_ModelController.renderer.gameObject);
            _VisibleList.AddRange(Effect.GetEffectsByOwnerId(_BOSS.roleId));
        }

        _BOSS.transform.rotation = new Quaternion(0, 180, 0, 0);

        List<AttachedEffects> _AE_L = new List<AttachedEffects>();
        AttachedEffects _AE = _BOSS.GetComponent<AttachedEffects>();
        _AE_L.Add(_AE);
        if (_BOSS != null)
        {
            UnityEngine.Projector[] _ProAy = _BOSS.GetComponentsInChildren<UnityEngine.Projector>();

            for (int i = 0; i < _ProAy.Length; i++)
            {
                if (_ProAy[i] != null)
                {
                    _VisibleList.Add(_ProAy[i].gameObject);
                }
            }
        }
        // Both start together with the same duration; m_PlayType is already BOSSShow, so the mask
        // comes from m_onlyShowMask[0].
        CoroutineMgr.StartCoroutineEx(SetOnlySee(_UnVisibleList.ToArray(), 14, m_TotlePlayTime_BossDebut));

        CoroutineMgr.StartCoroutineEx(SetOnlySee(_VisibleList.ToArray(), 12, m_TotlePlayTime_BossDebut, _AE_L.ToArray()));

        transform.parent = _BOSS.m_ModelController.transform;
        _BOSS.m_ModelController.SetModelMotion(EModelMotionKind.Show, 20f);
        GetComponent<Animation>().Play("Camera02a");
        m_CloseUPCamera.enabled = true;
        while (GetComponent<Animation>().IsPlaying("Camera02a"))
        {
            yield return null;
        }
        yield return WaitBack();
    }

    /// <summary>
    /// Records and changes layers, then only waits: the end time is fixed on entry, e.g. i_time 5
    /// at Time.time 12 ends at 17, and nothing is restored when it finishes. AttachedEffects always
    /// get targetLayer 12 whatever i_Layer is; null entries are skipped and not queued.
    /// </summary>
    public IEnumerator SetOnlySee(GameObject[] i_objAy, int i_Layer, float i_time, AttachedEffects[] i_AEay = null)
    {
        float _endTime = Time.time + i_time;
        if (i_AEay != null)
        {
            foreach (AttachedEffects Value in i_AEay)
            {
                int preLayer = Value.targetLayer;
                m_AE_Q.Enqueue(new KeyValuePair<AttachedEffects, int>(Value, preLayer));
                Value.targetLayer = 12;
            }
        }
        switch (m_PlayType)
        {
            case CloseUp_Type.BOSSShow:
                m_CloseUPCamera.cullingMask = m_onlyShowMask[0];
                break;
            case CloseUp_Type.Skill:
            case CloseUp_Type.GC_Skill:
                m_CloseUPCamera.cullingMask = m_onlyShowMask[1];
                break;
        }

        if (i_objAy != null)
        {
            for (int i = 0; i < i_objAy.Length; i++)
            {
                if (i_objAy[i] != null)
                {
                    int preLayer = i_objAy[i].layer;
                    preObjLayerAy.Enqueue(new KeyValuePair<GameObject, int>(i_objAy[i], preLayer));
                    i_objAy[i].layer = i_Layer;
                }
            }
        }

        while (Time.time < _endTime)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Undoes a close-up: disables the camera, reparents it under roleRoot, restores m_Alpha and
    /// drains both queues in the order the layers were changed. Resetting m_PlayType last releases
    /// a waiting PLAY_CloseUP.
    /// </summary>
    void AfterPlayEnd()
    {
        m_CloseUPCamera.enabled = false;
        transform.parent = Singleton<Stage>.Inst.roleRoot.transform;
        {
            UIBattle _uiBattle = UIs.GetUI<UIBattle>();
            if (_uiBattle != null)
            {
                _uiBattle.m_Alpha = true;
            }

        }
        while (preObjLayerAy.Count > 0)
        {
            KeyValuePair<GameObject, int> data = preObjLayerAy.Dequeue();
            // Unity's null check also catches destroyed objects, so those are dropped instead of
            // written.
            if (data.Key != null)
            {
                data.Key.layer = data.Value;
            }
        }
        while (m_AE_Q.Count > 0)
        {
            KeyValuePair<AttachedEffects, int> data = m_AE_Q.Dequeue();
            if (data.Key != null)
            {
                data.Key.targetLayer = data.Value;
            }
        }
        m_PlayType = CloseUp_Type.none;
    }

    /// <summary>
    /// After a one-second pause, restores layers and camera, then shows the HUD and chat button
    /// again and hides the boss name.
    /// </summary>
    IEnumerator WaitBack()
    {
        yield return new WaitForSeconds(1f);
        AfterPlayEnd();
        UIs.GetUI<UIHUD>().ShowAllHUD(true);

        UIBattle _UIBa = UIs.GetUI<UIBattle>();
        _UIBa.ChatBtnShow(true);
        _UIBa.BOSSNameHide();

    }
    /// <summary>
    /// Player skill close-up. Delays come in milliseconds: 1500 and the default 500 give m_First
    /// 1.5 and m_Secend 0.5, so layers stay changed for 2 seconds. Unlike PLAY_CloseUP it does not
    /// wait for m_PlayType to be none.
    /// </summary>
    public void SKill_CloseUP(float i_FirstDelay, float i_SecendDelay = 500)
    {
        m_First = i_FirstDelay / 1000;
        m_Secend = i_SecendDelay / 1000;


        {
            UIBattle _UIBa = UIs.GetUI<UIBattle>();
            _UIBa.ChatBtnShow(false);
        }

        List<GameObject> _VisibleList = new List<GameObject>();
        List<GameObject> _UnVisibleList = new List<GameObject>();
        RoleController m_Player = Singleton<Stage>.Inst.player;

        List<AttachedEffects> _AE_L = new List<AttachedEffects>();

        m_CloseUPCamera.fieldOfView = SkillView;
        m_PlayType = CloseUp_Type.Skill;

        transform.parent = m_Player.m_ModelController.transform;


        // Player-owned roles other than the player, when they have a renderer, have it moved to
        // layer 10; every other role adds its AttachedEffects and its effects to the layer-12 set.
        foreach (var _Role in Singleton<Stage>.Inst.roles)
        {
            if (_Role.Value.ownerIsPlayer && _Role.Value != m_Player && _Role.Value.m_ModelController.renderer)
            {
                _UnVisibleList.Add(_Role.Value.m_ModelController.renderer.gameObject);
            }
            else
            {
                AttachedEffects _AE = _Role.Value.GetComponent<AttachedEffects>();
                _AE_L.Add(_AE);
                _VisibleList.AddRange(Effect.GetEffectsByOwnerId(_Role.Value.roleId));
            }
        }
        {
            UIBattle _uiBattle = UIs.GetUI<UIBattle>();
            _uiBattle.m_Alpha = false;
        }
        GetComponent<Animation>().Play("Camera01a");
        m_CloseUPCamera.enabled = true;

        CoroutineMgr.StartCoroutineEx(SetOnlySee(_VisibleList.ToArray(), 12, m_First + m_Secend, _AE_L.ToArray()));
        CoroutineMgr.StartCoroutineEx(SetOnlySee(_UnVisibleList.ToArray(), 10, m_First + m_Secend));

        CoroutineMgr.StartCoroutineEx(WaitBackSKILL());
    }

    /// <summary>
    /// Close-up around iRole: the camera follows its transform, every role's AttachedEffects go to
    /// layer 12 and only effects found by iRole.ownerId are re-layered; nothing is hidden, and chat
    /// and m_Alpha are left alone.
    /// </summary>
    public void SKill_CloseUP(RoleController iRole, float i_FirstDelay, float i_SecendDelay = 500)
    {
        m_Role = iRole;
        m_First = i_FirstDelay / 1000;
        m_Secend = i_SecendDelay / 1000;

        List<GameObject> _VisibleList = new List<GameObject>();
        List<AttachedEffects> _AE_L = new List<AttachedEffects>();

        m_CloseUPCamera.fieldOfView = SkillView;

        m_PlayType = CloseUp_Type.GC_Skill;

        transform.parent = iRole.transform;


        foreach (var _Role in Singleton<Stage>.Inst.roles)
        {
            AttachedEffects _AE = _Role.Value.GetComponent<AttachedEffects>();
            _AE_L.Add(_AE);
        }
        _VisibleList.AddRange(Effect.GetEffectsByOwnerId(iRole.ownerId));
        GetComponent<Animation>().Play("Camera01a");
        m_CloseUPCamera.enabled = true;

        CoroutineMgr.StartCoroutineEx(SetOnlySee(_VisibleList.ToArray(), 12, m_First + m_Secend, _AE_L.ToArray()));

        CoroutineMgr.StartCoroutineEx(WaitBackSKILL());
    }

    /// <summary>
    /// Waits m_First, plays Camera01b, waits m_Secend, then moves the featured owner's effects
    /// still on layer 12 to layer 0 before AfterPlayEnd. Queued effects are then reset to their
    /// recorded layers, so layer 0 only lasts for effects not in the queue.
    /// </summary>
    IEnumerator WaitBackSKILL()
    {
        yield return new WaitForSeconds(m_First);
        GetComponent<Animation>().Play("Camera01b");
        yield return new WaitForSeconds(m_Secend);
        UIBattle _UIBa = UIs.GetUI<UIBattle>();
        if (_UIBa)
        {
            _UIBa.ChatBtnShow(true);
            _UIBa.SkillinfoBack();
        }
        List<GameObject> _VisibleList = new List<GameObject>();

        if (m_PlayType == CloseUp_Type.GC_Skill)
        {
            if (m_Role == null)
            {
                // Ends the close-up without moving any effects to layer 0.
                AfterPlayEnd();
                yield break;
            }
            _VisibleList.AddRange(Effect.GetEffectsByOwnerId(m_Role.ownerId));
        }
        else
        {
            _VisibleList.AddRange(Effect.GetEffectsByOwnerId(Singleton<Stage>.Inst.player.roleId));
        }

        if (_VisibleList != null)
        {
            for (int i = 0; i < _VisibleList.Count; i++)
            {
                if (_VisibleList[i] != null && _VisibleList[i].layer == 12)
                {
                    _VisibleList[i].layer = 0;
                }
            }
        }
        AfterPlayEnd();

    }
}
