/*
 * Pairs a shop item's fixed data with the player's owned copy. SetInfo and SetData replace Info
 * with the record from ManagerData.GameData, SetData also takes the UUID and count from server
 * data, and the read-only properties forward to Info.
 */
using UnityEngine;
using ZalviMex;

public class unitShopItem
{
    public const string UiIconPath = "icons/others/";

    /// <summary>
    /// 不能修改的静态数据
    /// </summary>
    public baseShopItem Info = new baseShopItem();

    public unitShopItem()
    {
        
    }

    #region 动态数据，玩家拥有
    public string UUID { get; set; }

    public int Count { get; set; }
    #endregion

    public void SetInfo(int _dataID)
    {
        Info = ManagerData.GameData.GetShopItem(_dataID);
    }

    public void SetData(ZalviMex.NetworkData.ShopItemData inData)
    {
        Info = ManagerData.GameData.GetShopItem(inData.shopitem_id);
        UUID = inData.shopitem_uuid;

        // Writes the change back into inData before Count is overwritten: holding 3 and receiving
        // 5 gives CountDiff 2, and on a fresh object Count is 0, so the diff equals the full
        // count.
        inData.CountDiff = inData.shopitem_count - Count;

        Count = inData.shopitem_count;
    }

    #region 访问器
    public int DataID { get { return Info.ID; } }
    public string Name { get { return Info.Name; } }
    public string Description { get { return Info.Description; } }
    public string Picture { get { return Info.PictureID; } }
    
    public string Icon { get { return Info.IconID; } }

    public E_ShopItem ShopKind { get { return Info.ShopKind; } }

    public int ShopTime { get { return Info.ShopTime; } }

    public int ShopValue { get { return Info.ShopValue; } }

    public int CrystalPrice{get {return Info.CrystalPrice;}}
    public int Price{get {return Info.Price;}}
    public bool Enable{get {return Info.Enable;}}
    public E_ShopItemEffect EffectKind{get {return Info.EffectKind;}}
    public int EffectValue{get {return Info.EffectValue;}}
    #endregion

    /// <summary>
    /// 是否放置于玩偶槽中
    /// true为是
    /// </summary>
    public bool IsInToySlot { get { return ManagerSave.Player.InteractiveData.GetToySlotId(UUID)>=0; } }
}
