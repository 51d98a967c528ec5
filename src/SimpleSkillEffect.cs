/// <summary>
/// One particle and sound of a skill waiting for its moment in the attack; a one-off effect is
/// dropped after it played.
/// </summary>
public class SimpleSkillEffect
{
	public ushort particleId;

	public ParticlePart particlePart;

	public ushort soundId;

	public bool playOnce;

	public SimpleSkillEffect(SkillEffect iEffect, bool iPlayOnce)
	{
		particleId = iEffect.particleId;
		particlePart = iEffect.particlePart;
		soundId = iEffect.soundId;
		playOnce = iPlayOnce;
	}
}
