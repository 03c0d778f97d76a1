// Stands in for the game server's friend and gacha requests: answers them from the players' state and the Lottery table.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The gacha's dice; tests may replace it with a seeded one.</summary>
        public Random GachaRandom = new Random();

        partial void AddFriendAndGachaRoutes()
        {
            routes["Friend/Friend_SearchList"] = FriendSearchList;
            routes["Friend/Friend_Find"] = FriendFind;
            routes["Friend/Friend_Ask"] = FriendAsk;
            routes["Friend/Friend_Agree"] = FriendAgree;
            routes["Friend/Friend_Disagree"] = FriendDisagree;
            routes["Friend/Friend_Del"] = FriendDel;
            routes["Friend/Friend_Gift"] = FriendGift;
            routes["Gacha/Gacha_DoGacha"] = DoGacha;
            routes["Info/Info_Mails"] = c => Pick(c.Player, "mails");
        }

        // ---- Friends: p["friends"] [{friend_id, give_flag}], p["invites"] [ids of the players who ask p]

        JsonObject Other(string id, JsonObject me)
        {
            JsonObject o;
            if (!players.TryGetValue(id, out o) || o == me) throw new ServerError("no such player " + id);
            return o;
        }

        static JsonNode FriendOf(JsonObject p, string id) { return p["friends"].AsArray().FirstOrDefault(f => Str(f["friend_id"]) == id); }
        static void Unlist(JsonObject p, string key, Func<JsonNode, bool> match) { foreach (var n in p[key].AsArray().Where(match).ToList()) p[key].AsArray().Remove(n); }
        static DateTime FromMs(JsonNode ms) { return DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(Str(ms))).LocalDateTime; }

        /// <summary>A daily window (player_friend_time, player_friend_give_time): once passed, it moves to the next midnight and reports true.</summary>
        bool Passed(JsonObject p, string key)
        {
            if (Clock() < FromMs(p["playerinfo"][key])) return false;
            p["playerinfo"][key] = Ms(Clock().Date.AddDays(1));
            return true;
        }

        /// <summary>After the gift reset time every friend can be sent a gift again.</summary>
        void GiftReset(JsonObject p)
        {
            if (Passed(p, "player_friend_give_time")) foreach (var f in p["friends"].AsArray()) f["give_flag"] = 0;
        }

        /// <summary>Up to ten other players who are not friends yet; the list may be asked again after a minute (search.time).</summary>
        JsonObject FriendSearchList(Call c)
        {
            var p = c.Player;
            var list = new JsonArray();
            foreach (var o in players.Values.Where(o => o != p && FriendOf(p, Str(o["PlayerID"])) == null).Take(10))
                AddCard(list, Str(o["PlayerID"]), 0);
            return new JsonObject { ["search"] = new JsonObject { ["list"] = list, ["time"] = Ms(Clock().AddMinutes(1)) } };
        }

        JsonObject FriendFind(Call c)
        {
            string id = Str(Other(Str(c.Args["id"]), c.Player)["PlayerID"]);
            var list = new JsonArray();
            AddCard(list, id, 0);
            var card = list[0];
            list.RemoveAt(0);
            return new JsonObject { ["info"] = card };
        }

        /// <summary>The asked player finds the asker among their invites.</summary>
        JsonObject FriendAsk(Call c)
        {
            var p = c.Player;
            string me = Str(p["PlayerID"]), id = Str(c.Args["friend_id"]);
            var o = Other(id, p);
            if (FriendOf(p, id) != null) throw new ServerError("already friends");
            if (!o["invites"].AsArray().Any(x => Str(x) == me)) o["invites"].AsArray().Add(me);
            return new JsonObject();
        }

        /// <summary>Each listed invite becomes a friendship on both sides; list: the ids accepted.</summary>
        JsonObject FriendAgree(Call c)
        {
            var p = c.Player;
            string me = Str(p["PlayerID"]);
            var done = new JsonArray();
            foreach (string id in c.Args["list"].AsArray().Select(Str))
            {
                JsonObject o;
                if (!p["invites"].AsArray().Any(x => Str(x) == id) || !players.TryGetValue(id, out o)) continue;
                Unlist(p, "invites", x => Str(x) == id);
                Unlist(o, "invites", x => Str(x) == me);
                if (FriendOf(p, id) == null) p["friends"].AsArray().Add(new JsonObject { ["friend_id"] = id, ["give_flag"] = 0 });
                if (FriendOf(o, me) == null) o["friends"].AsArray().Add(new JsonObject { ["friend_id"] = me, ["give_flag"] = 0 });
                done.Add(id);
            }
            return new JsonObject { ["list"] = done };
        }

        /// <summary>action 0: refuses the invite of id; action 1: every invite.</summary>
        JsonObject FriendDisagree(Call c)
        {
            string id = Str(c.Args["id"]);
            Unlist(c.Player, "invites", x => Int(c.Args["action"]) == 1 || Str(x) == id);
            return new JsonObject();
        }

        /// <summary>Ends a friendship on both sides, at most Parameter FriendDeleteCount a day (player_friend_del_count, reset at player_friend_time).</summary>
        JsonObject FriendDel(Call c)
        {
            var p = c.Player;
            string me = Str(p["PlayerID"]), id = Str(c.Args["id"]);
            if (FriendOf(p, id) == null) throw new ServerError("not a friend " + id);
            var info = p["playerinfo"];
            if (Passed(p, "player_friend_time")) info["player_friend_del_count"] = 0;
            if (Int(info["player_friend_del_count"]) >= Param("FriendDeleteCount")) throw new ServerError("no more deletes today");
            info["player_friend_del_count"] = Int(info["player_friend_del_count"]) + 1;
            Unlist(p, "friends", f => Str(f["friend_id"]) == id);
            JsonObject o;
            if (players.TryGetValue(id, out o)) Unlist(o, "friends", f => Str(f["friend_id"]) == me);
            return new JsonObject();
        }

        /// <summary>
        /// One of the item item_id goes into each friend's bag: action 0 the friend in list, action 1 every friend not
        /// gifted since the reset time. The reply: list (the friends gifted), item (the stack left), reward (nothing back).
        /// </summary>
        JsonObject FriendGift(Call c)
        {
            var p = c.Player;
            GiftReset(p);
            var friends = p["friends"].AsArray();
            var to = Int(c.Args["action"]) == 1 ? friends.Where(f => Int(f["give_flag"]) == 0).ToList()
                : c.Args["list"].AsArray().Select(id => FriendOf(p, Str(id))).ToList();
            if (to.Count == 0 || to.Any(f => f == null)) throw new ServerError("no friend to gift");
            if (to.Any(f => Int(f["give_flag"]) != 0)) throw new ServerError("already gifted today");
            int itemId = Int(c.Args["item_id"]);
            var stack = p["items"].AsArray().FirstOrDefault(x => Int(x["item_id"]) == itemId);
            if (stack == null || Int(stack["item_count"]) < to.Count) throw new ServerError("not enough items");
            stack["item_count"] = Int(stack["item_count"]) - to.Count;
            var list = new JsonArray();
            foreach (var f in to)
            {
                f["give_flag"] = 1;
                list.Add(Str(f["friend_id"]));
                JsonObject o;
                if (players.TryGetValue(Str(f["friend_id"]), out o)) Give(o, 3, itemId, 1, new JsonObject(), new JsonArray());
            }
            var left = new JsonObject { ["uuid"] = Str(stack["item_uuid"]), ["surplusNum"] = Int(stack["item_count"]) };
            if (Int(stack["item_count"]) == 0) p["items"].AsArray().Remove(stack);
            return new JsonObject { ["list"] = list, ["item"] = left, ["reward"] = new JsonObject { ["info"] = new JsonArray() } };
        }

        // ---- Gacha

        /// <summary>
        /// action 0: one draw for OnShotCostValue, 1: MutiShotCount draws for MutiShotCostVale, paid in the lottery's
        /// CostType (0 coin, 1 crystal); the coin single draw is free until the Gacha tutorial is done, as the game
        /// shows. Each draw picks a table by Chance, then a gift by Chances. Equips that the bag (player_equipcount)
        /// cannot hold go to a mail (event 98, bag full) and flag is 1.
        /// </summary>
        JsonObject DoGacha(Call c)
        {
            var p = c.Player;
            var info = p["playerinfo"];
            int action = Int(c.Args["action"]);
            var lottery = Table("Lottery").AsArray().FirstOrDefault(l => Int(l["ID"]) == Int(c.Args["id"]));
            DateTime now = Clock();
            Func<string, DateTime> date = k => DateTime.ParseExact(Str(lottery[k]), "yyyyMMddHHmm", CultureInfo.InvariantCulture);
            if (lottery == null || now < date("DateStart") || now >= date("DateEnd") || action < 0 || action > 1) throw new ServerError("no such lottery");
            int costType = Int(lottery["CostType"]);
            int cost = Int(lottery[action == 0 ? "OnShotCostValue" : "MutiShotCostVale"]);
            if (action == 0 && costType == 0 && (Int(info["player_teaching_main"]) & 1 << 6 /* bit of E_TutorialFlag.Gacha (7) */) == 0) cost = 0;
            string purse = costType == 0 ? "player_coin" : "player_crystal";
            if (Int(info[purse]) < cost) throw new ServerError("not enough " + purse);
            info[purse] = Int(info[purse]) - cost;
            var reward = new JsonObject { ["characters"] = new JsonArray(), ["equips"] = new JsonArray(), ["items"] = new JsonArray(), ["materials"] = new JsonArray(), ["info"] = new JsonArray() };
            var mail = new JsonArray();
            for (int n = action == 0 ? 1 : Int(lottery["MutiShotCount"]); n > 0; n--)
            {
                var tables = lottery["Tables"].AsArray();
                var gifts = Roll(tables, "Chance")["Gifts"].AsArray();
                var gift = Roll(gifts, "Chances");
                Give(p, Int(gift["GiftKind"]), Int(gift["GiftID"]), Int(gift["GiftCount"]), reward, mail);
            }
            for (int i = 0; i < mail.Count; i += 5)
                p["mails"].AsArray().Add(new JsonObject { ["mail_uuid"] = Uuid(), ["mail_event"] = 98, ["mail_time"] = Text(now), ["mail_gift"] = new JsonArray(mail.Skip(i).Take(5).Select(g => g.DeepClone()).ToArray()) });
            return new JsonObject { ["cost_type"] = costType, ["cost_coin"] = cost, ["reward"] = reward, ["flag"] = mail.Count > 0 ? 1 : 0 };
        }

        JsonNode Roll(JsonArray rows, string weight)
        {
            int r = GachaRandom.Next(Math.Max(1, rows.Sum(x => Int(x[weight]))));
            foreach (var x in rows) if ((r -= Int(x[weight])) < 0) return x;
            return rows[rows.Count - 1];
        }

        /// <summary>Adds a gift (GiftKind as E_OwnerKind) to p and to the reward object the game reads (info [kind, id, count, star]);
        /// an equip counts for the equips-owned achievements.</summary>
        void Give(JsonObject p, int kind, int id, int count, JsonObject reward, JsonArray mail)
        {
            var info = p["playerinfo"];
            string table = kind == 2 ? "Equips" : kind == 3 ? "Items" : kind == 4 ? "Materials" : null;
            var row = table == null || Table(table) == null ? null : Table(table).AsArray().FirstOrDefault(x => Int(x["ID"]) == id);
            if (reward["info"] != null) reward["info"].AsArray().Add(new JsonArray(kind, id, count, row == null ? 0 : Int(row["Star"])));
            if (kind == 1 && !p["characters"].AsArray().Any(x => Int(x["character_id"]) == id))
            {
                var ch = Table("Characters").AsArray().FirstOrDefault(x => Int(x["ID"]) == id);
                var c = new JsonObject { ["character_id"] = id, ["character_level"] = 1, ["character_exp"] = 0, ["character_allexp"] = 0, ["character_mood"] = ch == null ? 0 : Int(ch["StartFriendShip"]), ["character_appetite"] = 0, ["character_equip"] = "", ["createtime"] = Text(Clock()) };
                p["characters"].AsArray().Add(c);
                reward["characters"].AsArray().Add(c.DeepClone());
            }
            else if (kind == 2)
                for (int i = 0; i < count; i++)
                {
                    if (p["equips"].AsArray().Count >= Int(info["player_equipcount"])) { mail.Add(new JsonObject { ["GiftKind"] = kind, ["GiftID"] = id, ["GiftCount"] = 1 }); continue; }
                    var e = new JsonObject { ["equip_id"] = id, ["equip_uuid"] = Uuid(), ["equip_characterid"] = 0, ["equip_level"] = 1, ["equip_exp"] = 0, ["equip_allexp"] = 0, ["equip_hp_force"] = 0, ["equip_atk_force"] = 0, ["equip_def_force"] = 0 };
                    p["equips"].AsArray().Add(e);
                    reward["equips"].AsArray().Add(e.DeepClone());
                }
            else if (kind == 3 || kind == 4)
            {
                string k = kind == 3 ? "item" : "material";
                var bag = p[k + "s"].AsArray();
                var stack = bag.FirstOrDefault(x => Int(x[k + "_id"]) == id);
                if (stack == null) bag.Add(stack = new JsonObject { [k + "_id"] = id, [k + "_uuid"] = Uuid(), [k + "_count"] = 0 });
                stack[k + "_count"] = Int(stack[k + "_count"]) + count;
                if (reward[k + "s"] == null) return;
                var shown = reward[k + "s"].AsArray();
                shown.Remove(shown.FirstOrDefault(x => Str(x[k + "_uuid"]) == Str(stack[k + "_uuid"])));
                shown.Add(stack.DeepClone());
            }
            else
            {
                string key = kind == 5 ? "coin" : kind == 6 ? "crystal" : kind == 7 ? "points" : kind == 9 ? "biscuit" : null;
                if (key == null) return;
                string field = kind == 7 ? "player_creative_points" : "player_" + key;
                info[field] = Int(info[field]) + count;
                reward[key] = Int(info[field]);
            }
            if (kind == 2) CountAchievements(p, 3, p["equips"].AsArray().Count, false);
        }
    }
}
