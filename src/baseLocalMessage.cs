/// <summary>
/// Pairs a key with a message string; Init(JSONObject) first empties both, then fills them from the
/// ItsKey and ItsMsg fields of the JSON.
/// </summary>
public struct baseLocalMessage
{
    public string ItsKey { get; set; }
    public string ItsMsg { get; set; }

    public void Init()
    {
	    string tEmpty = string.Empty;
        ItsMsg = tEmpty;
        ItsKey = tEmpty;
    }

    public void Init(JSONObject _json)
    {
        Init();

        ItsKey = _json["ItsKey"].str;
        ItsMsg = _json["ItsMsg"].str;
    }
}
