/// <summary>
/// Success is zero and default; Fail, Continue and Branch are one to three.
/// </summary>
public enum EPhaseConditionKind
{
	Success,
	Fail,
	Continue,
	Branch
}
