/// <summary>
/// A skill-tree node from master data. PreSkills always has room for MaxPreSkillCount entries.
/// </summary>
public struct baseSkilltree
{
    public const int MaxPreSkillCount = 4;
    /// <summary>
    /// ユニークID
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// マスターマインド名
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 属性ルート
    /// </summary>
    public E_Property Property { get; set; }

    /// <summary>
    /// スキル前提IDs
    /// </summary>
    public int[] PreSkills { get; set; }

    /// <summary>
    /// スキルMixId
    /// </summary>
    public int MixId { get; set; }

    /// <summary>
    /// スキル覚醒値
    /// </summary>
    public int Cp { get; set; }

    /// <summary>
    /// 解説文
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// 是否开启
    /// </summary>
    public bool Enable { get; set; }

    /// <summary>
    /// 是否为空值
    /// </summary>
    public bool IsEmpty { get { return ID <= 0; } }

    /// <summary>
    /// イベントID
    /// </summary>
    public int RequestEventID { get; set; }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        ID = 0;
        Name = string.Empty;
        Property = E_Property.None;
        // A fresh array is made on every Init, so copies of this struct never share the old array.
        PreSkills = new int[MaxPreSkillCount];
        MixId = 0;
        Cp = 0;
        Description = string.Empty;

        Enable = false;

        RequestEventID = 0;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(JSONObject _json)
    {
        Init();

        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;
        Property = (E_Property)_json["Property"].IntNum;
        // Only the first three prerequisite slots are read from JSON. The fourth stays 0, and the
        // JSON array must have at least three entries.
        for (int i = 0; i < 3; i++)
        {
            PreSkills[i] = _json["PreSkills"][i].IntNum;
        }
        MixId = _json["MixId"].IntNum;
        Cp = _json["Cp"].IntNum;
        Description = _json["Description"].str;
        Enable = _json["Enable"].b;

        RequestEventID = _json["RequestEventID"].IntNum;
    }
}
