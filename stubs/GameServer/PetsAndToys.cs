// Stands in for the game server's pet and toy requests (character/interactive, toy/setting, toy/wake, toy/receive).
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        // The stand-in's own rules where no data table says: mood gained per action (Award, Feed, Walk), coins a walk finds.
        static readonly int[] MoodGain = { 1, 2, 3 };
        const int WalkCoin = 100;

        partial void AddPetAndToyRoutes()
        {
            routes["character/interactive"] = Interactive;
            routes["toy/setting"] = ToySetting;
            routes["toy/wake"] = ToyWake;
            routes["toy/receive"] = ToyReceive;
        }

        /// <summary>
        /// action 0 pat (award), 1 feed, 2 walk: spends one of the day's counts (refused at 0), raises the mood; feeding
        /// fills the pet (appetite 0), a walk makes it hungry and finds coins. Past player_interactive_time the feed and
        /// walk counts refill to InteractiveFeed/InteractiveWalk and the next reset is at hour InteractiveResetTime.
        /// </summary>
        JsonObject Interactive(Call c)
        {
            var p = c.Player;
            var info = p["playerinfo"];
            DateTime now = Clock(), reset = DateTime.Parse(Str(info["player_interactive_time"]), CultureInfo.InvariantCulture);
            if (now >= reset)
            {
                info["player_interactive_feed"] = (int)Param("InteractiveFeed");
                info["player_interactive_walk"] = (int)Param("InteractiveWalk");
                reset = now.Date.AddHours(Param("InteractiveResetTime"));
                if (reset <= now) reset = reset.AddDays(1);
                info["player_interactive_time"] = Text(reset);
            }
            int action = Int(c.Args["action"]);
            if (action < 0 || action > 2) throw new ServerError("unknown action " + action);
            string key = "player_interactive_" + new[] { "award", "feed", "walk" }[action];
            var ch = p["characters"].AsArray().FirstOrDefault(x => Int(x["character_id"]) == Int(c.Args["character_id"]));
            if (ch == null) throw new ServerError("no such character");
            if (Int(info[key]) <= 0) throw new ServerError("no " + key.Substring(19) + " left today");
            info[key] = Int(info[key]) - 1;
            ch["character_mood"] = Int(ch["character_mood"]) + MoodGain[action];
            var r = new JsonObject
            {
                ["type"] = action, ["time"] = "", ["character_id"] = Int(ch["character_id"]), ["character_mood"] = Int(ch["character_mood"]),
                ["character_lv"] = Int(ch["character_level"]), ["character_exp"] = Int(ch["character_exp"]),
                ["character_totalexp"] = Int(ch["character_allexp"]), ["amount"] = Int(info[key]), ["retime"] = Ms(reset),
            };
            if (action == 1) ch["character_appetite"] = 0;
            if (action == 2)
            {
                ch["character_appetite"] = Int(ch["character_appetite"]) + 1;
                info["player_coin"] = Int(info["player_coin"]) + WalkCoin;
                r["reward"] = new JsonObject { ["coin"] = Int(info["player_coin"]), ["info"] = new JsonArray(new JsonArray(5, 0, WalkCoin)) };
            }
            return r;
        }

        // ---- Toys: playerinfo.player_toy_layout holds the shop item uuid in each of the 4 slots, player_toy_buffs its buff.

        int ToySlot(Call c)
        {
            int index = Int(c.Args["index"]);
            if (index < 0 || index > 3) throw new ServerError("no toy slot " + index);
            return index;
        }

        JsonNode ToyRow(JsonObject p, int index)
        {
            string uuid = Str(p["playerinfo"]["player_toy_layout"][index]);
            var item = p["shopitems"].AsArray().FirstOrDefault(x => Str(x["shopitem_uuid"]) == uuid);
            if (uuid == "" || item == null) throw new ServerError("no toy in slot " + index);
            return Table("ShopItems").AsArray().First(r => Int(r["ID"]) == Int(item["shopitem_id"]));
        }

        DateTime? ToyEnd(JsonObject p, int index)
        {
            var buff = p["playerinfo"]["player_toy_buffs"][index];
            if (buff == null) return null;
            return DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(Str(buff["buff_effect"]["time"]))).LocalDateTime;
        }

        /// <summary>
        /// {id: a toy's shop item uuid, or "" to take it away; index}: puts the toy in the slot idle (no buff). A working toy
        /// stays; a toy already in another slot can't be placed twice. first: no slot held a toy before.
        /// </summary>
        JsonObject ToySetting(Call c)
        {
            var p = c.Player;
            int index = ToySlot(c);
            string id = Str(c.Args["id"]);
            var layout = p["playerinfo"]["player_toy_layout"].AsArray();
            DateTime? end = ToyEnd(p, index);
            if (end != null && end > Clock()) throw new ServerError("the toy is working");
            if (id != "")
            {
                var item = p["shopitems"].AsArray().FirstOrDefault(x => Str(x["shopitem_uuid"]) == id);
                if (item == null || layout.Any(x => Str(x) == id)) throw new ServerError("no such toy in the bag");
                if (Int(Table("ShopItems").AsArray().First(r => Int(r["ID"]) == Int(item["shopitem_id"]))["ShopKind"]) != 9)
                    throw new ServerError("not a toy");
            }
            bool first = layout.All(x => Str(x) == "");
            layout[index] = id;
            p["playerinfo"]["player_toy_buffs"][index] = null;
            return new JsonObject { ["first"] = first && id != "", ["buff"] = null, ["index"] = index };
        }

        /// <summary>{index}: pays the toy's RechargeCoin and sets it working for its ShopTime; the reply's coin is the new total.</summary>
        JsonObject ToyWake(Call c)
        {
            var p = c.Player;
            int index = ToySlot(c);
            var row = ToyRow(p, index);
            var info = p["playerinfo"];
            DateTime? end = ToyEnd(p, index);
            if (end != null && end > Clock()) throw new ServerError("the toy is working");
            int cost = Int(row["RechargeCoin"]);
            if (Int(info["player_coin"]) < cost) throw new ServerError("not enough coins");
            info["player_coin"] = Int(info["player_coin"]) - cost;
            // buff_kind and buff_type are the toy's effect kind: the game collects neither kind nor type 4 (ExpRate), and
            // sends buff_type back as the effect kind.
            var buff = new JsonObject
            {
                ["buff_kind"] = Int(row["EffectKind"]), ["buff_type"] = Int(row["EffectKind"]),
                ["buff_effect"] = new JsonObject { ["time"] = Ms(Clock().AddSeconds(Int(row["ShopTime"]))), ["value"] = Int(row["EffectValue"]), ["shopitem_id"] = Int(row["ID"]), ["toyplace"] = index + 3 },
            };
            info["player_toy_buffs"][index] = buff;
            return new JsonObject { ["buff"] = buff.DeepClone(), ["coin"] = Int(info["player_coin"]), ["index"] = index };
        }

        /// <summary>
        /// {index, flag}: collects the toy's output (EffectValue coins, feeds or pats by its EffectKind: type 1, 2, 3, and 4
        /// nothing; amount the new total) and ends its buff. flag 0 once its time is over; flag 1 while it works, for
        /// ceil(seconds left / BuildingTime) x BuildingCost crystals (crystal: the new total).
        /// </summary>
        JsonObject ToyReceive(Call c)
        {
            var p = c.Player;
            int index = ToySlot(c), flag = Int(c.Args["flag"]);
            var row = ToyRow(p, index);
            var info = p["playerinfo"];
            DateTime? end = ToyEnd(p, index);
            if (end == null) throw new ServerError("the toy is not working");
            int left = (int)(end.Value - Clock()).TotalSeconds;
            if (flag == 0 && left > 0) throw new ServerError("the toy is still working");
            if (flag == 1)
            {
                if (left <= 0) throw new ServerError("the toy is done");
                int cost = (int)Math.Ceiling((float)left / Param("BuildingTime")) * (int)Param("BuildingCost");
                if (Int(info["player_crystal"]) < cost) throw new ServerError("not enough crystals");
                info["player_crystal"] = Int(info["player_crystal"]) - cost;
            }
            int type = Int(row["EffectKind"]), amount = 0;
            string key = type == 1 ? "player_coin" : type == 2 ? "player_interactive_feed" : type == 3 ? "player_interactive_award" : null;
            if (key != null) info[key] = amount = Int(info[key]) + Int(row["EffectValue"]);
            info["player_toy_buffs"][index] = null;
            return new JsonObject { ["index"] = index, ["flag"] = flag, ["crystal"] = Int(info["player_crystal"]), ["type"] = key == null ? 4 : type, ["amount"] = amount };
        }
    }
}
