/// <summary>
/// 任務基礎資料: one row of the Missions table ({"mission":[...]}, rows filtered by a lowercase "enable").
/// </summary>
public struct baseMission
{
    public int ID { get; set; }
    public string Name { get; set; }
    /// <summary>Line breaks are stored as the two characters \n (ManagerData turns them into real ones).</summary>
    public string Description { get; set; }
    /// <summary>委託人頭像</summary>
    public string IconID { get; set; }
    /// <summary>委託地點 (map ID), and where the mission goes on while it is in progress</summary>
    public string SceneryID { get; set; }
    public string ProcessingSceneryID { get; set; }
    public E_Specialty Specialty { get; set; }
    /// <summary>完成所需次數</summary>
    public int MissionRequestCount { get; set; }

    public void Init()
    {
        ID = 0;
        Name = Description = IconID = string.Empty;
        SceneryID = ProcessingSceneryID = string.Empty;
        Specialty = E_Specialty.None;
        MissionRequestCount = 0;
    }

    public void Init(JSONObject _json)
    {
        Init();
        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;
        Description = _json.GetStrValue("Description");
        IconID = _json.GetStrValue("IconID");
        SceneryID = _json.GetStrValue("SceneryID");
        ProcessingSceneryID = _json.GetStrValue("ProcessingSceneryID");
        Specialty = (E_Specialty)_json.GetIntValue("Specialty");
        MissionRequestCount = _json.GetIntValue("MissionRequestCount");
    }
}

/// <summary>
/// The mission kind that ManagerData.GetMissionByKind filters by: the number of an E_Specialty (missions
/// keep their kind as E_Specialty, which MainGameRemind compares with E_Specialty.Machine), made from an
/// int and compared with an E_Specialty.
/// </summary>
public struct E_MissionSpecialty
{
    readonly int value;

    E_MissionSpecialty(int inValue) { value = inValue; }

    public static explicit operator E_MissionSpecialty(int inValue) { return new E_MissionSpecialty(inValue); }
    public static bool operator ==(E_Specialty inSpecialty, E_MissionSpecialty inKind) { return (int)inSpecialty == inKind.value; }
    public static bool operator !=(E_Specialty inSpecialty, E_MissionSpecialty inKind) { return (int)inSpecialty != inKind.value; }
    public override bool Equals(object inOther) { return inOther is E_MissionSpecialty && ((E_MissionSpecialty)inOther).value == value; }
    public override int GetHashCode() { return value; }
}
