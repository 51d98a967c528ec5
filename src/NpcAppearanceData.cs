public class NpcAppearanceData
{
	public static bool AnalysePacket(Packet packet, out NpcAppearanceData data, out System.Collections.Generic.List<ushort> status, out UnityEngine.Vector3 position)
	{
		data = null; status = null; position = default(UnityEngine.Vector3);
		return false;
	}
}
