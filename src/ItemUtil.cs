/*
 * Static extension helpers connect item table rows to NGUI labels and answer item questions:
 * names, rarity words, grade colours, stat text, kind predicates, sort rank, usage targets and
 * upgrade checks. Most ID or save-record overloads look the item up in
 * Singleton<Data>.Inst.itemData and forward to an ItemData overload, returning early or a neutral
 * value when the ID is absent. The upgrade path runs IsItemCanUpgrade into IsItemHaveMaterial, and
 * CheckItemUpgradeMoney into ConculateMoney; both walk merge recipes recursively and read held
 * counts from Singleton<Bag>. IsItemHaveMaterial appends the materials it would consume to the
 * shared static m_MaterialInfoList, which nothing here clears, so a caller wanting only the
 * current check's entries has to clear it first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * Utility for Game
 * 아이템과 UI연결 및 아이템 정보제공
 */
static public class ItemUtil
{
    /// <summary>
    /// Shared across all calls: IsItemHaveMaterial and its recursive calls only append to it, so
    /// entries pile up over repeated checks until someone outside this class clears it.
    /// </summary>
    public static List<MaterialInfo> m_MaterialInfoList = new List<MaterialInfo>();

    /**
     * 아이템 이름
     */
    public static void SetItemLabelName(this UILabel iLabel, ushort iItemID)
    {
        // An unknown ID only logs a warning and leaves the label's current text untouched.
        if(Singleton<Data>.Inst.itemData.ContainsKey(iItemID) == false)
        {
            D.LogWarning("ItemData doesn't exist ID " + iItemID + " Item.");
            return;
        }
        SetItemLabelName(iLabel, Singleton<Data>.Inst.itemData[iItemID]);
    }
    /**
     * 아이템 이름
     */
    public static void SetItemLabelName(this UILabel iLabel, ItemData iData)
    {
        // The item's name field is a text-table key; Text.Get turns it into the displayed string.
        iLabel.text = Text.Get(iData.name);
    }
    /**
     * 아이템 고유명사 ex)응축된
     */
    public static void SetItemRareLabel(this UILabel iLabel, ushort iItemID)
    {
        if (Singleton<Data>.Inst.itemData.ContainsKey(iItemID) == false)
        {
            D.LogWarning("ItemData doesn't exist ID " + iItemID + " Item.");
            return;
        }
        SetItemRareLabel(iLabel, Singleton<Data>.Inst.itemData[iItemID]);
    }
    /**
     * 아이템 고유명사 ex)응축된
     */
    public static void SetItemRareLabel(this UILabel iLabel, ItemData iData)
    {
        // A rareWord of 0 hides the label, and so does 11, the value IsBluePrint treats as a
        // blueprint.
        if (iData.rareWord != 0 && iData.rareWord != 11)
        {
            byte rareByte = 1;
            // Values above 5 are clamped to 5, so rareWord 3 shows text 1023 and rareWord 7 shows
            // text 1025.
            if (iData.rareWord >= 5)
            {
                rareByte = 5;
            }
            else
            {
                rareByte = iData.rareWord;
            }
            iLabel.text = Text.Get((uint)(1020 + rareByte));
            // The label is re-activated here because an earlier call with another item may have
            // hidden it.
            iLabel.gameObject.SetActive(true);
        }
        else
        {
            iLabel.gameObject.SetActive(false);
        }
    }
    /**
     * 아이템 등급
     */
    public static void SetItemLabelColor(this UILabel iLabel, ItemData iData, bool iFrame = true)
    {
        // The item's colour enum indexes both colour arrays, so its value must stay within their
        // length.
        iLabel.color = Consts.Unity_Rare_ColorAy[(int)iData.color];
        //NGUI에 쓰이는 PackRect의 문제로 Border, BorderColor가 이상하게 출력되므로
        //Text 테두리 작업을 NGUI테두리로 넘어옴
        if(iFrame)
        {
            // Outline8 with a distance of (1,1) draws the border through NGUI's own effect instead
            // of the text's border settings.
            iLabel.effectStyle = UILabel.Effect.Outline8;
            iLabel.effectDistance = new Vector2(1, 1);
            iLabel.effectColor = Consts.Unity_Outline_ColorAy[(int)iData.color];
        }
        else
        {
            iLabel.effectStyle = UILabel.Effect.None;
        }
    }
    /**
     * 아이템 등급
     */
    public static void SetItemLabelColor(this UILabel iLabel, ushort iItemID)
    {
        if (Singleton<Data>.Inst.itemData.ContainsKey(iItemID) == false)
        {
            D.LogWarning("ItemData doesn't exist ID " + iItemID + " Item.");
            return;
        }
        ItemData itemData = Singleton<Data>.Inst.itemData[iItemID];
        
        // Unlike the ItemData overload, this one always applies the outline and has no switch to
        // turn it off.
        iLabel.color = Consts.Unity_Rare_ColorAy[(int)itemData.color];
        iLabel.effectStyle = UILabel.Effect.Outline8;
        iLabel.effectDistance = new Vector2(1, 1);
        iLabel.effectColor = Consts.Unity_Outline_ColorAy[(int)itemData.color];
    }

