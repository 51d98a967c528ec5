/// <summary>
/// 登入帳號種類, 以 byte 送出; 重連一律送 0 (Normal). FB 與 GUESTS 是 Facebook 與 Guest 的別名,
/// CALDERA (輸入帳號密碼登入) 是 Normal 的別名
/// </summary>
public enum EAccount : byte
{
	Normal = 0,
	Facebook,
	Guest,
	Weixin,
	GOOGLE,
	FB = Facebook,
	GUESTS = Guest,
	CALDERA = Normal,
}
