/*
 * Describes a lucky bag's kind, icon, rarity, uint name and description values, and its rewards.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR


public class VirtualLuckyBag
{
    public ELuckyBag VirtualKind;

    public ushort VirtualIcon;

    public byte VirtualRare;

    public uint VirtualName;

    public uint VirtualDescription;

    public RewardData[] RewardDataArray;
}
