/*
 * Defines the game's data records and builds them from JSON rows: characters, items, skills, enemy
 * AI scripts, achievements, gifts, enemies, waves and battles. _baseCharacter, _baseItem and
 * _baseSkill fetch their row through Sys_Data.FindOneByID. They copy some fields at once and keep
 * the raw row for properties that read it on each access. A character builds its normal attack and
 * skill list by creating _baseSkill objects the same way. The structs offer Init() for defaults
 * and Init(JSONObject) for loading, and parents call the children's Init in turn; the unit classes
 * wrap a record from ManagerData.GameData and add per-instance runtime state.
 */
using UnityEngine;
using System;
using Spine.Unity;
using System.Collections.Generic;

/// <summary>
/// Character record loaded from the Character data table. Stats are split into a base part read
/// from JSON and a delta part, and the public stat properties add the two together.
/// </summary>
public class _baseCharacter
{
    public _baseInfo CharacterInfo
    {
        get;
        set;
    }
    public int LV
    {
        get;
        set;
    }
    public int Exp
    {
        get;
        set;
    }
    /// <summary>
    /// Equip ID = Grow Class
    /// </summary>
    public string EquipID
    {
        get;
        set;
    }
    /// <summary>
    /// _baseValue holds the stats read in SetCharacter; _deltaValue starts at all zeros and is
    /// added on top by HP, MP, MPSpeed, ATBSpeed and ATK. Both are fields, so SetCharacter can
    /// assign their members in place.
    /// </summary>
    public baseValue _baseValue = new baseValue();
    public deltaValue _deltaValue = new deltaValue();
    public List<_baseSkill> CharacterSkill
    {
        get;
        set;
    }
    public _baseSkill NormalAttack
    {
        get;
        set;
    }
    public _baseSkill UsingSkill
    {
        get;
        set;
    }
    public DateTime JoinTime
    {
        get;
        set;
    }
    /// <summary>
    /// Created up front so SetCharacter can write the icon, profile picture and battle module into
    /// it directly.
    /// </summary>
    public ArtSources Sources = new ArtSources();

    /// <summary>
    /// 如果要直接以編輯好的檔案創建新的 character，請確定在 sources.json 檔裡有各個角色的設定，設定完成後便可以直接按原方式獲取
    /// </summary>
    /// <param name="_DataID">根據JSON上的ID.json</param>
    public void NewCharacter(string _DataID)
    {
        // CharacterInfo is created before the lookup, so it exists with an empty SSID even when
        // the ID is not found. In that case the method returns early and LV, Exp, JoinTime and
        // DataID keep their previous values.
        CharacterInfo = new _baseInfo();
        CharacterInfo.SSID = string.Empty;

        JSONObject _json = Sys_Data.FindOneByID(E_Data.Character, _DataID);
        if (_json == null)
            return;

        SetCharacter(_json);

        // DataID, level 1, zero experience and the join time are set only after SetCharacter has
        // read the row.
        CharacterInfo.DataID = _DataID;
        LV = 1;
        Exp = 0;
        JoinTime = Util.DateTimeHelper.DateTimeNow;
    }

    public void AddSkill()
    { }

    /// <summary>
    /// Reads stats, skills and art sources from one Character row. The row needs base,
    /// normalAttack, skills and sources blocks, and sources needs battleModule with sData and
    /// skinName. Each skill ID is resolved by _baseSkill.NewSkill, which does its own table lookup.
    /// </summary>
    public void SetCharacter(JSONObject _json)
    {
        if (_json == null)
            return;

        // base state
        JSONObject _Base = _json["base"];
        // Only the base part is written here; the delta part is left untouched, so reloading a row
        // keeps any deltas already applied.
        _baseValue._hp = _Base["hp"].IntNum;
        _baseValue._mp = _Base["mp"].IntNum;
        _baseValue._mpSpeed = _Base["mpSpeed"].IntNum;
        _baseValue._atbSpeed = _Base["atbSpeed"].IntNum;
        _baseValue._atk = _Base["atk"].IntNum;

        _baseSkill normalattack = new _baseSkill();
        string nId = _json["normalAttack"].str;
        normalattack.NewSkill(nId);
        NormalAttack = normalattack;

        // skills
        CharacterSkill = new List<_baseSkill>();
        // CharacterSkill is rebuilt from scratch and keeps the JSON order, including gaps: an
        // empty skill ID becomes a null entry, so list indexes match the JSON array. For skills
        // ["a", "", "b"] the list is [skill a, null, skill b].
        for (int i = 0; i < _json["skills"].Count; i++)
        {
            _baseSkill _st = new _baseSkill();
            string id = _json["skills"][i].str;
            if (string.IsNullOrEmpty(id))
                _st = null;
            else
                _st.NewSkill(id);

            CharacterSkill.Add(_st);

            // UsingSkill becomes the first entry, which is null when the first JSON ID is empty.
            // With an empty skills array the loop never runs and UsingSkill keeps its previous
            // value.
            if (i == 0)
                UsingSkill = _st;

        }
        // sources
        JSONObject _source = _json["sources"];
        Sources.Icon = _source["icon"].str;
        Sources.ProfilePic = _source["profilePic"].str;

        string sdata = _source["battleModule"]["sData"].str;
        // The Spine skeleton asset is loaded from Resources under ManagerInfo.SDataPath, so the sData
        // value must be a path relative to that folder.
        SkeletonDataAsset data = Resources.Load<SkeletonDataAsset>(ManagerInfo.SDataPath + sdata);
        Sources.Module.SData = data;
        Sources.Module.SkinName = _source["battleModule"]["skinName"].str;
    }

