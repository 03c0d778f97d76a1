/*
 * Applies the server's post-consumption "take" records to the locally saved player data. The list
 * overload walks the records in order and hands each one to the single-record overload, which
 * picks a handler by owner kind. The item, material and shop-item handlers look up the saved entry
 * by uuid, then either drop it when nothing remains or overwrite its count. The coin, crystal and
 * creative-point handlers overwrite the player's total. All handlers write straight into
 * ManagerSave.Player, so a later record for the same uuid wins.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalviMex.NetworkData;

//加速網路資料處理
public class NetworkUpdate
{

    /// <summary>
    /// A null or empty list does nothing, and the single-record overload skips null entries.
    /// </summary>
    public static void TakeUpdate(List<Take> inTakes)
    {
        if (inTakes == null || inTakes.Count == 0)
            return;


        foreach (var take in inTakes)
        {
            TakeUpdate(take);
        }
    }
    public static void TakeUpdate(Take inTake)
    {
        if (inTake == null)
            return;

        // Character, Equip and any unlisted kind fall through to a no-op, so such records are
        // ignored.
        switch (inTake.OwnerKind)
        {
            case E_OwnerKind.Item://unitItem
                TakeUpdateItem(inTake);
                break;
            case E_OwnerKind.Material:
                TakeUpdateMaterial(inTake);
                break;
            case E_OwnerKind.Coin:
                TakeUpdateCoin(inTake);
                break;
            case E_OwnerKind.Crystal:
                TakeUpdateCrystal(inTake);
                break;
            case E_OwnerKind.CreativePoint:
                TakeUpdateCP(inTake);
                break;
            case E_OwnerKind.ShopItem:
                TakeUpdateShopItem(inTake);
                break;
            case E_OwnerKind.Character:
            case E_OwnerKind.Equip:
            default:
                break;
        }
    }


    public static void TakeUpdateItem(Take inTake)
    {
        // An unknown uuid leaves the save untouched; no new entry is added.
        unitItem _data = ManagerSave.Player.FindItem(inTake.uuid);
        if (_data == null)
            return;

        // surplusNum is the remaining amount, not a delta. For example, 3 sets the count to 3,
        // while 0 or a negative value removes the item after clearing its favorite mark.
        if (inTake.surplusNum <= 0)
        {
            ManagerSave.Player.RemoveFavoriteItem(_data.UUID);
            ManagerSave.Player.Items.Remove(_data);
        }
        else
        {
            _data.OwnerCount = inTake.surplusNum;
        }
    }

    public static void TakeUpdateMaterial(Take inTake)
    {
        unitMaterial _data = ManagerSave.Player.FindMaterial(inTake.uuid);
        if (_data == null)
            return;

        if (inTake.surplusNum <= 0)
        {
            ManagerSave.Player.Materials.Remove(_data);
        }
        else
        {
            _data.Count = inTake.surplusNum;
        }
    }

    public static void TakeUpdateShopItem(Take inTake)
    {
        unitShopItem _data = ManagerSave.Player.FindShopItem(inTake.uuid);
        if (_data == null)
            return;

        if (inTake.surplusNum <= 0)
        {
            ManagerSave.Player.ShopItems.Remove(_data);
        }
        else
        {
            _data.Count = inTake.surplusNum;
        }
    }


    public static void TakeUpdateCoin(Take inTake)
    {
        // Overwrites the balance with the server's remaining value instead of adding to it.
        ManagerSave.Player.PlayerCoin = inTake.surplusNum;
    }

    public static void TakeUpdateCrystal(Take inTake)
    {
        ManagerSave.Player.PlayerCrystal = inTake.surplusNum;
    }

    public static void TakeUpdateCP(Take inTake)
    {
        ManagerSave.Player.PlayerCreative = inTake.surplusNum;
    }
}
