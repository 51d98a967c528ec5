/*
 * Turns binary table buffers into arrays of game records. Each public array reader wraps one byte
 * array in a MemoryStream and BinaryReader, reads a 32-bit row count, then calls the matching row
 * reader that many times. Row readers take fields in a fixed order with little-endian primitive
 * reads and pass nested records to the small struct readers at the end. The reader's position is
 * the only state these calls share, so every reader must consume exactly the bytes its record
 * occupies. After the last row the position must equal the buffer length, or the whole table is
 * rejected with an exception.
 */
using UnityEngine;
using System.IO;
using System.Text;

/// <summary>
/// Has only static methods and no fields, so nothing carries over from one table to the next. Each
/// array reader creates and disposes its own stream, while every row and struct reader assumes the
/// caller has placed the shared reader at the first byte of its record.
/// </summary>
public class DataReader
{
#region 技能
    /// <summary>
    /// Reads one skill row of a fixed 111 bytes, since none of its fields varies in length. For
    /// example, Id through EffectKind take 17 bytes, the upgrade record adds 10, and the status and
    /// attribute blocks add 9 each. Reading any field at the wrong width shifts every later field
    /// and the rows after it, which usually ends with the array reader's length check throwing.
    /// </summary>
    public static SkillData ReadSkillData(BinaryReader br)
    {
        SkillData sd = new SkillData();
        sd.Id = br.ReadUInt16();
        sd.name = br.ReadUInt32();
        // Each enum is cast straight from one byte with no range check, so a byte value with no
        // named member is kept as a bare numeric enum value.
        sd.ActiveType = (ESkillActiveType)br.ReadByte();
        sd.DamageType = (EDamageType)br.ReadByte();
        sd.kind = (ESkillKind)br.ReadByte();
        sd.attackKind = (ESkillAttackKind)br.ReadByte();
        sd.TriggerCond = (ETriggerCond)br.ReadByte();
        sd.TargetKind = (ETargetKind)br.ReadByte();
        sd.UseKind = (ESkillUseKind)br.ReadByte();
        sd.TargetRoleKind = (ESkillTarget)br.ReadByte();
        sd.targetLimit = br.ReadByte();
        sd.targetCondition = (ESkillTargetCondition)br.ReadByte();
        sd.EffectKind = (ESkillEffectKind)br.ReadByte();
        sd.picture = br.ReadUInt16();
        sd.icon = br.ReadUInt16();
        sd.OpenRank = (EHeroRank)br.ReadByte();
        // The nested record is read inline, in the middle of the row. It takes 10 bytes
        // (1+2+1+2+2+2), and its position between OpenRank and calculateRadius is part of the
        // layout.
        sd.UpgradeCond = ReadSkillUpgradeCondition(br);
        // ReadBoolean consumes exactly one byte and yields true for any nonzero value.
        sd.calculateRadius = br.ReadBoolean();
        sd.ScopeKind = (ESkillScopeKind)br.ReadByte();
        sd.ScopePara1Formula = br.ReadUInt16();
        sd.ScopePara2Formula = br.ReadUInt16();
        sd.minDistance = br.ReadUInt16();
        sd.MaxDistanceFormula = br.ReadUInt16();
        sd.spellTime = br.ReadUInt16();
        sd.SpellingMove = (ESpellingMove)br.ReadByte();
        sd.GuideIntervalTime = br.ReadUInt16();
        sd.DurationFormula = br.ReadUInt16();
        sd.CoolDownFormula = br.ReadUInt16();
        sd.HitRate = br.ReadUInt16();
        sd.CostHPFormula = br.ReadUInt16();
        // IngoreBits and MustCriticalBits are one byte each, read as plain numbers with no
        // interpretation here.
        sd.IngoreBits = br.ReadByte();
        sd.MustCriticalBits = br.ReadByte();
        sd.TriggerRateFormula = br.ReadUInt16();
        sd.LimitStatusID = br.ReadUInt16();
        // Three status-add slots are stored back to back, 3 bytes each (a target byte and a 16-bit
        // status ID). The block always takes 9 bytes, whatever the slots contain.
        sd.statusAdds = new StatusAdd[3];
        for (int i = 0; i < 3; ++i)
        {
            sd.statusAdds[i] = ReadStatusAdd(br);
        }
        // The three attribute slots are likewise fixed 3-byte kind-and-value pairs, 9 bytes
        // together.
        sd.attributeAdd = new AttributeEffect[3];
        for (int i = 0; i < 3; ++i)
        {
            sd.attributeAdd[i] = ReadAttributeEffect(br);
        }
        sd.VampireRateFormula = br.ReadUInt16();
        sd.DamageFormula = br.ReadUInt16();
        sd.description = br.ReadUInt32();
        // Exactly four one-byte parameters follow the 32-bit description index. A fresh array is
        // allocated for each row, so rows never share it.
        sd.DescriptionParas = new byte[4];
        for (int i = 0; i < 4; ++i)
        {
            sd.DescriptionParas[i] = br.ReadByte();
        }
        sd.animationAccelerate = br.ReadUInt16();
        sd.animationMove = br.ReadBoolean();
        sd.CanInterruptSkill = br.ReadBoolean();
        sd.roleSoundId = br.ReadUInt16();
        sd.soundDelay = br.ReadByte();
        sd.cameraEffect = (ESkillCameraEffect)br.ReadByte();
        sd.FlySpeed = br.ReadUInt16();
        sd.flyMode = br.ReadByte();
        sd.flyThrough = br.ReadBoolean();
        // SkillMultiple is one byte in skill rows, while the NPC row stores its own SkillMultiple
        // in two bytes.
        sd.SkillMultiple = br.ReadByte();
        sd.MoveKind = (ESkillMoveKind)br.ReadByte();
        sd.ChargeAttackMode = (EChargeAttackMode)br.ReadByte();
        sd.ChargePosition = (EChargePosition)br.ReadByte();
        // NextSkillID and ActionDataID close the row; the next row begins on the very next byte.
        sd.NextSkillID = br.ReadUInt16();
        sd.ActionDataID = br.ReadUInt16();
        return sd;
    }

    //读技能数据，需要读取到最后一个字节才返回
    //需要按照顺序读取数据时，调用这种方法
    public static SkillData[] ReadSkillDataArray(byte[] tdata)
    {
        // Stays null only while the header is being read. Once the count is known it holds the
        // result array.
        SkillData[] sds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // The first four bytes are a little-endian signed row count. A count of 0 yields
                // an empty array and then requires the buffer to be exactly 4 bytes long. A
                // negative count makes the array allocation throw.
                int itemCount = br.ReadInt32();
                sds = new SkillData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    // Rows are read strictly in order from the shared reader. If the buffer is
                    // shorter than the count requires, a primitive read throws
                    // EndOfStreamException before the loop finishes.
                    sds[i] = ReadSkillData(br);
                }
                // Unread bytes after the last row mean the layout read here and the buffer
                // disagree, so nothing is returned. Example: a count of 2 needs 4 + 2 × 111 = 226
                // bytes. A 230-byte buffer leaves 4 bytes unread and throws.
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read SkillData error");
                }
            }
        }
        // The using blocks have disposed the reader and stream by this point, and they also do so
        // when an exception leaves early.
        return sds;
    }
#endregion

