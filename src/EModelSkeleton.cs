/// <summary>
/// Skeleton numbers as in ESkeleton: Big, Man and Woman (1 to 3) come before the first warrior
/// skeleton.
/// </summary>
public enum EModelSkeleton : byte
{
	Warrior_S = 4
}
