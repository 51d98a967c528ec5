/*
 * Battle manager for server verification. It reports stage load and animation end to the server,
 * sends role actions as packets, and keeps the player's city position up to date.
 */
using UnityEngine;

public class BattleManager_ServerVerify : BattleManager
{
    public BattleManager_ServerVerify()
    {
       
    }

    #region 战斗逻辑相关
    public override void LoadStageFinish()
    {
        // Stage kinds None and CreateRole skip the two load messages. Every other kind sends
        // message 4/11 and then the player's city position as 4/2.
        if (!Singleton<Stage>.Inst.kind.In(EStage.None, EStage.CreateRole))
        {
            ClientSocket.Send(4, 11);
            Packet packet = new Packet();
            packet.Add(Singleton<Role>.Inst.PosInCity.ToHEVector3());
            ClientSocket.Send(4, 2, packet);
        }

        m_PhaseState = EPhaseState.Ready;
    }

    public override void ReSendLoadStageFinish()
    {
        // Resends only once loading has passed. While the phase is Loading nothing is sent.
        if (m_PhaseState != EPhaseState.Loading)
        {
            LoadStageFinish();
        }
    }

    public override void PlayAnimationFinish()
    {
        ClientSocket.Send((byte)10, (byte)3);
    }

    public override void LeaveStage(bool bSuccess)
    {
        Stop();
    }

    public override void InputRoleAction(RoleAction iAction)
    {
        if (iAction.m_ProtocolIndex != ProtocolIndex.None)
        {
            iAction.SendPacket();
        }

        // Copying the player's moves into PosInCity makes the next LoadStageFinish report the
        // latest position.
        if (iAction is RoleAction_PlayerMove && iAction.m_Actor == Singleton<Stage>.Inst.player)
        {
            Singleton<Role>.Inst.PosInCity = iAction.m_Actor.position;
        }
    }
    #endregion
}
