/// <summary>
/// Size of the range marker a skill projects on the ground (the effect's Projector).
/// </summary>
public struct ProjectionParas
{
	public float m_AspectRatio;

	public float m_OrthographicSize;
}