    #region 
    /// <summary>
    /// Effective stats: each property sums the base value with its delta, e.g. base HP 120 and
    /// delta -20 give HP 100. They are recomputed on every read and have no setter, so changes go
    /// through _baseValue or _deltaValue.
    /// </summary>
    public int HP
    {
        get
        {
            return (_baseValue._hp + _deltaValue._hp);
        }
    }
    public int MP
    {
        get
        {
            return (_baseValue._mp + _deltaValue._mp);
        }
    }
    public int MPSpeed
    {
        get
        {
            return (_baseValue._mpSpeed + _deltaValue._mpSpeed);
        }
    }
    public int ATBSpeed
    {
        get
        {
            return (_baseValue._atbSpeed + _deltaValue._atbSpeed);
        }
    }
    public int ATK
    {
        get
        {
            return (_baseValue._atk + _deltaValue._atk);
        }
    }
    #endregion

    /// <summary>
    /// baseValue and deltaValue have the same five fields, and the stat properties above pair them
    /// field by field.
    /// </summary>
    public struct baseValue
    {
        public int _hp;
        public int _mp;
        public int _mpSpeed;
        public int _atbSpeed;
        public int _atk;
    }

    public struct deltaValue
    {
        public int _hp;
        public int _mp;
        public int _mpSpeed;
        public int _atbSpeed;
        public int _atk;
    }
}

/// <summary>
/// Identity shared by characters, items and skills. The New* methods set SSID to an empty string
/// and DataID to the table ID they looked up.
/// </summary>
public class _baseInfo
{
    public string SSID { get; set; }
    public string DataID { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// The getter is private, so from outside the second name is only visible through AllName.
    /// </summary>
    public string secName
    {
        private get;
        set;
    }
    /// <summary>
    /// Joins secName and Name with a hyphen when secName is set, e.g. secName "Red" and Name
    /// "Potion" give "Red-Potion". Otherwise it returns Name alone, which is null if Name was never
    /// set.
    /// </summary>
    public string AllName
    {
        get
        {
            string str = string.Empty;

            if (string.IsNullOrEmpty(secName))
                str = Name;
            else
                str = string.Format("{0}{1}{2}", secName, "-", Name);

            return str;
        }
    }
}

/// <summary>
/// Item record loaded from the Item table. Count is the amount held and MaxCount the per-slot cap;
/// the raw row is kept in _base for Discription and CDTime.
/// </summary>
public class _baseItem
{
    /// <summary>
    /// Starts as an empty JSONObject and is replaced by the row only in NewItem. Until then
    /// Discription and CDTime query the empty object.
    /// </summary>
    private JSONObject _base = new JSONObject();
    public _baseInfo ItemInfo
    {
        get;
        set;
    }
    public E_ItemKind ItemKind
    {
        get;
        set;
    }

    /// <summary>
    /// 所擁有的數量
    /// </summary>
    public int Count
    {
        get;
        set;
    }

    /// <summary>
    /// 每一格可容納道具的上限
    /// </summary>
    public int MaxCount
    {
        get;
        private set;
    }
    public _baseSkill ItemEffect
    {
        get;
        private set;
    }

    /// <summary>
    /// 玩家目前所擁有的時間
    /// </summary>
    public DateTime JoinTime
    {
        get;
        set;
    }

    /// <summary>
    /// As with characters, ItemInfo exists even when the ID is missing, and the early return then
    /// leaves _base as it was.
    /// </summary>
    public void NewItem(string _DataID, int _Count = 1)
    {
        ItemInfo = new _baseInfo();
        ItemInfo.SSID = string.Empty;

        JSONObject _json = Sys_Data.FindOneByID(E_Data.Item, _DataID);
        if (_json == null)
            return;

        // SetItem runs before _base is replaced and writes into ItemInfo, which the first lines of
        // this method guarantee exists.
        SetItem(_json);
        _base = _json;

        ItemInfo.DataID = _DataID;
        ItemInfo.SSID = string.Empty;
    }

    public void SetItem(JSONObject _json)
    {
        // itemKind in JSON is 1-based: subtracting 1 maps 1 to enum value 0, 2 to 1, and so on.
        ItemKind = (E_ItemKind)(_json["itemKind"].IntNum - 1);
        // name is an array with the main name at index 0 and an optional second name at index 1.
        // The second name is stored only when non-empty, so AllName leaves out the hyphen
        // otherwise.
        ItemInfo.Name = _json["name"][0].str;
        string name = _json["name"][1].str;
        if (!string.IsNullOrEmpty(name))
            ItemInfo.secName = name;
        MaxCount = _json["maxCount"].IntNum;


        // Items start with a full stack (Count = MaxCount), except the row whose dataId equals
        // this literal, which starts at 0.
        if (_json["dataId"].str.Equals("30006"))//補血聖品不會增加
            Count = 0;
        else
            Count = MaxCount;
        // ItemEffect is a full skill looked up from the Skill table by the row's skill ID.
        ItemEffect = new _baseSkill();
        ItemEffect.NewSkill(_json["skill"].str);
    }

