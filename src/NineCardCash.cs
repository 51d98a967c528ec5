/// <summary>
/// Sends a card number and password to the server in one packet that starts with byte 3.
/// </summary>
public class NineCardCash : Singleton<NineCardCash>
{
    public void Pay(string iCardNo, string iPassword)
    {
        Packet aPacket = new Packet();
        aPacket.Add((byte)3);
        aPacket.Add(iCardNo);
        aPacket.Add(iPassword);
        ClientSocket.Send((byte)2, (byte)102, aPacket, true, true);
    }
}
