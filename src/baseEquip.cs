/*
 * Describes one equipment row. Init() sets the defaults (Star and MaxLevel 1, None enums, empty
 * strings and arrays), and Init(JSONObject) overwrites them from a row. Evolutions and Formula
 * keep their zero-length arrays when their columns are absent, so loops over them need no null
 * check. GrowLine is not stored: every read asks ManagerData.GameData for the list of GrowClass,
 * so it reflects that table at the time of the read.
 */
using System.Collections.Generic;

/// <summary>
/// 裝備基礎資料: one row of the Equips table.
/// </summary>
public struct baseEquip
{
    public int ID { get; set; }
    public string Name { get; set; }
    public E_Specialty Specialty { get; set; }
    public E_Property Property { get; set; }
    public int Star { get; set; }
    public string Description { get; set; }
    public string IconID { get; set; }
    public string PictureID { get; set; }
    /// <summary>專屬角色ID，0 為誰都能穿</summary>
    public int UniqueID { get; set; }
    public int SkillID { get; set; }
    public int MaxLevel { get; set; }
    /// <summary>成長表類型 (column "Class", as for characters)</summary>
    public E_GrowClass GrowClass { get; set; }
    public int BaseHP { get; set; }
    public int BaseAtk { get; set; }
    public int BaseDef { get; set; }
    /// <summary>強化上限</summary>
    public int MaxHP { get; set; }
    public int MaxAtk { get; set; }
    public int MaxDef { get; set; }
    /// <summary>可進化成的裝備ID</summary>
    public int[] Evolutions { get; set; }
    /// <summary>進化成此裝備所需的金幣與素材</summary>
    public int EvolutionPrice { get; set; }
    public baseGift[] Formula { get; set; }
    public bool Enable { get; set; }

    /// <summary>成長表，以 等級-1 為索引 (the Classes table's list for GrowClass)</summary>
    public List<baseClassList> GrowLine { get { return ManagerData.GameData.GetClass(GrowClass); } }

    public void Init()
    {
        ID = 0;
        Name = string.Empty;
        Specialty = E_Specialty.None;
        Property = E_Property.None;
        // Star and MaxLevel default to 1 rather than 0; every other number defaults to 0.
        Star = 1;
        Description = string.Empty;
        IconID = string.Empty;
        PictureID = string.Empty;
        UniqueID = 0;
        SkillID = 0;
        MaxLevel = 1;
        GrowClass = E_GrowClass.None;
        BaseHP = BaseAtk = BaseDef = 0;
        MaxHP = MaxAtk = MaxDef = 0;
        // Zero-length arrays rather than null, so a row without Evolutions or Formula gives
        // callers nothing to iterate instead of a null.
        Evolutions = new int[0];
        EvolutionPrice = 0;
        Formula = new baseGift[0];
        Enable = false;
    }

    /// <summary>
    /// The columns read through the indexer are required; the others may be left out.
    /// </summary>
    public void Init(JSONObject _json)
    {
        // Resetting first is what lets the HasField checks below fall back to the empty arrays set
        // by Init().
        Init();
        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;
        Specialty = (E_Specialty)_json["Specialty"].IntNum;
        Property = (E_Property)_json["Property"].IntNum;
        Star = _json["Star"].IntNum;
        Description = _json["Description"].str;
        IconID = _json["IconID"].str;
        PictureID = _json["PictureID"].str;
        Enable = _json["Enable"].b;
        UniqueID = _json.GetIntValue("UniqueID");
        SkillID = _json.GetIntValue("SkillID");
        MaxLevel = _json.GetIntValue("MaxLevel");
        // GrowClass is read from the column "Class", so a row that names the column "GrowClass"
        // would not set it.
        GrowClass = (E_GrowClass)_json.GetIntValue("Class");
        BaseHP = _json.GetIntValue("BaseHP");
        BaseAtk = _json.GetIntValue("BaseAtk");
        BaseDef = _json.GetIntValue("BaseDef");
        MaxHP = _json.GetIntValue("MaxHP");
        MaxAtk = _json.GetIntValue("MaxAtk");
        MaxDef = _json.GetIntValue("MaxDef");
        EvolutionPrice = _json.GetIntValue("EvolutionPrice");
        if (_json.HasField("Evolutions"))
        {
            // The array is sized from the JSON array's Count, and each element is read as an int;
            // a row with Evolutions [1002, 1003] gives an array holding 1002 and 1003, in that
            // order.
            Evolutions = new int[_json["Evolutions"].Count];
            for (int i = 0; i < Evolutions.Length; i++)
                Evolutions[i] = _json["Evolutions"][i].IntNum;
        }
        if (_json.HasField("Formula"))
        {
            // Each entry is a gift row {GiftKind, GiftID, GiftCount}.
            Formula = new baseGift[_json["Formula"].Count];
            for (int i = 0; i < Formula.Length; i++)
            {
                // Formula[i] is called through the array element itself, so Init changes the
                // stored struct; copying the element into a local first would leave the array
                // entry at its default.
                Formula[i].Init();
                Formula[i].Init(_json["Formula"][i]);
            }
        }
    }
}
