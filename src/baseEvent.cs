/// <summary>
/// 事件先決條件: one of an event's two conditions. Which fields count depends on the event's
/// PrerequisitesKind for this slot (Owner: OwnerKind/OwnerID/OwnerValue, Event: MissionID, DayOfWeek:
/// Weeks by DayOfWeek, DateTime: DateStart/DateEnd as yyyyMMddHHmm, BetweenChapters:
/// BetweenEventFrom/To, Mission: FinishedMissionID at FinishedMissionStep).
/// </summary>
public struct basePrerequisite
{
    public E_OwnerKind OwnerKind { get; set; }
    public int OwnerID { get; set; }
    public int OwnerValue { get; set; }
    public int MissionID { get; set; }
    public bool[] Weeks { get; set; }
    public string DateStart { get; set; }
    public string DateEnd { get; set; }
    public int BetweenEventFrom { get; set; }
    public int BetweenEventTo { get; set; }
    public int FinishedMissionID { get; set; }
    public int FinishedMissionStep { get; set; }

    public void Init()
    {
        OwnerKind = E_OwnerKind.None;
        OwnerID = OwnerValue = MissionID = 0;
        Weeks = new bool[7];
        DateStart = DateEnd = string.Empty;
        BetweenEventFrom = BetweenEventTo = FinishedMissionID = FinishedMissionStep = 0;
    }

    /// <summary>Every column may be left out; Weeks holds seven bools from Sunday.</summary>
    public void Init(JSONObject _json)
    {
        Init();
        OwnerKind = (E_OwnerKind)_json.GetIntValue("OwnerKind");
        OwnerID = _json.GetIntValue("OwnerID");
        OwnerValue = _json.GetIntValue("OwnerValue");
        MissionID = _json.GetIntValue("MissionID");
        JSONObject weeks = _json["Weeks"];
        for (int i = 0; i < Weeks.Length; i++)
            Weeks[i] = weeks != null && weeks[i] != null && weeks[i].b;
        DateStart = _json.GetStrValue("DateStart");
        DateEnd = _json.GetStrValue("DateEnd");
        BetweenEventFrom = _json.GetIntValue("BetweenEventFrom");
        BetweenEventTo = _json.GetIntValue("BetweenEventTo");
        FinishedMissionID = _json.GetIntValue("FinishedMissionID");
        FinishedMissionStep = _json.GetIntValue("FinishedMissionStep");
    }
}

/// <summary>
/// 事件基礎資料: one row of the Events table (map events, main-story and activity stages).
/// </summary>
public struct baseEvent
{
    public const int PrerequisitesCount = 2;
    public const int ConversationCount = 5;

    public int ID { get; set; }
    public string Name { get; set; }
    public E_EventKind Kind { get; set; }
    public E_EventTiming Timing { get; set; }
    public E_PrerequisitesKind[] PrerequisitesKind { get; set; }
    public basePrerequisite[] Prerequisites { get; set; }
    /// <summary>
    /// 對話ID: 0 開始前, 1 完成後 (battle won), 2 任務完成, 3 取得時, 4 戰敗. 0 is no talk.
    /// </summary>
    public int[] ConversationID { get; set; }
    /// <summary>確認文字，空白時用 RequestMission_Start</summary>
    public string ConfirmConversation { get; set; }
    public int BattleID { get; set; }
    /// <summary>戰鬥結束後觸發的事件ID</summary>
    public int FinalEvent { get; set; }
    public E_OwnerKind GiftKind { get; set; }
    public int GiftID { get; set; }
    public int GiftCount { get; set; }
    /// <summary>繳交物品的種類</summary>
    public E_OwnerKind TaskKind { get; set; }
    public int MixMissionID { get; set; }
    public int MixListID { get; set; }
    public int MarkFinishedMissionID { get; set; }
    /// <summary>"1" 低階提示, "2" 任務提示, otherwise none</summary>
    public string LockEventStatus { get; set; }
    /// <summary>章節編號 and 關卡編號, as text ("1", "2"...)</summary>
    public string CharterIndex { get; set; }
    public string StageIndex { get; set; }
    /// <summary>StageIndex as a number (the stage menu sorts by it)</summary>
    public int nStageIndex { get { return int.Parse(StageIndex); } }
    public string ChapterTitle { get; set; }
    public string ChapterName { get; set; }
    public string ChapterBackGround { get; set; }
    public string ChapterIcon { get; set; }
    public string SceneryName { get; set; }
    public string StageSlogan1 { get; set; }
    public string StageSlogan2 { get; set; }
    public string Facial { get; set; }
    public bool bActivityBattle { get; set; }
    public bool bActivityRank { get; set; }
    public string ActivityInfo { get; set; }
    public bool Enable { get; set; }

