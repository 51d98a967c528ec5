/*
 * Keeps the Top50 list and the rank numbers for the leaderboard. Send_Leaderboard requests one
 * kind by its byte value through 19-3, and LeaderBoard_OnLink opens the window once the list has
 * arrived. Reset clears the list, the kind and both rank numbers.
 */
using System;
using System.Collections.Generic;

/// <summary>排行榜 Top50 (協定 19-3)</summary>
public class Leaderboard : Singleton<Leaderboard>
{
	/// <summary>競技場的排行種類, 與 EOtherTeamIndex 的值相同</summary>
	public enum RankInfo : byte
	{
		None,
		Arena3,
		Arena6,
		Arena9,
	}

	public List<LeaderboardSaveData> Top50List = new List<LeaderboardSaveData>();

	public byte RankKind = 0;

	/// <summary>上次與目前的名次</summary>
	public ushort OldRankID = 0;

	public ushort RankID = 0;

	public void Reset()
	{
		Top50List.Clear();
		RankKind = 0;
		OldRankID = 0;
		RankID = 0;
	}

	public void Send_Leaderboard(RankInfo iKind)
	{
		Packet packet = new Packet();
		packet.Add((byte)iKind);
		ClientSocket.Send(19, 3, packet);
	}

	/// <summary>收到名單後開啟排行榜</summary>
	public void LeaderBoard_OnLink()
	{
		UIs.OpenUI<UILeaderboard>();
	}
}
