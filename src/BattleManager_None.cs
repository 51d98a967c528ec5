
/// <summary>
/// Battle manager for the no-verification mode. Every callback is empty except leaving the stage,
/// which calls Stop.
/// </summary>
public class BattleManager_None : BattleManager
{
    public BattleManager_None()
    {
        
    }

    public override void InputRoleAction(RoleAction iAction) { }
    public override void LeaveStage(bool bSuccess) { Stop(); }
    public override void LoadStageFinish() { }
    public override void PlayAnimationFinish() { }
}
