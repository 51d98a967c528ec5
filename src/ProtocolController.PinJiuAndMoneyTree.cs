/*
 * Handles replies in protocol group 22 for the PinJiu activity and a money tree. For PinJiu, 015
 * opens either a star page or a dialog, 016 loads the shared UIActivity_Pinjiu.m_Data, 017 opens
 * the game, and 018 opens the score screen. After that, 019 shows the rewards and reloads m_Data.
 * Several of these handlers dereference the result of GetUI<UIActivity_Pinjiu>() directly, so that
 * UI instance must already exist. 021 writes the server's values into the MMoneyTree component of
 * UIWelfare_Surprise and then drives its display.
 */
using System;
public partial class ProtocolController
{
	
	//***************************************************************//
	//要求開啟首頁(飲酒人生)
	//***************************************************************//
	public void Protocol_022_015(Packet packet)
	{
		byte ACK = packet.Get<byte>( (byte) 0);
		switch( ACK )
		{
		case 1:
			// The callback is bound to the existing UIActivity_Pinjiu instance, so the star page
			// reports back to that screen.
			UIs.OpenUI<UIStar_Activities>(new object[]{EActivityType.PinJiu, new UIStar_Activities.UIStarCallBack(UIs.GetUI<UIActivity_Pinjiu>().UIStarCallback)});
			break;
		case 2:
			// The values are given in the order id, value, callback, flag, as UIDialog expects.
			UIs.OpenUI<UIDialog>(new object[]{(UInt16) 30009, (UInt32) 0, new UIDialog.UIDialogCallback(UIs.GetUI<UIActivity_Pinjiu>().Dialogcallbakc), false});
			break;
		case 254:
			D.Log("kind 非 1 或 2 的錯誤");
			break;
		case 255:
			D.Log("意外錯誤");
			break;
			
		default:break;
			
		}
		
	}
	
	//***************************************************************//
	//要求資料（飲酒人生）
	//***************************************************************//
	public void Protocol_022_016(Packet packet)
	{
		byte ACK = packet.Get<byte>( (byte) 0);
		switch( ACK )
		{
			case 1:
				// C# evaluates arguments from left to right, so the first UInt32 read becomes
				// Init's first argument.
				UIActivity_Pinjiu.m_Data.Init( packet.Get<UInt32>( (UInt32) 0 ), packet.Get<UInt32>( (UInt32) 0 ) );
				break;
				
			case 255:
				break;
				
			default:break;
		}
	}
	
	//***************************************************************//
	//遊玩（飲酒人生）
	//***************************************************************//
	public void Protocol_022_017(Packet packet)
	{
		byte ACK = packet.Get<byte>( (byte) 0 );
		switch( ACK )
		{
			case 1:
				UIs.OpenUI<UIActivity_Pinjiu>();
				break;
			
			// Even when the daily play limit is exceeded, the game UI still opens. The limit is
			// only logged.
			case 250:
				D.Log("今日可遊玩次數超過限制");
				UIs.OpenUI<UIActivity_Pinjiu>();
				break;
			
			default:break;
		}
	}
	
	//***************************************************************//
	//遊玩結束 要求 開啟 結算（飲酒人生）
	//***************************************************************//
	public void Protocol_022_018(Packet packet)
	{
		byte ACK = packet.Get<byte>( (byte) 0 );
		switch( ACK )
		{
			case 1:
				D.Log( "成功" );
				//開啟結算
				
				uint lastRaceID = packet.Get<uint>( (uint) 0);
				
				uint endRaceID = 0;
				string curHeight = string.Empty;
				
				// A zero lastRaceID means no race fields follow. endRaceID and curHeight then keep
				// their values of 0 and empty.
				if(lastRaceID != 0)
				{
					endRaceID = packet.Get<uint>( (uint) 0);
					curHeight = packet.Get<string>( string.Empty);
				}
				
				UIs.OpenUI<UIScores_Activities>(new object[]{
						EActivityType.PinJiu, 
						UIs.GetUI<UIActivity_Pinjiu>().m_ClassPinjiuGame.m_Score.ToString(), 
						Math.Max( (long) UIActivity_Pinjiu.m_Data.m_MaxHeightScore, (long) UIs.GetUI<UIActivity_Pinjiu>().m_ClassPinjiuGame.m_Score).ToString() , 
						new UIScores_Activities.GetRewardCallBack( UIs.GetUI<UIActivity_Pinjiu>().GetReward ),
						curHeight,
						endRaceID
				});
				
				break;
				
			default:break;
		}
	}
	
