/*
 * Holds one conversation row and fills it from JSON. Init(JSONObject) resets every field first,
 * then reads ID, TType, IsRandomType and Enable, and builds one baseTalk for each element of the
 * Talks array, in array order.
 */
using System.Collections.Generic;

/// <summary>
/// 對話: one row of the Conversation table, a list of talk lines (baseTalk columns).
/// </summary>
public struct baseConversation
{
    public int ID { get; set; }
    public E_TalkType TType { get; set; }
    /// <summary>泡泡對話時隨機挑一句，否則用第一句</summary>
    public bool IsRandomType { get; set; }
    public List<baseTalk> Talks { get; set; }
    public bool Enable { get; set; }

    public void Init()
    {
        ID = 0;
        TType = E_TalkType.MainTalk;
        IsRandomType = false;
        Talks = new List<baseTalk>();
        Enable = false;
    }

    public void Init(JSONObject _json)
    {
        // Resetting first gives Talks a fresh list, so a reused struct never carries talks over
        // from an earlier row.
        Init();
        ID = _json["ID"].IntNum;
        TType = (E_TalkType)_json.GetIntValue("TType");
        IsRandomType = _json.GetBoolValue("IsRandomType");
        Enable = _json["Enable"].b;
        for (int i = 0; i < _json["Talks"].Count; i++)
        {
            baseTalk talk = new baseTalk();
            // Each talk is reset before it is filled, the same pattern this struct follows.
            talk.Init();
            talk.Init(_json["Talks"][i]);
            Talks.Add(talk);
        }
    }
}
