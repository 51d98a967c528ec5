/*
 * Handles the ranking reply. Result 1 carries a reward list and 248 carries none. Both work out a
 * reward tier from achievement clearances, then open the reward page on a visible
 * UIScores_Activities. Results 253 and 254 only log.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    /// <summary>
    /// 得到排名回應
    /// </summary>
    public void Protocol_022_045(Packet iPacket) {
        Byte result = iPacket.Get<Byte>((Byte)0);
        D.Log("_Result = " + result);
        switch (result) {
            //===== Result = 1 - 成功且有獎勵資訊 =====
            case 1: {
                    Int32 _rewardTier = -1;
                    Byte _rewardCount = iPacket.Get<Byte>((Byte)0);
                    // A count of zero gives an empty array, while result 248 passes null instead.
                    RewardData[] _rewardData = new RewardData[_rewardCount];
                    D.Log("_RewardCount = " + _rewardCount);
                    for (Int32 i = 0; i < _rewardCount; i++) {
                        // Rewards are read even when the UI is hidden, so the packet is consumed
                        // either way.
                        _rewardData[i] = iPacket.Get<RewardData>(default(RewardData));
                    }
                    Boolean[] _clearances = UIFeats.CheckAchievementMatk(EAchievementkind.ClothesFraction);
                    // The tier is one past the last true flag: flags [true, true, false] give 2,
                    // and no true flag leaves -1.
                    for (Int32 i = 0; i < _clearances.Length; i++) {
                        if (_clearances[i]) _rewardTier = i + 1;
                    }
                    if (UIs.Visible<UIScores_Activities>()) {
                        UIs.GetUI<UIScores_Activities>().OpenRewardPage(_rewardData,_rewardTier);
                    }
                    break;
                }
            //===== Result = 248 - 成功且無獎勵資訊 =====
            case 248: {
                    Int32 _rewardTier = -1;
                    Boolean[] _clearances = UIFeats.CheckAchievementMatk(EAchievementkind.ClothesFraction);
                    // Same tier rule as result 1.
                    for (Int32 i = 0; i < _clearances.Length; i++) {
                        if (_clearances[i]) _rewardTier = i + 1;
                    }
                    if (UIs.Visible<UIScores_Activities>()) {
                        UIs.GetUI<UIScores_Activities>().OpenRewardPage(null, _rewardTier);
                    }
                    break;
                }

            //===== Error = 253 - 玩家等至錯誤 =====
            case 253: {
                    D.Log("Player level error");
                    break;
                }
            //===== Error = 254 - server錯誤 =====
            case 254: {
                    D.Log("Server error");
                    break;
                }
        }
    }
}