    public void Init()
    {
        ID = 0;
        Name = string.Empty;
        Kind = E_EventKind.None;
        Timing = E_EventTiming.None;
        PrerequisitesKind = new E_PrerequisitesKind[PrerequisitesCount];
        Prerequisites = new basePrerequisite[PrerequisitesCount];
        for (int i = 0; i < PrerequisitesCount; i++)
            Prerequisites[i].Init();
        ConversationID = new int[ConversationCount];
        ConfirmConversation = string.Empty;
        BattleID = FinalEvent = 0;
        GiftKind = E_OwnerKind.None;
        GiftID = GiftCount = 0;
        TaskKind = E_OwnerKind.None;
        MixMissionID = MixListID = MarkFinishedMissionID = 0;
        LockEventStatus = CharterIndex = StageIndex = string.Empty;
        ChapterTitle = ChapterName = ChapterBackGround = ChapterIcon = string.Empty;
        SceneryName = StageSlogan1 = StageSlogan2 = Facial = ActivityInfo = string.Empty;
        bActivityBattle = bActivityRank = false;
        Enable = false;
    }

    /// <summary>
    /// ID, Name, Kind and Enable are required; every other column may be left out. PrerequisitesKind
    /// and Prerequisites hold up to two entries, ConversationID up to five.
    /// </summary>
    public void Init(JSONObject _json)
    {
        Init();
        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;
        Kind = (E_EventKind)_json["Kind"].IntNum;
        Enable = _json["Enable"].b;
        Timing = (E_EventTiming)_json.GetIntValue("Timing");
        // Absent columns and entries give null nodes, which keep the defaults.
        JSONObject kinds = _json["PrerequisitesKind"], prerequisites = _json["Prerequisites"], talks = _json["ConversationID"];
        for (int i = 0; i < PrerequisitesCount; i++)
        {
            if (kinds != null && kinds[i] != null)
                PrerequisitesKind[i] = (E_PrerequisitesKind)kinds[i].IntNum;
            if (prerequisites != null && prerequisites[i] != null)
                Prerequisites[i].Init(prerequisites[i]);
        }
        for (int i = 0; i < ConversationCount; i++)
        {
            if (talks != null && talks[i] != null)
                ConversationID[i] = talks[i].IntNum;
        }
        ConfirmConversation = _json.GetStrValue("ConfirmConversation");
        BattleID = _json.GetIntValue("BattleID");
        FinalEvent = _json.GetIntValue("FinalEvent");
        GiftKind = (E_OwnerKind)_json.GetIntValue("GiftKind");
        GiftID = _json.GetIntValue("GiftID");
        GiftCount = _json.GetIntValue("GiftCount");
        TaskKind = (E_OwnerKind)_json.GetIntValue("TaskKind");
        MixMissionID = _json.GetIntValue("MixMissionID");
        MixListID = _json.GetIntValue("MixListID");
        MarkFinishedMissionID = _json.GetIntValue("MarkFinishedMissionID");
        LockEventStatus = _json.GetStrValue("LockEventStatus");
        CharterIndex = _json.GetStrValue("CharterIndex");
        StageIndex = _json.GetStrValue("StageIndex");
        ChapterTitle = _json.GetStrValue("ChapterTitle");
        ChapterName = _json.GetStrValue("ChapterName");
        ChapterBackGround = _json.GetStrValue("ChapterBackGround");
        ChapterIcon = _json.GetStrValue("ChapterIcon");
        SceneryName = _json.GetStrValue("SceneryName");
        StageSlogan1 = _json.GetStrValue("StageSlogan1");
        StageSlogan2 = _json.GetStrValue("StageSlogan2");
        Facial = _json.GetStrValue("Facial");
        bActivityBattle = _json.GetBoolValue("bActivityBattle");
        bActivityRank = _json.GetBoolValue("bActivityRank");
        ActivityInfo = _json.GetStrValue("ActivityInfo");
    }
}
