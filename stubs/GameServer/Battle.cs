// Stands in for the game's server: the battle requests (preparation, waves, continue, end, gift-box lottery).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        partial void AddBattleRoutes()
        {
            routes["Revision/Revision_UseItem"] = UseItem;
            routes["Item/Item_SupplyReload"] = SupplyReload;
            routes["Friendly/Friendly_GetBattles"] = GetBattles;
            routes["Battle/Battle_Begin"] = BattleBegin;
            routes["Battle/Battle_SetWave"] = c => new JsonObject();
            routes["Battle/Battle_Lazarus"] = BattleLazarus;
            routes["Battle/Battle_End"] = BattleEnd;
            routes["Battle/Battle_Lottery"] = BattleLottery;
        }

        /// <summary>The five item ids the player carries into battle (ManagerSave.SetUseItem).</summary>
        JsonObject UseItem(Call c)
        {
            var ids = new JsonArray();
            foreach (var id in c.Args["useitems"].AsArray()) ids.Add(Int(id));
            c.Player["useitems"] = ids;
            return new JsonObject { ["useitems"] = ids.DeepClone() };
        }

        /// <summary>
        /// Fills the listed items up to their MaxCounts; the price, as PrepareItemPanel shows it, is the materials their
        /// recipe would take for the missing ones over Parameter SupplyReloadCost, rounded.
        /// </summary>
        JsonObject SupplyReload(Call c)
        {
            var p = c.Player; var info = p["playerinfo"];
            // The day's count starts again SupplyRefreshHour hours after player_supply_time, as unitPlayer.IsSupplyCountEnough reads them.
            if (FromMs(info["player_supply_time"]).AddHours(Param("SupplyRefreshHour")) < Clock())
            {
                info["player_supply_time"] = Ms(Clock());
                info["player_supply_count"] = 0;
            }
            if (Int(info["player_supply_count"]) >= (int)Param("SupplyTimesPerDay")) throw new ServerError("no reload left today");
            var fill = new System.Collections.Generic.List<Tuple<JsonNode, int>>();
            double materials = 0;
            foreach (var id in c.Args["list"].AsArray())
            {
                var row = Table("Items").AsArray().FirstOrDefault(x => Int(x["ID"]) == Int(id));
                if (row == null) continue;
                var item = p["items"].AsArray().FirstOrDefault(x => Int(x["item_id"]) == Int(id));
                if (item == null) p["items"].AsArray().Add(item = new JsonObject { ["item_id"] = Int(id), ["item_uuid"] = Uuid(), ["item_count"] = 0 });
                var mix = Table("Mix")["mix"].AsArray().FirstOrDefault(m => Int(m["ID"]) == Int(id));
                int missing = Math.Max(0, Int(row["MaxCounts"]) - Int(item["item_count"]));
                if (mix != null) materials += missing * mix["Materials"].AsArray().Where(m => Int(m["Kind"]) == 4 && Int(m["DataID"]) > 0).Sum(m => Int(m["CheckValue"]));
                fill.Add(Tuple.Create((JsonNode)item, Int(row["MaxCounts"])));
            }
            int price = (int)Math.Round(materials / Param("SupplyReloadCost"), MidpointRounding.ToEven), crystal = Int(info["player_crystal"]);
            if (crystal < price) throw new ServerError("not enough crystals");
            info["player_crystal"] = crystal -= price;
            var list = new JsonArray();
            foreach (var f in fill) { f.Item1["item_count"] = f.Item2; list.Add(f.Item1.DeepClone()); }
            info["player_supply_count"] = Int(info["player_supply_count"]) + 1;
            return new JsonObject { ["price"] = price, ["crystal"] = crystal, ["list"] = list,
                ["player_supply_time"] = Str(info["player_supply_time"]), ["player_supply_count"] = Int(info["player_supply_count"]) };
        }

        /// <summary>Up to battlecount other players met in battle who are not friends (the helpers PrepareFriendPanel lists as strangers).</summary>
        JsonObject GetBattles(Call c)
        {
            var p = c.Player; var list = new JsonArray();
            foreach (var o in players.Values.Where(o => o != p && FriendOf(p, Str(o["PlayerID"])) == null).Take(Int(c.Args["battlecount"])))
                AddCard(list, Str(o["PlayerID"]), 0);
            foreach (var card in list) { card["player_id"] = Str(card["friend_id"]); card.AsObject().Remove("friend_id"); }
            return new JsonObject { ["battleinfo"] = list };
        }

        JsonObject BattleRow(int id) { return Row("Battles", id).AsObject(); }

        /// <summary>Spends the battle's biscuits and remembers the battle; the battle's drops, a gift box for each of its gifts.</summary>
        JsonObject BattleBegin(Call c)
        {
            var p = c.Player; var info = p["playerinfo"];
            var row = BattleRow(Int(c.Args["battleid"]));
            Recover(p);
            int biscuit = Int(info["player_biscuit"]), cost = Int(row["Biscuit"]);
            if (biscuit < cost) throw new ServerError("not enough biscuits");
            info["player_biscuit"] = biscuit - cost;
            var gifts = new JsonArray(); var boxes = new JsonArray();
            foreach (var g in row["Gift"].AsArray().Where(g => Int(g["GiftID"]) != 0))
            {
                gifts.Add(new JsonArray(Int(g["GiftKind"]), Int(g["GiftID"])));
                boxes.Add(new JsonObject { ["lotterykind"] = Int(g["GiftKind"]), ["lotteryid"] = Int(g["GiftID"]), ["lotterycount"] = Int(g["GiftCount"]) });
            }
            p["battle"] = new JsonObject { ["battleid"] = Int(row["ID"]), ["eventid"] = Int(c.Args["eventid"]), ["lottery"] = boxes.Count, ["drawn"] = 0 };
            return new JsonObject { ["reward_count"] = 1, ["give_info"] = gifts, ["battle_lottery"] = boxes, ["friend_give"] = new JsonArray() };
        }

        /// <summary>Continuing after the team falls costs Parameter CrystalToContinue crystals.</summary>
        JsonObject BattleLazarus(Call c)
        {
            var info = c.Player["playerinfo"];
            int price = (int)Param("CrystalToContinue"), crystal = Int(info["player_crystal"]);
            if (crystal < price) throw new ServerError("not enough crystals");
            info["player_crystal"] = crystal - price;
            return new JsonObject();
        }

        /// <summary>
        /// A won battle: the battle's coin and creative points, one crystal per new star (starreward), its stars kept
        /// (flags_battle), the items used spent, the team's characters given the battle's Exp, the won-battle achievements
        /// counted, a ranked activity's score kept.
        /// </summary>
        JsonObject BattleEnd(Call c)
        {
            var p = c.Player; var info = p["playerinfo"];
            var row = BattleRow(Int(c.Args["battleid"]));
            var usage = c.Args["itemusage"] == null ? new JsonArray() : c.Args["itemusage"].AsArray();
            var useitems = p["useitems"].AsArray();
            var usingitem = new JsonArray();
            for (int i = 0; i < 5; i++)
            {
                int id = i < useitems.Count ? Int(useitems[i]) : 0, used = i < usage.Count ? Int(usage[i]) : 0;
                var item = p["items"].AsArray().FirstOrDefault(x => Int(x["item_id"]) == id);
                if (item != null) item["item_count"] = Math.Max(0, Int(item["item_count"]) - used);
                usingitem.Add(item == null ? -1 : Int(item["item_count"])); // -1: an empty slot the game leaves unchanged
            }
            var reply = new JsonObject { ["usingitem"] = usingitem };
            if (c.Args["battlewin"] == null || !c.Args["battlewin"].GetValue<bool>()) return reply;
            int ev = Int(c.Args["eventid"]); // the battle's event is done (the game refreshes flags_event next)
            if (ev != 0) MarkDone(p, ev);
            var stars = c.Args["battlestar"].AsArray().Select(s => s.GetValue<bool>()).ToArray();
            var flags = p["flags_battle"].AsArray();
            var flag = flags.FirstOrDefault(f => Int(f["flags_battle_id"]) == Int(row["ID"]));
            string old = flag == null ? "000" : Str(flag["flags_battle_star"]).PadLeft(3, '0');
            string now = new string(stars.Select((s, i) => s || old[i] == '1' ? '1' : '0').ToArray());
            int starreward = now.Count(ch => ch == '1') - old.Count(ch => ch == '1');
            if (flag == null) flags.Add(flag = new JsonObject { ["flags_battle_id"] = Int(row["ID"]) });
            flag["flags_battle_star"] = int.Parse(now);
            CountAchievements(p, 1, 1, true);
            // An event with bActivityRank (whose ranking ActivityBattlePage shows) adds each win's score to the player's entry
            // for it (activity_battle_score, which Info_ActivityRank ranks). The game sends no score, so the server makes it
            // from the Battles row as baseBattle's notes on its fields say: a win scores from ActivityBattleWinScoreMin to
            // ..Max (here by the stars won: none Min, three Max), plus ActivityBattleUseItemScorePower for each item used.
            var evRow = Table("Events").AsArray().FirstOrDefault(e => Int(e["ID"]) == ev);
            if (evRow != null && evRow["bActivityRank"] != null && evRow["bActivityRank"].GetValue<bool>())
            {
                int min = Int(row["ActivityBattleWinScoreMin"]), max = Int(row["ActivityBattleWinScoreMax"]);
                var scores = p["activity_battle_score"].AsArray();
                var entry = scores.FirstOrDefault(s => Int(s["id"]) == ev);
                if (entry == null) scores.Add(entry = new JsonObject { ["id"] = ev.ToString(), ["score"] = 0 });
                entry["score"] = Int(entry["score"]) + min + (max - min) * stars.Count(s => s) / 3 + Int(row["ActivityBattleUseItemScorePower"]) * usage.Sum(u => Int(u));
            }
            int coin = Int(row["Coin"]), points = Int(row["CreativePoint"]);
            info["player_coin"] = Int(info["player_coin"]) + coin;
            info["player_crystal"] = Int(info["player_crystal"]) + starreward;
            info["player_creative_points"] = Int(info["player_creative_points"]) + points;
            var team = p["teams"]["battle_teams"][Int(c.Args["teamidx"]) % 3];
            var characters = new JsonArray();
            foreach (var ch in p["characters"].AsArray().Where(x => team["members"].AsArray().Any(m => Int(m) == Int(x["character_id"]))))
            {
                ch["character_exp"] = Int(ch["character_exp"]) + Int(row["Exp"]);
                ch["character_allexp"] = Int(ch["character_allexp"]) + Int(row["Exp"]);
                characters.Add(ch.DeepClone());
            }
            reply["player_creative_point"] = points;
            reply["starreward"] = starreward;
            reply["coin"] = coin;
            reply["characters"] = characters;
            reply["reward"] = new JsonObject { ["equips"] = new JsonArray(), ["items"] = new JsonArray(), ["materials"] = new JsonArray(), ["info"] = new JsonArray() };
            return reply;
        }

        /// <summary>One gift box of the battle begun, the first free, then Parameter BattleLotteryCrystal1.. crystals: a Gift row drawn by its Chances (kind 2 equip, 3 item, 4 material).</summary>
        JsonObject BattleLottery(Call c)
        {
            var p = c.Player;
            if (p["battle"] == null || Int(p["battle"]["lottery"]) <= 0) throw new ServerError("no gift box to open");
            int drawn = Int(p["battle"]["drawn"]), price = drawn == 0 ? 0 : (int)Param("BattleLotteryCrystal" + drawn), crystal = Int(p["playerinfo"]["player_crystal"]);
            if (crystal < price) throw new ServerError("not enough crystals");
            p["playerinfo"]["player_crystal"] = crystal - price;
            p["battle"]["lottery"] = Int(p["battle"]["lottery"]) - 1; p["battle"]["drawn"] = drawn + 1;
            var gifts = BattleRow(Int(p["battle"]["battleid"]))["Gift"].AsArray().Where(g => Int(g["Chances"]) > 0).ToList();
            int roll = new Random().Next(Math.Max(1, gifts.Sum(g => Int(g["Chances"])))), kind = 0, id = 0, count = 0;
            foreach (var g in gifts)
                if ((roll -= Int(g["Chances"])) < 0) { kind = Int(g["GiftKind"]); id = Int(g["GiftID"]); count = Int(g["GiftCount"]); break; }
            // DrawingGiftPage reads equips, items, materials, then coin, crystal and points, in that order.
            var reward = new JsonObject { ["equips"] = new JsonArray(), ["items"] = new JsonArray(), ["materials"] = new JsonArray(), ["coin"] = 0, ["crystal"] = 0, ["points"] = 0 };
            if (kind >= 2 && kind <= 4) Give(p, kind, id, count, reward, new JsonArray());
            if (kind == 3 || kind == 4) reward[kind == 3 ? "items" : "materials"][0]["addcount"] = count;
            return new JsonObject { ["reward"] = reward };
        }
    }
}