    /**
     * 아이템 등급
     */
    public static void SetItemLabelColor(this UILabel iLabel, byte iColor)
    {
        // The raw byte indexes the arrays directly, so it must be a valid colour index for both.
        iLabel.color = Consts.Unity_Rare_ColorAy[iColor];
        iLabel.effectStyle = UILabel.Effect.Outline8;
        iLabel.effectDistance = new Vector2(1, 1);
        iLabel.effectColor = Consts.Unity_Outline_ColorAy[iColor];
    }

    /**
     * 장비 강화 속성 텍스트
     */
    public static void SetEquipLabelText(this UILabel iLabel, ItemData iData)
    {
        // Text is built line by line, and each line ends in a newline: the out-value intensify
        // stat, then the in-value one, then any item effects.
        string tNeedInsertString = string.Empty;
        if (Singleton<Data>.Inst.m_IntensifyData.ContainsKey(iData.outValueStrengthenID))
        {
            // Only eachLvValue[0] is shown, the first entry of the per-level values, whatever the
            // item's current level.
            tNeedInsertString += Function.GetAttributeText((EAttributeEffect)Singleton<Data>.Inst.m_IntensifyData[iData.outValueStrengthenID].valueType,
                new int[]{ Singleton<Data>.Inst.m_IntensifyData[iData.outValueStrengthenID].eachLvValue[0]} );
            tNeedInsertString += "\n";
        }
        if (Singleton<Data>.Inst.m_IntensifyData.ContainsKey(iData.inValueStrengthenID))
        {
            tNeedInsertString += Function.GetAttributeText((EAttributeEffect)Singleton<Data>.Inst.m_IntensifyData[iData.inValueStrengthenID].valueType,
                new int[]{ Singleton<Data>.Inst.m_IntensifyData[iData.inValueStrengthenID].eachLvValue[0]} );

            tNeedInsertString += "\n";
        }

        for (int i = 0; i < iData.effects.Length; i++)
        {
            if (iData.effects[i].kind != 0)
            {
                // The title line is added only when slot 0 holds an effect; filled slots after an
                // empty slot 0 are listed without it.
                if (i == 0)
                {
                    tNeedInsertString += Text.Get(700029);//재련내용 Text : Title 이다.
                    tNeedInsertString += "\n";
                }

                // Effect kind is cast to EAttributeEffect and its value wrapped in a one-element
                // array as the text argument.
                tNeedInsertString += Function.GetAttributeText((EAttributeEffect)iData.effects[i].kind, new int[] { iData.effects[i].value });
                tNeedInsertString += "\n";
            }
        }

        // With no intensify data and no effects the label is set to an empty string.
        iLabel.text = tNeedInsertString;
    }
    /**
     * 이름 + 컬러
     */
    public static string SetItemNameAndColor(this string iStr, ushort iItemID)
    {
        if (Singleton<Data>.Inst.itemData.ContainsKey(iItemID) == false)
        {
            D.LogWarning("ItemData doesn't exist ID " + iItemID + " Item.");
            return iStr;
        }
        // When the ID exists, the incoming string is discarded and replaced; only on a missing ID
        // is it returned unchanged.
        iStr = Text.Get(Singleton<Data>.Inst.itemData[iItemID].name);
        // The colour prefix opens an NGUI colour tag and "[-]" closes it, so the colour covers
        // only the name.
        iStr = Consts.Rare_InsertColorAy[(int)Singleton<Data>.Inst.itemData[iItemID].color] + iStr + "[-]";
        return iStr;
    }

