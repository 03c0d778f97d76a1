/// <summary>
/// Holds a skill tree record fetched from ManagerData.GameData by id, given either directly or
/// through the JSON key skilltree_id, and exposes its Description, Cp and ID read-only. Each
/// SetInfo call replaces the whole record.
/// </summary>
public class unitSkilltree
{
    /// <summary>
    /// 固定の情報のみ保持する
    /// </summary>
    private baseSkilltree Info = new baseSkilltree();

    #region プロパティ
    public string Description
    {
        get { return Info.Description; }
    }

    public int Cp
    {
        get { return Info.Cp; }
    }
    #endregion

    /// <summary>
    /// 情報更新
    /// </summary>
    /// <param name="_json"></param>
    public void SetInfo(JSONObject _json)
    {
        Info = ManagerData.GameData.GetSkillTree(_json["skilltree_id"].IntNum);
    }

    /// <summary>
    /// 情報更新
    /// </summary>
    /// <param name="dataID"></param>
    public void SetInfo(int dataID)
    {
        Info = ManagerData.GameData.GetSkillTree(dataID);
    }

    public int DataID { get { return Info.ID; } }
}
