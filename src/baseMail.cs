using System;

/// <summary>
/// 郵件: one mail of the server's "mails" list (ManagerSave.SetMail). Not a data table: the columns
/// are the server's mail_* fields.
/// </summary>
public struct baseMail
{
    public const int GiftCount = 5;

    public string UUID { get; set; }
    /// <summary>郵件來源: 1 新手禮, 2 登入獎勵, 3 戰鬥獎勵, 4 活動獎勵, 5 營運派送, 6 探索獎勵, 98 物品已滿, 100 水晶回收裝置</summary>
    public int maillEvent { get; set; }
    /// <summary>寄出時間, the mail can be taken for 30 days after it</summary>
    public DateTime mailTime { get; set; }
    /// <summary>Always five slots; empty ones have kind None and count 0.</summary>
    public baseGift[] mailGift { get; set; }

    public void Init()
    {
        UUID = string.Empty;
        maillEvent = 0;
        mailTime = DateTime.MinValue;
        mailGift = new baseGift[GiftCount];
        for (int i = 0; i < GiftCount; i++)
            mailGift[i].Init();
    }

    /// <summary>
    /// {mail_uuid, mail_event, mail_time (a DateTime.Parse string), mail_gift: [{GiftKind, GiftID, GiftCount}, ...]}
    /// </summary>
    public void Init(JSONObject _json)
    {
        Init();
        UUID = _json["mail_uuid"].str;
        maillEvent = _json["mail_event"].IntNum;
        mailTime = DateTime.Parse(_json["mail_time"].str);
        for (int i = 0; i < GiftCount && i < _json["mail_gift"].Count; i++)
            mailGift[i].Init(_json["mail_gift"][i]);
    }
}