    /**
    * 이름 + 컬러
    */
    public static string SetItemNameAndColor(ushort iItemID)
    {
        // Same result as the string extension, but a missing ID yields an empty string instead of
        // the caller's text.
        string tStr = string.Empty;
        if (Singleton<Data>.Inst.itemData.ContainsKey(iItemID) == false)
        {
            D.LogWarning("ItemData doesn't exist ID " + iItemID + " Item.");
            return tStr;
        }
        tStr = Text.Get(Singleton<Data>.Inst.itemData[iItemID].name);
        tStr = Consts.Rare_InsertColorAy[(int)Singleton<Data>.Inst.itemData[iItemID].color] + tStr + "[-]";
        return tStr;
    }
    /**
     * 무기인가
     */
    public static bool IsWeapon(this EItem kind)
    {
        // Five weapon kinds; IsEquip below repeats them and adds the four gear kinds.
        return kind.In(new EItem[]{
            EItem.HeavyWeapon,
            EItem.Sword,
            EItem.PoleWeapon,
            EItem.Fist,
            EItem.SpecialWeapon
        });
    }

    /**
     * 장비인가
     */
    public static bool IsEquip(this EItem kind)
    {
        return kind.In(new EItem[]{
            EItem.HeavyWeapon,
            EItem.Sword,
            EItem.PoleWeapon,
            EItem.Fist,
            EItem.SpecialWeapon,

            EItem.Clothes,
            EItem.Necklace,
            EItem.Ring,
            EItem.Accessory
        });
    }
    public static bool IsScrap(this EItem kind)
    {
        // HeroOrder counts as scrap here alongside the three scrap kinds.
        return kind.In(new EItem[]{
            EItem.NotCaptureScrap,
            EItem.HeroOrderScrap,
            EItem.CaptureScrap,
            EItem.HeroOrder
        });
    }
    /**
     * 소유중인 장비를 강화하는 재료인가 
     */
    public static bool IsHeroOrderScrap(this EItem kind)
    {
        return kind.In(new EItem[]{
            EItem.HeroOrderScrap
        });
    }
    /**
     * 사용하는 아이템인가
     */
    public static bool IsUseItem(this EItem kind)
    {
        // Kinds a player activates from the bag; equipment, scrap and gems are not among them.
        return kind.In(new EItem[]{
            EItem.SkillBook,
            EItem.Normal,
            EItem.Tonic,
            EItem.Passive,
            EItem.PassiveHero,
            EItem.Expand,
            EItem.LuckyBag,
            EItem.Key,
            EItem.WarriorTonic,
            EItem.AllCanUseTonic,
			EItem.WarriorStatusConvert
        });
    }

    /**
     * 복주머니 아이템인가
     */
    public static bool IsLuckyBag(this EItem kind)
    {
        return kind.In(new EItem[]{
            EItem.LuckyBag
        });
    }
    /**
     * 패시브스킬 도구 인가
     */
    public static bool IsPassive(this EItem kind)
    {
        return kind.In(new EItem[]{
            EItem.Passive
        });
    }

    /**
     * 보석 인가
     */
    public static bool IsGem(this EItem kind)
    {
        return kind.In(new EItem[]{
            EItem.Gem
        });
    }
    /**
     * 재료템인지 아닌지 
     */
    public static bool IsBluePrint(this ItemData iData)
    {
        // Same value 11 that SetItemRareLabel treats as having no rarity word.
        return iData.rareWord == 11;
    }

