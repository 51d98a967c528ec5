/// <summary>
/// 收到的訊息標頭; m_DwKeyID 用來辨認重複的通知
/// </summary>
public class MsgHead
{
	public uint m_DwKeyID;
}
