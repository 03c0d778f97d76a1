/*
 * Holds one shop item record: name, kind, timing, prices, effect, and the names of its icons and
 * effect assets. Init zeroes or empties every property, and Init(JSONObject) calls it and then
 * fills each one from JSON. The derived IsCollectable is true for every EffectKind other than
 * ExpRate.
 */
using ZalviMex;

public struct baseShopItem
{
    public int ID { get; set; }

    public string Name { get; set; }

    public E_ShopItem ShopKind { get; set; }

    public int ShopTime { get; set; }

    public int ShopValue { get; set; }

    public string IconID { get; set; }

    public string PictureID { get; set; }

    public string PlacePictureId { get; set; }

    public string Description { get; set; }

    public int CrystalPrice { get; set; }

    public int Price { get; set; }

    public int RechargeCoin { get; set; }

    public bool Enable { get; set; }

    /// <summary>
    /// 效果类型
    /// </summary>
    public E_ShopItemEffect EffectKind { get; set; }

    /// <summary>
    /// 是否需要回收的
    /// </summary>
    public bool IsCollectable { get { return EffectKind != E_ShopItemEffect.ExpRate; } }

    /// <summary>
    /// 效果参数
    /// </summary>
    public int EffectValue { get; set; }

    public string IdleIcon { get; set; }

    public string WorkingIcon { get; set; }

    public string CollectIcon { get; set; }

    public string ObjectWorkingFx { get; set; }

    public string ObjectCollectFx { get; set; }

    public string IconWorkingFx { get; set; }

    public string IconCollectFx { get; set; }

    /// <summary>
    /// 初期値
    /// </summary>
    public void Init()
    {
        ID = 0;
        Name = string.Empty;
        ShopKind = E_ShopItem.None;
        ShopTime = 0;
        ShopValue = 0;
        IconID = string.Empty;
        PictureID = string.Empty;
        Description = string.Empty;
        CrystalPrice = 0;
        Price = 0;
        EffectKind = E_ShopItemEffect.None;
        EffectValue = 0;
        Enable = false;
        ObjectWorkingFx = string.Empty;
        ObjectCollectFx = string.Empty;
        IconWorkingFx = string.Empty;
        IconCollectFx = string.Empty;
        IdleIcon = string.Empty;
        WorkingIcon = string.Empty;
        CollectIcon = string.Empty;
        PlacePictureId = string.Empty;
        RechargeCoin = 0;
    }

    /// <summary>
    /// 初期値
    /// </summary>
    public void Init(JSONObject _json)
    {
        Init();

        ID = _json["ID"].IntNum;
        Name = _json["Name"].str;

        // Integer-to-enum casts in C# are not range-checked, so a number with no matching
        // E_ShopItem member is stored as is.
        ShopKind = (E_ShopItem)_json["ShopKind"].IntNum;
        ShopTime = _json["ShopTime"].IntNum;
        ShopValue = _json["ShopValue"].IntNum;

        IconID = _json["IconID"].str;
        PictureID = _json["PictureID"].str;
        Description = _json["Description"].str;
        CrystalPrice = _json["CrystalPrice"].IntNum;
        Price = _json["Price"].IntNum;
        // EffectKind is cast the same way, and IsCollectable is derived from the value stored
        // here.
        EffectKind = (E_ShopItemEffect)_json.GetIntValue("EffectKind");
        EffectValue = _json.GetIntValue("EffectValue");
        Enable = _json["Enable"].b;
        ObjectWorkingFx = _json.GetStrValue("ObjectWorkingFx");
        ObjectCollectFx = _json.GetStrValue("ObjectCollectFx");
        IconWorkingFx = _json.GetStrValue("IconWorkingFx");
        IconCollectFx = _json.GetStrValue("IconCollectFx");
        RechargeCoin = _json.GetIntValue("RechargeCoin");

        IdleIcon = _json.GetStrValue("IdleIcon");
        WorkingIcon = _json.GetStrValue("WorkingIcon");
        CollectIcon = _json.GetStrValue("CollectIcon");
        PlacePictureId = _json.GetStrValue("PlacePictureId");
    }
}
