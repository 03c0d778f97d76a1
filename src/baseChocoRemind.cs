using System.Collections.Generic;

/// <summary>
/// Choco小提醒
/// </summary>
public struct baseChocoRemind
{
    /// <summary>
    /// ID
    /// </summary>
    public int ID { get; set; }
    /// <summary>
    /// 小提醒表對話
    /// </summary>
    private List<string> _RemindMsg;
    public List<string> RemindMsg
    {
        get
        {
            // Created lazily because a struct's default value leaves the list null. A copy taken
            // before the first access gets its own list.
            if (_RemindMsg == null)
            {
                _RemindMsg = new List<string>();
            }
            return _RemindMsg;
        }
        set
        {
            _RemindMsg = value;
        }
    }
    /// <summary>
    /// 事件類型
    /// </summary>
    public E_ChocoRemindKind Event { get; set; }
    /// <summary>
    /// 相關檢查用ID
    /// </summary>
    public int Chick { get; set; }
    /// <summary>
    /// 次數 (0為不限次數)
    /// </summary>
    public int Count { get; set; }
    /// <summary>
    /// 啟動
    /// </summary>
    public bool Enable { get; set; }
    /// <summary>
    /// 空值
    /// </summary>
    public bool IsEmpty { get { return ID == 0; } }
    /// <summary>
    ///   初始化
    /// </summary>
    public void Init()
    {
        ID = 0;
        // Goes through the getter, so the list is allocated if it is still null.
        RemindMsg.Clear();
        Event = E_ChocoRemindKind.NewMail;
        Chick = 0;
        Count = 0;
        Enable = false;
    }
    /// <summary>
    ///   以Json資料初始化
    /// </summary>
    /// <param name="_json">Json資料</param>
    public void Init(JSONObject _json)
    {
        Init();
        ID = _json["ID"].IntNum;
        RemindMsg.Clear();
        // Messages keep the order they have in the JSON list.
        for (int i = 0; i < _json["list"].Count; ++i)
        {
            RemindMsg.Add(_json["list"][i].str);
        }
        // Enable is not read from JSON, so it stays false after Init().
        Event = (E_ChocoRemindKind)_json["event"].IntNum;
        Chick = _json["check"].IntNum;
        Count = _json["count"].IntNum;
    }
}
