/*
 * Pairs a guild join application's index with the applicant's player record.
 */
using System;

/// <summary>入會申請</summary>
public class GuildCheckApplyData
{
	public byte Index;

	public FriendSaveData FriendData;
}
