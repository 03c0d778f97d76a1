using UnityEngine;

/// <summary>
/// The legacy per-kind data files (_baseCharacter, _baseItem, _baseSkill, _baseAddFunc): a plain JSON
/// array in Resources "Sys_Data/&lt;E_Data&gt;" whose rows carry their ID as the string "dataId".
/// </summary>
public static class Sys_Data
{
    /// <summary>Null when the file or the row is missing.</summary>
    public static JSONObject FindOneByID(E_Data _kind, string _dataID)
    {
        TextAsset file = Resources.Load<TextAsset>("Sys_Data/" + _kind);
        if (file == null)
            return null;
        JSONObject json = new JSONObject(file.text);
        for (int i = 0; i < json.Count; i++)
        {
            if (json[i].GetStrValue("dataId") == _dataID)
                return json[i];
        }
        return null;
    }
}
