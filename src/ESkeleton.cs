/// <summary>
/// Big, Man and Woman are one to three; each Animator suffix equals its value, twelve to fifteen
/// are unused, and MAX aliases Animator_00031 at thirty-one.
/// </summary>
public enum ESkeleton : byte
{
	Big = 1,
	Man = 2,
	Woman = 3,
	Animator_00004 = 4,
	Animator_00005 = 5,
	Animator_00006 = 6,
	Animator_00007 = 7,
	Animator_00008 = 8,
	Animator_00009 = 9,
	Animator_00010 = 10,
	Animator_00011 = 11,
	Animator_00016 = 16,
	Animator_00017,
	Animator_00018,
	Animator_00019,
	Animator_00020,
	Animator_00021,
	Animator_00022,
	Animator_00023,
	Animator_00024,
	Animator_00025,
	Animator_00026,
	Animator_00027,
	Animator_00028,
	Animator_00029,
	Animator_00030,
	Animator_00031,
	MAX = 31
}
