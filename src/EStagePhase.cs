/// <summary>
/// Now is zero, Next_Success one, Next_Fail two; MAX is three.
/// </summary>
public enum EStagePhase
{
	Now,
	Next_Success,
	Next_Fail,
	MAX
}
