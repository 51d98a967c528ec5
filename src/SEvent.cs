/// <summary>
/// Sub-protocols of ServerType.Event; the seven-day data answer arrives as 044_003.
/// </summary>
public enum SEvent : byte
{
	SevenDayData = 3,
}
