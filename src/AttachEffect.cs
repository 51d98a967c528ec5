/// <summary>
/// How an effect played on a model is tied to it (the flag of its ParticlePart).
/// </summary>
public static class AttachEffect
{
	public static class LinkType
	{
		/// <summary>
		/// Follows the model's position on the floor, lying flat (ParticlePart.Floor).
		/// </summary>
		public const byte Position = 8;
	}
}
