/*
 * Pairs an item kind with an item ID for the wardrobe.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR


public class WardrobeData
{
	public EItem kind;

	public ushort itemId;
}