    /**
     * 색에 따른 석가루 갯수
     */
    public static byte GetDecomposeStoneNum(this EItemColor color)
    {
        // Blue gives 10, Purple and Gold give 30, and every other colour gives 0.
        byte DecomposeNum = 0;

        if (color == EItemColor.Blue)
        {
            DecomposeNum = 10;
        }
        else if (color == EItemColor.Purple || color == EItemColor.Gold)
        {
            DecomposeNum = 30;
        }

        return DecomposeNum;
    }

    /**
     * 아이템의 업그레이드 가능여부 
     */
    public static bool IsItemCanUpgrade(this ItemData iItemData)
    {
        ItemData _iData;

        MergeData _Up;
        bool tReturn = true;

        // An item with no next-level entry cannot upgrade.
        if (Singleton<Data>.Inst.itemData.TryGetValue(iItemData.equipNextLevelItem, out _iData) == true)
        {
            // Checks materials for one craft of the next-level item, so this call also appends to
            // m_MaterialInfoList.
            tReturn = IsItemHaveMaterial(_iData, 1);
        }
        else
        {
            tReturn = false;
        }

        return tReturn;
    }

    /// <summary>
    /// 보석 합성시..
    /// </summary>
    public static int GetThisGemMergeCount(this ItemData iItemData)
    {
        ItemData _iData;
        // Returns how many of the first real material the next-level recipe needs; materialData[0]
        // is the result slot, so index 1 is that first material.
        if (Singleton<Data>.Inst.itemData.TryGetValue(iItemData.equipNextLevelItem, out _iData) == true)
        {
            MergeData _Up;
            if (Singleton<Data>.Inst.mergeData.TryGetValue(_iData.equipMergeID, out _Up) == true)
            {
                return _Up.materialData[1].num;
            }
            // Either lookup failing gives 0.
            return 0;
        }
        return 0;
    }

    /** 
     * 업그레이드 아이템 목표 아이템 재료 보유 유무
     */
    public static bool IsItemHaveMaterial(this ItemData iItemData, int iNum)
    {
        // Checks whether the bag can cover iNum crafts of this item's recipe, recursing into
        // sub-recipes for shortfalls, and logs usable materials into m_MaterialInfoList as it
        // goes.
        MergeData _Up;
        bool tResult = true;

        List<bool> MaterialRightList = new List<bool>();
        if (Singleton<Data>.Inst.mergeData.TryGetValue(iItemData.equipMergeID, out _Up) == true)
        {
            //첫번 째는 보상 아이템이므로 여기서 비교하지 않는다.
            for(int Index = 0; Index < _Up.materialData.Length; ++Index)
            {
                bool _checkResult = true;

                // Slot 0 is the recipe's output, not a cost.
                if(Index == 0)
                {
                    continue;
                }
                // An empty material slot costs nothing and adds no entry.
                if(_Up.materialData[Index].materialID == 0)
                {
                    continue;
                }
                // A material missing from the item table fails the whole check immediately.
                if(Singleton<Data>.Inst.itemData.ContainsKey(_Up.materialData[Index].materialID))
                {
                    // Needed amount is per-craft num times iNum; for example num 3 and iNum 2
                    // needs 6.
                    if(Singleton<Bag>.Inst.GetItemCount(_Up.materialData[Index].materialID) < (_Up.materialData[Index].num * iNum))
                    {
                        //조합 가능 재료의 개수
                        if(Singleton<Data>.Inst.itemData[_Up.materialData[Index].materialID].equipMergeID != 0)
                        {
                            // Whatever is held is still recorded as consumed, even though it is
                            // short.
                            if (Singleton<Bag>.Inst.GetItemCount(_Up.materialData[Index].materialID) != 0)
                            {
                                MaterialInfo tInfo = new MaterialInfo();
                                tInfo.m_Id = _Up.materialData[Index].materialID;
                                tInfo.m_Count = Singleton<Bag>.Inst.GetItemCount(_Up.materialData[Index].materialID);
                                m_MaterialInfoList.Add(tInfo);
                            }
                            // The shortfall becomes the craft count for the material's own recipe:
                            // holding 4 of 6 recurses with iNum 2, which multiplies that recipe's
                            // amounts by 2.
                            _checkResult = IsItemHaveMaterial(Singleton<Data>.Inst.itemData[_Up.materialData[Index].materialID], (_Up.materialData[Index].num * iNum) - Singleton<Bag>.Inst.GetItemCount(_Up.materialData[Index].materialID));
                        }
                        else
                        {
                            // A short material with no recipe of its own cannot be crafted, so the
                            // check fails and the loop stops.
                            _checkResult = false;
                            MaterialRightList.Add(_checkResult);
                            break;
                        }
                    }
                    else
                    {
                        // Enough held: the full required amount is recorded as consumed.
                        MaterialInfo tInfo = new MaterialInfo();
                        tInfo.m_Id = _Up.materialData[Index].materialID;
                        tInfo.m_Count = _Up.materialData[Index].num * iNum;
                        m_MaterialInfoList.Add(tInfo);
                    }
                }
                else
                {
                    _checkResult = false;
                    MaterialRightList.Add(_checkResult);
                    break;
                }

                MaterialRightList.Add(_checkResult);
            }
            // One false entry, from any slot or sub-recipe, makes the whole result false.
            if (MaterialRightList.Exists(Item => Item == false))
            {
                tResult = false;
            }
        }
        else
        {
            // An item with no merge recipe counts as lacking materials.
            tResult = false;
        }
        return tResult;
    }

