/// <summary>
/// Null and NULL alias None at zero; StateInitOK aliases Ready at three.
/// </summary>
public enum EPhaseState
{
	None,
	Loading,
	PlayAnimation,
	Ready,
	Running,
	DelayEnd,
	Null = None,
	NULL = None,
	StateInitOK = Ready
}
