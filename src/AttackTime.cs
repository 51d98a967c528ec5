/// <summary>
/// Time points (Time.time) of the running attack; 0 means not scheduled.
/// </summary>
public struct AttackTime
{
	public float Hit;

	public float End;

	public float MoveBegin;
}
