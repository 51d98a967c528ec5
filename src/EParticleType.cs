/// <summary>
/// Two values: Instal is zero and the default, Upgrad is one.
/// </summary>
public enum EParticleType
{
	Instal,
	Upgrad
}
