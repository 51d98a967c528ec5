/*
 * Holds four handlers. 034_001 stores spread entries in Role.SpreadData and MSpreadData, and
 * 034_002 reacts to a reward claim. 034_010 seeds randomness and enters a stage from a visible
 * UIStageInfo. 034_011 plays the stage-end show, with activity rewards when present.
 */
using System;

public partial class ProtocolController {
    public void Protocol_034_001(Packet iPacket) {
        Byte Enough = iPacket.Get<Byte>((Byte)0);
        // Only a byte of 1 maps to status 1; every other value, including 0 and 2, maps to 0.
        Singleton<MSpreadData>.Inst.m_Status = (MSpreadData.status)(Enough == 1 ? 1 : 0);
        MSpreadData.Data tmpData;
        Byte Count = iPacket.Get<Byte>((Byte)0);
        for (Byte i = 0; i < Count; ++i) {
            tmpData = new MSpreadData.Data();
            tmpData.index = iPacket.Get<Byte>((Byte)0);
            tmpData.Structure = iPacket.Get<Spread>(default(Spread));
            // Upserts by index, so a repeated index in one packet keeps the later Spread.
            if (Singleton<Role>.Inst.SpreadData.ContainsKey(tmpData.index)) {
                Singleton<Role>.Inst.SpreadData[tmpData.index] = tmpData.Structure;
            }
            else {
                Singleton<Role>.Inst.SpreadData.Add(tmpData.index, tmpData.Structure);
            }
        }
        // Runs once after all entries are stored, even when Count is 0.
        Singleton<MSpreadData>.Inst.SetData();
    }

    public void Protocol_034_002(Packet iPacket) {
        Byte Result = iPacket.Get<Byte>((Byte)0);
        if (Result == (Byte)1) {
            UIs.AddCenterMessage(Text.Get(562005), false);
            // On success the message shows first, then spread info and UISpread refresh; the log
            // runs for every result.
            Singleton<MSpreadData>.Inst.UpInfoData();
            UIs.GetUI<UISpread>().UpDataUI();
        }
        D.Log("<推廣活動> 領獎狀態 :" + Result);
    }

    public void Protocol_034_010(Packet iPacket) {
        Byte Result = iPacket.Get<Byte>((Byte)0);
        Byte Type = iPacket.Get<Byte>((Byte)0);
        if (Result == 1) {
            // Same two-value seeding as the arena challenge, read left to right before the stage
            // starts.
            DamageCalculate.SetRandomIndex(iPacket.Get<UInt16>((UInt16)0), iPacket.Get<UInt16>((UInt16)0));

            UIStageInfo uiStageInfo = UIs.GetUI<UIStageInfo>();
            if (uiStageInfo != null && uiStageInfo.isVisible) {
                uiStageInfo.GoAStage();
            }
        }
        else {
            D.LogError("宗師進入失敗");
        }
    }

    public void Protocol_034_011(Packet iPacket) {
        Byte Result = iPacket.Get<Byte>((Byte)0);
        switch (Result) {
            //========[ 結果 ]========
            case 1: {
                    EActivityType isActivity = (EActivityType)iPacket.Get<Byte>((Byte)0);
                    Byte actResult = iPacket.Get<Byte>((Byte)0);
                    if (actResult == 1) {
                        Byte rewardcount = iPacket.Get<Byte>((Byte)0);
                        RewardData[] rewardData = new RewardData[rewardcount];
                        for (Int32 i = 0; i < rewardcount; i++) {
                            // Each reward takes three reads in argument order: a byte cast to
                            // EReward, then two UInt32 values.
                            rewardData[i] = new RewardData((EReward)iPacket.Get<Byte>((Byte)0), iPacket.Get<UInt32>(0), iPacket.Get<UInt32>(0));
                        }
                        Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, new Object[] { EStageInfoType.Activity, rewardData });
                    }
                    else {
                        // Without rewards, the show receives a one-element array instead of two.
                        Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, new Object[] { EStageInfoType.Activity });
                    }
                    break;
                }
        }
    }
}
