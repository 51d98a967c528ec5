/*
 * Computes red-dot (notification badge) counts for UI elements and shows or hides them. Init
 * builds per-hero flag tables, each with one entry per hero-data record. Each scan method
 * (WarriorUpgrade, WarriorEquipment, WarriorSkill, EquipmentBlacksmith, WarriorInvite,
 * PermanentRed) checks a range of heroes against live game state, writes flags into its table and
 * recounts that table into the matching *Nub field. IsSetRedDot maps an ERedDotInfo key to a
 * count, taken from these scans or from other singletons. It then either toggles the given
 * transform and its "Label_MeLing" child or returns whether the count is positive. Hero positions
 * passed as iIndex are 1-based with 0 meaning all heroes, and the tables must be built by Init
 * before any scan runs.
 */
using System.Collections.Generic;
using System;

public class RedDotMessage : Singleton<RedDotMessage>
{
	/// <summary>
	/// Empty; all tables are built in Init.
	/// </summary>
	public RedDotMessage()
	{

	}

	/// <summary>
	/// Count of true entries across all of m_WarriorUpgrade. Every WarriorUpgrade call resets it to
	/// 0, and the recount only runs when the call does not return early.
	/// </summary>
	public int m_WarriorUpgradeNub;
	/// <summary>
	/// One flag per hero-data entry, where position i means hero id i+1. Set true when that owned
	/// hero has enough shards to raise its star.
	/// </summary>
	public List<bool> m_WarriorUpgrade;

	public int m_WarriorEquipmentNub;
	/// <summary>
	/// Per hero, 6 flags, one per bag slot j. A flag is true when the item in that slot passes
	/// ItemUtil.IsItemCanUpgrade.
	/// </summary>
	public List<List<bool>> m_WarriorEquipment;

	public int m_WarriorInviteNub;
	/// <summary>
	/// Per hero, true when the hero is not owned yet but its shard count reaches the needed count.
	/// </summary>
	public List<bool> m_WarriorInvite;

	public int m_WarriorSkillNub;
    /// <summary>
    /// Per hero, 7 skill flags. Slot 0 is the hero's SpecialSkillID and slots 1 to 6 map to
    /// SkillIDs[0] to SkillIDs[5].
    /// </summary>
    public List<List<bool>> m_WarriorSkill;

    public int m_EquipmentBlacksmithNub;
    /// <summary>
    /// Per hero, 6 bag-slot flags set by EquipmentBlacksmith from the refine values of the item's
    /// effects.
    /// </summary>
    public List<List<bool>> m_EquipmentBlacksmith;

    public int m_PermanentRedNub;
    /// <summary>
    /// Per hero, 15 flags. Index j is a position in Bag.GetPermanent's list, or 0 when PermanentRed
    /// checks a single item.
    /// </summary>
    public List<List<bool>> m_PermanentRed;

    /// <summary>
    /// Evaluated when this singleton is constructed: it takes the date part of Role's
    /// serverStartTime and replaces the time with DAILY_REFRESH_HOUR, 0 minutes, 0 seconds. For
    /// example, a start at 15:42 on some day becomes that same day at the refresh hour. Role's
    /// singleton must already hold the server start time when this object is created.
    /// </summary>
    public DateTime m_ServerStartTime = new DateTime(Singleton<Role>.Inst.serverStartTime.Year,
                                                    Singleton<Role>.Inst.serverStartTime.Month,
                                                    Singleton<Role>.Inst.serverStartTime.Day,
                                                    (int)Consts.DAILY_REFRESH_HOUR,
                                                    0, 0);

    /// <summary>
    /// Runs a full skill scan with iWhole true so every m_WarriorSkill flag and m_WarriorSkillNub
    /// are filled. It then asks Society for its activity red point and discards the returned value.
    /// </summary>
    public void InitRedDot()
    {
        WarriorSkill(true);

        Singleton<Society>.Inst.GetActivityRedPoint();
    }

    /// <summary>
    /// Every table gets m_HeroData.Count rows, all false. The inner sizes 6, 7, 6 and 15 set how
    /// many slots each scan may write, so a scan's j index must stay below them.
    /// </summary>
    protected override void Init()
    {
        //强化
        m_WarriorUpgrade = new List<bool>();
        for (int i = 0; i < Singleton<Data>.Inst.m_HeroData.Count; i++)
        {
            m_WarriorUpgrade.Add(false);
        }

        //装备
        m_WarriorEquipment = new List<List<bool>>();
        for (int i = 0; i < Singleton<Data>.Inst.m_HeroData.Count; i++)
        {
            m_WarriorEquipment.Add(new List<bool>());
            // 6 bag slots per hero; the bag index j passed to GetWarriorBag is used directly as a
            // position in this row.
            for (int j = 0; j < 6; j++)
            {
                m_WarriorEquipment[i].Add(false);
            }
        }

        //技能
        m_WarriorSkill = new List<List<bool>>();
        for (int i = 0; i < Singleton<Data>.Inst.m_HeroData.Count; i++)
        {
            m_WarriorSkill.Add(new List<bool>());
            // 7 slots: 0 for the special skill, 1 to 6 for SkillIDs[j-1], matching the j handling
            // in WarriorSkill.
            for (int j = 0; j < 7; j++)
            {
                m_WarriorSkill[i].Add(false);
            }
        }

        //强化铁匠
        m_EquipmentBlacksmith = new List<List<bool>>();
        for (int i = 0; i < Singleton<Data>.Inst.m_HeroData.Count; i++)
        {
            m_EquipmentBlacksmith.Add(new List<bool>());
            for (int j = 0; j < 6; j++)
            {
                m_EquipmentBlacksmith[i].Add(false);
            }
        }

        //恒久红点
        m_PermanentRed = new List<List<bool>>();
        for (int i = 0; i < Singleton<Data>.Inst.m_HeroData.Count; i++)
        {
            m_PermanentRed.Add(new List<bool>());
            // 15 slots bound how many permanent items PermanentRed can flag per hero, since it
            // uses the item's position in the list as j.
            for (int j = 0; j < 15; j++)
            {
                m_PermanentRed[i].Add(false);
            }
        }

        //招募
        m_WarriorInvite = new List<bool>();
        for (int i = 0; i < Singleton<Data>.Inst.m_HeroData.Count; i++)
        {
            m_WarriorInvite.Add(false);
        }
    }

