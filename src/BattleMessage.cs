/*
 * Parses battle message packets into a shared list that UIBattleMessage draws from and removes
 * entries from as it shows them; while the exploits UI is visible, the list is cut down to the
 * current team's kind.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleMessage : Singleton<BattleMessage> {
	
	
	public List<BattleMessageData>	m_MessageDataList;
	
	protected override void Init()
	{
		m_MessageDataList	=	new List<BattleMessageData>();
	}
	
	
	
	/// <summary>
	/// Replaces the whole list with the packet content: a byte count of kinds, then for each kind a
	/// kind byte, a byte count and that many string/uint pairs, with the uint kept as text. ID is
	/// the index within its kind, so IDs repeat across kinds.
	/// </summary>
	public void	ReceiveProtocol_MessageData( Packet iPacket )
	{
		m_MessageDataList.Clear();
		
		
		byte _KindCount	=	iPacket.Get<byte>();
		for( int i = 0; i < _KindCount; i++ )
		{
			byte	_Kind	=	iPacket.Get<byte>();
			byte	_Count	=	iPacket.Get<byte>();
			
			for( int j = 0; j < _Count; j++ )
			{
				BattleMessageData	_Data	=	new BattleMessageData();
				
				_Data.ID			=	j;
				_Data.Kind			=	_Kind;
				_Data.TopMessage	=	iPacket.Get<string>();
				_Data.BotMessage	=	iPacket.Get<uint>().ToString();
				
				m_MessageDataList.Add( _Data );
			}
		}
		
		
		#region Restrain TopMessage Amount By Exploits ClassType Confirm
			if( UIs.GetUI<UIExploits>() != null && UIs.GetUI<UIExploits>().isVisible )
			{
				Set_DisplayOnlyTargetKind( (byte)Singleton<ExploitsSetting>.Inst.m_CurrTeamIndex );
			}
		#endregion
	}
	
	public void	Set_DisplayOnlyTargetKind( byte iShowKind )
	{
		// E.g. kinds 0 and 1 loaded with a team index of 1 leaves only the kind 1 entries.
		List<BattleMessageData>	_TargetKind	=	m_MessageDataList.FindAll( x => x.Kind == iShowKind );
		
		m_MessageDataList.Clear();
		m_MessageDataList	=	_TargetKind;
	}
}