    /** 
     * 업그레이드시 돈 부족 유무 
     */
    public static bool CheckItemUpgradeMoney(this ItemData iItemData)
    {
        ItemData _iData;
        MergeData _Up;
        bool tResult = true;
        uint tUseMoney = 0;

        if (Singleton<Data>.Inst.itemData.TryGetValue(iItemData.equipNextLevelItem, out _iData) == true)
        {
            // Cost of one craft of the next-level item, including crafting any short
            // sub-materials.
            tUseMoney = _iData.ConculateMoney(1);
        }
        // A cost of 0 means no next-level item or no recipe, and is treated as not upgradable
        // rather than free.
        if (tUseMoney == 0)
        {
            tResult = false;
        }
        else if (tUseMoney > Singleton<Role>.Inst.roleData.money)
        {
            tResult = false;
        }
        return tResult;
    }
    /** 
     * 업그레이드시 돈 계산
     */
    public static uint ConculateMoney(this ItemData iItemData, int iNum)
    {
        MergeData _Up;

        uint tMaterialMoney = 0;
        bool tResult = true;

        if (Singleton<Data>.Inst.mergeData.TryGetValue(iItemData.equipMergeID, out _Up) == true)
        {
            for (int Index = 0; Index < _Up.materialData.Length; ++Index)
            {
                if(Index == 0)
                {
                    continue;
                }
                // Only short materials that exist in the item table are looked at; materials
                // already held add no cost.
                if (Singleton<Data>.Inst.itemData.ContainsKey(_Up.materialData[Index].materialID) && Singleton<Bag>.Inst.GetItemCount(_Up.materialData[Index].materialID) < (_Up.materialData[Index].num * iNum))
                {
                    // Short materials without their own recipe add nothing here;
                    // IsItemHaveMaterial is what rejects them.
                    if (Singleton<Data>.Inst.itemData[_Up.materialData[Index].materialID].equipMergeID != 0)
                    {
                        // Recursion prices crafting just the missing count, using the same
                        // shortfall rule as IsItemHaveMaterial.
                        tMaterialMoney += Singleton<Data>.Inst.itemData[_Up.materialData[Index].materialID].ConculateMoney((_Up.materialData[Index].num * iNum) - Singleton<Bag>.Inst.GetItemCount(_Up.materialData[Index].materialID));
                    }
                }
            }

            // The recipe's own fee is per craft: compositeMoney 100 with iNum 2 adds 200 on top of
            // sub-recipe costs.
            tMaterialMoney += (uint)(_Up.compositeMoney * iNum);
        }
        return tMaterialMoney;
    }
    /// <summary>
    /// 패킷을 받은경우 아이템 아이디만으로 사용할 수 있는 타입인지 알아낸다.
    /// </summary>
    public static EPropsHintType GetPropsType(this int iItemID)
    {
        // The int is cast to ushort, so IDs above 65535 wrap; for example 65537 looks up ID 1.
        if(Singleton<Data>.Inst.itemData.ContainsKey((ushort)iItemID) == true)
        {
            return GetPropsType(Singleton<Data>.Inst.itemData[(ushort)iItemID]);
        }
        return EPropsHintType.None;
    }
    public static EPropsHintType GetPropsType(this ItemData iData)
    {
        switch (iData.kind)
        {
            case EItem.LuckyBag:                
                return EPropsHintType.LuckyBag;
            // NotCaptureScrap is grouped with equipment kinds; other scrap kinds fall to Item.
            case EItem.NotCaptureScrap:
            case EItem.HeavyWeapon:
            case EItem.Sword:
            case EItem.PoleWeapon:
            case EItem.Fist:            
            case EItem.SpecialWeapon:
            case EItem.Clothes:
            case EItem.Necklace:
            case EItem.Ring:
            case EItem.Accessory:
                return EPropsHintType.Equip;
            default :
                return EPropsHintType.Item;
        }        
    }


