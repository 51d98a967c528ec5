/// <summary>
/// None is zero and default through ClientMixed at three; MAX is four.
/// </summary>
public enum EVerifier
{
	None,
	Server,
	Client,
	ClientMixed,
	MAX
}
