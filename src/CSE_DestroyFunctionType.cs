/// <summary>
/// How a timed destroy removes its target.
/// </summary>
public enum CSE_DestroyFunctionType
{
	/// <summary>
	/// The particle stops emitting and goes once its particles have died out.
	/// </summary>
	TargetParticle_NoEmit,
}