    /// <summary>
    /// Read from the raw row on every access, so it always reflects the row NewItem stored last.
    /// </summary>
    public string Discription
    {
        get
        {
            string str = string.Empty;
            str = _base["discription"].str;
            return str;
        }
    }
    /// <summary>
    /// The cooldown is read as a float from coolDownTime each time the property is used.
    /// </summary>
    public float CDTime
    {
        get
        {
            float n = 0f;
            n = _base["coolDownTime"].n;
            return n;
        }
    }

    /// <summary>
    /// Does nothing once Count is zero or below. Otherwise it subtracts the full amount, so Count 1
    /// with _count 3 gives -2.
    /// </summary>
    public void Spend(int _count = 1)
    {
        if (Count <= 0)
            return;

        Count -= _count;
    }
    /// <summary>
    /// Zero or a negative count, including the default, refills to MaxCount: with MaxCount 5,
    /// FixDurability() gives Count 5. A positive value is stored as-is, even above MaxCount.
    /// </summary>
    public void FixDurability(int _count = 0)
    {
        if (_count <= 0)
            _count = MaxCount;

        Count = _count;
    }
}

/// <summary>
///  需代入小老鼠編號
/// </summary>
public class _baseSkill
{
    /// <summary>
    /// Raw Skill row, replaced in NewSkill. The Effect_* properties read from it on each access, so
    /// before NewSkill they query an empty object.
    /// </summary>
    private JSONObject _base = new JSONObject();
    public _baseInfo SkillInfo
    {
        get;
        set;
    }
    public string Vfx
    {
        get;
        set;
    }
    /// <summary>
    /// 玩家目前所擁有的時間
    /// </summary>
    public DateTime JoinTime
    {
        get;
        set;
    }
    /// <summary>
    /// 如果要直接以編輯好的檔案創建新的 skill，請確定在 skill.json 檔裡有此物件的設定，設定完成後便可以直接按原方式獲取
    /// </summary>
    /// <param name="_DataID"></param>
    public void NewSkill(string _DataID)
    {
        // SkillInfo is created before the lookup. A skill with an unknown ID therefore still has a
        // SkillInfo with an empty SSID and a null DataID, while Vfx, JoinTime and _base stay
        // unchanged.
        SkillInfo = new _baseInfo();
        SkillInfo.SSID = string.Empty;

        JSONObject _json = Sys_Data.FindOneByID(E_Data.Skill, _DataID);
        if (_json == null)
            return;

        SetSkill(_json);
        _base = _json;

        SkillInfo.DataID = _DataID;
        JoinTime = Util.DateTimeHelper.DateTimeNow;
    }

    /// <summary>
    /// Only Vfx is copied out; all effect data stays in the stored row and is read by the Effect_*
    /// properties.
    /// </summary>
    public void SetSkill(JSONObject _json)
    {
        if (_json == null)
            return;

        Vfx = _json["vfx"].str;
    }

    #region effect
    /// <summary>
    /// 技能說明
    /// </summary>
    public string Effect_Tip
    {
        get
        {
            string str = string.Empty;
            str = _base["effect"]["tip"].str;
            return str;
        }
    }
    /// <summary>
    /// 技能目標類型
    /// </summary>
    public E_SkillEffectTarget Effect_Target
    {
        get
        {
            // target, like type below, is 1-based in JSON: a stored 1 maps to enum value 0.
            return (E_SkillEffectTarget)(_base["effect"]["target"].IntNum - 1);
        }
    }
    /// <summary>
    /// 技能效果類型
    /// </summary>
    public E_SkillEffectType Effect_Type
    {
        get
        {
            return (E_SkillEffectType)(_base["effect"]["type"].IntNum - 1);
        }
    }
    /// <summary>
    /// 技能數值
    /// </summary>
    public float Effect_Value
    {
        get
        {
            // value is read as a float and round as an int, both straight from the effect block.
            return _base["effect"]["value"].n;
        }
    }
    /// <summary>
    /// 技能效果回合
    /// </summary>
    public int Effect_Round
    {
        get
        {
            return _base["effect"]["round"].IntNum;
        }
    }
    #endregion
}

/// <summary>
/// AI設定檔
/// </summary>
public struct AI
{
    public int ID
    {
        get;
        set;
    }
    public string Name
    {
        get;
        set;
    }
    /// <summary>
    /// How many times this entry may fire. unitAI copies it into RuntimeDetail.RemainTimes when it
    /// builds runtime state.
    /// </summary>
    public int LimitTimes
    {
        get;
        set;
    }
    public int Chances
    {
        get;
        set;
    }
    /// <summary>
    /// A field rather than a property, so Init and baseAI.Init(JSONObject) can set its members
    /// directly on the stored value.
    /// </summary>
    public LaunchCondition LaunchCondition;
    /// <summary>
    /// Skill IDs that unitAI.NextSkill cycles through in list order.
    /// </summary>
    public List<int> Skills
    {
        get;
        set;
    }
    public E_AISkillLaunchMode LaunchMode
    {
        get;
        set;
    }
    public bool LaunchSpecificTarget
    {
        get;
        set;
    }
    public string Description
    {
        get;
        set;
    }
    public bool IsSuperSkill;
    /// <summary>
    /// Defaults for a new entry: fires once, Chances 100, no skills, LaunchMode All. Skills must be
    /// created here because baseAI.Init(JSONObject) adds to it directly.
    /// </summary>
    public void Init()
    {
        ID = 0;
        Name = string.Empty;
        LaunchCondition.Init();
        LimitTimes = 1;
        Chances = 100;
        Skills = new List<int>();
        LaunchMode = E_AISkillLaunchMode.All;
        LaunchSpecificTarget = false;
        Description = string.Empty;
        IsSuperSkill = false;
    }
}

/// <summary>
/// A named AI script: an ordered list of AI entries plus description and enable flag.
/// </summary>
public struct baseAI
{
    public int ID
    {
        get;
        set;
    }
    public string Name
    {
        get;
        set;
    }
    public List<AI> AIList
    {
        get;
        set;
    }
    public string Description
    {
        get;
        set;
    }

