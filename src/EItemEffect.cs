/// <summary>
/// Kinds of an item's first effect that decide what selling it as junk gives.
/// </summary>
public enum EItemEffect : sbyte
{
	get_money,
	get_exp_to_character
}
