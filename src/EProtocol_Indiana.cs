/// <summary>
/// 奪寶/尋寶的方式 (一次, 十連)
/// </summary>
public enum EProtocol_Indiana : byte
{
	Play_Once = 1,
	Play_Ten_Once = 2,
}
