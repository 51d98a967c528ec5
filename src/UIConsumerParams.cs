/// <summary>
/// The two custom parameters that Mall.Send_UIConsume sends with each consume.
/// </summary>
public class UIConsumerParams
{
	public uint params1;
	public uint params2;

	public UIConsumerParams(uint iParams1, uint iParams2 = 0)
	{
		params1 = iParams1;
		params2 = iParams2;
	}

	// A single consume's parameters may be passed where the array is asked for.
	public static implicit operator UIConsumerParams[](UIConsumerParams iParams)
	{
		return new UIConsumerParams[] { iParams };
	}
}