    /// <summary>
    /// SpecialWeapon is not mapped and, with every non-weapon kind, returns EWeapon.None.
    /// </summary>
    public static EWeapon GetItemWeapon(this ItemData data)
    {
        switch(data.kind)
        {
            case EItem.HeavyWeapon:
                return EWeapon.HeavyWeapon;
            case EItem.Sword:
                return EWeapon.Sword;
            case EItem.Fist:
                return EWeapon.Fist;
            case EItem.PoleWeapon:
                return EWeapon.PoleWeapon;
        }
        return EWeapon.None;
    }


    /// <summary>
    /// 변장템??
    /// </summary>
    public static bool IsCashSuit(this EItem kind)
    {
		return false;
    }

    /// <summary>
    /// 변장템??
    /// </summary>
    public static bool IsCashSuit(this ItemData itemData)
    {
        return IsCashSuit(itemData.kind);
    }
    /// <summary>
    /// 변장템??
    /// </summary>
    public static bool IsCashSuit(this ItemSaveData data)
    {
        if(Singleton<Data>.Inst.itemData.ContainsKey(data.itemId) == false)
        {
            return false;
        }
        return IsCashSuit(Singleton<Data>.Inst.itemData[data.itemId]);
    }

    /// <summary>
    /// 장비??
    /// </summary>
    public static bool IsEquip(this ItemData itemdata)
    {
        return IsEquip(itemdata.kind);
    }

    /// <summary>
    /// 장비??
    /// </summary>
    public static bool IsEquip(this ItemSaveData data)
    {
        if(Singleton<Data>.Inst.itemData.ContainsKey(data.itemId) == false)
        {
            return false;
        }
        return IsEquip(Singleton<Data>.Inst.itemData[data.itemId]);
    }

    /// <summary>
    /// 보석??
    /// </summary>
    public static bool IsGem(this ItemSaveData data)
    {
        if(Singleton<Data>.Inst.itemData.ContainsKey(data.itemId) == false)
        {
            return false;
        }
        return Singleton<Data>.Inst.itemData[data.itemId].kind == EItem.Gem;
    }

    /// <summary>
    /// 복주머니??
    /// </summary>
    public static bool IsLuckyBag(this ItemSaveData data)
    {
        if(Singleton<Data>.Inst.itemData.ContainsKey(data.itemId) == false)
        {
            return false;
        }
        return Singleton<Data>.Inst.itemData[data.itemId].kind == EItem.LuckyBag;
    }

