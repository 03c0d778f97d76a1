/// <summary>
/// 素材基礎資料: one row of the Materials table.
/// </summary>
public struct baseMaterial
{
    public int ID { get; set; }
    public string Name { get; set; }
    public E_Specialty Specialty { get; set; }
    public E_Property Property { get; set; }
    public int Star { get; set; }
    public string Description { get; set; }
    public string IconID { get; set; }
    public string PictureID { get; set; }
    public bool Enable { get; set; }

    public void Init()
    {
        // Defaults: Star is 1, the other fields are zero, empty or None, and Enable stays false
        // until a row sets it.
        ID = 0;
        Name = string.Empty;
        Specialty = E_Specialty.None;
        Property = E_Property.None;
        Star = 1;
        Description = string.Empty;
        IconID = string.Empty;
        PictureID = string.Empty;
        Enable = false;
    }

    public void Init(JSONObject _json)
    {
        // Resets first, then reads all nine columns through the indexer, so every field comes from
        // this row and none has a fallback.
        Init();
        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;
        Specialty = (E_Specialty)_json["Specialty"].IntNum;
        Property = (E_Property)_json["Property"].IntNum;
        Star = _json["Star"].IntNum;
        Description = _json["Description"].str;
        IconID = _json["IconID"].str;
        PictureID = _json["PictureID"].str;
        // A material row is disabled unless its Enable value is true.
        Enable = _json["Enable"].b;
    }
}
