/*
 * Loads one gacha row: its display text, the cost kind and the prices for single and multi draws,
 * the opening period as strings, and a list of prize tables. Init(JSONObject) resets the struct,
 * then walks Tables and, inside each table, its Gifts. Tables and gifts are built with the same
 * reset-then-fill pattern used for the row itself. GachaSlogan1, GachaSlogan2 and each table's
 * Name and Chance are read with the Get…Value helpers; every other column is read through the
 * indexer.
 */
using System.Collections.Generic;

/// <summary>
/// 扭蛋: one row of the Lottery table (rows with ID 0 are skipped).
/// </summary>
public struct baseLottery
{
    public int ID { get; set; }
    public string Description { get; set; }
    public string GachaSlogan1 { get; set; }
    public string GachaSlogan2 { get; set; }
    public E_LotteryGiftKind MainLotteryGiftKind { get; set; }
    public E_LotteryCostKind CostType { get; set; }
    /// <summary>單抽價格</summary>
    public int OnShotCostValue { get; set; }
    /// <summary>連抽價格與次數</summary>
    public int MutiShotCostVale { get; set; }
    public int MutiShotCount { get; set; }
    /// <summary>開放期間, yyyyMMddHHmm</summary>
    public string DateStart { get; set; }
    public string DateEnd { get; set; }
    /// <summary>獎池: each {Name, Chance, Gifts: [{GiftKind, GiftID, GiftCount, Chances}]}</summary>
    public List<baseLotteryTable> Tables { get; set; }

    public void Init()
    {
        ID = 0;
        Description = GachaSlogan1 = GachaSlogan2 = string.Empty;
        MainLotteryGiftKind = E_LotteryGiftKind.Character;
        CostType = E_LotteryCostKind.Coin;
        OnShotCostValue = MutiShotCostVale = MutiShotCount = 0;
        // The period is kept as text, and nothing in this struct parses it or compares it against
        // the current time.
        DateStart = DateEnd = string.Empty;
        Tables = new List<baseLotteryTable>();
    }

    public void Init(JSONObject _json)
    {
        // Resetting first gives Tables a fresh list, so the loop below appends only this row's
        // tables.
        Init();
        ID = _json["ID"].IntNum;
        Description = _json["Description"].str;
        GachaSlogan1 = _json.GetStrValue("GachaSlogan1");
        GachaSlogan2 = _json.GetStrValue("GachaSlogan2");
        MainLotteryGiftKind = (E_LotteryGiftKind)_json["MainLotteryGiftKind"].IntNum;
        CostType = (E_LotteryCostKind)_json["CostType"].IntNum;
        OnShotCostValue = _json["OnShotCostValue"].IntNum;
        MutiShotCostVale = _json["MutiShotCostVale"].IntNum;
        MutiShotCount = _json["MutiShotCount"].IntNum;
        DateStart = _json["DateStart"].str;
        DateEnd = _json["DateEnd"].str;
        // Table order and, within each table, gift order follow the JSON arrays exactly.
        for (int i = 0; i < _json["Tables"].Count; i++)
        {
            JSONObject tableJson = _json["Tables"][i];
            baseLotteryTable table = new baseLotteryTable();
            // The table is reset before its Name, Chance and Gifts are set, in the same way as
            // each gift below.
            table.Init();
            table.Name = tableJson.GetStrValue("Name");
            table.Chance = tableJson.GetIntValue("Chance");
            for (int j = 0; j < tableJson["Gifts"].Count; j++)
            {
                baseGift gift = new baseGift();
                gift.Init();
                gift.Init(tableJson["Gifts"][j]);
                table.Gifts.Add(gift);
            }
            // A table is appended only after all of its gifts have been read.
            Tables.Add(table);
        }
    }
}