    public bool Enable;

    /// <summary>
    /// Gives an empty, disabled script whose AIList is non-null.
    /// </summary>
    public void Init()
    {
        ID = 0;
        Name = string.Empty;
        AIList = new List<AI>();
        Description = string.Empty;
        Enable = false;
    }
    /// <summary>
    /// Each entry starts from AI.Init defaults and is then overwritten from the row, so
    /// IsSuperSkill is the only entry field that may be absent. Enum fields here are cast from the
    /// raw integers with no offset, unlike the 1-based item and skill fields.
    /// </summary>
    public void Init(JSONObject _json)
    {
        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;

        AIList = new List<AI>();
        for (int i = 0; i < _json["AIList"].Count; i++)
        {
            AI ai = new AI();
            ai.Init();
            JSONObject aiJson = _json["AIList"][i];
            JSONObject launchCondition = aiJson["LaunchCondition"];
            JSONObject skills = aiJson["Skills"];

            ai.LaunchCondition.Timing = (E_LaunchTiming)launchCondition["Timing"].IntNum;
            ai.LaunchCondition.Detail = (E_LaunchDetail)launchCondition["Detail"].IntNum;
            ai.LaunchCondition._DetailTargetID = launchCondition["_DetailTargetID"].IntNum;
            ai.LaunchCondition.DetailType = (E_LaunchDetailType)launchCondition["DetailType"].IntNum;
            ai.LaunchCondition.TargetParameter = (E_SkillKind_Target)launchCondition["TargetParameter"].IntNum;
            ai.LaunchCondition.CompareOperator = (E_CompareOperator)launchCondition["CompareOperator"].IntNum;
            ai.LaunchCondition.SpecifiedValue = launchCondition["SpecifiedValue"].IntNum;
            ai.LaunchCondition.ValueUnit = (E_Skill_Amount)launchCondition["ValueUnit"].IntNum;
            ai.LaunchCondition.TargetParamValue = (E_SkillKind_Target)launchCondition["TargetParamValue"].IntNum;
            ai.LaunchCondition.LaunchTarget = (E_LaunchTargetType)launchCondition["LaunchTarget"].IntNum;
            ai.LaunchCondition._LaunchTargetID = launchCondition["_LaunchTargetID"].IntNum;

            ai.LimitTimes = aiJson["LimitTimes"].IntNum;
            ai.Chances = aiJson["Chances"].IntNum;

            // Skill IDs are appended in JSON order, which is the order NextSkill later uses.
            for (int j = 0; j < skills.Count; j++)
                ai.Skills.Add(skills[j].IntNum);

            ai.LaunchMode = (E_AISkillLaunchMode)aiJson["LaunchMode"].IntNum;
            ai.LaunchSpecificTarget = aiJson["LaunchSpecificTarget"].b;
            ai.Description = aiJson["Description"].str;
            if (aiJson.HasField("IsSuperSkill"))
            {
                ai.IsSuperSkill = aiJson["IsSuperSkill"].b;
            }
            // ai is a struct, so the list stores a copy; every field must be set before this Add.
            AIList.Add(ai);
        }

        Description = _json["Description"].str;
        Enable = _json["Enable"].b;
    }
}

/// <summary>
/// Runtime AI for one unit. Info holds the script, and Detail holds one RuntimeDetail per AI entry
/// at the same index, tracking remaining uses and rotation position.
/// </summary>
[Serializable]
public class unitAI
{
    private baseAI Info = new baseAI();

    /// <summary>
    /// Per-entry counters. It is a struct kept in a List, so callers copy it out, change the copy
    /// and store it back; calling a method on Detail[i] directly would change only a temporary
    /// copy.
    /// </summary>
    [Serializable]
    public struct RuntimeDetail
    {
        /// <summary>
        /// 還能發動的次數
        /// </summary>
        public int RemainTimes
        {
            get;
            set;
        }
        /// <summary>
        /// 目前的技能編號
        /// </summary>
        public int CurSkillIdx
        {
            get;
            set;
        }

        /// <summary>
        /// 花費次數
        /// </summary>
        /// <param name="_time">次數</param>
        public void SpendTimes(int _time)
        {
            RemainTimes -= _time;
        }
        /// <summary>
        /// 段數加一
        /// </summary>
        public void NextSkillIdx()
        {
            CurSkillIdx++;
        }
        public void SpendOnce()
        {
            RemainTimes = RemainTimes - 1;
        }
        public void ResetSkillIdx()
        {
            CurSkillIdx = -1;
        }
    }

    /// <summary>
    /// Parallel to Info.AIList: entry i here belongs to AIList[i].
    /// </summary>
    public List<RuntimeDetail> Detail = new List<RuntimeDetail>();