#region 将士
    
    /// <summary>
    /// 从表格缓冲区中读取一行,HeroData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static HeroData ReadHeroData(BinaryReader br)
    {
        int l;
        byte[] c;
        // Hero rows vary in size because of six strings. Their fixed fields, including the six
        // 2-byte length prefixes, total 166 bytes. If each of the six names holds 10 characters,
        // the row is 166 + 6 × 20 = 286 bytes. l and c are reused for each string in turn.
        HeroData hd   = new HeroData();
        hd.ID         = br.ReadByte();

        hd.NameStrIndex   = br.ReadUInt32();
        hd.IsOpen         = br.ReadBoolean();
        //微端模型名
        l = br.ReadUInt16();
        // ReadBytes returns fewer bytes than requested, rather than throwing, when the buffer ends
        // early. A truncated string therefore surfaces as a failure on a later read.
        c = br.ReadBytes(l);
        // Encoding.Unicode decodes little-endian UTF-16, so the buffer's strings must be encoded
        // that way for the text to come out right.
        hd.ModelName = System.Text.Encoding.Unicode.GetString(c);
        //微端材质名
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        hd.MaterialName = System.Text.Encoding.Unicode.GetString(c);
        //微端模型名
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        // The god-up and TenSei-up name pairs follow the same prefix-and-bytes pattern. All six
        // strings must be read in this order, because each prefix sits where the previous string
        // ends.
        hd.GodUpModelName = System.Text.Encoding.Unicode.GetString(c);
        //微端材质名
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        hd.GodUpMaterialName = System.Text.Encoding.Unicode.GetString(c);
        //微端模型名
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        hd.TenSeiUpModelName = System.Text.Encoding.Unicode.GetString(c);
        //微端材质名
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        hd.TenSeiUpMaterialName = System.Text.Encoding.Unicode.GetString(c);

        // Fixed-width fields resume here, 11 bytes from AnimatorIndex through LowestRank.
        hd.AnimatorIndex  = (ESkeleton)br.ReadByte();
        hd.Weapon         = (EWeapon)br.ReadByte();
        hd.Radius         = br.ReadUInt16();
        hd.Height         = br.ReadUInt16();
        hd.DamageType     = br.ReadByte();
        hd.Gender         = br.ReadByte();
        hd.Sect           = br.ReadByte();
        hd.Feature        = (EFeature)br.ReadByte();
        hd.LowestRank     = (EHeroRank)br.ReadByte();
        
        // Attributes is filled row by row over 30 bytes. The first five bytes become
        // Attributes[0,0] to [0,4], the next five [1,0] to [1,4], and so on up to [5,4].
        hd.Attributes = new byte[6, 5];
        for (int ii = 0; ii < 6; ++ii)   //第几阶
        {
            for (int j = 0; j < 5; ++j)
            {
                hd.Attributes[ii, j] = br.ReadByte();                //基础属性
            }
        }

        hd.BaseHP          = br.ReadUInt16();  //生命值恢复基础(固定值恢复)
        hd.SpecialSkillID = br.ReadUInt16();
        // Six 16-bit skill IDs, 12 bytes, follow the special skill ID.
        hd.SkillIDs       = new ushort[6];
        for (int i = 0; i < 6; ++i)
        {
            hd.SkillIDs[i] = br.ReadUInt16();
        }
        hd.AIID     = br.ReadUInt16();
        // Nine 3-byte attribute effects, 27 bytes in all.
        hd.CaptainEffect = new AttributeEffect[9];
        for (int i = 0; i < 9; ++i)
        {
            hd.CaptainEffect[i] = ReadAttributeEffect(br);
        }
        hd.IconIndex      = br.ReadUInt16();
        hd.ExplainStrIndex = br.ReadUInt32();
        // Each relation record is 18 bytes: a 2-byte ID, a 4-byte description index, three hero ID
        // bytes and three 3-byte effects. The block is therefore 54 bytes.
        hd.Relations = new HeroRelation[3];
        for (int i = 0; i < 3; ++i)
        {
            hd.Relations[i] = ReadHeroRelation(br);
        }
        // The two voice bytes end the row.
        hd.Voice = new byte[2];
        hd.Voice[0] = br.ReadByte();
        hd.Voice[1] = br.ReadByte();
        return hd;
    }

    //读将士数据，需要读取到最后一个字节才返回
    //需要按照顺序读取数据时，调用这种方法
    public static HeroData[] ReadHeroDataArray(byte[] tdata)
    {
        HeroData[] Heros = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // For example, three heroes whose strings total 300 bytes need a buffer of 4 + 3 ×
                // 166 + 300 = 802 bytes. Anything else either throws during reading or fails the
                // check below.
                int itemCount = br.ReadInt32();
                Heros = new HeroData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    Heros[i] = ReadHeroData(br);
                }
                // Because hero rows vary in length, this check is the only place a mismatch in
                // string prefixes is caught when the total still fits in the buffer.
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read HeroData error");
                }
            }
        }
        return Heros;
    }
#endregion

#region 角色

    //读角色数据
    public static NpcData ReadNpcData(BinaryReader br)
    {
        // NPC rows hold 62 fixed bytes, counting the two 2-byte string prefixes, plus the UTF-16
        // bytes of the model and material names. A row whose two names are 5 characters each is 62
        // + 20 = 82 bytes.
        int l;
        byte[] c;
        NpcData nd = new NpcData();
        nd.Id = br.ReadUInt16();
        nd.name = br.ReadUInt32();
        nd.available = br.ReadBoolean();
        //微端模型名
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        nd.ModelName = System.Text.Encoding.Unicode.GetString(c);
        //微端材质名
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        nd.MaterialName = System.Text.Encoding.Unicode.GetString(c);
        // After the strings, every field is fixed width again, so the rest of the row is always 58
        // bytes.
        nd.AnimatorIndex = (ESkeleton)br.ReadByte();
        nd.Weapon = (EWeapon)br.ReadByte();
        nd.icon = br.ReadUInt16();
        nd.scale = br.ReadUInt16();
        nd.radius = br.ReadUInt16();
        nd.height = br.ReadUInt16();
        nd.approach = (EApproach)br.ReadByte();
        nd.approachParticle = br.ReadUInt16();
        nd.chaseDistance = br.ReadUInt16();
        nd.AIID  = br.ReadUInt16();
        nd.AIIntervalTime = br.ReadUInt16();
        nd.MoveIntervalTime = br.ReadUInt16();
        nd.moveSpeed = br.ReadUInt16();
        nd.NormalSkill = br.ReadUInt16();
        // Five active skill IDs then two passive skill IDs, 14 bytes together. They are present in
        // every row regardless of their values.
        nd.ActiveSkills = new ushort[5];
        for (int i = 0; i < 5; ++i)
        {
            nd.ActiveSkills[i] = br.ReadUInt16();
        }
        nd.PassiveSkills = new ushort[2];
        for (int i = 0; i < 2; ++i)
        {
            nd.PassiveSkills[i] = br.ReadUInt16();
        }
        // SkillMultiple and grow are both 16-bit here.
        nd.SkillMultiple  = br.ReadUInt16();
        nd.grow = br.ReadUInt16();

        // Resist and immune fields alternate a 16-bit flag with a one-byte rate, 6 bytes for the
        // four of them.
        nd.ResistFlag  = br.ReadUInt16();
        nd.ResistRate  = br.ReadByte();
        nd.ImmuneFlag  = br.ReadUInt16();
        nd.ImmuneRate = br.ReadByte();
        nd.Combat_power_limit = br.ReadUInt16();
        return nd;
    }

    //读角色数据，需要读取到最后一个字节才返回
    //需要按照顺序读取数据时，调用这种方法
    public static NpcData[] ReadNpcDataArray(byte[] tdata)
    {
        NpcData[] Npcs = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // A buffer for N NPC rows is 4 + 62 × N bytes plus all name bytes. With zero rows
                // it must be exactly the 4-byte header.
                int itemCount = br.ReadInt32();
                Npcs = new NpcData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    Npcs[i] = ReadNpcData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read NpcData error");
                }
            }
        }
        return Npcs;
    }

#endregion