    /// <summary>
    /// Calls IsSetRedDot only for its effect on iObg; the bool result is dropped.
    /// </summary>
    public void SetRedDot(UnityEngine.Transform iObg, ERedDotInfo iERedDotInfo, bool iNub = false, int iGetIndex = 0)
    {
        if(IsSetRedDot(iObg, iERedDotInfo, iNub, iGetIndex)) {}
    }

    /// <summary>
    /// Each case below computes tNub, a level gate may then zero it, and the rest applies it. With
    /// iObg given, the dot shows when tNub &gt; 0 and the result stays false, except in the Welfare
    /// case, which already stored its check in tReturn. With iObg null, the result is tNub &gt; 0.
    /// iGetIndex is a 1-based hero position for the hero cases and a raw array index for
    /// SingelActivity.
    /// </summary>
    public bool IsSetRedDot(UnityEngine.Transform iObg = null, ERedDotInfo iERedDotInfo = ERedDotInfo.Zero, bool iNub = false, int iGetIndex = 0)
    {
        bool tReturn = false;
        int tNub = 0;
        // Level gate: cases that set this suppress the dot while the role level is below the
        // numeric value of the UINum entry.
        ushort tUINum = 0;
        switch (iERedDotInfo)
        {
            case ERedDotInfo.MainUIWarrior:
                // These scans run with iWhole false, so each term is 0 or 1 and stops at the first
                // hero found. For example, an upgradable hero plus a learnable skill gives 2.
                // After such an early stop, the scan's *Nub field stays 0 because the recount is
                // skipped.
                tNub = WarriorUpgrade() + WarriorEquipment() + WarriorSkill();
                break;
            case ERedDotInfo.MainWarrior:
                tNub = WarriorUpgrade() + WarriorEquipment() + WarriorSkill() + WarriorInvite();
                break;
            case ERedDotInfo.MyRoles:
                tNub = WarriorUpgrade() + WarriorEquipment() + WarriorSkill();
                break;
            case ERedDotInfo.Equipment:
                tNub = WarriorEquipment();
                break;
            case ERedDotInfo.WarriorSkill:
                // Refreshes all 7 flags of hero position iGetIndex with a full scan of that hero
                // only, then counts that hero's true flags. An iGetIndex of 0 leaves the count at
                // 0.
                if (iGetIndex != 0)
                {
                    WarriorSkill(true, iGetIndex);

                    for (int i = 0; i < m_WarriorSkill[iGetIndex - 1].Count; i++)
                    {
                        if (m_WarriorSkill[iGetIndex - 1][i])
                        {
                            tNub++;
                        }
                    }
                }
                break;
            case ERedDotInfo.WarriorOverview:
                tNub = WarriorInvite() + WarriorUpgrade();
                break;
            case ERedDotInfo.RoleMoreInfoUpgrade:
                // Checks only hero position iGetIndex, or every hero when it is 0, stopping at the
                // first hit, so tNub is 0 or 1.
                int tIndex = iGetIndex;
                tNub = WarriorUpgrade(false, tIndex);
                break;
            case ERedDotInfo.RoleMoreInfoEquipment:
                // With a hero position, refreshes that hero's 6 slots and counts them. With 0, it
                // reuses m_WarriorEquipmentNub as left by the most recent WarriorEquipment call.
                if (iGetIndex != 0)
                {
                    WarriorEquipment(true, iGetIndex);

                    for (int i = 0; i < m_WarriorEquipment[iGetIndex - 1].Count; i++)
                    {
                        if (m_WarriorEquipment[iGetIndex - 1][i])
                        {
                            tNub++;
                        }
                    }
                }
                else
                {
                    tNub = m_WarriorEquipmentNub;
                }
                break;
            case ERedDotInfo.Activity:
                // Adds slots 0, 1 and 2 of ActivityRedDot's m_AllKindDot; the three cases below
                // each read one of the same slots.
                tNub = Singleton<ActivityRedDot>.Inst.m_AllKindDot[0] + Singleton<ActivityRedDot>.Inst.m_AllKindDot[1] + Singleton<ActivityRedDot>.Inst.m_AllKindDot[2];
                break;
            case ERedDotInfo.ActivityNormal:
                tNub = Singleton<ActivityRedDot>.Inst.m_AllKindDot[0];
                break;
            case ERedDotInfo.ActivityPVP:
                tNub = Singleton<ActivityRedDot>.Inst.m_AllKindDot[1];
                break;
            case ERedDotInfo.ActivityInterface:
                tNub =  Singleton<ActivityRedDot>.Inst.m_AllKindDot[2];
                break;
            case ERedDotInfo.ActivityMAterial:
                tNub = Singleton<ActivityRedDot>.Inst.m_AllKindDot[6];
                break;
            case ERedDotInfo.ActivityGuild:
                tNub =  Singleton<Society>.Inst.GetActivityRedPoint();
                break;
            case ERedDotInfo.Guild:
                // The guild count is taken first and then forced to 0 when the role has no guild.
                tNub += Singleton<Society>.Inst.GetShowRedDotCount();
                if (!Singleton<Society>.Inst.m_IsHaveGuild)
                {
                    tNub = 0;
                }
                break;
            case ERedDotInfo.SingelActivity:
                // Reads ActivityRedPoint at iGetIndex as given. SetActivityRedPoint writes
                // activity type t at position t-1.
                tNub = Singleton<Role>.Inst.ActivityRedPoint[iGetIndex];
                break;
            case ERedDotInfo.Mission:
                // 0 below role level 9; otherwise 17 minus the completed count. For example, 12
                // completed gives 5.
                tNub = Singleton<Role>.Inst.roleData.level < 9 ? 0 : 17 - Singleton<Mission>.Inst.GetCompleteCount;
                break;
            case ERedDotInfo.AchievementData:
                tNub = UIFeats.m_RedPoint;
                break;
            case ERedDotInfo.Welfare:
                // The assignment in the condition keeps the welfare check in tReturn, which is
                // still the result when iObg is given.
                if (tReturn = Welfare_FUCK_Tip())
                { 
                    tNub = 1;
                } else { 
                    tNub = 0;
                }
                break;
            case ERedDotInfo.WelfareSurprise:
                tNub = Surprise_WelfareTip();
                break;
            case ERedDotInfo.Gashapon:
                // Counts how many of the FREEBOX_FLAGS bits are set in the role's flag bytes.
                for (byte i = 0; i < Consts.FREEBOX_FLAGS.Length; i++) 
                {
                    tNub += Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.FREEBOX_FLAGS[i]) ? 1 : 0;
                }
                break;
            case ERedDotInfo.FriendBattle:
                // Always counts 1, so this dot always shows.
                tNub = 1;
                break;
            case ERedDotInfo.MysteryScrollPoint:
                // The level < 1 check yields 0; otherwise the normal mystery-scroll value is the
                // count.
                tNub = Singleton<Role>.Inst.roleData.level < 1 ? 0 : Singleton<Role>.Inst.m_MysteryScrollPoint[(int)MemType.enum_MS_NORMAL];
                break;
            case ERedDotInfo.Bag:
                tNub = Singleton<Bag>.Inst.IsBagHasGarbage() ? 1 : 0;
                break;
            case ERedDotInfo.DailyLoginAward:
                tNub = Singleton<LoginAward>.Inst.IsOpenRedDot() ? 1 : 0;
                break;
            case ERedDotInfo.Blacksmith:
                // Sets the level gate from UI_Blacksmith and stops at the first hero slot that can
                // be refined, giving 0 or 1.
                tUINum = (ushort)UINum.UI_Blacksmith;
                tNub = EquipmentBlacksmith();
                break;
            // Only sets the level gate; tNub stays 0, so this dot is always hidden.
            case ERedDotInfo.Enchants:
                tUINum = (ushort)UINum.UI_Enchants;
                break;
            case ERedDotInfo.PermanentRed:
                tNub = PermanentRed(false,iGetIndex);
                break;
            case ERedDotInfo.Gem:
                tUINum = (ushort)UINum.UI_GemMosaic;
                // 1 when any hero can insert or upgrade a gem; the || stops after the first true
                // check.
                tNub = Singleton<Warrior>.Inst.IsHaveHeroCanInserGem() || Singleton<Warrior>.Inst.IsHaveHeroCanUpgradGem()? 1 : 0;
                break;
            case ERedDotInfo.Friend:
                // 1 when there is a friend application or any power waiting to be collected.
                tNub = Singleton<Friends>.Inst.IsHaveApply() || Singleton<Friends>.Inst.GetWaitGetPowerCount() != 0 ? 1 : 0;
                break;
            case ERedDotInfo.TenShaDan:
                tNub = Singleton<MTenshaDanData>.Inst.RedPoint();
                break;
            case ERedDotInfo.Spread:
                tNub = Singleton<MSpreadData>.Inst.Getred ? 1 : 0;
                break;
            case ERedDotInfo.Deposit:
                tNub = Singleton<Item>.Inst.CheckVIPFreeBag() ? 1 : 0;
                break;
            case ERedDotInfo.PVP:
                // Sums the arena dot values of the three arena types.
                tNub = Singleton<CArenaData>.Inst.ArenaRedDot(EActivityType.Arena3) + 
                       Singleton<CArenaData>.Inst.ArenaRedDot(EActivityType.Arena6) +
                    Singleton<CArenaData>.Inst.ArenaRedDot(EActivityType.Arena9);
                break;
            case ERedDotInfo.Mall:
                tNub = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)TOTAL_FLAGS.MALL_NOTICE) ? 1 : 0;
                break;
            case ERedDotInfo.Transport:
                tNub = Singleton<Transport>.Inst.IsHaveReddot() ? 1 : 0;
                break;
            case ERedDotInfo.Sale:
                // The m_SaleState > 0 test comes first, so the && chain never indexes
                // Sale_PurchaseFlag at m_SaleState - 1 when the state is 0. The dot needs the
                // sale-open flag set and that state's purchase flag clear.
                tNub = Singleton<SaleManager>.Inst.m_SaleState > 0 &&
                    Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)TOTAL_FLAGS.SALE_OPEN) &&
                    !Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)Consts.Sale_PurchaseFlag[Singleton<SaleManager>.Inst.m_SaleState - 1]) ? 1 : 0;
                break;
            case ERedDotInfo.MAP:
                tNub = MAPRed();
                break;
            case ERedDotInfo.UIWorldMap:
                // No count is computed, so this dot stays hidden.
                break;
            case ERedDotInfo.BloodyOctagon:
                tNub = Singleton<BloodyOctagonSetting>.Inst.Query_IsBloodyOctagonStart() && Singleton<WorldMap>.Inst.Query_CanEnterWorldBossFight() ? 1 : 0;
                break;
            case ERedDotInfo.RealTimePVP:
                tNub = Singleton<MRealPVPManage>.Inst.LastPlayCount;
                break;
		}

        // tUINum 0 means no gate. Otherwise a role level below the gate value hides the dot.
        if (Singleton<Role>.Inst.roleData.level < tUINum && tUINum != 0)
        {
            tNub = 0;
        }

        // Visibility is decided from the uncapped count. The count is then capped at 9 for the
        // label.
        if (iObg != null)
        {
            if (tNub > 0)
            {
                Extension.SetActive(iObg, true);
            }
            else
            {
                Extension.SetActive(iObg, false);
            }

            if (tNub > 9)
            {
                tNub = 9;
            }

            // The label text is the count followed by "+", so 3 shows "3+" and 14 shows "9+". The
            // label is only made visible when iNub is true.
            if (iObg.FindChild("Label_MeLing") != null)
            {
                Extension.GetComponent<UILabel>(iObg, "Label_MeLing").text = tNub.ToString() + "+";
                Extension.SetActive(iObg.FindChild("Label_MeLing"), iNub);
            }
        }
        else if(tNub > 0)
        {
            tReturn = true;
        }
        else
        {
            tReturn = false;
        }

        return tReturn;
    }

    /// <summary>
    /// With iIndex 0, every hero is scanned; with iIndex n, only position n-1 is scanned. With
    /// iWhole false, it returns 1 at the first hero that qualifies, otherwise 0. With iWhole true,
    /// it returns the count of true flags across the whole table, including heroes outside the
    /// scanned range.
    /// </summary>
    public int WarriorUpgrade(bool iWhole = false, int iIndex = 0)
    {
        m_WarriorUpgradeNub = 0;
        int tIndexA = iIndex;
        int tIndexB = 0;
        int tReturn = 0;

        if (iIndex == 0)
        {
            tIndexA =m_WarriorUpgrade.Count;
        }
        else
        {
            tIndexB = iIndex - 1;
        }

        for (int i = tIndexB; i < tIndexA; i++)
        {
            // Table position i corresponds to hero id i+1.
            ushort tUiNum = (ushort)(i + 1);
            //判断有几个这个武将
            if (Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum) != 0)
            {
                WarriorSaveData tWarrior = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum));
                // Needs ownership, shards at or above the needed number, and a star other than 6.
                if (Function.Query_ShardNum(tUiNum) >= Function.Query_NeedShardNum(tUiNum) && tWarrior.star != 6)
                {
                    // A 5-star hero also needs level 70. For example, 5 stars at level 65 clears
                    // the flag, while 5 stars at level 70 sets it.
                    if (tWarrior.star == 5 && tWarrior.level < 70)
                    {
                        m_WarriorUpgrade[i] = false;
                    }
                    else
                    {
                        m_WarriorUpgrade[i] = true;
                        if(!iWhole){return 1;}
                    }
                }
                else
                {
                    m_WarriorUpgrade[i] = false;
                }
            }
            else
            {
                m_WarriorUpgrade[i] = false;
            }
        }
        // Recounts the full table, so flags left by earlier calls for heroes not scanned now still
        // count.
        for (int i = 0; i < m_WarriorUpgrade.Count; i++)
        {
            if (m_WarriorUpgrade[i])
            {
                m_WarriorUpgradeNub++;
            }
        }

        if (iWhole)
        {
            tReturn = m_WarriorUpgradeNub;
        }

        return tReturn;

    }

    /// <summary>
    /// Scans bag slots for the selected hero range, following the same iIndex and iWhole rules as
    /// WarriorUpgrade. With iBagIndex 0, the slot count comes from the row of the first scanned
    /// hero; every row has 6 slots from Init.
    /// </summary>
    public int WarriorEquipment(bool iWhole = false, int iIndex = 0, int iBagIndex = 0)
    {
        m_WarriorEquipmentNub = 0;
        int tIndexA = iIndex;
        int tIndexB = iBagIndex;
        int tIndexC = 0;
        int tReturn = 0;

        if (iIndex == 0)
        {
            tIndexA = m_WarriorEquipment.Count;
        }
        else
        {
            tIndexC = iIndex - 1;
        }

        if (iBagIndex == 0)
        {
            tIndexB = m_WarriorEquipment[tIndexC].Count;
        }

        for (int i = tIndexC; i < tIndexA; i++)
        {
            ushort tUiNum = (ushort)(i + 1);
            //判断有几个这个武将
            if (Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum) != 0)
            {
                for (int j = iBagIndex; j < tIndexB; j++)
			    {
			        // Reads the item in bag slot j of the owned hero. An id missing from itemData
			        // clears the slot's flag.
			        WarriorBagData data = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum), j);
			        if (Singleton<Data>.Inst.itemData.ContainsKey((ushort)data.Id))
			        {					
				        ItemData mItem = Singleton<Data>.Inst.itemData[(ushort)data.Id];
				        if (ItemUtil.IsItemCanUpgrade(mItem))
				        {
                            m_WarriorEquipment[i][j] = true;
                            // Stops at the first upgradable item without recounting, so
                            // m_WarriorEquipmentNub stays 0 for that call.
                            if (!iWhole) { return 1; }
				        }
                        else
                        {
                            m_WarriorEquipment[i][j] = false;
                        }

			        }
                    else
                    {
                        m_WarriorEquipment[i][j] = false;
                    }
			    }
            }
            else
            {
                // A hero that is not owned has all scanned slots cleared.
                for (int j = iBagIndex; j < tIndexB; j++)
                {
                    m_WarriorEquipment[i][j] = false;
                }
            }
        }

        // The total covers every hero and slot, not only the scanned range.
        for (int i = 0; i < m_WarriorEquipment.Count; i++)
        {
            for (int j = 0; j <  m_WarriorEquipment[i].Count; j++)
            {
                if (m_WarriorEquipment[i][j])
                {
                    m_WarriorEquipmentNub++;
                }
            }
        }

        if (iWhole)
        {
            tReturn = m_WarriorEquipmentNub;
        }

        return tReturn;
    }

    /// <summary>
    /// Same range and iWhole rules as WarriorUpgrade, applied to the 7 skill slots. A slot's flag
    /// is set once the hero's star reaches the skill's OpenRank and the skill counts as learned.
    /// Slot 6 always counts as learned, since its threshold is 0. The three checks below can then
    /// clear the flag.
    /// </summary>
    public int WarriorSkill(bool iWhole = false, int iIndex = 0, int iSkillIndex = 0)
    {
        m_WarriorSkillNub = 0;
        int tIndexA = iIndex;
        int tIndexB = iSkillIndex;
        int tIndexC = 0;
        int tReturn = 0;

        if (iIndex == 0)
        {
            tIndexA = m_WarriorSkill.Count;
        }
        else
        {
            tIndexC = iIndex - 1;
        }

        if (iSkillIndex == 0)
        {
            tIndexB = m_WarriorSkill[tIndexC].Count;
        }

        for (int i = tIndexC; i < tIndexA; i++)
        {
            ushort tUiNum = (ushort)(i + 1);
            //判断有几个这个武将
            if (Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum) != 0)
            {
                for (int j = iSkillIndex; j < tIndexB; j++)
                {
                    WarriorSaveData tWarrior = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum));
                    Dictionary<ushort, SkillData> tSkillData = Singleton<Data>.Inst.m_SkillData;
                    ushort tSkillID = 0;
                    if (j == 0)
                    {
                        // Slot 0 uses the special skill. The hero id is cast to byte as the
                        // m_HeroData key.
                        tSkillID = Singleton<Data>.Inst.m_HeroData[(byte)tUiNum].SpecialSkillID;
                    }
                    else
                    {
                        tSkillID = Singleton<Data>.Inst.m_HeroData[(byte)tUiNum].SkillIDs[j - 1];
                    }

                    //判断英雄列表是否达到开发等级
                    if (tWarrior.star >= (byte)tSkillData[tSkillID].OpenRank)
                    {
                        //判断是否学习
                        if (tWarrior.skillLv[j] >= (j == 6 ? 0 : 1))
                        {
                            // Costs for the checks below come from a SkillSaveData built from the
                            // skill id and the current skill level.
                            SkillSaveData tSkill = new SkillSaveData(tSkillID, tWarrior.skillLv[j]);
                            //如果下一等级的书达到了，则判断是否还有钱学习（检查条件：钱 >= 技能下一级所花的钱）
                            m_WarriorSkill[i][j] = true;

                            // Slot 6 at level 0 compares the cost item count with formula 285
                            // given {1}. Every other case compares it with
                            // tSkill.UpgradeCostItemNum. Too few items clears the flag.
                            if(j == 6 && tWarrior.skillLv[j] == 0 ? Singleton<Bag>.Inst.GetItemCount(tSkillData[tSkillID].UpgradeCond.CostItemID) <  Function.GetFormulaResult(285,new int[]{1}) :Singleton<Bag>.Inst.GetItemCount(tSkillData[tSkillID].UpgradeCond.CostItemID) < tSkill.UpgradeCostItemNum)
                            {
                                m_WarriorSkill[i][j] = false;
                            }

                            // A skill level at or above the hero level clears the flag; for
                            // example, skill 10 on a level-10 hero is cleared. Level 0 also
                            // clears, except in slot 6, where level 0 is kept.
                            if (tWarrior.skillLv[j] >= tWarrior.level || tWarrior.skillLv[j] == 0)
                            {
                                if (j == 6)
                                {
                                    if (tWarrior.skillLv[j] != 0)
                                    {
                                        m_WarriorSkill[i][j] = false;
                                    }
                                }
                                else
                                {
                                    m_WarriorSkill[i][j] = false;
                                }
                            }

                            // Money is checked only when the skill level is nonzero, against
                            // tSkill.UpgradeCostMoney.
                            if (tWarrior.skillLv[j] != 0 && (int)Singleton<Role>.Inst.roleData.money < tSkill.UpgradeCostMoney)
                            {
                                m_WarriorSkill[i][j] = false;
                            }

                            // Early exit happens only after all three checks, so a flag set and
                            // then cleared does not stop the scan.
                            if (!iWhole && m_WarriorSkill[i][j])
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            m_WarriorSkill[i][j] = false;
                        }
                        
                    }
                    else
                    {
                        m_WarriorSkill[i][j] = false;
                    }
                }
            }
            else
            {
                for (int j = iSkillIndex; j < tIndexB; j++)
                {
                    m_WarriorSkill[i][j] = false;
                }
            }
        }

        for (int i = 0; i < m_WarriorSkill.Count; i++)
        {
            for (int j = 0; j < m_WarriorSkill[i].Count; j++)
            {
                if (m_WarriorSkill[i][j])
                {
                    m_WarriorSkillNub++;
                }
            }
        }

        if (iWhole)
        {
            tReturn = m_WarriorSkillNub;
        }

        return tReturn;
    }

    /// <summary>
    /// Same range and iWhole rules as WarriorEquipment. A slot is flagged when at least one
    /// refinable effect of its item has a purified value that differs from the group's top value.
    /// </summary>
    public int EquipmentBlacksmith(bool iWhole = false, int iIndex = 0, int iBagIndex = 0)
    {
        m_EquipmentBlacksmithNub = 0;
        int tIndexA = iIndex;
        int tIndexB = iBagIndex;
        int tIndexC = 0;
        int tReturn = 0;

        if (iIndex == 0)
        {
            tIndexA = m_EquipmentBlacksmith.Count;
        }
        else
        {
            tIndexC = iIndex - 1;
        }

        if (iBagIndex == 0)
        {
            tIndexB = m_EquipmentBlacksmith[tIndexC].Count;
        }

        for (int i = tIndexC; i < tIndexA; i++)
        {
            ushort tUiNum = (ushort)(i + 1);
            //判断有几个这个武将
            if (Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum) != 0)
            {
                for (int j = iBagIndex; j < tIndexB; j++)
                {
                    WarriorBagData data = Singleton<Warrior>.Inst.GetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum), j);
                    ItemData tItem;
                    bool tIsCanReduce = false;

                    if (Singleton<Data>.Inst.itemData.TryGetValue((ushort)data.Id,out tItem))
                    {
                        for (int k = 0; k < tItem.effects.Length; k++)
                        {
                            // An effect qualifies only with a nonzero refinedID and when the bag
                            // holds at least the formula-271 amount of item 33015, computed from
                            // the item's color.
                            if (tItem.effects[k].refinedID != 0 && Singleton<Bag>.Inst.GetItemCount(33015) >= Function.GetFormulaResult(271, new int[] { (byte)tItem.color }))
                            {
                                PurifyValue tPurifyValue = Singleton<Data>.Inst.m_PurifyValue[tItem.effects[k].refinedID];
                                // tValue is the effect's stored value minus the basis value. tr is
                                // the group entry at MaxValue-1 minus the same basis value,
                                // computed in ushort. Any single effect that differs marks the
                                // slot.
                                float tValue = tPurifyValue.Value[data.EffectIdx[k]] - tPurifyValue.Value[tPurifyValue.BasisValue];
                                ushort tr = tPurifyValue.Group[tPurifyValue.MaxValue - 1];
                                tr -= tPurifyValue.Value[tPurifyValue.BasisValue];
                                if (tValue != tr)
                                {
                                    tIsCanReduce = true;
                                }
                            }
                        }
                        if (tIsCanReduce)
                        {
                            m_EquipmentBlacksmith[i][j] = true;
                            if (!iWhole) { return 1; }
                        }
                        else
                        {
                            m_EquipmentBlacksmith[i][j] = false;
                        }

                    }
                    else
                    {
                        m_EquipmentBlacksmith[i][j] = false;
                    }
                }
            }
            else
            {
                for (int j = iBagIndex; j < tIndexB; j++)
                {
                    m_EquipmentBlacksmith[i][j] = false;
                }
            }
        }

        for (int i = 0; i < m_EquipmentBlacksmith.Count; i++)
        {
            for (int j = 0; j < m_EquipmentBlacksmith[i].Count; j++)
            {
                if (m_EquipmentBlacksmith[i][j])
                {
                    m_EquipmentBlacksmithNub++;
                }
            }
        }

        if (iWhole)
        {
            tReturn = m_EquipmentBlacksmithNub;
        }

        return tReturn;
    }

    /// <summary>
    /// Flags heroes that are not owned yet, with the same range and iWhole rules as WarriorUpgrade.
    /// A flag needs the shard count to reach the needed count.
    /// </summary>
    public int WarriorInvite(bool iWhole = false, int iIndex = 0)
    {
        m_WarriorInviteNub = 0;
        int tIndexA = iIndex;
        int tIndexB = 0;
        int tReturn = 0;

        if (iIndex == 0)
        {
            tIndexA = m_WarriorInvite.Count;
        }
        else
        {
            tIndexB = iIndex - 1;
        }

        for (int i = tIndexB; i < tIndexA; i++)
        {
            ushort tUiNum = (ushort)(i + 1);
            //判断有几个这个武将
            if (Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum) == 0)
            {
                if (Function.Query_ShardNum(tUiNum) >= Function.Query_NeedShardNum(tUiNum))
                {
                    m_WarriorInvite[i] = true;
                    if (!iWhole) { return 1; }
                }
                else
                {
                    m_WarriorInvite[i] = false;
                }
            }
            else
            {
                m_WarriorInvite[i] = false;
            }
        }
        for (int i = 0; i < m_WarriorInvite.Count; i++)
        {
            if (m_WarriorInvite[i])
            {
                m_WarriorInviteNub++;
            }
        }

        if (iWhole)
        {
            tReturn = m_WarriorInviteNub;
        }

        return tReturn;

    }

    /// <summary>
    /// 判断活动红点界面,并且设置这个活动的红点
    /// </summary>
    /// <param name="iType">活动类型</param>
    /// <returns></returns>
    public int SetActivityRedPoint(EActivityType iType, bool iFromClient = true)
    {
        // The type's byte value is checked against EActivity_Num, and -1 is returned when it is
        // out of range. The status then starts at 0 for types without a case below.
        int tStatus = (byte)iType;

        if (tStatus < 0 || tStatus >= (byte)EActivityType.EActivity_Num)
        {
            return -1;
        }
        tStatus = 0;

        switch (iType)
        {
            case EActivityType.Salary:
                tStatus = Singleton<Society>.Inst.m_Salary.RedPointTip();
                break;
            case EActivityType.GiveOtherMoney:
                tStatus = Singleton<Society>.Inst.m_GiveOtherMoney.RedPiointTip();
                break;
            case EActivityType.MasterTeachMe:
                // With iFromClient true and MasterTeachMe's time over, the method returns -99999
                // at once and writes nothing to ActivityRedPoint. With iFromClient false, the time
                // check is skipped.
                if (iFromClient)
                {
                    if (!Singleton<Society>.Inst.m_MasterTeachMe.CheckTimeIsOver())
                    {
                        tStatus = Singleton<Society>.Inst.m_MasterTeachMe.RedPointTip();
                    }
                    else
                    {
                        return -99999;
                    }
                }
                else if (!iFromClient)
                {
                    tStatus = Singleton<Society>.Inst.m_MasterTeachMe.RedPointTip();
                }
                break;
            case EActivityType.GatherGroundOfPeople:
                tStatus = Singleton<Society>.Inst.m_GatherGroundOfPeople.RedPointTip();
                break;
            case EActivityType.SupHero:
                tStatus = Singleton<Society>.Inst.GetSupHeroRedDot();
                break;
        }
        // The status is stored as a byte at the type's value minus one. This is the position the
        // SingelActivity case of IsSetRedDot reads.
        Singleton<Role>.Inst.ActivityRedPoint[(byte)iType - 1] =  (byte)tStatus;
        return tStatus;
    }

	
    /// <summary>
    /// Checks Welfare ids 1 to 15 in order and returns true at the first one with a red dot.
    /// </summary>
    public bool Welfare_FUCK_Tip()
    {
        for (int i = 0; i < 15; i++)
            if (Singleton<Welfare>.Inst.IsSetRedDot((byte)(i + 1)))
                return true;
        return false;
    }

    /// <summary>
    /// Returns 1 as soon as any of the eight Welfare_Surprise checks is true, in the order listed;
    /// otherwise returns 0.
    /// </summary>
    private int Surprise_WelfareTip()
    {
        if (Singleton<Welfare_Surprise>.Inst.IsFirstPayFlag() ||
            Singleton<Welfare_Surprise>.Inst.WelfareS_RedDot() ||
            Singleton<Welfare_Surprise>.Inst.GetPhysical_RedDot() ||
            Singleton<Welfare_Surprise>.Inst.FundGrowing_RedDot() ||
            Singleton<Welfare_Surprise>.Inst.FundGrowingEX_RedDot() ||
			Singleton<Welfare_Surprise>.Inst.OnlineWelfare_RedDot() ||
			Singleton<Welfare_Surprise>.Inst.PeopleWelfare_RedDot() ||
            Singleton<Welfare_Surprise>.Inst.SevenDay_RedDot())
            return 1;
        else 
            return 0;
    }

    /// <summary>
    /// Compares each owned hero's pill usage with the permanent items in the bag, using the same
    /// range and iWhole rules as WarriorUpgrade. With iRedIndex 0, every permanent item is checked
    /// at slot j. Otherwise only the item with id iRedIndex is checked, at slot 0, and only if it
    /// is in the list. The list length must stay within the 15 slots Init gives each hero.
    /// </summary>
    public int PermanentRed(bool iWhole = false, int iIndex = 0, ushort iRedIndex = 0)
    {
        m_PermanentRedNub = 0;
        int tIndexA = iIndex;
        int tIndexB = 1;
        int tIndexC = 0;
        int tReturn = 0;

        List<MyBagItem> forevers = new List<MyBagItem>();
        // The empty list made on the line above is replaced by Bag's list.
        forevers = Singleton<Bag>.Inst.GetPermanent();

        if (iIndex == 0)
        {
            tIndexA = m_PermanentRed.Count;
        }
        else
        {
            tIndexC = iIndex - 1;
        }

        //如果iRedIndex为0，则说明全部物品都只看一次，否则只看一个
        if (iRedIndex == 0)
        {
            tIndexB = forevers.Count;
        }
        else
        {
            // tIndexB becomes 1 only if the requested id is among the permanent items. With 0, the
            // owned-hero loop is skipped and the else branch runs.
            tIndexB = 0;
            for (int i = 0; i < forevers.Count; i++)
            {
                if (iRedIndex == forevers[i].item.itemId)
                {
                    tIndexB = 1;
                }
            }
        }

        for (int i = tIndexC; i < tIndexA; i++)
        {
            ushort tUiNum = (ushort)(i + 1);
            //判断有几个这个武将
            if (Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum) != 0 && tIndexB != 0)
            {
                for (int j = 0; j < tIndexB; j++)
                {
                    WarriorSaveData tWarrior = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(tUiNum));
                    ItemData tItem;
                    // Looks up each item's id, or iRedIndex itself when a single item is
                    // requested. The result is used below without checking whether the lookup
                    // succeeded.
                    Singleton<Data>.Inst.itemData.TryGetValue(iRedIndex == 0 ? forevers[j].item.itemId : iRedIndex, out tItem);

                    // effects[3].value minus one selects the PillsUsed counter, and
                    // effects[3].kind is the limit. For example, with value 2, kind 5 and
                    // PillsUsed[1] equal to 3, the slot is flagged because 3 < 5.
                    int count = tWarrior.PillsUsed[(byte)(tItem.effects[3].value - 1)];
                    if (count < tItem.effects[3].kind)
                    {
                        m_PermanentRed[i][j] = true;
                    }
                    else
                    {
                        m_PermanentRed[i][j] = false;
                    }

                    if (!iWhole && m_PermanentRed[i][j])
                    {
                        return 1;
                    }
                }
            }
            else
            {
                for (int j = iRedIndex; j < tIndexB; j++)
                {
                    m_PermanentRed[i][j] = false;
                }
            }
        }

        for (int i = 0; i < m_PermanentRed.Count; i++)
        {
            for (int j = 0; j < m_PermanentRed[i].Count; j++)
            {
                if (m_PermanentRed[i][j])
                {
                    m_PermanentRedNub++;
                }
            }
        }

        if (iWhole)
        {
            tReturn = m_PermanentRedNub;
        }

        return tReturn;
    }

    /// <summary>
    /// Counts scene NPCs whose HUD red-dot sprite is active. It also adds 1 if the world-channel
    /// chat tip sprite on UIMain is active. The world check is made only on the last loop pass, so
    /// with no scene NPCs it is never counted.
    /// </summary>
    public int MAPRed()
    {
        int tReturn = 0;
        // Copies the NPC dictionary's values into an array so they can be walked by position.
        UIMain.SceneNpcData[] tArray = new UIMain.SceneNpcData[UIMain.m_SecneNpcList.Count];
        UIMain.m_SecneNpcList.Values.CopyTo(tArray, 0);

        for (int i = 0; i < tArray.Length; i++)
        {
            //判断 世界频道红点
            if (i == tArray.Length - 1 &&
                UIs.GetUI<UIMain>().m_FeaturesBtn[EFunctionColumns.World] != null &&
                UIs.GetUI<UIMain>().m_FeaturesBtn[EFunctionColumns.World].FindChild("Animation/Background/Sprite_ChatTip").gameObject.activeSelf)
            {
                tReturn++;
            }
            if (tArray[i].m_HUDController != null && tArray[i].m_HUDController.Sprite_RedDot != null && tArray[i].m_HUDController.Sprite_RedDot.gameObject.activeSelf)
            {
                tReturn++;
            }
        }

        return tReturn;
    }
}