    /// <summary>
    /// 初始化AI設定，若有需要傳入CharacterID可覆寫此函數，通常是玩家戰AI時使用
    /// </summary>
    /// <param name="_dataID"></param>
    public void AI_SetInfo(int _dataID)
    {
        // Fetches the script by ID and then builds runtime state from it, so SetRuntimeDetail must
        // run after Info is assigned.
        Info = ManagerData.GameData.GetEnemyAI(_dataID);
        SetRuntimeDetail();
    }

    private void SetRuntimeDetail()
    {
        // Appends without clearing Detail, so its indexes line up with AIList only when Detail
        // starts empty, as it does on a new unitAI.
        for (int i = 0; i < Info.AIList.Count; i++)
        {
            RuntimeDetail detail = new RuntimeDetail();
            detail.RemainTimes = Info.AIList[i].LimitTimes;
            detail.CurSkillIdx = -1;//由於在做NextSkillIdx的時候，會從0開始，所以編號0要設定成-1
            Detail.Add(detail);
        }
    }

    /// <summary>
    /// 取得完整設定檔
    /// </summary>
    public baseAI AIInfo
    {
        get
        {
            return Info;
        }
    }
    /// <summary>
    /// 取得設定檔的ID
    /// </summary>
    public int DataID
    {
        get
        {
            return Info.ID;
        }
    }
    /// <summary>
    /// 取得此設定檔的名稱
    /// </summary>
    public string Name
    {
        get
        {
            return Info.Name;
        }
    }

    /// <summary>
    /// 取得AI內部的清單
    /// </summary>
    public List<AI> AIList
    {
        get
        {
            return Info.AIList;
        }
    }

    /// <summary>
    /// 此單位剩餘的技能發動次數
    /// </summary>
    public int RemainTimes(int _idx)
    {
        // Uses the List indexer, which throws ArgumentOutOfRangeException for an index outside
        // Detail; CurSkillIdx below behaves the same.
        return Detail[_idx].RemainTimes;
    }

    /// <summary>
    /// 取得目前的技能編號
    /// </summary>
    public int CurSkillIdx(int _idx)
    {
        return Detail[_idx].CurSkillIdx;
    }

    /// <summary>
    /// 此設定的說明
    /// </summary>
    public string Description
    {
        get
        {
            return Info.Description;
        }
    }

    /// <summary>
    /// 技能花費
    /// </summary>
    /// <param name="_time">花費次數</param>
    public void Spend(int _idx, int _time = 1)
    {
        // Skips entries already at zero or below. Otherwise it subtracts _time in full, so 1
        // remaining with _time 2 leaves -1. Unlike SpendOnce, _idx is not bounds-checked.
        if (Detail[_idx].RemainTimes <= 0)
            return;

        RuntimeDetail detail = Detail[_idx];
        detail.SpendTimes(_time);
        Detail[_idx] = detail;
    }

    /// <summary>
    /// 取得單位的下個技能編號
    /// </summary>
    public int NextSkill(int _idx)
    {
        // Advances the rotation and returns the skill ID. With Skills [7, 8, 9] and CurSkillIdx
        // starting at -1, calls return 7, 8, 9; at index 2 (Count - 1) the index resets to -1 and
        // the next call returns 7 again. An empty Skills list gives Count - 1 = -1, so the index
        // moves to 0 and the lookup throws.
        RuntimeDetail detail = Detail[_idx];
        if (detail.CurSkillIdx == Info.AIList[_idx].Skills.Count - 1)
            detail.ResetSkillIdx();
        detail.NextSkillIdx();
        Detail[_idx] = detail;

        return Info.AIList[_idx].Skills[detail.CurSkillIdx];
    }

    /// <summary>
    /// 剩餘發動次數
    /// </summary>
    public void SpendOnce(int idx)
    {
        // Indexes at or past Detail.Count are ignored, and entries at zero or below are left
        // alone, so this method never takes RemainTimes below 0.
        if (idx >= Detail.Count)
            return;

        if (Detail[idx].RemainTimes <= 0)
            return;

        RuntimeDetail delta = Detail[idx];
        delta.SpendOnce();
        Detail[idx] = delta;
    }
}

/// <summary>
/// Achievement definition row. Init(JSONObject) calls Init() first for defaults and then reads
/// every listed key.
/// </summary>
public struct baseAchievement
{
    public enum eAchiStatus { Done = 1, Recieve = Done, Reward = 2 } // unitAchievement.Status: 1 reached (reward can be collected), 2 reward collected
    public int ID { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// 該成就最大值
    /// </summary>
    public int MaxValue { get; set; }
    public E_OwnerKind GiftKind { get; set; }
    public int GiftID { get; set; }
    public int GiftValue { get; set; }
    public string Description { get; set; }
    public bool Enable { get; set; }
    public bool bDaily { get; set; }
    public E_AchievementKind AchievementKind { get; set; }
    /// <summary>
    /// 對應的需求類型編號
    /// </summary>
    public int RequestTypeID { get; set; }
    /// <summary>
    /// 需求完成前需要已經完成的成就編號
    /// </summary>
    public int RequestPreAchievementID { get; set; }

    public void Init()
    {
        ID = 0;
        MaxValue = 0;
        Name = string.Empty;
        GiftKind = E_OwnerKind.None;
        GiftID = 0;
        GiftValue = 0;
        Description = string.Empty;
        Enable = false;
        bDaily = false;
        RequestTypeID = 0;
        RequestPreAchievementID = 0;
    }
    public void Init(JSONObject _json)
    {
        Init();
        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;

        MaxValue = _json["MaxValue"].IntNum;
        GiftKind = (E_OwnerKind)_json["GiftKind"].IntNum;
        GiftID = _json["GiftID"].IntNum;
        GiftValue = _json["GiftValue"].IntNum;

        Description = _json["Description"].str;
        Enable = _json["Enable"].b;
        bDaily = _json["bDaily"].b;
        AchievementKind = (E_AchievementKind)_json["AchievementKind"].IntNum;
        RequestTypeID = _json["RequestTypeID"].IntNum;
        RequestPreAchievementID = _json["RequestPreAchievementID"].IntNum;
    }
}

/// <summary>
/// Player progress on one achievement. The definition comes from ManagerData.GameData by ID, while
/// CurrentValue, Status and Gift come from the player's saved row.
/// </summary>
public class unitAchievement
{
    private baseAchievement Info = new baseAchievement();