#region 角色包养
    /// <summary>
    /// 角色成长表
    /// </summary>
    public static NpcGrowData ReadNpcGrowData(BinaryReader br)
    {
        // Reads a fixed 54-byte growth row.
        NpcGrowData hd = new NpcGrowData();
        hd.ID = br.ReadUInt16();
        hd.Level = br.ReadByte();
        hd.Rank  = (EHeroRank)br.ReadByte();
        hd.Weapon = (EWeapon)br.ReadByte();
        hd.WeaponColor = (EItemColor)br.ReadByte();

        // OriBaseAttributes and BaseAttributes both hold five entries, but the first uses one byte
        // per entry and the second two, so they take 5 and 10 bytes.
        hd.OriBaseAttributes = new byte[5];
        for (int ii = 0; ii < 5; ++ii)
        {
            hd.OriBaseAttributes[ii] = br.ReadByte();  //基础属性
        }

        hd.BaseAttributes = new ushort[5];
        for (int ii = 0; ii < 5; ++ii)
        {
            hd.BaseAttributes[ii] = br.ReadUInt16();//基础值
        }

        // Health and the two attack values are 32-bit; the rate, defence and damage fields after
        // them are 16-bit.
        hd.Health = br.ReadUInt32();
        hd.ExternalAttack = br.ReadUInt32();
        hd.InternalAttack = br.ReadUInt32();
        hd.HitRate = br.ReadUInt16();

        hd.DodgeRate = br.ReadUInt16();
        hd.Defense = br.ReadUInt16();
        hd.CriticalRate = br.ReadUInt16();
        hd.CriticalMultiple = br.ReadUInt16();

        hd.AntiCriticalRate = br.ReadUInt16();
        hd.DamageReduction = br.ReadUInt16();
        hd.BlockRate = br.ReadUInt16();
        // NormalAttackSpeed is a single byte sitting between 16-bit fields, so it must not be
        // widened without changing the data.
        hd.NormalAttackSpeed = br.ReadByte();
        hd.ExtraDamage = br.ReadUInt16();
        hd.ExtraDamageRedu = br.ReadUInt16();
        return hd;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,NpcGrowData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,NpcGrowData</returns>
    public static NpcGrowData[] ReadNpcGrowDataArray(byte[] tdata)
    {
        NpcGrowData[] GrowDatas = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N growth rows need exactly 4 + 54 × N bytes; for example, 10 rows need 544.
                int itemCount = br.ReadInt32();
                GrowDatas = new NpcGrowData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    GrowDatas[i] = ReadNpcGrowData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read NpcGrowData error");
                }
            }
        }
        return GrowDatas;
    }

#endregion

#region 战场逻辑表
    public static StageLogicData ReadStageLogicData(BinaryReader br)
    {
        // Reads a fixed 53-byte stage logic row.
        StageLogicData sld = new StageLogicData();
        sld.Id = br.ReadUInt16();
        sld.sceneId = br.ReadUInt16();
        sld.plantId = br.ReadUInt16();
        sld.phase = br.ReadUInt16();
        sld.LightMap = br.ReadByte();
        sld.cameraAngle = br.ReadByte();
        sld.cameraRotation = br.ReadUInt16();
        sld.cameraDistance = br.ReadByte();
        sld.WideAngel = br.ReadByte();
        sld.music = br.ReadUInt16();
        sld.musicOfBoss = br.ReadUInt16();
        // MessageOfStart and the two phase parameters are 32-bit; the other IDs here are 16-bit.
        sld.MessageOfStart = br.ReadUInt32();
        sld.Animation = br.ReadUInt16();
        sld.PhaseEffect = br.ReadUInt16();
        sld.PhaseParaOne = br.ReadUInt32();
        sld.PhaseParaTwo = br.ReadUInt32();
        // PhaseRequirement is a lone byte. Each of the next four requirement bytes is followed by
        // its own 16-bit parameter, 3 bytes per pair.
        sld.PhaseRequirement = br.ReadByte();
        sld.SucceussRequirement = br.ReadByte();
        sld.SuccessParameter = br.ReadUInt16();
        sld.FailRequirement = br.ReadByte();
        sld.FailParameter = br.ReadUInt16();
        sld.ContinueRequirement = br.ReadByte();
        sld.ContinueParameter = br.ReadUInt16();
        sld.BranchRequirement = br.ReadByte();
        sld.BranceParameter = br.ReadUInt16();
        // The two branch IDs and AcomplishSign end the row with 6 bytes.
        sld.SuccessBranch = br.ReadUInt16();
        sld.FailBranch = br.ReadUInt16();
        sld.AcomplishSign = br.ReadUInt16();
        return sld;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,StageLogicData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,StageLogicData</returns>
    public static StageLogicData[] ReadStageLogicDataArray(byte[] tdata)
    {
        StageLogicData[] stageLogicDatas = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N stage rows need exactly 4 + 53 × N bytes.
                int itemCount = br.ReadInt32();
                stageLogicDatas = new StageLogicData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    stageLogicDatas[i] = ReadStageLogicData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read StageLogicData error");
                }
            }
        }
        return stageLogicDatas;
    }
#endregion

#region 动作
    /// <summary>
    /// Reads a fixed 57-byte action row: 4 bytes of IDs, six 6-byte skill effects, four 16-bit
    /// timings, three 16-bit hit values, one byte, then a 16-bit voice ID.
    /// </summary>
    public static ActionData ReadActionData(BinaryReader br)
    {
        ActionData ad = new ActionData();
        ad.m_Id = br.ReadUInt16();
        ad.m_SpellId = br.ReadByte();
        ad.m_AttackId = br.ReadByte();
        // ReadSkillEffect also reads a nested one-byte particle part, so each of the six slots
        // takes 6 bytes, 36 in all.
        ad.m_Effects = new SkillEffect[6];
        for (int i = 0; i < 6; ++i)
        {
            ad.m_Effects[i] = ReadSkillEffect(br);
        }
        ad.m_SpellTime = br.ReadUInt16();
        ad.m_MoveStart = br.ReadUInt16();
        ad.m_MoveEnd = br.ReadUInt16();
        ad.m_TotalTime = br.ReadUInt16();
        // Three 16-bit hit values, stored as three slots whether or not all are used.
        ad.m_Hits = new ushort[3];
        for (int i = 0; i < 3; ++i)
        {
            ad.m_Hits[i] = br.ReadUInt16();
        }
        ad.m_CloseUpRate = br.ReadByte();
        ad.m_VoiceId = br.ReadUInt16();
        return ad;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,ActionData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,ActionData</returns>
    public static ActionData[] ReadActionDataArray(byte[] tdata)
    {
        ActionData[] actionDatas = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N action rows need exactly 4 + 57 × N bytes.
                int itemCount = br.ReadInt32();
                actionDatas = new ActionData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    actionDatas[i] = ReadActionData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read ActionData error");
                }
            }
        }
        return actionDatas;
    }
#endregion

#region 将士装备表
    /// <summary>
    /// 从表格缓冲区中读取一行,HeroEquipData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static HeroEquipData ReadHeroEquipData(BinaryReader br)
    {
        // HeroEquipData is declared without new, so it is a value type and the compiler requires
        // every field to be assigned before the return. A field added to the struct must also be
        // read here. The row is a fixed 40 bytes, 36 of them the eighteen item IDs.
        HeroEquipData hdt;
        hdt.ID       = br.ReadUInt16();
        hdt.heroID   = br.ReadByte();
        hdt.heroRare = br.ReadByte();
        hdt.useItemID = new ushort[18];
        for (int i = 0; i < 18; ++i)
        {
            hdt.useItemID[i] = br.ReadUInt16();
        }
        return hdt;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,HeroEquipData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,HeroEquipData</returns>
    public static HeroEquipData[] ReadHeroEquipDataArray(byte[] tdata)
    {
        HeroEquipData[] hdts = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N equipment rows need exactly 4 + 40 × N bytes.
                int itemCount = br.ReadInt32();
                hdts = new HeroEquipData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    hdts[i] = ReadHeroEquipData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read HeroEquipData error");
                }
            }
        }
        return hdts;
    }
#endregion

