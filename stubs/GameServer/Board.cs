// Stands in for the game's server: the older NGUI board's requests (renaming the player, selling from the bag).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        partial void AddBoardRoutes()
        {
            routes["Revision/Revision_Rename"] = Rename;
            routes["Item/Item_SellEquip"] = c => Sell(c, "equip");
            routes["Item/Item_SellItem"] = c => Sell(c, "item");
            routes["Item/Item_SellMaterial"] = c => Sell(c, "material");
        }

        /// <summary>Renames the player to playerinfo.new_name, trimmed; a blank or unchanged name is refused, as
        /// Container_OptionSet.ReName refuses them (SetPlayerName reads playerinfo.player_name).</summary>
        JsonObject Rename(Call c)
        {
            var info = c.Player["playerinfo"];
            string name = Str(c.Args["playerinfo"]?["new_name"]).Trim();
            if (name.Length == 0) throw new ServerError("請輸入小隊名稱");
            if (name == Str(info["player_name"])) throw new ServerError("the name is unchanged");
            info["player_name"] = name;
            return new JsonObject { ["playerinfo"] = new JsonObject { ["player_name"] = name } };
        }
    
        /// <summary>Sells args.&lt;kind&gt;s[0] = {uuid, count}: an equip (always one; one worn by a character is refused, as
        /// Container_Bag.SellEquip refuses it) or count of an item/material stack (1..held). The price comes from the table row's
        /// Price (the Items table has one; Equips and Materials have none, so they sell for 0) times the count. The reply holds
        /// &lt;kind&gt;s[0].{uuid, surplusNum} (0 when the stack is gone) and the player's coin total.</summary>
        JsonObject Sell(Call c, string kind)
        {
            var p = c.Player; var info = p["playerinfo"];
            var list = p[kind + "s"].AsArray();
            string uuid = Str(c.Args[kind + "s"]?[0]?["uuid"]);
            var owned = list.FirstOrDefault(x => Str(x[kind + "_uuid"]) == uuid);
            if (owned == null) throw new ServerError("no such " + kind);
            if (kind == "equip" && Int(owned["equip_characterid"]) != 0) throw new ServerError("物品裝備中");
            int held = kind == "equip" ? 1 : Int(owned[kind + "_count"]);
            int count = kind == "equip" ? 1 : Int(c.Args[kind + "s"][0]["count"]);
            if (count < 1 || count > held) throw new ServerError("bad count");
            var row = Row(kind == "equip" ? "Equips" : kind == "item" ? "Items" : "Materials", Int(owned[kind + "_id"]));
            info["player_coin"] = Int(info["player_coin"]) + Int(row["Price"]) * count;
            if (held == count) list.Remove(owned); else owned[kind + "_count"] = held - count;
            return new JsonObject
            {
                [kind + "s"] = new JsonArray(new JsonObject { ["uuid"] = uuid, ["surplusNum"] = held - count }),
                ["coin"] = Int(info["player_coin"]),
            };
        }
    }
}