    /// <summary>
    /// 當前相關數值
    /// </summary>
    public int CurrentValue
    {
        get;
        set;
    }
    public bool Gift
    {
        get;
        set;
    }
    /// <summary>
    /// 目前狀態，0為尚未達成，1為已經完成，2為已經領取獎勵
    /// </summary>
    public int Status
    {
        get;
        set;
    }

    /// <summary>
    /// Status and Gift are updated only when the row has a status field; otherwise they keep their
    /// previous values (0 and false on a new object). Gift is true only for a status above 1, so
    /// status 2 gives true and 0 or 1 give false.
    /// </summary>
    public void SetInfo(JSONObject _json)
    {
        Info = ManagerData.GameData.GetAchievement(_json["id"].IntNum);
        CurrentValue = _json["count"].IntNum;
        if (_json.HasField("status"))
        {
            Status = _json["status"].IntNum;
            if (Status > 1)
            {
                Gift = true;
            }
            else
            {
                Gift = false;
            }
        }
    }

    /// <summary>
    /// 成就ID
    /// </summary>
    public int DataID
    {
        get
        {
            return Info.ID;
        }
    }
    public string Name
    {
        get
        {
            return Info.Name;
        }
    }
    public int MaxValue
    {
        get
        {
            return Info.MaxValue;
        }
    }
    /// <summary>
    /// 成就敘述
    /// </summary>
    public string Description
    {
        get
        {
            return Info.Description;
        }
    }
    /// <summary>
    /// 是否為每日成就
    /// </summary>
    public bool bDaily
    {
        get
        {
            return Info.bDaily;
        }
    }
    /// <summary>
    /// 成就類型
    /// </summary>
    public E_AchievementKind AchievementKind
    {
        get
        {
            return Info.AchievementKind;
        }
    }
    /// <summary>
    /// 對應的需求類型編號
    /// </summary>
    public int RequestTypeID
    {
        get
        {
            return Info.RequestTypeID;
        }
    }
    /// <summary>
    /// 需求完成前需要已經完成的成就編號
    /// </summary>
    public int RequestPreAchievementID
    {
        get
        {
            return Info.RequestPreAchievementID;
        }
    }
}

/// <summary>
/// Reward entry: kind, ID, count, Chances and Quality.
/// </summary>
public struct baseGift
{
    public E_OwnerKind GiftKind
    {
        get;
        set;
    }
    public int GiftID
    {
        get;
        set;
    }
    public int GiftCount
    {
        get;
        set;
    }
    public int Chances
    {
        get;
        set;
    }
	public int Quality{ get; set;}

	/// <summary>
	/// Quality defaults to 1 here. Init(JSONObject) does not read Quality, so it keeps whatever
	/// value the struct already had.
	/// </summary>
	public void Init()
	{
		GiftKind = E_OwnerKind.None;
		GiftID = 0;
		GiftCount = 0;
		Chances = 0;
		Quality = 1;
	}
    public void Init(JSONObject _json)
    {
        // Each field is read through GetIntValue with a one-element key path.
        GiftKind = (E_OwnerKind)_json.GetIntValue(new string[] { "GiftKind" });
        GiftID = _json.GetIntValue(new string[] { "GiftID" });
        GiftCount = _json.GetIntValue(new string[] { "GiftCount" });
        Chances = _json.GetIntValue(new string[] { "Chances" });
    }