#region Head图片
    /// <summary>
    /// 从表格缓冲区中读取一行,HeadIconDataType
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static HeadIconDataType ReadHeadIconDataType(BinaryReader br)
    {
        // Reads a fixed 13-byte row into an unassigned struct local, so every field must be set
        // before returning.
        HeadIconDataType hdit;
        hdit.ID       = br.ReadByte();
        hdit.Type     = br.ReadByte();
        hdit.Option   = br.ReadByte();
        hdit.Limit    = br.ReadUInt32();
        hdit.IconNo  = br.ReadUInt16();
        hdit.Function  = br.ReadUInt32();
        return hdit;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,HeadIconDataType
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,HeadIconDataType</returns>
    public static HeadIconDataType[] ReadHeadIconDataTypeArray(byte[] tdata)
    {
        HeadIconDataType[] hdits = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N icon rows need exactly 4 + 13 × N bytes; for example, 5 rows need 69.
                int itemCount = br.ReadInt32();
                hdits = new HeadIconDataType[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    hdits[i] = ReadHeadIconDataType(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read HeadIconDataType error");
                }
            }
        }
        return hdits;
    }
#endregion

#region 随机抽取
    /// <summary>
    /// 从表格缓冲区中读取一行,RandomData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static RandomData ReadRandomData(BinaryReader br)
    {
        // The smallest row, two 16-bit values and 4 bytes in all.
        RandomData rd;
        rd.ID    = br.ReadUInt16();
        rd.Value = br.ReadUInt16(); 
        return rd;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,RandomData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,RandomData</returns>
    public static RandomData[] ReadRandomDataArray(byte[] tdata)
    {
        RandomData[] rds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // A buffer of 2 random rows is exactly 4 + 2 × 4 = 12 bytes long.
                int itemCount = br.ReadInt32();
                rds = new RandomData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    rds[i] = ReadRandomData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read RandomData error");
                }
            }
        }
        return rds;
    }
#endregion

#region 状态效果表
    //状态效果表
    //Status	状态ID
    //Group	状态组ID	
    //ReplaceRule	替换规则	
    //Kind	状态类型	
    //Duration	持续时间公式ID	
    //Interval	间隔时间公式ID	
    //HurtKind	持续伤害类型	
    //HurtValue	持续伤害值	
    //AttributeAdd	属性加成数组	
    //VampireRate	吸血比例/反伤比率	
    //Effects	技能效果数组	
    //RoleAnimation	武将动作	
    //RoleScale	武将缩放	
    //RoleColor	武将颜色	
    //RoleAlpha	武将透明度	
    //CannotRemove	不能移除
    //Icon	图标	
    //Priority 优先级
    public static StatusData ReadStatusData(BinaryReader br)
    {
        // Reads a fixed 46-byte status row. IsGood, absent from the list above, is one byte right
        // after the ID.
        StatusData sd = new StatusData();
        sd.Id = br.ReadUInt16();
        sd.IsGood = br.ReadBoolean();
        sd.GroupID = br.ReadUInt16();
        sd.ReplaceRule = (EStatusReplaceRule)br.ReadByte();
        sd.Kind = (EStatusKind)br.ReadByte();
        sd.DurationFormula = br.ReadUInt16();
        sd.IntervalFormula = br.ReadUInt16();
        sd.hurtKind = (EDamageType)br.ReadByte();
        sd.hurtValueFormula = br.ReadUInt16();
        // Three 3-byte attribute effects, 9 bytes, read through the same helper as the skill and
        // hero rows.
        sd.attributeAdd = new AttributeEffect[3];
        for (int i = 0; i< 3; ++i )
        {
            sd.attributeAdd[i] = ReadAttributeEffect(br);
        }
        sd.VampireRateFormula = br.ReadUInt16();
        // Two 6-byte skill effects, 12 bytes.
        sd.effects = new SkillEffect[2];
        for (int i = 0; i < 2; ++i)
        {
            sd.effects[i] = ReadSkillEffect(br);
        }
        sd.roleAnimation = (EStatusAnimation)br.ReadByte();
        sd.roleScale = br.ReadUInt16();
        sd.roleColor = br.ReadByte();
        sd.roleAlpha = br.ReadByte();
        sd.CannotRemove = br.ReadBoolean();
        sd.icon = br.ReadUInt16();
        // The priority byte is the last field of the row.
        sd.priority = br.ReadByte();    // 状态优先级读取

        return sd;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,StatusData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,StatusData</returns>
    public static StatusData[] ReadStatusDataArray(byte[] tdata)
    {
        StatusData[] sds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N status rows need exactly 4 + 46 × N bytes.
                int itemCount = br.ReadInt32();
                sds = new StatusData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    sds[i] = ReadStatusData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read StatusData error");
                }
            }
        }
        return sds;
    }
#endregion

#region 战法强化表
    /// <summary>
    /// 从表格缓冲区中读取一行,IntensifyData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static IntensifyData ReadIntensifyData(BinaryReader br)
    {
        // Reads a 205-byte row: a 2-byte ID, one value-type byte, then 101 16-bit values.
        IntensifyData id;
        id.id            = br.ReadUInt16();
        id.valueType     = (EAttributeEffect)br.ReadByte();
        // The 101 values fill eachLvValue from index 0 to 100 in stored order. No count is read,
        // so the length here must match the data.
        id.eachLvValue   = new ushort[101];
        for (int i = 0; i < 101; ++i)
        {
            id.eachLvValue[i] = br.ReadUInt16();
        }
        return id;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,IntensifyData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,IntensifyData</returns>
    public static IntensifyData[] ReadIntensifyDataArray(byte[] tdata)
    {
        IntensifyData[] Ids = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 205 × N bytes.
                int itemCount = br.ReadInt32();
                Ids = new IntensifyData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    Ids[i] = ReadIntensifyData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read IntensifyData error");
                }
            }
        }
        return Ids;
    }
#endregion

#region 扭蛋商品表
    /// <summary>
    /// 从表格缓冲区中读取一行,GashaponItemDataType
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static GashaponItemDataType ReadGashaponItemDataType(BinaryReader br)
    {
        // Reads a fixed 25-byte row: 7 bytes of scalar fields, then the 18-byte sale record.
        GashaponItemDataType gidt;
        gidt.ID       = br.ReadByte();
        gidt.Kind     = br.ReadByte();
        gidt.ItemID   = br.ReadUInt16();
        gidt.ItemRank = br.ReadByte();
        gidt.Ensure   = br.ReadByte();
        gidt.Reveal   = br.ReadByte();
        //Heros
        gidt.HeroOnSale = ReadOnSale(br);
        return gidt;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,GashaponItemDataType
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,GashaponItemDataType</returns>
    public static GashaponItemDataType[] ReadGashaponItemDataTypeArray(byte[] tdata)
    {
        GashaponItemDataType[] gidts = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 25 × N bytes.
                int itemCount = br.ReadInt32();
                gidts = new GashaponItemDataType[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    gidts[i] = ReadGashaponItemDataType(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read GashaponItemDataType error");
                }
            }
        }
        return gidts;
    }
#endregion

#region 扭蛋种类表
    /// <summary>
    /// 从表格缓冲区中读取一行,GashaponKindDataType
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static GashaponKindDataType ReadGashaponKindDataType(BinaryReader br)
    {
        // Reads a variable-length row of 9 fixed bytes followed by one UTF-16 string with a 16-bit
        // byte-count prefix. A material name of 8 characters gives 9 + 2 + 16 = 27 bytes.
        int    l;
        byte[] c;
        GashaponKindDataType gkdt;
        gkdt.Kind           = (EGashaponKind)br.ReadByte();
        gkdt.Illustrate     = br.ReadUInt32();
        gkdt.Ensure         = br.ReadUInt32();
        //模型素材名称
        l = br.ReadUInt16();
        // The string ends the row, so an incorrect prefix shifts the start of every following row.
        c = br.ReadBytes(l);
        gkdt.Material       = System.Text.Encoding.Unicode.GetString(c);
        return gkdt;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,GashaponKindDataType
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,GashaponKindDataType</returns>
    public static GashaponKindDataType[] ReadGashaponKindDataTypeArray(byte[] tdata)
    {
        GashaponKindDataType[] gkdts = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                int itemCount = br.ReadInt32();
                gkdts = new GashaponKindDataType[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    gkdts[i] = ReadGashaponKindDataType(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read GashaponKindDataType error");
                }
            }
        }
        return gkdts;
    }
