/// <summary>
/// Where on a model an effect is placed; flag bits are 1-based as in Function.GetFlag.
/// </summary>
public struct ParticlePart
{
	public byte flag;

	/// <summary>
	/// Bit 4 (value 8): the effect is attached to the model's bone center.
	/// </summary>
	public bool Floor
	{
		get
		{
			return Function.GetFlag(flag, 4);
		}
	}
}