    /// <summary>
    /// 인벤토리 정렬기준
    /// </summary>
    public static int Order(this ItemData data)
    {
        // Lower numbers sort first; rank 3 is never returned.
        switch (data.kind)
        {
            case EItem.HeavyWeapon:
            case EItem.Sword:
            case EItem.PoleWeapon:
            case EItem.Fist:
                return 1;
            case EItem.Clothes:
            case EItem.Necklace:
            case EItem.Ring:
            case EItem.Accessory:
                return 2;
            case EItem.LuckyBag:
            case EItem.Key:
                return 4;
            case EItem.PassiveHero:
                return 5;
            case EItem.Expand:
                return 6;
            case EItem.SkillBook:
                return 7;
            case EItem.Tonic:
            case EItem.Passive:
            case EItem.WarriorTonic:
                return 8;
            default:
                // Every other kind sorts after rank 8, ordered by its enum value: a kind of value
                // 3 ranks 12. SpecialWeapon lands here too.
                return 9 + (byte)data.kind;
        }
    }

    /// <summary>
    /// 변장 종류
    /// </summary>
    public static byte DressKind(this ItemSaveData data)
    {
        byte dressKind = 0;
        if (Singleton<Data>.Inst.itemData.ContainsKey(data.itemId) == false)
        {
            return dressKind;
        }
        return dressKind;
    }

    /// <summary>
    /// 보석 종류
    /// </summary>
    public static EGem GemKind(this ItemData data)
    {
        if (data.kind == EItem.Gem)
        {
            // Gem type comes from the first effect's kind shifted by 11, so a kind of 2 gives EGem
            // value 13; effects must hold at least one entry.
            return (EGem)(byte)(data.effects[0].kind + 11);
        }
        return EGem.None;
    }

    /// <summary>
    /// 보석 레벨별 색
    /// </summary>
    public static Color Get_GemLvColor(int lv)
    {
        // Levels 0 to 3 get distinct colours; anything else, including negative levels, falls back
        // to white.
        switch (lv)
        {
            case 0:
                return Text.white;
            case 1:
                return Text.green;
            case 2:
                return Text.blue;
            case 3:
                return Text.purple;
            default:
                return Text.white;
        }
    }

    /// <summary>
    /// 장비 부위
    /// </summary>
    public static EGear GearKind(this ItemData data)
    {
        // SpecialWeapon is not mapped to a gear slot and returns EGear.None.
        switch (data.kind)
        {
            case EItem.HeavyWeapon:
            case EItem.Sword:
            case EItem.PoleWeapon:
            case EItem.Fist:
                return EGear.Weapon;
            case EItem.Clothes:
                return EGear.Clothes;
            case EItem.Ring:
                return EGear.Ring;
            case EItem.Necklace:
                return EGear.Necklace;
            case EItem.Accessory:
                return EGear.Accessory;
            default:
                return EGear.None;
        }
    }

    /// <summary>
    /// 비용 감소 아이템이 적용되는 장비 부위
    /// </summary>
    public static EGear GearCostDownKind(this ItemData data)
    {
        // The slot is chosen by the item's ID cast to EGearCostDown, not by its kind; Amulet maps
        // to the Accessory slot.
        switch ((EGearCostDown)data.Id)
        {
            case EGearCostDown.Weapon:
                return EGear.Weapon;
            case EGearCostDown.Clothes:
                return EGear.Clothes;
            case EGearCostDown.Ring:
                return EGear.Ring;
            case EGearCostDown.Amulet:
                return EGear.Accessory;
            case EGearCostDown.Necklace:
                return EGear.Necklace;
            default:
                return EGear.None;
        }
    }

    public static bool WarriorRequireLv(this ItemSaveData data, ushort warriorIndex)
    {
        return false;
    }

