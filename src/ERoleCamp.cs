/// <summary>
/// None zero, Friend one, Enemy two; MAX three equals the member count.
/// </summary>
public enum ERoleCamp
{
	None,
	Friend,
	Enemy,
	MAX
}