#endregion

#region 洗练能力取值表

    /// <summary>
    /// 从表格缓冲区中读取一行,PurifyData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static PurifyData ReadPurifyData(BinaryReader br)
    {
        // Reads a fixed 456-byte row: 7 bytes of scalars, 5 weight bytes, then 148 wash entries of
        // 3 bytes each (444 bytes).
        PurifyData pds = new PurifyData();
        pds.Id              = br.ReadUInt16();
        pds.Value           = br.ReadByte();
        pds.BasisValue      = br.ReadUInt16();
        pds.MaxValue        = br.ReadUInt16();
        
        pds.Weights = new byte[5];
        for (int i = 0; i < 5; ++i)
        {
            pds.Weights[i]  = br.ReadByte();
        }

        // The 148 entries are read back to back with no stored count, so this number must match
        // the data.
        pds.WashPracticeValue = new WashPractice[148];
        for (int i = 0; i < 148; ++i)
        {
            pds.WashPracticeValue[i] = ReadWashPractice(br);
        }
        return pds;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,PurifyData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,PurifyData</returns>
    public static PurifyData[] ReadPurifyDataArray(byte[] tdata)
    {
        PurifyData[] pds =null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 456 × N bytes; for example, 2 rows need 916.
                int itemCount = br.ReadInt32();
                pds = new PurifyData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    pds[i] = ReadPurifyData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read PurifyData error");
                }
            }
        }
        return pds;
    }
#endregion

#region 主城建设度图片列表
    /// <summary>
    /// 从表格缓冲区中读取一行,BuildData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static BuildData ReadBuildData(BinaryReader br)
    {
        // Reads a fixed 30-byte row. Four single bytes follow the ID, then NeedExp, two 16-bit
        // fields and four more 32-bit fields.
        BuildData bd;
        bd.Id             = br.ReadUInt16();
        bd.ChuldTab       = br.ReadByte();
        bd.Kind           = br.ReadByte();
        bd.LimitLv        = br.ReadByte();
        bd.BuildLv        = br.ReadByte();
        bd.NeedExp        = br.ReadUInt32();
        bd.AttributesId   = br.ReadUInt16();
        bd.BuildValue     = br.ReadUInt16();
        bd.BuildPicId     = br.ReadUInt32();
        bd.MainAttribStr  = br.ReadUInt32();
        bd.SecAttribStr   = br.ReadUInt32();
        bd.BuildStr       = br.ReadUInt32();
        return bd;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,BuildData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,BuildData</returns>
    public static BuildData[] ReadBuildDataArray(byte[] tdata)
    {
        BuildData[] bds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 30 × N bytes.
                int itemCount = br.ReadInt32();
                bds = new BuildData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    bds[i] = ReadBuildData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read BuildData error");
                }
            }
        }
        return bds;
    }
#endregion

#region 界面角色表
    /// <summary>
    /// 从表格缓冲区中读取一行,UINpcData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static UINpcData ReadUINpcData(BinaryReader br)
    {
        // Reads a fixed 32-byte row. The box and offset coordinates are unsigned 16-bit values as
        // stored, so none can be negative when read here.
        UINpcData indw;
        indw.Id             = br.ReadUInt16();
        indw.HUDShow        = br.ReadByte();
        indw.ShowLV         = br.ReadByte();
        indw.BoxC_X         = br.ReadUInt16();
        indw.BoxC_Y         = br.ReadUInt16();
        indw.BoxC_Z         = br.ReadUInt16();
        indw.Offset_X       = br.ReadUInt16();
        indw.Offset_Y       = br.ReadUInt16();
        indw.Offset_Z       = br.ReadUInt16();
        indw.Scaling        = br.ReadByte();
        indw.Improve        = br.ReadUInt16();
        indw.Angle          = br.ReadUInt16();
        indw.Rot            = br.ReadUInt16();
        indw.Distance       = br.ReadUInt16();
        indw.Wide           = br.ReadUInt16();
        // Year takes two bytes while Month and Day take one each. They stay separate numbers and
        // are not combined into a date.
        indw.Year           = br.ReadUInt16();
        indw.Month          = br.ReadByte();
        indw.Day            = br.ReadByte();
        // Method is the final byte of the row and is cast to an enum without a range check.
        indw.Method         = (EInterFaceKind)br.ReadByte();
        return indw;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,UINpcData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,UINpcData</returns>
    public static UINpcData[] ReadUINpcDataArray(byte[] tdata)
    {
        UINpcData[] indws = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 32 × N bytes.
                int itemCount = br.ReadInt32();
                indws = new UINpcData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    indws[i] = ReadUINpcData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read UINpcData error");
                }
            }
        }
        return indws;
    }
#endregion

#region 历史回顾
    /// <summary>
    /// 从表格缓冲区中读取一行,RecallData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static RecallData ReadRecallData(BinaryReader br)
    {
        // Reads a recall row of 234 fixed bytes plus two strings. The second string can only be
        // located after the 200-byte dialog block and 8-byte story block have been read.
        int l;
        byte[] c;
        RecallData recalls;
        recalls.ChapterID       = br.ReadUInt16();
        recalls.ChapterTitle    = br.ReadUInt32();
        recalls.ChapterName     = br.ReadUInt32();
        //完整版介绍背景抠图 
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        recalls.BackgroundSavePackName = System.Text.Encoding.Unicode.GetString(c);
        recalls.ChapterUnlockFlag  = br.ReadUInt16();
        recalls.IsSharedFlag       = br.ReadUInt16();
        // Twenty-five dialog records of 8 bytes each, 200 bytes in all.
        recalls.DialogData = new RecallDialogData[25];
        for (int i = 0; i < 25; ++i)
        {
            recalls.DialogData[i] = ReadRecallDialogData(br);
        }
        recalls.WarriorStory = new ushort[4];
        for (int i = 0; i < 4; ++i)
        {
            recalls.WarriorStory[i] = br.ReadUInt16();
        }

        // The second string uses the same 16-bit byte-count prefix and UTF-16 decoding as the
        // first, reusing l and c.
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        recalls.ShareIconURL          = System.Text.Encoding.Unicode.GetString(c);
        // Two 32-bit title indexes close the row.
        recalls.ShareMainTitle        = br.ReadUInt32();
        recalls.ShareSecondTitle      = br.ReadUInt32();
        return recalls;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,RecallData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,RecallData</returns>
    public static RecallData[] ReadRecallDataArray(byte[] tdata)
    {
        RecallData[] Recallds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // Because recall rows vary in length, the size of N rows is 4 + 234 × N plus all
                // string bytes.
                int itemCount = br.ReadInt32();
                Recallds = new RecallData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    Recallds[i] = ReadRecallData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read RecallData error");
                }
            }
        }
        return Recallds;
    }
#endregion

