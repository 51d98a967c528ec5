/*
 * Handles the arena challenge reply. On result 1 it seeds damage randomness, picks a stage number,
 * switches stage, starts the game coroutine and enters battle; results 2 to 5 only log.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    public void Protocol_031_001(Packet packet) {
        Byte _Ok = packet.Get<Byte>((Byte)(0));
        switch (_Ok) {
            //========[ (OK)成功 ]========
            case 1: {
                    {
                        // Two UInt16 values are read in argument order, left to right.
                        DamageCalculate.SetRandomIndex(packet.Get<UInt16>((UInt16)0), packet.Get<UInt16>((UInt16)0));
                    }
                    Byte _OtherKind = packet.Get<Byte>((Byte)0);
                    UInt16 _ShowNumber;
                    {
                        // Random.Range(1, 5) returns 1 to 4, so each _OtherKind gets its own
                        // block: 1 gives 54101 to 54104, and 2 gives 54106 to 54109.
                        _ShowNumber = (UInt16)(54100 + UnityEngine.Random.Range(1, 5) + (_OtherKind - 1) * 5);
                        Singleton<Stage>.Inst.ChangeStage(_ShowNumber, 0, EActivityType.None);
                        CoroutineMgr.StartCoroutineEx(Main.ToGame((EOtherTeamIndex)_OtherKind));
                    }

                    Byte _TeamCount = packet.Get<Byte>((Byte)0);
                    // BattleManager reads the rest of the packet after the team count byte.
                    BattleManager.SetArenaData(packet, _OtherKind);
                    // Uses the same _ShowNumber as ChangeStage. ProtocolIndex(31, 2) carries the
                    // same numbers as Protocol_031_002.
                    BattleManager.EnterStage(_ShowNumber, new ProtocolIndex(31, 2), EVerifier.Client, 3);

                    D.Log("成功");
                    break;
                }
            //=====[ 建立房間,戰鬥CD中 ]=====
            case 2: {
                    D.Log("失敗, 戰鬥CD中");
                    break;
                }

            //=====[ 建立房間,沒有挑戰次數 ]=====
            case 3: {
                    D.Log("失敗, 沒挑戰次數");
                    break;
                }

            //=====[ (defeat) 競技索引或對手索引錯誤 ]=====
            case 4: {
                    D.Log("失敗, 競技索引或對手索引錯誤 ");
                    break;
                }

            //=====[ (defeat) 排名結算中 ]=====
            case 5: {
                    D.Log("失敗, 排名結算中");
                    break;
                }
        }
        D.Log("Re Protocol_031_001 (競技場-挑戰回應)");
    }
}
