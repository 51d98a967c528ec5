/*
 * Handles the UISteel game replies, whose first byte picks the kind. Kind 1 opens UISteel on
 * success. Kind 2 claims rewards, sets the Twenty singleton's title index, reward list and best
 * count, then sends today's score. Kind 3 only logs, kind 4 opens the activity score screen, and
 * kind 5 calls SendSteelOpenUI on results 1 and 2. The m_CurMaxCount that kind 4 displays is set
 * by kind 2's success path.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    /// <summary>
    /// 百煉成鋼回應
    /// </summary>
    public void Protocol_022_031(Packet packet) {
        Byte Kind = packet.Get<Byte>((Byte)(0));
        {
            // Every kind is logged here; kind 2 has no type log of its own.
            D.Log("S:22_31 <百煉成鋼回應> Kind = " + Kind);
        }
        {
            //===( Switch )===
            switch (Kind) {
                //========[ 1 - 開遊戲 ]========
                case 1: {
                        {
                            D.Log("類型:開遊戲");
                        }
                        {
                            // Only result 1 opens the UI; result 2 and unknown values leave it
                            // closed.
                            Byte Result = packet.Get<Byte>((Byte)(0));
                            switch (Result) {
                                //=====[ 成功 ]=====
                                case 1: {
                                        D.Log("成功");
                                        UIs.OpenUI<UISteel>();
                                        break;
                                    }
                                //=====[ 失敗 ]=====
                                case 2: {
                                        D.Log("失敗");
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                //========[ 2 - 領獎 ]========
                case 2: {
                        {
                            Byte Result = packet.Get<Byte>((Byte)(0));
                            switch (Result) {
                                //=====[ 成功 ]=====
                                case 1: {
                                        D.Log("成功");
                                        {
                                            Byte RewardCount = packet.Get<Byte>((Byte)(0));
                                            // A RewardCount of 0 gives empty arrays and skips the
                                            // read loop.
                                            RewardData[] _REWARD = new RewardData[RewardCount];
                                            // Holds an empty array of the right size until the
                                            // filled array replaces it after all rewards are read.
                                            Singleton<Twenty>.Inst.m_CurRewards = new RewardData[RewardCount];
                                            Int32 i;
                                            Int32 Index = 0;
                                            // Scans from the last element down to index 1 for a
                                            // match with m_RecordMaxNum, so the highest matching
                                            // index wins and index 0 is never tested. A match at
                                            // index 3 gives m_TitleIndex 4, and no match leaves 0.
                                            for (i = Singleton<Twenty>.Inst.CubeReachArray.Length - 1; i > 0; i--) {
                                                if (Singleton<Twenty>.Inst.CubeReachArray[i] == Singleton<Twenty>.Inst.m_RecordMaxNum) {
                                                    Index = i + 1;
                                                    break;
                                                }
                                            }
                                            Singleton<Twenty>.Inst.m_TitleIndex = Index;
                                            // The title scan does not touch the packet, so rewards
                                            // are still read straight after RewardCount.
                                            for (i = 0; i < RewardCount; i++) {
                                                _REWARD[i] = packet.Get<RewardData>(default(RewardData));
                                            }
                                            Singleton<Twenty>.Inst.m_CurRewards = _REWARD;
                                        }
                                        {
                                            // Takes the larger of the record score and today's
                                            // high score, cast to UInt32; with 120 and 95 it
                                            // stores 120.
                                            Singleton<Twenty>.Inst.m_CurMaxCount = (UInt32)Mathf.Max(Singleton<Twenty>.Inst.m_RecordGameScore, Singleton<Twenty>.Inst.m_TodayHighScore);
                                        }
                                        {
                                            // Runs only after m_CurMaxCount is updated.
                                            Singleton<Twenty>.Inst.SendSteelTodayScore();
                                        }
                                        break;
                                    }
                                //=====[ 失敗, 今天領獎次數已用完 ]=====
                                case 2: {
                                        D.Log("失敗, 今天領獎次數已用完");
                                        // Only this failure clears m_CurRewards; results 3 to 5
                                        // leave the previous rewards in place.
                                        Singleton<Twenty>.Inst.m_CurRewards = null;
                                        break;
                                    }
                                //=====[ 失敗, 無此活動或不是活動時間 ]=====
                                case 3: {
                                        D.Log("失敗, 無此活動或不是活動時間");
                                        break;
                                    }
                                //=====[ 失敗, 金葉消費失敗 ]=====
                                case 4: {
                                        D.Log("失敗, 金葉消費失敗");
                                        break;
                                    }
                                //=====[ 失敗, 扣精力失敗 ]=====
                                case 5: {
                                        D.Log("失敗, 扣精力失敗");
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                //========[ 3 - 重置次數 ]========
                case 3: {
                        {
                            D.Log("類型:重置次數");
                        }
                        {
                            // Both results only log, and the reset changes no state here.
                            Byte Result = packet.Get<Byte>((Byte)(0));
                            switch (Result) {
                                //=====[ 成功 ]=====
                                case 1: {
                                        D.Log("成功");

                                        break;
                                    }
                                //=====[ 失敗 ]=====
                                case 2: {
                                        D.Log("失敗");
                                        break;
                                    }
                            }
                        }
                        break;
                    }

                //========[ 4 - 回覆結算結果 ]========
                case 4: {
                        // ID, RewardCount and ChallengerName are read in this order; the ID is not
                        // passed on.
                        UInt32 ID = packet.Get<UInt32>(0);
                        UInt32 RewardCount = packet.Get<UInt32>(0);
                        var ChallengerName = packet.Get<String>(String.Empty);

                        // Shows the record score and m_CurMaxCount as strings and binds UISteel's
                        // GetRewardCallBack as the callback, so GetUI<UISteel>() must return an
                        // instance here.
                        UIs.OpenUI<UIScores_Activities>(EActivityType.Steel, Singleton<Twenty>.Inst.m_RecordGameScore.ToString(), Singleton<Twenty>.Inst.m_CurMaxCount.ToString(), new UIScores_Activities.GetRewardCallBack(UIs.GetUI<UISteel>().GetRewardCallBack), ChallengerName, RewardCount);
                        break;
                    }
                //========[ 5 - 回覆扣百煉結果 ]========
                case 5: {
                        D.Log("扣百鍊結果");
                        {
                            // Results 1 and 2 both call SendSteelOpenUI, while results 3 and 4
                            // only log.
                            Byte Result = packet.Get<Byte>((Byte)(0));
                            switch (Result) {
                                //=====[ 成功 ]=====
                                case 1: {
                                        D.Log("成功");
                                        Singleton<Twenty>.Inst.SendSteelOpenUI();
                                        break;
                                    }

                                //=====[ 失敗, 今天領獎次數已用完 ]=====
                                case 2: {
                                        D.Log("失敗, 今天領獎次數已用完");
                                        Singleton<Twenty>.Inst.SendSteelOpenUI();
                                        break;
                                    }

                                //=====[ 失敗, 無此活動或不是活動時間 ]=====
                                case 3: {
                                        D.Log("失敗, 無此活動或不是活動時間");
                                        break;
                                    }
                                //=====[ 失敗, 扣精力失敗 ]=====
                                case 4: {
                                        D.Log("失敗, 扣精力失敗");
                                        break;
                                    }
                            }
                        }
                        break;
                    }
            }
        }
    }
}