#region 援军故事表
    /// <summary>
    /// 从表格缓冲区中读取一行,StoryData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static StoryData ReadStoryData(BinaryReader br)
    {
        // Reads a fixed 14-byte row of seven 16-bit values. The five stage IDs are separate fields
        // rather than an array.
        StoryData storyd;
        storyd.StoryID          = br.ReadUInt16();
        storyd.WarriorID        = br.ReadUInt16();
        storyd.StageID_1        = br.ReadUInt16();
        storyd.StageID_2        = br.ReadUInt16();
        storyd.StageID_3        = br.ReadUInt16();
        storyd.StageID_4        = br.ReadUInt16();
        storyd.StageID_5        = br.ReadUInt16();
        return storyd;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,StoryData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,StoryData</returns>
    public static StoryData[] ReadStoryDataArray(byte[] tdata)
    {
        StoryData[] Stolds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 14 × N bytes.
                int itemCount = br.ReadInt32();
                Stolds = new StoryData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    Stolds[i] = ReadStoryData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read StoryData error");
                }
            }
        }
        return Stolds;
    }
#endregion

#region 世界地图
    /// <summary>
    /// 从表格缓冲区中读取一行,WorldData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static WorldData ReadWorldData(BinaryReader br)
    {
        // Reads a world map row of 33 fixed bytes, counting both string prefixes, plus the UTF-16
        // bytes of the model and scene names. The strings sit between the rotation and the level
        // limit.
        int l;
        byte[] c;
        WorldData wd = new WorldData();
        wd.ID                 = br.ReadUInt16();
        wd.AreaName           = br.ReadUInt32();
        wd.Type               = br.ReadByte();
        wd.AreaPreface        = br.ReadByte();
        wd.Coord_X            = br.ReadUInt16();
        wd.Coord_Y            = br.ReadUInt16();
        wd.Coord_Z            = br.ReadUInt16();
        wd.Rotate_Y           = br.ReadUInt16();
        //微端模型名
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        wd.ModelName = System.Text.Encoding.Unicode.GetString(c);
        //微端场景名
        l = br.ReadUInt16();
        c = br.ReadBytes(l);
        wd.StageBGName = System.Text.Encoding.Unicode.GetString(c);
        wd.LevelLimit         = br.ReadUInt16();
        wd.PrefaceSign        = br.ReadUInt16();
        wd.StarLimit          = br.ReadUInt16();
        wd.StartStage         = br.ReadUInt16();
        // StageCount is one byte, so it can hold at most 255.
        wd.StageCount         = br.ReadByte();
        wd.ChaptersStr        = br.ReadUInt32();
        return wd;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,WorldData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,WorldData</returns>
    public static WorldData[] ReadWorldDataArray(byte[] tdata)
    {
        WorldData[] wlds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // Row sizes vary with the two names, so only the final position check confirms the
                // whole table was consumed.
                int itemCount = br.ReadInt32();
                wlds = new WorldData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    wlds[i] = ReadWorldData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read WorldData error");
                }
            }
        }
        return wlds;
    }
#endregion

#region 特殊属性
    /// <summary>
    /// 从表格缓冲区中读取一行,SpecialattrData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static SpecialattrData ReadSpecialattrData(BinaryReader br)
    {
        // Reads a fixed 54-byte row: the ID, then thirteen 4-byte effect records, each a 16-bit
        // kind and a 16-bit value.
        SpecialattrData sad;
        sad.Id = br.ReadUInt16();
        sad.SpecialWeaponsEffect = new SpecialWeaponsEffectData[13];
        for (int i = 0; i < 13; ++i)
        {
            sad.SpecialWeaponsEffect[i] = ReadSpecialWeaponsEffectData(br);
        }
        return sad;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,SpecialattrData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,SpecialattrData</returns>
    public static SpecialattrData[] ReadSpecialattrDataArray(byte[] tdata)
    {
        SpecialattrData[] sads = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 54 × N bytes.
                int itemCount = br.ReadInt32();
                sads = new SpecialattrData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    sads[i] = ReadSpecialattrData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read SpecialattrData error");
                }
            }
        }
        return sads;
    }
#endregion

#region 推镖
    /// <summary>
    /// 从表格缓冲区中读取一行,TransportData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static TransportData ReadTransportData(BinaryReader br)
    {
        // Reads a fixed 80-byte row.
        TransportData td = new TransportData();
        td.Id = br.ReadUInt16();
        td.available = br.ReadBoolean();


        td.MissionSrtId = br.ReadUInt32();
        td.OpenLevel = br.ReadByte();
        // Four 16-bit icon IDs, 8 bytes.
        td.NpcIconAry = new ushort[4];
        for (int i = 0; i < 4; ++i)
        {
            td.NpcIconAry[i] = br.ReadUInt16();
        }
        td.NpcTotalFP = br.ReadUInt32();
        td.PointHeroId = br.ReadUInt16();
        td.PointSuggestFP = br.ReadUInt16();
        td.PointMaxFP = br.ReadUInt16();
        // Hours and minutes are one byte each and stay separate values.
        td.TansportHour = br.ReadByte();
        td.TansportMin = br.ReadByte();
        td.RobberyHour = br.ReadByte();
        td.RobberyMin = br.ReadByte();
        td.RobberyStateAry = new byte[5];
        for (int i = 0; i < 5; ++i)
        {
            td.RobberyStateAry[i] = br.ReadByte();
        }
        // Five reward records of 9 bytes each, 45 bytes, form the largest part of the row.
        td.RewardDataAry = new RewardData[5];
        for (int i = 0; i < 5; ++i)
        {
            td.RewardDataAry[i] = ReadRewardData(br);
        }
        return td;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,TransportData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,TransportData</returns>
    public static TransportData[] ReadTransportDataArray(byte[] tdata)
    {
        TransportData[] tds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 80 × N bytes.
                int itemCount = br.ReadInt32();
                tds = new TransportData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    tds[i] = ReadTransportData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read TransportData error");
                }
            }
        }
        return tds;
    }
#endregion

#region 新手引导教程表
    /// <summary>
    /// 从表格缓冲区中读取一行,RookieGuideDataType
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static RookieGuideDataType ReadRookieGuideDataType(BinaryReader br)
    {
        // Reads a fixed 91-byte guide row with its nested records read in place: three 5-byte
        // conditions, a 9-byte mask, and three 19-byte dialog records.
        RookieGuideDataType gidt;
        gidt.LessonID = br.ReadUInt16();
        gidt.LessonFlagID = br.ReadUInt16();
        gidt.Condition = new RGConditionInfo[3];
        for (int i = 0; i < 3; ++i )
        {
            gidt.Condition[i] = ReadRGConditionInfo(br);
        }
        gidt.SoundID = br.ReadUInt16();
        gidt.GuideKind = (ERGuideKind)br.ReadByte();
        gidt.MotionID = br.ReadByte();
        // The mask record sits between MotionID and the dialog records, so it must be read at this
        // point in the sequence.
        gidt.Mask = ReadRGMaskInfo(br);
        gidt.DialogIfo = new RGDialogInfo[3];
        for (int i = 0; i < 3; ++i)
        {
            gidt.DialogIfo[i] = ReadRGDialogInfo(br);
        }
        gidt.NextLessonID = br.ReadUInt16();
        return gidt;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,RookieGuideDataType
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,RookieGuideDataType</returns>
    public static RookieGuideDataType[] ReadRookieGuideDataTypeArray(byte[] tdata)
    {
        RookieGuideDataType[] rgs = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 91 × N bytes.
                int itemCount = br.ReadInt32();
                rgs = new RookieGuideDataType[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    rgs[i] = ReadRookieGuideDataType(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read RookieGuideDataType error");
                }
            }
        }
        return rgs;
    }
#endregion

#region 新手引导任务表
    /// <summary>
    /// 从表格缓冲区中读取一行,RookieMissionDataType
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static RookieMissionDataType ReadRookieMissionDataType(BinaryReader br)
    {
        // A fixed 19-byte row: 10 bytes of IDs and context index, then the 9-byte prize record.
        RookieMissionDataType rgm;
        rgm.LessonID = br.ReadUInt16();
        rgm.LessonFlag = br.ReadUInt16();
        rgm.MissionFlag = br.ReadUInt16();
        rgm.ContextID = br.ReadUInt32();
        rgm.Prize = ReadRGMPrize(br);
        return rgm;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,RookieMissionDataType
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,RookieMissionDataType</returns>
    public static RookieMissionDataType[] ReadRookieMissionDataTypeArray(byte[] tdata)
    {
        RookieMissionDataType[] rms = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 19 × N bytes.
                int itemCount = br.ReadInt32();
                rms = new RookieMissionDataType[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    rms[i] = ReadRookieMissionDataType(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read RookieMissionDataType error");
                }
            }
        }
        return rms;
    }
