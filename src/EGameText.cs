/// <summary>
/// Text table ids, named after the screen that shows them; each value is the id in its name.
/// </summary>
public enum EGameText : uint
{
	Text_Common_2073 = 2073,
	Text_UITransport_550075 = 550075,
	Text_UITransport_550076 = 550076,
	Text_UITransport_550077 = 550077,
	Text_UITransport_550078 = 550078,
	Text_UITransport_550081 = 550081,
	Text_UITransport_550083 = 550083,
	Text_UITransport_550085 = 550085,
	Text_UITransport_550100 = 550100,
	Text_UITransport_550101 = 550101,
	Text_UITransport_550102 = 550102,
	Text_UITransport_550115 = 550115,
	Text_UITransport_550124 = 550124,
	Text_UITransport_550125 = 550125,
	Text_UITransport_550130 = 550130,
	Text_UITransport_550131 = 550131,
	Text_UITransport_550137 = 550137,
	Text_UITransport_550152 = 550152,
}
