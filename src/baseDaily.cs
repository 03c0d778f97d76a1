using System.Collections.Generic;

/// <summary>
/// 每日登入獎勵表: the Dailys file is one such object, a day-by-day list of gifts.
/// </summary>
public struct baseDaily
{
    public int ID { get; set; }
    /// <summary>第 i+1 天的禮物 (Kind, DataID, CheckValue = count)</summary>
    public List<baseElement> DailyGift { get; set; }

    public void Init()
    {
        ID = 0;
        DailyGift = new List<baseElement>();
    }

    public void Init(JSONObject _json)
    {
        Init();
        ID = _json["ID"].IntNum;
        for (int i = 0; i < _json["DailyGift"].Count; i++)
        {
            baseElement gift = new baseElement();
            gift.Init(_json["DailyGift"][i]);
            DailyGift.Add(gift);
        }
    }
}
