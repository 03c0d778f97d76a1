// Stands in for the game server's map requests: entering an area, the areas' event lottery, area events (Event_Trigger),
// the flag refreshes and the activity ranking.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        const int LotteryChance = 3; // draws a day in each open area (no data table holds it)
        readonly Random LotteryRandom = new Random(12);

        partial void AddMapRoutes()
        {
            routes["SyncMapInfo/Info_SyncEnterMap"] = c => { var r = Lottery(c.Player, MapOpen(c.Player, Str(c.Args["id"]))); CountAchievements(c.Player, 2, 1, true); return r; };
            routes["Info/Info_CheckLotteryAmount"] = CheckLotteryAmount;
            routes["Event/Event_Trigger"] = EventTrigger;
            routes["Info/Info_FlagEvent"] = c => Pick(c.Player, "flags_event", "flags_battle");
            routes["Info/Info_Flags_Mission"] = c => Pick(c.Player, "flags_mission");
            routes["Info/Info_Flags_MixTable"] = c => Pick(c.Player, "flags_mixtable");
            routes["Info/Info_Flags_Album"] = c => Pick(c.Player, "flags_album");
            routes["Revision/Revision_Album"] = Album;
            routes["ActivityRankInfo/Info_ActivityRank"] = ActivityRank;
        }

        /// <summary>An area (Parameter Map row) is open when its battle is won (BattleID 0: always).</summary>
        string MapOpen(JsonObject p, string id)
        {
            var row = Table("Parameter")["Map"].AsArray().FirstOrDefault(m => Str(m["MapName"]) == id);
            if (row == null) throw new ServerError("no map " + id);
            int battle = Int(row["BattleID"]);
            if (battle != 0 && !p["flags_battle"].AsArray().Any(b => Int(b["flags_battle_id"]) == battle)) throw new ServerError("map locked");
            return id;
        }

        /// <summary>The day's draws of an area, {id, chance, used}; they start again at player_eventlotteryscleartime (ms).</summary>
        JsonObject Lottery(JsonObject p, string id)
        {
            var info = p["playerinfo"];
            DateTime reset = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(Str(info["player_eventlotteryscleartime"]))).LocalDateTime;
            if (p["map_lottery"] == null || Clock() >= reset)
            {
                p["map_lottery"] = new JsonObject();
                info["player_eventlotteryscleartime"] = Ms(Clock().Date.AddDays(1));
            }
            return new JsonObject { ["id"] = id, ["chance"] = LotteryChance, ["used"] = Int(p["map_lottery"][id]) };
        }

        JsonObject CheckLotteryAmount(Call c)
        {
            var p = c.Player;
            var maps = new JsonArray();
            foreach (var m in Table("Parameter")["Map"].AsArray())
            {
                try { maps.Add(Lottery(p, MapOpen(p, Str(m["MapName"])))); } catch (ServerError) { }
            }
            return new JsonObject { ["server_time"] = Text(Clock()), ["re_time"] = Str(p["playerinfo"]["player_eventlotteryscleartime"]), ["map_info"] = maps };
        }

        static JsonNode Mission(JsonObject p, int id) { return p["flags_mission"].AsArray().FirstOrDefault(m => Int(m["flags_mission_id"]) == id); }
        static bool Done(JsonObject p, int ev) { return p["flags_event"].AsArray().Any(e => Int(e["flags_event_id"]) == ev); }
        static void MarkDone(JsonObject p, int ev) { if (!Done(p, ev)) p["flags_event"].AsArray().Add(new JsonObject { ["flags_event_id"] = ev }); }

        /// <summary>eventkind (E_EventKind), eventid (an Events row; the area for the lottery). Each kind's answer as EventObj reads it.</summary>
        JsonObject EventTrigger(Call c)
        {
            var p = c.Player;
            int kind = Int(c.Args["eventkind"]);
            if (kind == 8) return DrawLottery(p, MapOpen(p, Str(c.Args["eventid"])));
            var ev = Row("Events", Int(c.Args["eventid"]));
            int id = Int(ev["ID"]), missionId = Int(ev["MarkFinishedMissionID"]);
            var r = Gains();
            if (kind == 1 || kind == 2 || kind == 3 || kind == 10)
            {
                // A locked stage (BattleID 0) hands out the mission that unlocks it.
                if (Int(ev["BattleID"]) != 0 || missionId == 0) throw new ServerError("not a locked stage");
                if (Mission(p, missionId) == null) p["flags_mission"].AsArray().Add(new JsonObject { ["flags_mission_id"] = missionId, ["flags_mission_step"] = 0, ["flags_mission_count"] = 0 });
                return r;
            }
            if (Done(p, id)) throw new ServerError("event already done");
            if (kind == 4 && Mission(p, Int(ev["MixMissionID"])) == null)
                p["flags_mission"].AsArray().Add(new JsonObject { ["flags_mission_id"] = Int(ev["MixMissionID"]), ["flags_mission_step"] = 0, ["flags_mission_count"] = 0 });
            if (kind == 9) p["flags_mixtable"].AsArray().Add(new JsonObject { ["flags_mixtable_id"] = Int(ev["MixListID"]) });
            if (kind == 11 || kind == 12)
            {
                var mission = Mission(p, missionId);
                if (mission == null) throw new ServerError("mission not taken");
                var row = Row("Missions", missionId);
                r["take"] = new JsonArray();
                if (kind == 11) r["take"].AsArray().Add(Take(p, Int(ev["TaskKind"]), Int(row["Specialty"]), Int(row["MissionRequestCount"])));
                mission["flags_mission_step"] = Int(mission["flags_mission_step"]) + 1;
                mission["flags_mission_count"] = Int(row["MissionRequestCount"]);
                r["mission_count"] = Int(mission["flags_mission_count"]);
            }
            if (Int(ev["GiftKind"]) != 0) Give(p, Int(ev["GiftKind"]), Int(ev["GiftID"]), Int(ev["GiftCount"]), r, new JsonArray());
            p["flags_event"].AsArray().Add(new JsonObject { ["flags_event_id"] = id });
            if (kind == 11 || kind == 12) { var reply = new JsonObject { ["take"] = r["take"].DeepClone(), ["mission_count"] = Int(r["mission_count"]) }; r.Remove("take"); r.Remove("mission_count"); reply["reward"] = r; return reply; }
            return r;
        }

        /// <summary>A delivery: count of the bag's item (TaskKind 3) or material (4) of the mission's specialty, as take {id, count, uuid, surplusNum}.</summary>
        JsonObject Take(JsonObject p, int taskKind, int specialty, int count)
        {
            string k = taskKind == 3 ? "item" : taskKind == 4 ? "material" : throw new ServerError("nothing to deliver");
            var rows = Table(taskKind == 3 ? "Items" : "Materials").AsArray();
            var stack = p[k + "s"].AsArray().FirstOrDefault(x => rows.Any(r => Int(r["ID"]) == Int(x[k + "_id"]) && Int(r["Specialty"]) == specialty));
            if (stack == null || Int(stack[k + "_count"]) < count) throw new ServerError("not enough to deliver");
            stack[k + "_count"] = Int(stack[k + "_count"]) - count;
            var take = new JsonObject { ["id"] = Int(stack[k + "_id"]), ["count"] = count, ["uuid"] = Str(stack[k + "_uuid"]), ["surplusNum"] = Int(stack[k + "_count"]) };
            if (Int(stack[k + "_count"]) == 0) p[k + "s"].AsArray().Remove(stack);
            return take;
        }

        /// <summary>One of the area's draws while the day's count lasts: a material of the table, one piece.</summary>
        JsonObject DrawLottery(JsonObject p, string area)
        {
            var left = Lottery(p, area);
            if (Int(left["used"]) >= Int(left["chance"])) throw new ServerError("no draws left today");
            p["map_lottery"][area] = Int(left["used"]) + 1;
            left["used"] = Int(left["used"]) + 1;
            var rows = Table("Materials").AsArray();
            var r = Gains();
            Give(p, 4, Int(rows[LotteryRandom.Next(rows.Count)]["ID"]), 1, r, new JsonArray());
            left["reward"] = r;
            return left;
        }

        /// <summary>albums [{kind 1..4, id}]: what the player has owned joins flags_album.</summary>
        JsonObject Album(Call c)
        {
            var album = c.Player["flags_album"].AsArray();
            foreach (var a in c.Args["albums"].AsArray())
                if (!album.Any(x => Int(x["flags_album_kind"]) == Int(a["kind"]) && Int(x["flags_album_id"]) == Int(a["id"])))
                    album.Add(new JsonObject { ["flags_album_kind"] = Int(a["kind"]), ["flags_album_id"] = Int(a["id"]) });
            return new JsonObject();
        }

        /// <summary>id: an activity event; start, size: the page. Every player with a score for it (activity_battle_score
        /// [{id, score}]), best first; my_rank 0 without a score.</summary>
        JsonObject ActivityRank(Call c)
        {
            int id = Int(c.Args["id"]), start = Math.Max(1, Int(c.Args["start"])), size = Int(c.Args["size"]);
            Func<JsonObject, int> score = q => q["activity_battle_score"].AsArray().Where(s => Int(s["id"]) == id).Select(s => Int(s["score"])).DefaultIfEmpty(-1).Max();
            var ranked = players.Values.Where(q => score(q) >= 0).OrderByDescending(score).ToList();
            var list = new JsonArray();
            foreach (var q in ranked.Skip(start - 1).Take(size))
            {
                var team = q["teams"]["battle_teams"][Int(q["teams"]["team_index"]) % 3];
                int leader = Int(team["members"][Int(team["leader"])]);
                var ch = q["characters"].AsArray().FirstOrDefault(x => Int(x["character_id"]) == leader);
                var eq = ch == null ? null : q["equips"].AsArray().FirstOrDefault(x => Str(x["equip_uuid"]) == Str(ch["character_equip"]));
                list.Add(new JsonObject
                {
                    ["rank"] = ranked.IndexOf(q) + 1, ["player_name"] = Str(q["playerinfo"]["player_name"]), ["score"] = score(q),
                    ["info"] = new JsonObject { ["character_id"] = leader, ["character_level"] = ch == null ? 0 : Int(ch["character_level"]), ["equip_id"] = eq == null ? 0 : Int(eq["equip_id"]), ["equip_level"] = eq == null ? 0 : Int(eq["equip_level"]) },
                });
            }
            var me = c.Player;
            return new JsonObject { ["my_score"] = Math.Max(0, score(me)), ["my_rank"] = ranked.IndexOf(me) + 1, ["list"] = list };
        }
    }
}
