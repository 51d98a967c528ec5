/*
 * Room component that looks up the arena controller at Start, plays the centre effect and forwards
 * reward requests to the controller.
 */
using UnityEngine;

public class MiniSArenaRoomInfo : MonoBehaviour 
{
    public CArenaController m_ArenaController;

    void Awake()
    {
    }
    
    /// <summary>
    /// The controller is looked up only when TryGetInst finds a main map instance; otherwise the
    /// field keeps its previous value.
    /// </summary>
    void Start()
    {
        //Win시 필요한 정보셋팅2
        if (CMainMapSys.TryGetInst() != null)
            m_ArenaController = CMainMapSys.GetInst().GetComponent<CArenaController>();
    }

    void Update()
    {
    }

    public void GotoCenterEffect()
    {
        //효과 생성
        CSystemEffectManager pCseManager = CSystemEffectManager.GetInst();
        CSE_ParticleAdd pParticle = (CSE_ParticleAdd)pCseManager.AddSystemEffect(new CSE_ParticleAdd(pCseManager, "Base/Effect/UI/effect_vs"));

        // A 3-second destroy timer is given the particle with TargetParticle_NoEmit and registered
        // as a system effect of its own.
        CSE_SystemEffectDestroyTime pPartilceTime = new CSE_SystemEffectDestroyTime(pCseManager, 3.0f);
        pPartilceTime.AddDestroyObject(CSE_DestroyFunctionType.TargetParticle_NoEmit, pParticle);
        pCseManager.AddSystemEffect(pPartilceTime);
    }

    public void ArenaReward()
    {
        m_ArenaController.ArenaReward();
    }
}