#endregion

#region 远征结算
    /// <summary>
    /// 从表格缓冲区中读取一行,WorldRewardData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static WorldRewardData ReadWorldRewardData(BinaryReader br)
    {
        // A fixed 19-byte row. Both ranking bounds are 16-bit, and the three amounts are 32-bit
        // unsigned values, up to 4,294,967,295.
        WorldRewardData wrd;
        wrd.ID = br.ReadUInt16();
        wrd.RewardKind = br.ReadByte();
        wrd.RankingUpperBound = br.ReadUInt16();
        wrd.RankingLowerBound = br.ReadUInt16();
        wrd.SilverMoneyAmount = br.ReadUInt32();
        wrd.GoldMoneyAmount = br.ReadUInt32();
        wrd.BattleAchievementToken = br.ReadUInt32();
        return wrd;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,WorldRewardData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,WorldRewardData</returns>
    public static WorldRewardData[] ReadWorldRewardDataArray(byte[] tdata)
    {
        WorldRewardData[] wrds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 19 × N bytes.
                int itemCount = br.ReadInt32();
                wrds = new WorldRewardData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    wrds[i] = ReadWorldRewardData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read WorldRewardData error");
                }
            }
        }
        return wrds;
    }
#endregion

#region 商城表
    /// <summary>
    /// 从表格缓冲区中读取一行,MallData
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static MallData ReadMallData(BinaryReader br)
    {
        // Reads a fixed 59-byte row.
        MallData md = new MallData();
        md.id = br.ReadUInt16();
        md.open = br.ReadByte();
        md.kind = br.ReadByte();
        md.itemId = br.ReadUInt32();
        md.itemNum = br.ReadUInt32();
        md.storeTypeStr = br.ReadByte();
        md.sortOrder = br.ReadUInt16();
        md.itemTag = br.ReadByte();
        md.limitedType = (EMallLimitType)br.ReadByte();
        md.limitedTimes = br.ReadUInt16();
        md.limitDayBuyFlag = br.ReadUInt16();
        md.buyLimitType = br.ReadByte();
        md.buyLimitLevel = br.ReadByte();
        md.costType = (EMallCostType)br.ReadByte();
        md.anotherItemId = br.ReadUInt32();
        md.originPrice = br.ReadUInt32();
        md.discountPrice = br.ReadUInt32();
        md.monthCardPrice = br.ReadUInt32();
        md.saleType = br.ReadByte();
        // startTime and endTime are raw 8-byte doubles that are not interpreted here; their
        // meaning depends on whatever produced the buffer.
        md.startTime = br.ReadDouble();
        md.endTime = br.ReadDouble();
        md.showCount = br.ReadByte();
        md.SaleCycleDay = br.ReadByte();
        return md;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,MallData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,MallData</returns>
    public static MallData[] ReadMallDataArray(byte[] tdata)
    {
        MallData[] mds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 59 × N bytes.
                int itemCount = br.ReadInt32();
                mds = new MallData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    mds[i] = ReadMallData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read MallData error");
                }
            }
        }
        return mds;
    }
#endregion

#region 邮件缓存表
    /// <summary>
    /// 从表格缓冲区中读取一行,MailDataForDataInst
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static MailDataForDataInst ReadMailDataForDataInst(BinaryReader br)
    {
        // Reads a fixed 67-byte row: 13 bytes of header fields, then six 9-byte item records. All
        // six are always read, however many are in use.
        MailDataForDataInst mdfdi;
        mdfdi.ID           = br.ReadUInt16();    //ushort，邮件ID
        mdfdi.MailTitle    = br.ReadUInt32();    //uint，邮件标题
        mdfdi.MailContent  = br.ReadUInt32();    //uint，邮件内容
        mdfdi.AttachKind   = br.ReadByte();      //byte，附件类型
        mdfdi.Flag         = br.ReadUInt16();    //ushort, 标记
        mdfdi.MailItemData = new MailItemDataForDataInst[6];    //MailItemDataForDataInst[6],道具列表
        for (int i = 0; i < 6; ++i)
        {
            mdfdi.MailItemData[i] = ReadMailItemDataForDataInst(br);
        }
        return mdfdi;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,MailDataForDataInst
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,MailDataForDataInst</returns>
    public static MailDataForDataInst[] ReadMailDataForDataInstArray(byte[] tdata)
    {
        MailDataForDataInst[] mdfdis = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 67 × N bytes.
                int itemCount = br.ReadInt32();
                mdfdis = new MailDataForDataInst[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    mdfdis[i] = ReadMailDataForDataInst(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read MailDataForDataInst error");
                }
            }
        }
        return mdfdis;
    }
#endregion

#region 将士羁绊表
    public static GreenData ReadGreenData(BinaryReader br)
    {
        // A fixed 12-byte row: three bytes, then the 9-byte extra effect record holding three
        // attribute effects.
        GreenData gd = new GreenData();
        gd.ID               = br.ReadByte();    //byte，记录ID
        gd.RelationIndex    = br.ReadByte();    //byte，能力ID
        gd.RankSum          = br.ReadByte();    //byte，能力固定属性ID
        gd.m_Effect         = ReadRelationExtraEffect(br);    //RelationExtraEffect，羁绊额外属性加成
        return gd;
    }
    /// <summary>
    /// 从表格缓冲区中读取多行,GreenData
    /// </summary>
    /// <param name="tdata">表格缓冲区</param>
    /// <returns>返回读取到的所有行,GreenData</returns>
    public static GreenData[] ReadGreenDataArray(byte[] tdata)
    {
        GreenData[] gds = null;
        using (MemoryStream ms = new MemoryStream(tdata))
        {
            using (BinaryReader br = new BinaryReader(ms))
            {
                // N rows need exactly 4 + 12 × N bytes.
                int itemCount = br.ReadInt32();
                gds = new GreenData[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    gds[i] = ReadGreenData(br);
                }
                if (br.BaseStream.Position != br.BaseStream.Length)
                {
                    throw new System.Exception("read GreenData error");
                }
            }
        }
        return gds;
    }
#endregion

