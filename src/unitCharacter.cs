/*
 * Represents one owned character. It keeps per-instance progress (level, experience, equipment
 * UUID, creation time, mood and appetite values) alongside a copy of the character's baseCharacter
 * record in Info, which Character_SetInfo loads from game data. Most properties forward to Info,
 * while combat stats add the growth-class row for the capped level and, when equipped, the
 * equipment found in the player's save data. Talent getters filter Info's three talent slots by
 * level and event flags, and the chat helpers map mood and appetite into baseCharacter's chat
 * table. Until SetData or Character_SetInfo runs, Info is a default baseCharacter whose arrays are
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 單位資料
/// </summary>
public class unitCharacter
{
    /// <summary>
    /// 欄位資料 ////////////////////////////////////////////////
    /// </summary>
    /// <summary>
    /// 等級
    /// </summary>
    public int Level { get; set; }
    /// <summary>
    /// 強化經驗
    /// </summary>
    public int Exp { get; set; }
    /// <summary>
    /// 累計經驗
    /// </summary>
    public int TotalExp { get; set; }
    /// <summary>
    /// 裝備
    /// </summary>
    public string EquipUUID { get; set; }
    /// <summary>
    /// 時間
    /// </summary>
    public DateTime CreateTime { get; set; }
    /// <summary>
    /// Builds the new unit through the copy overload of SetData, so both units end up sharing
    /// Info's arrays.
    /// </summary>
    public unitCharacter Clone()
    {
        unitCharacter unit = new unitCharacter();
        unit.SetData(this);
        return unit;
    }

    public eCharacterSize MySize
    {
        get { return Info.Size; }
    }

    /// <summary>
    /// Returns the position inside the current mood band and that band's size: MoodValue 7 gives 7
    /// of 10, 15 gives 5 of 10 (15 − 10), and 21 gives 1 of 1.
    /// </summary>
    public void GetMoodRank(out int outRankValue, out int outRankMax)
    {
        if (MoodValue <= MoodWorseMax)
        {
            outRankValue = MoodValue;
            outRankMax = MoodWorseMax;
        }
        else if (MoodValue <= MoodOrdinaryMax)
        {
            outRankValue = MoodValue - MoodWorseMax;
            outRankMax = MoodWorseMax;
        }
        else
        {
            outRankValue = MoodValue - MoodOrdinaryMax;
            outRankMax = 1;
        }
    }
    public const int MoodWorseMax = 10;
    public const int MoodOrdinaryMax = 20;
    public const int MoodGreat = MoodOrdinaryMax + 1;
    public int MoodValue { get; set; }
    public int AppetiteValue { get; set; }
    /// <summary>
    /// MoodValue up to 10 is Worse, 11–20 is Ordinary, and 21 or more is Great. AppetiteValue of
    /// zero or below counts as Full; any positive value counts as Hungry.
    /// </summary>
    public ECharMood Mood { get { return MoodValue <= MoodWorseMax ? ECharMood.Worse : MoodValue <= MoodOrdinaryMax ? ECharMood.Ordinary : ECharMood.Great; } }
    public ECharAppetite Appetite { get { return AppetiteValue <= 0 ? ECharAppetite.Full : ECharAppetite.Hungry; } }

    /// <summary>
    /// JSON初始化 ////////////////////////////////////////////////
    /// </summary>
    public void SetData(JSONObject unitJson)
    {
        // Info is loaded first from character_id, so names, stats and talents refer to that table
        // entry. character_allexp and createtime are optional, and when absent, TotalExp and
        // CreateTime keep their previous values. DateTime.Parse throws FormatException on an
        // unparsable createtime.
        Character_SetInfo(unitJson["character_id"].IntNum);
        Level = unitJson["character_level"].IntNum;
        Exp = unitJson["character_exp"].IntNum;
        if (unitJson.HasField("character_allexp"))
            TotalExp = unitJson["character_allexp"].IntNum;
        EquipUUID = unitJson["character_equip"].str;
        if (unitJson.HasField("createtime"))
            CreateTime = DateTime.Parse(unitJson["createtime"].str);
        MoodValue = unitJson.GetIntValue("character_mood");
        AppetiteValue = unitJson.GetIntValue("character_appetite");
    }
    /// <summary>
    /// 拷貝初始化 ////////////////////////////////////////////////
    /// </summary>
    public void SetData(unitCharacter inOther)
    {
        // Info is copied by value, so its scalar fields become independent, but array fields such
        // as TalentID and Chats are the same arrays as in the source.
        Info = inOther.Info;
        Level = inOther.Level;
        Exp = inOther.Exp;
        TotalExp = inOther.TotalExp;
        EquipUUID = inOther.EquipUUID;
        CreateTime = inOther.CreateTime;
        MoodValue = inOther.MoodValue;
        AppetiteValue = inOther.AppetiteValue;
    }

    /// <summary>
    /// 取得角色基本資料 ////////////////////////////////////////////////
    /// </summary>
    baseCharacter Info = new baseCharacter();

    /// <summary>
    /// 類型
    /// </summary>
    public eCreatureType CreatureType { get { return Info.CreatureType; } }

    int BadMoodTalkIdx = -1;

    /// <summary>
    /// 角色ID
    /// </summary>    
    public int DataID { get { return Info.ID; } }
    public void Character_SetInfo(int _dataID)
    {
        // Replaces Info with the game-data record for the ID; Level and the other progress fields
        // are left unchanged.
        Info = ManagerData.GameData.GetCharacter(_dataID);
    }
    /// <summary>
    /// 名稱
    /// </summary>
    public string Name { get { return Info.Name; } }
    /// <summary>
    /// 最高等級
    /// </summary>
    public int MaxLevel { get { return Info.MaxLevel; } }
    /// <summary>
    /// 當前等級Exp
    /// </summary>
    public int ExpMax { get { return ManagerData.GameData.GetClass(GrowClass, Level < MaxLevel ? Level : MaxLevel).Exp; } }
    /// <summary>
    /// 血量 ---基礎值+成長值
    /// </summary>
    public int BaseHP
    {
        get
        {
            // Level is capped at MaxLevel before the growth-table lookup: Level 55 with MaxLevel
            // 50 reads row 50. BaseAtk and BaseDef use the same capped lookup.
            baseClassList tmpClass = ManagerData.GameData.GetClass(GrowClass, Level < MaxLevel ? Level : MaxLevel);
            return Info.BaseHP + tmpClass.HP;
        }
    }
    /// <summary>
    /// 攻擊力 ---基礎值+成長值
    /// </summary>
    public int BaseAtk
    {
        get
        {
            baseClassList tmpClass = ManagerData.GameData.GetClass(GrowClass, Level < MaxLevel ? Level : MaxLevel);
            return Info.BaseAtk + tmpClass.Atk;
        }
    }
    /// <summary>
    /// 防禦力 ---基礎值+成長值
    /// </summary>
    public int BaseDef
    {
        get
        {
            baseClassList tmpClass = ManagerData.GameData.GetClass(GrowClass, Level < MaxLevel ? Level : MaxLevel);
            return Info.BaseDef + tmpClass.Def;
        }
    }
    /// <summary>
    /// 速度 ---基礎值
    /// </summary>
    public int BaseSpeed
    {
        get { return Info.BaseSpeed; }
    }
    public string ShowSpeed
    {
        get
        {
            // Speed bands are: below 55 → Speed_0, 55–59 → Speed_1, 60–65 → Speed_2, 66–69 →
            // Speed_3, and 70 or more → Speed_4. For example, 62 gives the Speed_2 message.
            if (BaseSpeed < 55)
                return ManagerData.GameData.GetMessage("Speed_0");
            else if (BaseSpeed < 60)
                return ManagerData.GameData.GetMessage("Speed_1");
            else if (BaseSpeed < 66)
                return ManagerData.GameData.GetMessage("Speed_2");
            else if (BaseSpeed < 70)
                return ManagerData.GameData.GetMessage("Speed_3");
            else
                return ManagerData.GameData.GetMessage("Speed_4");
        }
    }
    /// <summary>
    /// 天賦
    /// </summary>
    public int[] TalentsID
    {
        get { return Info.TalentID; }
    }
    /// <summary>
    /// 天賦等級
    /// </summary>
    public int[] TalentsLevel
    {
        get { return Info.TalentLevel; }
    }
    /// <summary>
    /// 天賦條件
    /// </summary>
    public int[][] TalentsEvent
    {
        get { return Info.TalentEvent; }
    }
    /// <summary>
    /// 怒氣上限---除基本
    /// </summary>
    public int BaseAngry
    {
        get { return Info.BaseAngry; }
    }
    /// <summary>
    /// 圖示
    /// </summary>
    public string Icon
    {
        get { return Info.IconID; }
    }
    /// <summary>
    /// 大圖示
    /// </summary>
    public string Picture
    {
        get { return Info.PictureID; }
    }
    /// <summary>
    /// Artect
    /// </summary>
    public string ArtName { get { return Info.ArtName; } }
    public string ArtTitle { get { return Info.ArtTitle; } }
    /// <summary>
    /// 專長
    /// </summary>
    public E_Specialty Specialty
    {
        get { return Info.Specialty; }
    }
    /// <summary>
    /// 特性
    /// </summary>
    public E_Feature Feature
    {
        get { return Info.Feature; }
    }
    /// <summary>
    /// 成長類型
    /// </summary>
    public E_GrowClass GrowClass
    {
        get { return Info.GrowClass; }
    }
    /// <summary>
    /// 模組
    /// </summary>
    public baseSpineModule Module
    {
        get { return Info.BattleMold; }
    }

    /// <summary>
    /// 實時資料 ////////////////////////////////////////////////
    /// </summary>

    public E_Property Property
    {
        get { return Equip.Property; }
    }
    /// <summary>
    /// 血量 ---基礎值+成長值+裝備
    /// </summary>
    public int HP
    {
        get
        {
            int tmpFinalHp = this.BaseHP;
            // Equipment stats count only when an EquipUUID is set and the lookup returns a
            // non-empty equip. The Equip getter calls FindEquip again on every access, so this
            // check and the addition below each run their own lookup.
            if (!string.IsNullOrEmpty(EquipUUID) && !unitEquip.IsNullOrEmpty(Equip))
            {
                tmpFinalHp += Equip.FinalHP;
            }
            return tmpFinalHp;
        }
    }
    /// <summary>
    /// 攻擊力 ---基礎值+成長值+裝備
    /// </summary>
    public int Atk
    {
        get
        {
            int tmpFinalAtk = this.BaseAtk;
            if (!string.IsNullOrEmpty(EquipUUID) && !unitEquip.IsNullOrEmpty(Equip))
            {
                tmpFinalAtk += Equip.FinalAtk;
            }
            return tmpFinalAtk;
        }
    }
    /// <summary>
    /// 防禦力 ---基礎值+成長值+裝備
    /// </summary>
    public int Def
    {
        get
        {
            int tmpFinalDef = this.BaseDef;
            if (!string.IsNullOrEmpty(EquipUUID) && !unitEquip.IsNullOrEmpty(Equip))
            {
                tmpFinalDef += Equip.FinalDef;
            }
            return tmpFinalDef;
        }
    }
    /// <summary>
    /// 速度 ---基礎值
    /// </summary>
    public int Speed
    {
        get { return this.BaseSpeed; }
    }
    /// <summary>
    /// 怒氣上限---除基本
    /// </summary>
    public int Angry
    {
        get { return this.BaseAngry; }
    }
    /// <summary>
    /// 命中率
    /// </summary>
    public int HitRate
    {
        get { return 100; }
    }
    /// <summary>
    /// 閃避
    /// </summary>
    public int EvasionRate
    {
        get { return 0; }
    }
    /// <summary>
    /// 爆擊率
    /// </summary>
    public int CriticalRate
    {
        get { return Info.BaseCritical; }
    }
    /// <summary>
    /// 裝備
    /// </summary>
    public unitEquip Equip
    {
        get
        {
            // With no UUID, a new empty unitEquip is returned without searching, so Property reads
            // from that empty equip.
            if (string.IsNullOrEmpty(EquipUUID))
                return new unitEquip();
            return ManagerSave.Player.FindEquip(EquipUUID);
        }
    }
    public bool IsEquiped
    {
        get { return !string.IsNullOrEmpty(EquipUUID) && !unitEquip.IsNullOrEmpty(Equip); }
    }
    /// <summary>
    /// 普攻
    /// </summary>
    public baseSkill NormalAtk
    {
        get
        {
            return ManagerData.GameData.GetSkill(10001);
        }
    }
    public baseSkill NewNormalAttack
    {
        get
        {
            // A positive NormalAttackSkill in the table overrides the default skill 10001, and
            // zero or a negative value falls back to it. NormalAttackID makes the same choice.
            if (Info.NormalAttackSkill > 0)
            {
                return ManagerData.GameData.GetSkill(Info.NormalAttackSkill);
            }

            return ManagerData.GameData.GetSkill(10001);
        }
    }
    public int NormalAttackID
    {
        get
        {
            if (Info.NormalAttackSkill > 0)
            {
                return Info.NormalAttackSkill;
            }

            return 10001;
        }
    }
    /// <summary>
    /// 技能
    /// </summary>
    public baseSkill[] Talents
    {
        get
        {
            List<baseSkill> TalentsSkill = new List<baseSkill>();
            bool Unlock = true;

            // A talent is included only if its ID is non-zero, its required level is at most
            // Level, and every non-zero event ID passes ChcekEvent. The event check applies only
            // when the required level is above zero, so a level-0 talent ignores its events.
            // Unlock is reset for each talent.
            for (int i = 0; i < 3; ++i)
            {
                // 技能是空的
                if (Info.TalentID[i] == 0)
                    continue;

                // 角色等級不夠
                if (Info.TalentLevel[i] > Level)
                    continue;

                Unlock = true;

                //檢查條件
                for (int j = 2; j >= 0; --j)
                {
                    if (Info.TalentEvent[i][j] == 0)
                        continue;

                    // A single failing event clears Unlock, and later events in the loop cannot
                    // set it back to true.
                    if (Info.TalentLevel[i] > 0 && !ManagerSave.Flags.ChcekEvent(Info.TalentEvent[i][j]))
                        Unlock = false;
                }
                if (!Unlock)
                    continue;

                // 加入技能列表
                baseSkill tmpSkill = ManagerData.GameData.GetSkill(Info.TalentID[i]);
                TalentsSkill.Add(tmpSkill);
            }
            return TalentsSkill.ToArray();
        }
    }

    public baseSkill[] TalentsAllInfo
    {
        get
        {
            List<baseSkill> TalentsSkill = new List<baseSkill>();
            // Returns all three slots, including those with ID 0 and those not yet reached by
            // level, by looking each one up in game data.
            for (int i = 0; i < 3; ++i)
            {
                baseSkill tmpSkill = ManagerData.GameData.GetSkill(Info.TalentID[i]);
                TalentsSkill.Add(tmpSkill);
            }
            return TalentsSkill.ToArray();
        }
    }
    public E_Mold Mold
    {
        get { return Info.Mold; }
    }
    /// <summary>
    /// 血量 ---基礎值+成長值
    /// </summary>
    public int HPforEnemy(E_GrowClass _class)
    {
        // Unlike BaseHP, the level here is not capped at MaxLevel and the growth class comes from
        // the caller.
        baseClassList tmpClass = ManagerData.GameData.GetClass(_class, Level);
        return Info.BaseHP + tmpClass.HP;
    }
    /// <summary>
    /// 攻擊力 ---基礎值+成長值
    /// </summary>
    public int AtkforEnemy(E_GrowClass _class)
    {
        baseClassList tmpClass = ManagerData.GameData.GetClass(_class, Level);
        return Info.BaseAtk + tmpClass.Atk;
    }
    /// <summary>
    /// 防禦力 ---基礎值+成長值
    /// </summary>
    public int DefforEnemy(E_GrowClass _class)
    {
        baseClassList tmpClass = ManagerData.GameData.GetClass(_class, Level);
        return Info.BaseDef + tmpClass.Def;
    }
    /// <summary>
    /// 技能
    /// </summary>
    public baseSkill[] TalentsForEnemy
    {
        get
        {
            List<baseSkill> TalentsSkill = new List<baseSkill>();
            for (int i = 0; i < 3; ++i)
            {
                // 技能是空的
                if (Info.TalentID[i] == 0)
                    continue;

                // 角色等級不夠
                if (Info.TalentLevel[i] > Level)
                    continue;

                // 加入技能列表
                baseSkill tmpSkill = ManagerData.GameData.GetSkill(Info.TalentID[i]);
                TalentsSkill.Add(tmpSkill);
            }
            // Unlike Talents, this skips the event checks and appends a non-zero TalentEnemy after
            // the regular slots.
            if (Info.TalentEnemy != 0)
            {
                baseSkill tmpSkill = ManagerData.GameData.GetSkill(Info.TalentEnemy);
                TalentsSkill.Add(tmpSkill);
            }
            return TalentsSkill.ToArray();
        }
    }

    public bool AnyTalentUnlocked(int _startLv, int _endLv)
    {
        // Reports the first non-empty talent whose required level falls within [_startLv, _endLv]
        // and has no PlayerPrefs key yet, then stores 1 under "<DataID>_<slot>", e.g. "12_1" for
        // character 12's second slot. Each talent is therefore reported at most once per set of
        // preferences. When several match, only the first is reported, and the rest come back on
        // later calls.
        bool result = false;
        string key = string.Empty;
        for (int i = 0; i < 3; ++i)
        {
            // 技能是空的
            if (Info.TalentID[i] == 0)
                continue;

            key = this.DataID.ToString() + "_" + i.ToString();
            if (Info.TalentLevel[i] >= _startLv && Info.TalentLevel[i] <= _endLv && !PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key, 1);
                result = true;
                return result;
            }
        }
        return result;
    }
    public string GetRandomChat()
    {
        return Info.RandomChat((int)Mood, (int)Appetite);
    }
    public string GetRandomBadMoodTalk()
    {
        // An empty conversation array gives "..." instead of drawing an index; otherwise any draw
        // equal to BadMoodTalkIdx is redrawn.
        if (Info.Conversations.Length == 0)
        {
            return "...";
        }
        int index;
        do
        {
            index = UnityEngine.Random.Range(0, Info.Conversations.Length);
        } while (BadMoodTalkIdx == index);
        return Info.Conversations[index];
    }

    /// <summary>
    /// 敘述
    /// </summary>
    public string Description { get { return Info.Description; } }
    /// <summary>
    /// 品系
    /// </summary>
    public string Breed { get { return Info.Breed; } }
    /// <summary>
    /// 取得可裝備欄位
    /// </summary>
    public List<unitEquip> GetAllowEquips(int inSortKind = -1)
    {
        if (inSortKind < 0)
        {
            inSortKind = SortHelper.GetSortKind(ESortType.SortEquip);
        }
        // Sorts the player's equipment list in place before copying it, so the chosen order also
        // applies to ManagerSave.Player.Equips. A negative inSortKind is replaced with the kind
        // SortHelper returns for ESortType.SortEquip.
        ManagerSave.Player.SortEquip(inSortKind);
        List<unitEquip> outEquips = new List<unitEquip>(ManagerSave.Player.Equips);
        // Because && binds tighter than ||, an equip is dropped when it belongs to another
        // character (CharacterID non-zero and not this DataID) or is unique to another (UniqueID
        // positive and not this DataID). Until the EquipReform tutorial is finished, equips with
        // MaxLevel 1 are dropped too.
        outEquips.RemoveAll(x => { return x.CharacterID != 0 && x.CharacterID != DataID || x.UniqueID > 0 && x.UniqueID != DataID; });
        if (!Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.EquipReform))
            outEquips.RemoveAll(x => x.MaxLevel == 1);
        return outEquips;
    }
    /// <summary>
    /// 喜愛
    /// </summary>
    public bool Favorite
    {
        // Checks the player's saved favorites again on every access.
        get { return ManagerSave.Player.FavoriteCharacters.Contains(DataID); }
    }

    public eLeaderSkill LeaderSkill { get { return Info.LeaderSkill; } }
    public string LeaderTitle { get { return Info.LeaderTitle; } }
    public float[] LeaderPara { get { return Info.LeaderSkillPara; } }
    public LeaderSkillData LeaderData
    {
        get
        {
            // Builds a new LeaderSkillData on every access and passes it Info's own parameter
            // array.
            LeaderSkillData outData = new LeaderSkillData();
            outData.Init(Info.LeaderSkill, Info.LeaderTitle, Info.LeaderSkillPara);
            return outData;
        }
    }
}
