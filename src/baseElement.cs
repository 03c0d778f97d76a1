/// <summary>
/// 元素: a kind, a data ID and an amount (CheckValue). Mix materials and results, daily login gifts,
/// and the player's owned pieces (with UUID) in bag and album lists.
/// </summary>
public struct baseElement
{
    public E_OwnerKind Kind { get; set; }
    public int DataID { get; set; }
    public string UUID { get; set; }
    public int CheckValue { get; set; }

    public void Init()
    {
        Kind = E_OwnerKind.None;
        DataID = 0;
        UUID = string.Empty;
        CheckValue = 0;
    }

    public void Init(JSONObject _json)
    {
        Init();
        Kind = (E_OwnerKind)_json["Kind"].IntNum;
        DataID = _json["DataID"].IntNum;
        CheckValue = _json["CheckValue"].IntNum;
    }
}
