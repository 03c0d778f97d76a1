/*
 * Reads a battle-end or lottery JSON result and turns its reward fields into
 * NewBattleCache.LotteryCacheData entries. CheckHaveLotteryData only tests whether any reward key
 * is present. GetBattleEndReward builds one entry per equipment, item and material element, plus
 * one per positive currency total and one per coin entry in the info array. The L_coin, L_crystal
 * and L_points keys are the ones DrawingGiftPage accumulates in its lottery result.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using ZalviMex;
using UGui;

public static class BattleEndHelper
{
    /// <summary>
    /// Returns true as soon as any of the six reward keys exists, even if its array is empty or its
    /// value is zero. Null gives false.
    /// </summary>
    public static bool CheckHaveLotteryData(JSONObject inJson)
    {
        if (inJson == null) { return false; }

        if (inJson.HasField("equips"))
        {
            return true;
        }
        else if (inJson.HasField("items"))
        {
            return true;
        }
        else if (inJson.HasField("materials"))
        {
            return true;
        }
        else if (inJson.HasField("L_coin"))
        {
            return true;
        }
        else if (inJson.HasField("L_crystal"))
        {
            return true;
        }
        else if (inJson.HasField("L_points"))
        {
            return true;
        }

        return false;
    }

    public static List<NewBattleCache.LotteryCacheData> GetBattleEndReward(JSONObject inJson)
    {
        List<NewBattleCache.LotteryCacheData> result = new List<NewBattleCache.LotteryCacheData>();

        if (inJson == null)
        {
            return result;
        }

        if (inJson.HasField("equips") && inJson["equips"].Count > 0)
        {
            for (int i = 0; i < inJson["equips"].Count; ++i)
            {
                // Equipment entries get no Count, so it keeps its default.
                var data = new NewBattleCache.LotteryCacheData();
                data.ID = inJson["equips"][i].GetIntValue("equip_id");
                data.Kind = (int)E_OwnerKind.Equipment;
                result.Add(data);
            }
        }
        if (inJson.HasField("items") && inJson["items"].Count > 0)
        {
            for (int i = 0; i < inJson["items"].Count; ++i)
            {
                var data = new NewBattleCache.LotteryCacheData();
                data.ID = inJson["items"][i].GetIntValue("item_id");
                data.Count = inJson["items"][i].GetIntValue("addcount");
                data.Kind = (int)E_OwnerKind.Item;
                result.Add(data);
            }
        }
        if (inJson.HasField("materials") && inJson["materials"].Count > 0)
        {
            for (int i = 0; i < inJson["materials"].Count; ++i)
            {
                var data = new NewBattleCache.LotteryCacheData();
                data.ID = inJson["materials"][i].GetIntValue("material_id");
                data.Count = inJson["materials"][i].GetIntValue("addcount");
                data.Kind = (int)E_OwnerKind.Material;
                result.Add(data);
            }
        }
        // Each currency total adds a single entry with no ID, and only when the value is above
        // zero. For example, {"items":[{"item_id":5,"addcount":2}],"L_coin":30} yields an Item
        // entry with ID 5 and Count 2, then a Coin entry with Count 30.
        if (inJson.HasField("L_coin") && inJson["L_coin"].IntNum > 0)
        {
            var data = new NewBattleCache.LotteryCacheData();
            data.Count = inJson.GetIntValue("L_coin");
            data.Kind = (int)E_OwnerKind.Coin;
            result.Add(data);
        }
        if (inJson.HasField("L_crystal") && inJson["L_crystal"].IntNum > 0)
        {
            var data = new NewBattleCache.LotteryCacheData();
            data.Count = inJson.GetIntValue("L_crystal");
            data.Kind = (int)E_OwnerKind.Crystal;
            result.Add(data);
        }
        if (inJson.HasField("L_points") && inJson["L_points"].IntNum > 0)
        {
            var data = new NewBattleCache.LotteryCacheData();
            data.Count = inJson.GetIntValue("L_points");
            data.Kind = (int)E_OwnerKind.Point;
            result.Add(data);
        }

        // Each info element is read as an array whose index 0 holds the owner kind and index 2 the
        // amount. Only coin entries are added; other kinds are skipped.
        // BattleVictoryPanel.AddPoints reads the same layout.
        if(inJson.HasField("info") && inJson["info"].Count > 0)
        {
            JSONObject infos = inJson["info"];

            for (int i =0;i<infos.Count;i++)
            {
                JSONObject info = infos[i];

                E_OwnerKind kind = (E_OwnerKind)info[0].IntNum;
                if(kind == E_OwnerKind.Coin)
                {
                    var data = new NewBattleCache.LotteryCacheData();
                    data.Count = info[2].IntNum;
                    data.Kind = info[0].IntNum;
                    result.Add(data);
                }
            }

        }

        // Entries follow the order of the checks above: equipment, items, materials, coin,
        // crystal, points, then coins from info.
        return result;
    }
}