    /// <summary>
    /// '용사만', '동료만'은 리스트에서 제외, '둘 다'는 어느 쪽이든 사용 가능하다
    /// </summary>
    public static bool WarriorCanUse(this ItemSaveData data, ushort warriorIndex)
    {
        // The item is read with the indexer, with no ContainsKey guard like the other ItemSaveData
        // overloads.
        ECanUes canUse = Singleton<Data>.Inst.itemData[data.itemId].CanUse();
        switch (canUse)
        {
            case ECanUes.OnlyRole:
                // Player-only items need slot 0 and a warrior there whose npcId is 0.
                return warriorIndex == 0 && Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId == 0;
            case ECanUes.OnlyWarrior:
                // Companion-only items need a non-zero slot holding a warrior whose npcId is
                // non-zero.
                return warriorIndex != 0 && Singleton<Warrior>.Inst.GetWarrior(warriorIndex).npcId != 0;
            default:
                // All, None and any other value allow every slot.
                return true;
        }
    }

    /// <summary>
    /// MallData를 RewardData로 변환한다.
    /// </summary>
    public static RewardData ToRewardData(this MallData data)
    {
        // The mall kind is cast straight to EReward, so both enums must share numeric values.
        return new RewardData((EReward)data.kind, data.itemId, data.itemNum);
    }

    /// <summary>
    /// 오행
    /// </summary>
    public static string ToCaption(this EFiveElement element)
    {
        // Each of the five elements maps to its own text ID; None or any other value gives an
        // empty string.
        switch (element)
        {
            case EFiveElement.Metal:
                return Text.Get(50908);
            case EFiveElement.Wood:
                return Text.Get(50909);
            case EFiveElement.Water:
                return Text.Get(50910);
            case EFiveElement.Fire:
                return Text.Get(50911);
            case EFiveElement.Earth:
                return Text.Get(50912);
        }
        return string.Empty;
    }

    /// <summary>
    /// 오행_상생 관계.
    /// 이 속성은 이 속성으로 필요하다
    /// </summary>
    public static EFiveElement ToNeedElement(this EFiveElement element)
    {
        // A closed cycle of five: Wood to Fire to Earth to Metal to Water and back to Wood;
        // anything else gives None.
        switch (element)
        {
            case EFiveElement.Wood:
                return EFiveElement.Fire;
            case EFiveElement.Fire:
                return EFiveElement.Earth;
            case EFiveElement.Earth:
                return EFiveElement.Metal;
            case EFiveElement.Metal:
                return EFiveElement.Water;
            case EFiveElement.Water:
                return EFiveElement.Wood;
        }
        return EFiveElement.None;
    }


    /// <summary>
    /// 사용할 수 있는 대상.
    /// '용사만', '동료만'은 리스트에서 제외, '둘 다'는 어느 쪽이든 사용 가능하다
    /// </summary>
    public static ECanUes CanUse(this ItemData itemData)
    {
        // Equipment is checked first, so it returns All before any kind-specific rule.
        if (IsEquip(itemData))
        {
            return ECanUes.All;
        }
        if (IsCashSuit(itemData))
        {
            return ECanUes.OnlyRole;
        }

        switch (itemData.kind)
        {
            case EItem.Tonic:
                // Tonic is player-only when its first effect kind is 2; other tonic effects fall
                // through to None.
                if (itemData.effects[0].kind == 2)
                {
                    return ECanUes.OnlyRole;
                }
                break;
            case EItem.WarriorTonic:
                // WarriorTonic with first effect kind 1 or 2 is companion-only; other values fall
                // through to None.
                if (itemData.effects[0].kind == 1)
                {
                    return ECanUes.OnlyWarrior;
                }
                else if (itemData.effects[0].kind == 2)
                {
                    return ECanUes.OnlyWarrior;
                }
                break;
			case EItem.WarriorStatusConvert:
                    // Always companion-only, with no effect check.
                    return ECanUes.OnlyWarrior;
        }

        // None is not a restriction: WarriorCanUse lets every slot use such items.
        return ECanUes.None;
    }

    /// <summary>
    /// One material entry in m_MaterialInfoList: item ID and the count recorded for it, either the
    /// full requirement or the amount actually held when short.
    /// </summary>
    public class MaterialInfo
    {
        public ushort m_Id = 0;
        public int m_Count = 0;
    }
}
