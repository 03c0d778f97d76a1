/// <summary>
/// 合成表: one row of the Mix table ({"mix":[...]}, rows filtered by a lowercase "enable"). A class:
/// MixItemPanel starts its focused recipe as null.
/// </summary>
public class baseMix
{
    public int ID { get; set; }
    public string Name { get; set; }
    /// <summary>每次合成的金幣</summary>
    public int Price { get; set; }
    /// <summary>所需素材 (Kind, DataID, CheckValue = count)</summary>
    public baseElement[] Materials { get; set; }
    /// <summary>合成結果</summary>
    public baseElement[] Finisheds { get; set; }

    public bool IsEmpty { get { return ID == 0; } }

    public baseMix()
    {
        Init();
    }

    public void Init()
    {
        ID = 0;
        Name = string.Empty;
        Price = 0;
        Materials = new baseElement[0];
        Finisheds = new baseElement[0];
    }

    public void Init(JSONObject _json)
    {
        Init();
        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;
        Price = _json["Price"].IntNum;
        Materials = ReadElements(_json["Materials"]);
        Finisheds = ReadElements(_json["Finisheds"]);
    }

    static baseElement[] ReadElements(JSONObject _list)
    {
        baseElement[] result = new baseElement[_list == null ? 0 : _list.Count];
        for (int i = 0; i < result.Length; i++)
            result[i].Init(_list[i]);
        return result;
    }
}
