/*
 * Battlefield notice data; both message texts start as empty strings.
 */
using System;

/// <summary>一則戰場通知</summary>
public class BattleMessageData
{
	public int ID;

	public byte Kind;

	public string TopMessage = string.Empty;

	public string BotMessage = string.Empty;
}