    /// <summary>
    /// 玩家擁有的此禮物道數
    /// </summary>
    public int OwnerCount
    {
        // Looks up the player's saved stock on every read. Items report unitItem.OwnerCount and
        // materials report Count; a missing entry gives 0, and every other kind gives 0.
        get
        {
            switch (GiftKind)
            {
                case E_OwnerKind.Item:
                    {
                        unitItem item = ManagerSave.Player.FindItem(GiftID);
                        return item == null ? 0 : item.OwnerCount;
                    }
                case E_OwnerKind.Material:
                    {
                        unitMaterial material = ManagerSave.Player.FindMaterial(GiftID);
                        return material == null ? 0 : material.Count;
                    }
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// These setters change the struct they are called on, so calling them on a copy, such as a
    /// value read from a list, leaves the stored value unchanged.
    /// </summary>
    public void SetKind(E_OwnerKind _kind)
    {
        GiftKind = _kind;
    }
    public void SetID(int _id)
    {
        GiftID = _id;
    }
    public void SetGiftCount(int _count)
    {
        GiftCount = _count;
    }
    public void SetChances(int _chances)
    {
        Chances = _chances;
    }
    public void SetQuality(int _quality)
    {
        Quality = _quality;
    }
}

/// <summary>
/// One enemy slot in a wave; ID 0 marks an empty slot.
/// </summary>
public struct baseEnemy
{
    public int ID
    {
        get;
        set;
    }
    public int Level
    {
        get;
        set;
    }
    public E_GrowClass GrowClass
    {
        get;
        set;
    }
    public int AIMold
    {
        get;
        set;
    }
    public int Equip
    {
        get;
        set;
    }
    public float CharScale
    {
        get;
        set;
    }

    public void Init()
    {
        ID = 0;
        Level = 1;
        GrowClass = E_GrowClass.Soldier;
        AIMold = 0;
        Equip = 0;
        CharScale = 1f;
    }
    /// <summary>
    /// Reads the fixed fields directly, while CharScale is optional.
    /// </summary>
    public void Init(JSONObject _json)
    {
        ID = _json["ID"].IntNum;
        Level = _json["Level"].IntNum;
        GrowClass = (E_GrowClass)_json["GrowClass"].IntNum;
        AIMold = _json["AIMold"].IntNum;
        Equip = _json["Equip"].IntNum;
        
        float s = 1;
        if (_json.HasField("CharScale"))
        {
            // CharScale is stored as a string and parsed with the invariant culture, so "1.5" uses
            // a dot as the decimal separator whatever the device locale.
            if (float.TryParse(_json["CharScale"].str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s))
            {
                CharScale = s;
            }
        }
        else
        {
            CharScale = 1;
        }
    }

    /// <summary>
    /// 玩家資料
    /// </summary>
    /// <value>敵人資料.</value>
    public unitCharacter Character
    {
        // Builds a new unitCharacter via Character_SetInfo(ID) on every read, so repeated reads
        // give separate objects. ID 0 returns null, so callers must null-check empty slots.
        get
        {
            unitCharacter c = new unitCharacter();
            if (ID != 0)
            {
                c.Character_SetInfo(ID);
            }
            else
            {
                c = null;
            }
            return c;
        }
    }
}

/// <summary>
/// One wave: six enemy slots plus boss index, text and the chat IDs shown before and after it.
/// </summary>
public struct baseWave
{
    public bool IsRun
    {
        get;
        set;
    }
    public bool IsTalk
    {
        get;
        set;
    }
    public string Text
    {
        get;
        set;
    }
    public int BossIdx
    {
        get;
        set;
    }
    /// <summary>
    /// 波次開始前聊天編號
    /// </summary>
    public int PreChatID
    {
        get;
        set;
    }
    /// <summary>
    /// 波次結束後聊天編號
    /// </summary>
    public int AftChatID
    {
        get;
        set;
    }
    public baseEnemy[] Enemys
    {
        get;
        set;
    }

    /// <summary>
    /// BossIdx, PreChatID and AftChatID use -1 for none, and all six slots get baseEnemy defaults
    /// with ID 0.
    /// </summary>
    public void Init()
    {
        IsRun = false;
        IsTalk = false;
        Text = string.Empty;
        BossIdx = -1;
        Enemys = new baseEnemy[6];
        for (int i = 0; i < 6; i++)
            Enemys[i].Init();
        PreChatID = -1;
        AftChatID = -1;
    }
    /// <summary>
    /// PreChatID and AftChatID are read only when present; otherwise they keep the struct's current
    /// values. Enemys must have at least six entries, one per slot.
    /// </summary>
    public void Init(JSONObject _json)
    {
        IsRun = _json["IsRun"].b;
        IsTalk = _json["IsTalk"].b;
        Text = _json["Text"].str;
        BossIdx = _json["BossIdx"].IntNum;

        if (_json.HasField("PreChatID"))
        {
            PreChatID = _json["PreChatID"].IntNum;
        }
        if (_json.HasField("AftChatID"))
        {
            AftChatID = _json["AftChatID"].IntNum;
        }
        Enemys = new baseEnemy[6];
        // Enemys[i].Init acts on the array element itself, because array elements are variables
        // rather than copies.
        for (int i = 0; i < 6; i++)
            Enemys[i].Init(_json["Enemys"][i]);
    }
}

/// <summary>
/// Battle definition: rewards, end conditions, gifts, waves and optional activity and advice
/// settings.
/// </summary>
public struct baseBattle
{
    public int ID
    {
        get;
        set;
    }
    public string Name
    {
        get;
        set;
    }
    public E_BattleKind BattleKind
    {
        get;
        set;
    }
    public int Biscuit
    {
        get;
        set;
    }
    public int Exp
    {
        get;
        set;
    }
    public int Coin
    {
        get;
        set;
    }
    public int CreativePoint
    {
        get;
        set;
    }
    public string SceneryID
    {
        get;
        set;
    }
    public string Background;//GameName 戰鬥背景靜態圖
    public E_BattleEndCondition[] BattleEndCondition
    {
        get;
        set;
    }
    public int[] ConditionValue
    {
        get;
        set;
    }
    public baseGift[] Gift
    {
        get;
        set;
    }
    public int[] BattleEndLottery
    {
        get;
        set;
    }
    public List<baseWave> Waves
    {
        get;
        set;
    }
    public string Description
    {
        get;
        set;
    }
    public bool Enable
    {
        get;
        set;
    }
    /// <summary>
    /// ActivityBattle勝利	得分(AVG)
    /// </summary>
    public int ActivityBattleWinScoreMax
    {
        get;
        set;
    }
    /// <summary>
    /// ActivityBattle勝利	得分(1~Max) 選Min~Max加分
    /// </summary>
    public int ActivityBattleWinScoreMin
    {
        get;
        set;
    }
    /// <summary>
    /// ActivityBattle勝利	得分(1~3000) 道具使用數
    /// </summary>
    public int ActivityBattleUseItemScorePower
    {
        get;
        set;
    }
    public int AdviceLevel;//GameName字尾所需要的等級
    public const int AdviceItemCount = 5;
    public E_SkillKind_Target[] AdviceItemsKind;//GameName道具種類

    public string BGM;//BGM檔名，如果沒有可以設定成Default
    /// <summary>
    /// Allocates the fixed-size arrays: three end conditions with matching values, four gifts, four
    /// lottery entries and five advice kinds. Advice slots 1 to 3 keep the enum's zero value.
    /// </summary>
    public void Init()
    {
        ID = 0;
        Name = string.Empty;
        BattleKind = E_BattleKind.Battle;
        Biscuit = 0;
        Exp = 0;
        Coin = 0;
        CreativePoint = 0;
        SceneryID = string.Empty;
        BattleEndCondition = new E_BattleEndCondition[3];
        ConditionValue = new int[3];
        Gift = new baseGift[4];
        BattleEndLottery = new int[4];
        Waves = new List<baseWave>();
        Description = string.Empty;
        Enable = true;
        //ActivityBattle
        ActivityBattleWinScoreMax = 0;
        ActivityBattleWinScoreMin = 0;
        ActivityBattleUseItemScorePower = 0;
		Background = string.Empty;
        AdviceLevel = 0;
        AdviceItemsKind = new E_SkillKind_Target[AdviceItemCount];
        AdviceItemsKind[0] = E_SkillKind_Target.TotalHP;
        AdviceItemsKind[4] = E_SkillKind_Target.Damage;

        BGM = string.Empty;
    }
    public void Init(JSONObject _json)
    {
        // Init() runs first so the arrays exist and optional fields fall back to defaults when
        // their keys are missing.
        Init();

        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;
        BattleKind = (E_BattleKind)_json["BattleKind"].IntNum;
        Biscuit = _json["Biscuit"].IntNum;
        Exp = _json["Exp"].IntNum;
        Coin = _json["Coin"].IntNum;
        CreativePoint = _json["CreativePoint"].IntNum;
        SceneryID = _json["SceneryID"].str;

        {
            // EndCondition and ConditionValue are paired by index and must each have at least
            // three entries.
            for (int i = 0; i < 3; i++)
            {
                BattleEndCondition[i] = (E_BattleEndCondition)_json["EndCondition"][i].IntNum;
                ConditionValue[i] = _json["ConditionValue"][i].IntNum;
            }
        }
        {
            // Gift must have at least four entries, and each element is filled in place.
            for (int i = 0; i < 4; i++)
                Gift[i].Init(_json["Gift"][i]);
        }
        {
            baseWave wave;
            // Waves keep the JSON order, with one baseWave per entry.
            for (int i = 0; i < _json["Waves"].Count; i++)
            {
                wave = new baseWave();
                wave.Init(_json["Waves"][i]);
                Waves.Add(wave);
            }
        }
        Description = _json["Description"].str;
        Enable = _json["Enable"].b;
        //ActivityBattle
        if (_json.HasField("ActivityBattleWinScoreMax"))
        {
            ActivityBattleWinScoreMax = _json["ActivityBattleWinScoreMax"].IntNum;
        }
        if (_json.HasField("ActivityBattleWinScoreMin"))
        {
            ActivityBattleWinScoreMin = _json["ActivityBattleWinScoreMin"].IntNum;
        }
        if (_json.HasField("ActivityBattleUseItemScorePower"))
        {
            ActivityBattleUseItemScorePower = _json["ActivityBattleUseItemScorePower"].IntNum;
        }
        if (_json.HasField("Background"))
        {
            Background = _json["Background"].str;
        }
        //GameName
        AdviceLevel = _json.GetIntValue(new string[] { "AdviceLevel" });
        // When present, AdviceItemsKind must have five entries; when absent, the defaults from
        // Init() remain.
        if (_json.HasField("AdviceItemsKind"))
        {
            for (int i = 0; i < AdviceItemCount; i++)
            {
                AdviceItemsKind[i] = (E_SkillKind_Target)_json["AdviceItemsKind"][i].IntNum;
            }
        }

        BGM = _json.GetStrValue(new string[] { "BGM" });
    }
}

public class unitBattle
{
    public unitBattle()
    {
    }
}

public struct baseSpineModule
{
    public string sData
    {
        get;
        set;
    }
    public string sName
    {
        get;
        set;
    }

    public void Init()
    {
        sData = string.Empty;
        sName = string.Empty;
    }
    /// <summary>
    /// Stores the skeleton data reference and skin name as given, with no checks.
    /// </summary>
    public void Init(string _data, string _name)
    {
        sData = _data;
        sName = _name;
    }
}

public struct baseTalent
{
    public int ID { get; set; }
    public int Level { get; set; }
    public int EventID { get; set; }
}
