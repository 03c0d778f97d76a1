/*
 * Holds one character's static table record as a value type. Init() gives every array and field a
 * default, and Init(JSONObject) calls it first and then overwrites from the JSON: core keys are
 * read unconditionally, and newer keys only when HasField finds them. The chat helpers treat Chats
 * as a flat table of ChatCount lines, grouped by mood, then appetite, then a random slot.
 * GetChatsId turns a mood and appetite pair into the first index of a three-line group. Because
 * this is a struct, a copy gets its own scalar fields but shares the same arrays.
 */
using System;
using UnityEngine;

/// <summary>
///  角色基礎資料
/// </summary>
public struct baseCharacter
{
    /// <summary>
    /// 角色訊息
    /// </summary>
    public int ID { get; set; }
    public string Name { get; set; }
    public int MaxLevel { get; set; }
    public E_Feature Feature { get; set; }
    public E_Specialty Specialty { get; set; }
    public E_Mold Mold { get; set; }
    public E_GrowClass GrowClass { get; set; }
    public int BaseHP { get; set; }
    public int BaseAtk { get; set; }
    public int BaseDef { get; set; }
    public int BaseSpeed { get; set; }
    public int BaseAngry { get; set; }
    public int[] TalentID { get; set; }
    public int[] TalentLevel { get; set; }
    public int[][] TalentEvent { get; set; }
    public int TalentEnemy { get; set; }
    public string IconID { get; set; }
    public string PictureID { get; set; }
    public Vector2[] PictureDelta { get; set; }
    public float TalkScale { get; set; }
    public bool[] PictureMirror { get; set; }
    public string[] Conversations { get; set; }
    /// <summary>
    /// BattleMold and EventMold are fields rather than properties, so the Init calls in both
    /// loaders act on the stored members themselves.
    /// </summary>
    public baseSpineModule BattleMold;
    public baseSpineModule EventMold;
    public string ChatStrings { get; set; }
    //-----------------------------
    /* 增加表情配置-------------------------------------------*/
    public Vector2[] MoodOffsetPos;
    public Vector2[] MoodOffsetRot;
    public Vector2[] MoodOffsetScale;
    public Vector2[] FaceOffDelta;
    public eCharacterSize Size;
    public eCreatureType CreatureType;
    public int NormalAttackSkill;
    /*--------------------------------------------------------*/
    public int StartFriendShip;
    public string ArtName;
    public string ArtTitle;
    public string Description;
    public string Breed;
    public int BaseCritical;
    /*--------------------------------------------------------*/
    public eLeaderSkill LeaderSkill;
    public string LeaderTitle;
    public float[] LeaderSkillPara;
    /*--------------------------------------------------------*/

    public const int ChatMoodCount = 3;
    public const int ChatAppetiteCount = 2;
    public const int ChatRandomCount = 3;
    /// <summary>
    /// ChatCount is 3 × 2 × 3 = 18. Init() gives Chats this length, and Init(JSONObject) reads this
    /// many entries from the "Chats" array.
    /// </summary>
    public const int ChatCount = ChatMoodCount * ChatAppetiteCount * ChatRandomCount;

