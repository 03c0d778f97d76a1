/// <summary>
/// 參數: one {ParaKey, ParaValue} row of the Parameter file's "Parameter" list. ManagerData keeps only
/// the key and value.
/// </summary>
public struct baseParameter
{
    public string ParaKey { get; set; }
    public float ParaValue { get; set; }

    public void Init(JSONObject _json)
    {
        ParaKey = _json["ParaKey"].str;
        ParaValue = _json["ParaValue"].f;
    }
}

/// <summary>
/// The Parameter file's "Biscuit" list: the stamina cap that applies once BattleID is cleared (row 0 is
/// the starting cap).
/// </summary>
public struct baseParaBiscuit
{
    public int BattleID { get; set; }
    public int Biscuit { get; set; }

    public void Init(JSONObject _json)
    {
        BattleID = _json["BattleID"].IntNum;
        Biscuit = _json["Biscuit"].IntNum;
    }
}

/// <summary>
/// The Parameter file's "Map" list: a world map area and the battle that opens it (0 is open from the start).
/// </summary>
public struct baseParaMap
{
    public int BattleID { get; set; }
    public string MapName { get; set; }

    public void Init(JSONObject _json)
    {
        BattleID = _json["BattleID"].IntNum;
        MapName = _json["MapName"].str;
    }
}

/// <summary>
/// The Parameter file's "BgmMap" list: the music played on a map.
/// </summary>
public struct baseParaBgmMap
{
    public string MapName { get; set; }
    public string MapMusic { get; set; }

    public void Init(JSONObject _json)
    {
        MapName = _json["MapName"].str;
        MapMusic = _json["MapMusic"].str;
    }
}

/// <summary>
/// The Parameter file's "MapDataList": a map ID's shown name and location name.
/// </summary>
public struct baseMapData
{
    public string MapID { get; set; }
    public string MapName { get; set; }
    public string LocationName { get; set; }

    public void Init(JSONObject _json)
    {
        MapID = _json["MapID"].str;
        MapName = _json["MapName"].str;
        LocationName = _json["LocationName"].str;
    }
}
