using System;

namespace DataPoolForMsgPacket
{
	/// <summary>
	/// One of my arena team slots as the messages left it in the user data; a slot with a fate
	/// bond (m_IsFate not 0) is not counted as a team of mine.
	/// </summary>
	public struct SArenaPlayerInfo
	{
		public Byte m_IsFate;
	}
}