    /// <summary>
    /// Both inputs are wrapped with %, then mood selects a block of six lines and appetite a block
    /// of three. For example, mood 2 and appetite 1 give 2*6 + 1*3 = 15, so the group is
    /// Chats[15..17]; mood 4 wraps to 1 and gives 6. A negative input stays negative under C#'s %,
    /// which yields a negative index.
    /// </summary>
    static public int GetChatsId(int inMood, int inAppetite)
    {
        inMood %= ChatMoodCount;
        inAppetite %= ChatAppetiteCount;
        return inMood * ChatAppetiteCount * ChatRandomCount + inAppetite * ChatRandomCount;
    }
    /// <summary>
    /// Adds the slot, wrapped to 0–2, to the group start; mood 0, appetite 1 and id 5 give 3 + 2 =
    /// 5.
    /// </summary>
    static public int GetChatId(int inMood, int inAppetite, int inId)
    {
        return GetChatsId(inMood, inAppetite) + inId % ChatRandomCount;
    }
    /// <summary>
    /// Copies the three lines of one group into a new array by indexing Chats directly, so Chats
    /// must already hold ChatCount entries, as Init() sets up.
    /// </summary>
    public string[] GetChats(int inMood, int inAppetite)
    {
        int id = GetChatsId(inMood, inAppetite);
        return new string[ChatRandomCount]
       {
           Chats[id],
           Chats[id + 1],
           Chats[id + 2]
       };
    }
    /// <summary>
    /// Gives the same index as GetChatId and returns that line; inId 4 is wrapped to slot 1 before
    /// being added to the group start.
    /// </summary>
    public string GetChat(int inMood, int inAppetite, int inId)
    {
        inId %= ChatRandomCount;
        int id = GetChatsId(inMood, inAppetite);
        return Chats[id + inId];
    }
    /// <summary>
    /// Unity's int Random.Range excludes its upper bound, so any of indexes 0–2 can be picked.
    /// </summary>
    public string RandomChat(int inMood, int inAppetite)
    {
        string[] arr = GetChats(inMood, inAppetite);
        if (arr == null || arr.Length == 0)
        {
            return string.Empty;
        }
        return arr[UnityEngine.Random.Range(0, arr.Length)];
    }
    public string[] Chats { get; set; }
    public bool Enable { get; set; }
    /// <summary>
    ///   初始化
    /// </summary>
    public void Init()
    {
        // Arrays are allocated at the sizes the JSON loader and chat helpers index into: three
        // talents with three events each, two pictures, three conversations, ten mood offsets,
        // ChatCount chats and three leader parameters. Most strings become empty rather than null.
        // Description, Breed and TalentEnemy are not assigned here.
        ID = 0;
        Name = string.Empty;
        MaxLevel = 0;
        Feature = E_Feature.None;
        Specialty = E_Specialty.Medicine;
        Mold = E_Mold.Impulse;
        GrowClass = E_GrowClass.Normal;
        BaseHP = 10;
        BaseAtk = 10;
        BaseDef = 10;
        BaseSpeed = 10;
        BaseAngry = 10;
        //-----------------------------
        TalentID = new int[3];
        TalentLevel = new int[3];
        TalentEvent = new int[3][];
        TalentEvent[0] = new int[3];
        TalentEvent[1] = new int[3];
        TalentEvent[2] = new int[3];
        //-----------------------------
        PictureMirror = new bool[2];
        Conversations = new string[3];
        for (int i = 0; i < Conversations.Length; ++i)
        {
            Conversations[i] = string.Empty;
        }
        IconID = string.Empty;
        PictureID = string.Empty;
        PictureDelta = new Vector2[2];
        PictureDelta[0] = Vector2.zero;
        PictureDelta[1] = Vector2.zero;
        TalkScale = 1f;
        PictureMirror[0] = false;
        PictureMirror[1] = false;
		BattleMold.Init();
		EventMold.Init();
        Enable = false;
        //設定預設值
        int maxCount = 10;
        MoodOffsetPos = new Vector2[maxCount];
        MoodOffsetRot = new Vector2[maxCount];
        MoodOffsetScale = new Vector2[maxCount];
        for (int i = 0; i < maxCount; ++i)
        {
            MoodOffsetPos[i] = new Vector2(0, 333);
            MoodOffsetScale[i] = new Vector2(1, 1);
        }
        //
        Size = eCharacterSize.Normal;
        CreatureType = eCreatureType.Undefine;
        NormalAttackSkill = 0;
        FaceOffDelta = new Vector2[2];
        FaceOffDelta[0] = Vector2.zero;
        FaceOffDelta[1] = Vector2.zero;
        //
        StartFriendShip = 0;
        ArtName = ArtTitle = string.Empty;
        Chats = new string[ChatCount];
        for (int i = 0; i < Chats.Length; ++i)
        {
            Chats[i] = string.Empty;
        }
        BaseCritical = 0;
        // -----------------------------
        LeaderSkill = eLeaderSkill.None;
        LeaderTitle = string.Empty;
        LeaderSkillPara = new float[3];
        for (int i = 0; i < LeaderSkillPara.Length; ++i)
        {
            LeaderSkillPara[i] = 0;
        }
        // -----------------------------
    }
    /// <summary>
    ///   以Json資料初始化
    /// </summary>
    /// <param name="_json">Json資料</param>
    public void Init(JSONObject _json)
    {
        // Calling Init() first means any optional key that is absent keeps its default. Unguarded
        // keys must be present with the expected lengths: three talents and conversations, two
        // picture deltas and mirrors, and ChatCount chats.
        Init();
        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;
        MaxLevel = _json["MaxLevel"].IntNum;
        Feature = (E_Feature)_json["Feature"].IntNum;
        Specialty = (E_Specialty)_json["Specialty"].IntNum;
        Mold = (E_Mold)_json["Mold"].IntNum;
        GrowClass = (E_GrowClass)_json["Class"].IntNum;
        BaseHP = _json["BaseHP"].IntNum;
        BaseAtk = _json["BaseAtk"].IntNum;
        BaseDef = _json["BaseDef"].IntNum;
        BaseSpeed = _json["BaseSpeed"].IntNum;
        BaseAngry = _json["BaseAngry"].IntNum;
        for (int i = 0; i < 3; ++i)
        {
            Conversations[i] = _json["Conversations"][i].str;
        }
        for (int i = 0; i < 3; ++i)
        {
            TalentID[i] = _json["TalentID"][i].IntNum;
            TalentLevel[i] = _json["TalentLevel"][i].IntNum;
            // Replaces the inner array that Init() allocated with a fresh three-element one before
            // filling it.
            TalentEvent[i] = new int[3];
            TalentEvent[i][0] = _json["TalentEvent"][i][0].IntNum;
            TalentEvent[i][1] = _json["TalentEvent"][i][1].IntNum;
            TalentEvent[i][2] = _json["TalentEvent"][i][2].IntNum;
        }
        TalentEnemy = _json["TalentEnemy"].IntNum;
        IconID = _json["IconID"].str;
        PictureID = _json["PictureID"].str;
        PictureDelta[0] = new Vector2(_json["PictureDelta"][0]["x"].f, _json["PictureDelta"][0]["y"].f);
        PictureDelta[1] = new Vector2(_json["PictureDelta"][1]["x"].f, _json["PictureDelta"][1]["y"].f);
        TalkScale = _json["TalkScale"].f;
        PictureMirror[0] = _json["PictureMirror"][0].b;
        PictureMirror[1] = _json["PictureMirror"][1].b;
        BattleMold.Init(_json["BattleMold"]["sData"].str, _json["BattleMold"]["sName"].str);
        EventMold.Init(_json["EventMold"]["sData"].str, _json["EventMold"]["sName"].str);
        Enable = _json["Enable"].b;

        // When the key exists, each mood-offset array is read as ten entries, matching the ten
        // slots Init() allocates.
        if (_json.HasField("MoodOffsetPos"))
        {
            for (int i = 0; i < 10; ++i)
                MoodOffsetPos[i] = new Vector2(_json["MoodOffsetPos"][i]["x"].f, _json["MoodOffsetPos"][i]["y"].f);
        }

        if (_json.HasField("MoodOffsetRot"))
        {
            for (int i = 0; i < 10; ++i)
                MoodOffsetRot[i] = new Vector2(_json["MoodOffsetRot"][i]["x"].f, _json["MoodOffsetRot"][i]["y"].f);
        }

        if (_json.HasField("MoodOffsetScale"))
        {
            for (int i = 0; i < 10; ++i)
                MoodOffsetScale[i] = new Vector2(_json["MoodOffsetScale"][i]["x"].f, _json["MoodOffsetScale"][i]["y"].f);
        }
        if (_json.HasField("Size"))
            Size = (eCharacterSize)_json["Size"].IntNum;

        if (_json.HasField("CreatureType"))
            CreatureType = (eCreatureType)_json["CreatureType"].IntNum;

        if (_json.HasField("NormalAttackSkill"))
            NormalAttackSkill = _json["NormalAttackSkill"].IntNum;

        if (_json.HasField("FaceOffDelta"))
        {
            FaceOffDelta[0] = new Vector2(_json["FaceOffDelta"][0]["x"].f, _json["FaceOffDelta"][0]["y"].f);
            FaceOffDelta[1] = new Vector2(_json["FaceOffDelta"][1]["x"].f, _json["FaceOffDelta"][1]["y"].f);
        }

        if (_json.HasField("StartFriendShip"))
            StartFriendShip = _json["StartFriendShip"].IntNum;

        if (_json.HasField("ArtName"))
            ArtName = _json["ArtName"].str;

        if (_json.HasField("ArtTitle"))
            ArtTitle = _json["ArtTitle"].str;

        // Fills all 18 slots in order, so the JSON array must follow the mood, appetite, slot
        // layout that GetChatsId assumes.
        for (int i = 0; i < ChatCount; ++i)
            Chats[i] = _json["Chats"][i].str;

        BaseCritical = _json.GetIntValue("BaseCritical");

        LeaderSkill = (eLeaderSkill)_json.GetIntValue("LeaderSkill");
        LeaderTitle = _json.GetStrValue("LeaderTitle");
        // When the key exists, reads LeaderSkillPara.Length (three) floats; otherwise the zeros
        // from Init() remain.
        if (_json.HasField("LeaderSkillPara"))
        {
            for (int i = 0; i < LeaderSkillPara.Length; ++i)
                LeaderSkillPara[i] = _json["LeaderSkillPara"][i].f;
        }
    }
}
