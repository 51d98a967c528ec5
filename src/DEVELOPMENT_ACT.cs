/// <summary>
/// 活動表 (m_DactivityData) 中的活動ID; 拼酒與 EActivityType.PinJiu 相同
/// </summary>
public enum DEVELOPMENT_ACT : byte
{
	PinJiu = 3,
	REPEATINGLogin = 43,
}
