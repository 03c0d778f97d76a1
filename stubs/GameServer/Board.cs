// Stands in for the game's server: the older NGUI board's requests (renaming the player, selling from the bag, the skill tree,
// and what its mail and achievement forms read of the replies the current UI gets too).
using System;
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
            var learn = routes["Revision/Revision_Skilltree"]; // the current UI's recipes send {id}
            routes["Revision/Revision_Skilltree"] = c => c.Args["skilltrees"] != null ? SkillTree(c) : learn(c);
            // Containt_Mails reads the coin, crystal and points totals always; Containt_Achievement reads the totals after a
            // gift as finished.{coin, crystal, points}, and each flag also as flags_achievement_id and flags_achievement_gift.
            Extend("Mail/Mail_GetGift", (c, r) => Totals(c.Player, r));
            Extend("Revision/Revision_GetAchiGift", (c, r) => r["finished"] = Totals(c.Player, new JsonObject()));
            Extend("Info/Info_Flags_Achievement", (c, r) =>
            {
                foreach (var f in r["flags_achievement"].AsArray()) { f["flags_achievement_id"] = Int(f["id"]); f["flags_achievement_gift"] = Int(f["status"]) > 1; }
            });
        }

        void Extend(string route, Action<Call, JsonObject> more)
        {
            var answer = routes[route];
            routes[route] = c => { var r = answer(c); more(c, r); return r; };
        }

        static JsonObject Totals(JsonObject p, JsonObject r)
        {
            var info = p["playerinfo"];
            r["coin"] = Int(info["player_coin"]); r["crystal"] = Int(info["player_crystal"]); r["points"] = Int(info["player_creative_points"]);
            return r;
        }

        /// <summary>The older board's skill tree (Containt_Skilltree.UpGradeSkillTree): skilltrees [{skilltree_id, skilltree_value}],
        /// each a Skilltree row whose recipe is not learned yet and whose PreSkills' recipes are, for skilltree_value creative points (the
        /// form takes one point off per node). The row joins the player's skilltree list and its mix flags_mixtable. Replies
        /// skilltrees: the list, [{skilltree_id}], as the sign-in carries it.</summary>
        JsonObject SkillTree(Call c)
        {
            var p = c.Player; var info = p["playerinfo"]; var tree = p["skilltree"].AsArray();
            foreach (var s in c.Args["skilltrees"].AsArray())
            {
                var row = Row("Skilltree", Int(s["skilltree_id"]));
                int mix = Int(row["MixId"]), cost = Int(s["skilltree_value"]), cp = Int(info["player_creative_points"]);
                if (Learned(p, mix)) throw new ServerError("recipe already learned");
                if (row["PreSkills"].AsArray().Any(id => Int(id) > 0 && !Learned(p, Int(Row("Skilltree", Int(id))["MixId"]))))
                    throw new ServerError("prerequisite recipes not learned");
                if (cost < 1 || cost > cp) throw new ServerError("not enough creative points");
                info["player_creative_points"] = cp - cost;
                tree.Add(new JsonObject { ["skilltree_id"] = Int(row["ID"]) });
                p["flags_mixtable"].AsArray().Add(new JsonObject { ["flags_mixtable_id"] = mix });
            }
            return new JsonObject { ["skilltrees"] = tree.DeepClone() };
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
        /// Price times the count. The reply holds &lt;kind&gt;s[0].{uuid, surplusNum} (0 when the stack is gone) and the player's
        /// coin total.</summary>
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
