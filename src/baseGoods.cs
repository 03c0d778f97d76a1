/// <summary>
/// Holds one shop goods entry read from JSON. The parameterless Init resets every property to zero,
/// empty or None. Init(JSONObject) first calls it, then copies each key of the same name, casting
/// GoodKind from an integer. Because this is a struct, Init must run on the stored variable, not on
/// a copy.
/// </summary>
public struct baseGoods
{
    public int ID { get; set; }

    public E_ShopGoods GoodKind { get; set; }

    public int GoodsValue { get; set; }

    public string AndroidKey { get; set; }

    public string IphoneKey { get; set; }

    public int Price { get; set; }

    public int OnSale { get; set; }

    public bool Enable { get; set; }

    /// <summary>
    /// 初期値
    /// </summary>
    public void Init()
    {
        ID = 0;
        GoodKind = E_ShopGoods.None;
        GoodsValue = 0;
        AndroidKey = string.Empty;
        IphoneKey = string.Empty;
        Price = 0;
        OnSale = 0;
        Enable = false;
    }

    /// <summary>
    /// 初期値
    /// </summary>
    public void Init(JSONObject _json)
    {
        Init();

        ID = _json["ID"].IntNum;
        GoodKind = (E_ShopGoods)_json["GoodKind"].IntNum;
        GoodsValue = _json["GoodsValue"].IntNum;
        AndroidKey = _json["AndroidKey"].str;
        IphoneKey = _json["IphoneKey"].str;
        Price = _json["Price"].IntNum;
        OnSale = _json["OnSale"].IntNum;
        Enable = _json["Enable"].b;
    }
}