	//***************************************************************//
	//回報領取獎勵結果（飲酒人生）
	//***************************************************************//
	public void Protocol_022_019(Packet packet)
	{
		byte ACK = packet.Get<byte>( (byte) 0);
		switch( ACK )
		{
			case 0:
				D.Log("失敗");
				break;
				
			case 1:
				byte itemCount = packet.Get<byte>( (byte) 0 );
				RewardData[] angelData = new RewardData[ (int) itemCount ];
				int achilevmentIndex = 0;
				for ( int i = 0; i < itemCount; ++i ) { angelData[ i ] = packet.Get<RewardData>( default( RewardData ) ); }
				// Achievement thresholds are scanned from the highest index down. The first one
				// that m_Combo meets gives tier i+1, and 0 means none. For example, with
				// thresholds 10, 30 and 50 and a combo of 35, i is 1 and the tier is 2.
				for ( int i = UIStar_Activities.m_DicTitle[ EActivityType.PinJiu ].Length - 1; i >= 0 ; --i )
					{
						if ( UIs.GetUI<UIActivity_Pinjiu>().m_Combo >= Singleton<Data>.Inst.achievementData2[ UIStar_Activities.m_DicTitle[ EActivityType.PinJiu ][ i ] ].ConditionParamete[ 0 ] )
						{
							achilevmentIndex = i + 1;
							break;
						}
				}
				UIs.GetUI<UIScores_Activities>().OpenRewardPage( angelData, achilevmentIndex );
				// After the reward page opens, the PinJiu data is requested again.
				UIActivity_Pinjiu.m_Data.GetPinJinData();
				break;

			case 2:
				
				break;
				
			case 248:
				int achilevmentIndex2 = 0;
				for ( int i = UIStar_Activities.m_DicTitle[ EActivityType.PinJiu ].Length - 1; i >= 0 ; --i )
				{
					if ( UIs.GetUI<UIActivity_Pinjiu>().m_Combo >= Singleton<Data>.Inst.achievementData2[ UIStar_Activities.m_DicTitle[ EActivityType.PinJiu ][ i ] ].ConditionParamete[ 0 ] )
					{
						achilevmentIndex2 = i + 1;
						break;
					}
				}
				// Code 248 opens the reward page with no items but with the same computed tier.
				UIs.GetUI<UIScores_Activities>().OpenRewardPage( null, achilevmentIndex2 );
				break;
				
			default:break;
		}
	}
	
	
	//***************************************************************//
	//回報 財寶によこせ !!
	//***************************************************************//
	public void Protocol_022_021(Packet packet)
	{
		// The tree component is fetched before the code is read, so UIWelfare_Surprise must exist
		// whatever the outcome.
		UIWelfare_Surprise ui = UIs.GetUI<UIWelfare_Surprise>();
		MMoneyTree moneyTree = ui.m_MoneyTreeObj.GetComponent<MMoneyTree>();
		byte ACK = packet.Get<byte>( (byte) 0);
		switch( ACK )
		{
		case 1:  //獲得金葉數量(ushort)+現在階段數(byte)+目前累積金葉數量(u_int)
			moneyTree.m_GetMoney = packet.Get<UInt16>( (UInt16) 0);
			D.Log( "///獲得金葉數量 = " + moneyTree.m_GetMoney );
			moneyTree.m_MoneyStage= packet.Get<byte>( (byte) 0);
			D.Log( "///現在階段 = " + moneyTree.m_MoneyStage );
			moneyTree.m_TotalMoney = packet.Get<UInt32>( (UInt32) 0);
			D.Log( "///目前累積金葉數 = " + moneyTree.m_TotalMoney );
			// The three fields are set before these calls, so the initial setup, the leaf effect
			// and the message all use the new values.
			moneyTree.SetInitMoneyTree();	
			moneyTree.GetLeaf();
			moneyTree.SetActive_Msg();
			break;
		case 0:
			D.Log("蝦灰~~失敗啦!!");
			break;
		case 2:
			// Code 2 only corrects the stored stage, which it reads from the packet.
			moneyTree.m_MoneyStage = packet.Get<byte>( (byte) 0);
			D.Log( "階段錯誤 現階段 = " + moneyTree.m_MoneyStage );
			break;
		case 3://金葉超過上限
			UIs.AddCenterMessage(Text.Get( (uint) 622458 ), false);
			break;
		case 4://尚有金葉未出來
			UIs.AddCenterMessage(Text.Get( (uint) 622456 ), false);
			break;
		case 5://等級不夠
			UIs.AddCenterMessage(Text.Get( (uint) 622457 ), false);
			break;
			
		default:
			D.Log( "失敗 Res = " + ACK );
				break;
		}
	}
}