#region read struct
    /// <summary>
    /// Bytes and 16-bit values are interleaved here, so swapping two reads changes which bytes feed
    /// which field as well as the values.
    /// </summary>
    public static SkillUpgradeCondition ReadSkillUpgradeCondition(BinaryReader br)
    {
        SkillUpgradeCondition suc = new SkillUpgradeCondition();
        suc.Level = br.ReadByte();
        suc.PreSkillID = br.ReadUInt16();
        suc.CostSkillPoint = br.ReadByte();
        suc.CostItemID = br.ReadUInt16();
        suc.CostItemNumFormula = br.ReadUInt16();
        suc.CostMoneyFormula = br.ReadUInt16();
        return suc;
    }
    /// <summary>
    /// Three bytes: a target byte cast to an enum, then a 16-bit status ID.
    /// </summary>
    public static StatusAdd ReadStatusAdd(BinaryReader br)
    {
        StatusAdd sa;
        sa.targetRoleKind = (ESkillTarget)br.ReadByte();
        sa.statusID = br.ReadUInt16();
        return sa;
    }

    /// <summary>
    /// A 3-byte pair of a kind byte and a 16-bit value. Skill, hero, status, relation and
    /// extra-effect records all read their attribute slots through it, so changing its width
    /// changes the size of each of those records.
    /// </summary>
    public static AttributeEffect ReadAttributeEffect(BinaryReader br)
    {
        AttributeEffect ae;
        ae.kind  = (EAttributeEffect)br.ReadByte();
        ae.value = br.ReadUInt16();
        return ae;
    }
    
    /// <summary>
    /// An 18-byte record, read three times inside every hero row.
    /// </summary>
    public static HeroRelation ReadHeroRelation(BinaryReader br)
    {
        HeroRelation hr = new HeroRelation();
        hr.ID = br.ReadUInt16();
        hr.DescriptionStrIndex = br.ReadUInt32();
        hr.HeroIDs = new byte[3];
        for (int i = 0; i < 3; ++i)
        {
            hr.HeroIDs[i] = br.ReadByte();
        }
        hr.AttrEffects = new AttributeEffect[3];
        for (int i = 0; i < 3; ++i)
        {
            hr.AttrEffects[i] = ReadAttributeEffect(br);
        }
        return hr;
    }
    /// <summary>
    /// Six bytes: a timing byte, a one-byte particle part, and two 16-bit IDs. Action rows read six
    /// of these and status rows read two.
    /// </summary>
    public static SkillEffect ReadSkillEffect(BinaryReader br)
    {
        SkillEffect se;
        se.timing = (ESkillEffectTiming)br.ReadByte();
        se.particlePart = ReadParticlePart(br);
        se.particleId = br.ReadUInt16();
        se.soundId = br.ReadUInt16();
        return se;
    }
    /// <summary>
    /// An 18-byte record: two 8-byte doubles, then a 16-bit price.
    /// </summary>
    public static OnSale ReadOnSale(BinaryReader br)
    {
        OnSale os;
        os.OnSaleDate = br.ReadDouble();
        os.ShelvesDate = br.ReadDouble();
        os.Price = br.ReadUInt16();
        return os;
    }
    /// <summary>
    /// Three bytes: a 16-bit value then a one-byte weight, read 148 times per purify row.
    /// </summary>
    public static WashPractice ReadWashPractice(BinaryReader br)
    {
        WashPractice ws;
        ws.Value = br.ReadUInt16();
        ws.Weights   = br.ReadByte();
        return ws;
    }
    /// <summary>
    /// Eight bytes: a 16-bit flag, a 32-bit name index and a 16-bit dialog ID.
    /// </summary>
    public static RecallDialogData ReadRecallDialogData(BinaryReader br)
    {
        RecallDialogData rdd;
        rdd.OpenFlag = br.ReadUInt16();
        rdd.DialogName = br.ReadUInt32();
        rdd.DialogID = br.ReadUInt16();
        return rdd;
    }
    /// <summary>
    /// Four bytes, both fields 16-bit.
    /// </summary>
    public static SpecialWeaponsEffectData ReadSpecialWeaponsEffectData(BinaryReader br)
    {
        SpecialWeaponsEffectData swd;
        swd.kind = br.ReadUInt16();
        swd.value = br.ReadUInt16();
        return swd;
    }
    /// <summary>
    /// Nine bytes: a kind byte, then always two 32-bit parameters, whatever the kind is.
    /// </summary>
    public static RewardData ReadRewardData(BinaryReader br)
    {
        RewardData rd;
        rd.kind = (EReward)br.ReadByte();    //byte，奖励类型
        rd.parameters = new uint[2];    //uint[2]，奖励参数(代表种类，数量等)
        for (int i = 0; i < 2; ++i)
        {
            rd.parameters[i] = br.ReadUInt32();
        }
        return rd;
    }
    /// <summary>
    /// Five bytes: a kind byte followed by two 16-bit values.
    /// </summary>
    public static RGConditionInfo ReadRGConditionInfo(BinaryReader br)
    {
        RGConditionInfo rgci;
        rgci.Kind    = (ERGCheckKind)br.ReadByte();   //byte, 类型
        rgci.Value_1 = br.ReadUInt16();        //ushort, 值1
        rgci.Value_2 = br.ReadUInt16();        //ushort, 值2
        return rgci;
    }
    /// <summary>
    /// Nine bytes: one alpha byte, then four 16-bit rectangle values.
    /// </summary>
    public static RGMaskInfo ReadRGMaskInfo(BinaryReader br)
    {
        RGMaskInfo rgmi;
        rgmi.Alpha = br.ReadByte();
        rgmi.Left  = br.ReadUInt16();
        rgmi.Top   = br.ReadUInt16();
        rgmi.Width = br.ReadUInt16();
        rgmi.Height = br.ReadUInt16();
        return rgmi;
    }
    /// <summary>
    /// Order matters: the 11-byte arrow comes first and the 8-byte context second, 19 bytes
    /// together.
    /// </summary>
    public static RGDialogInfo ReadRGDialogInfo(BinaryReader br)
    {
        RGDialogInfo dI;
        dI.Arrow   = ReadRGArrowInfo(br);
        dI.Context = ReadRGContextInfo(br);
        return dI;
    }
    /// <summary>
    /// Nine bytes: a kind byte, then a 32-bit ID and a 32-bit value.
    /// </summary>
    public static RGMPrize ReadRGMPrize(BinaryReader br)
    {
        RGMPrize rgmp;
        rgmp.Kind = br.ReadByte();
        rgmp.ID = br.ReadUInt32();
        rgmp.Value = br.ReadUInt32();
        return rgmp;
    }
    /// <summary>
    /// Nine bytes, read six times per mail row.
    /// </summary>
    public static MailItemDataForDataInst ReadMailItemDataForDataInst(BinaryReader br)
    {
        MailItemDataForDataInst mid;
        mid.ItemKind = br.ReadByte();      // Byte，0 为道具，1 为将士，2 为玩家经验，3 为玩家金钱，4 为玩家源晶
        mid.ItemID = br.ReadUInt32();      // uint，物品ID
        mid.ItemAmount = br.ReadUInt32();  // uint，物品数量
        return mid;
    }
    /// <summary>
    /// Nine bytes: three attribute effects. GreenData rows read this record inline after their
    /// three leading bytes.
    /// </summary>
    public static RelationExtraEffect ReadRelationExtraEffect(BinaryReader br)
    {
        RelationExtraEffect ree = new RelationExtraEffect();
        //AttributeEffect[3], 属性加成数组
        ree.m_AttrEffects = new AttributeEffect[3];
        for (int i = 0; i < 3; ++i)
        {
            ree.m_AttrEffects[i] = ReadAttributeEffect(br);
        }
        return ree;
    }
    /// <summary>
    /// A single byte, nested in every skill effect.
    /// </summary>
    public static ParticlePart ReadParticlePart(BinaryReader br)
    {
        ParticlePart pp;
        pp.flag = br.ReadByte();
        return pp;
    }

    //新手引导数据信息(将指引分隔成几个子类)(箭头效果)
    public static RGArrowInfo ReadRGArrowInfo(BinaryReader br)
    {
        // Five 16-bit values and then one byte, 11 bytes in all.
        RGArrowInfo rgai;
        rgai.Rotation   = br.ReadUInt16();      // ushort, 旋转角度
        rgai.FromPosX   = br.ReadUInt16();
        rgai.FromPosY   = br.ReadUInt16();
        rgai.ToPosX     = br.ReadUInt16();
        rgai.ToPosY     = br.ReadUInt16();
        rgai.Duration   = br.ReadByte();        // byte, 持续时间
        return rgai;
    }
    /// <summary>
    /// Eight bytes: a 32-bit context index then two 16-bit positions.
    /// </summary>
    public static RGContextInfo ReadRGContextInfo(BinaryReader br)
    {
        RGContextInfo rgci;
        rgci.ContextID   = br.ReadUInt32();      // uint, 描述ID
        rgci.ContentPosX = br.ReadUInt16();
        rgci.ContentPosY = br.ReadUInt16();
        return rgci;
    }
    #endregion
}
