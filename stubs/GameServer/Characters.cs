// Stands in for the game server's character, team and equipment requests: team save, equip/unequip, reinforce, evolution.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        partial void AddCharacterRoutes()
        {
            routes["revision/teamup"] = Teamup;
            routes["Revision/Revision_Equip"] = Equip;
            routes["Revision/Revision_UnEquip"] = UnEquip;
            routes["Item/Item_Reinforce"] = Reinforce;
            routes["Item/Item_Evolution"] = Evolution;
        }

        static JsonObject Character(JsonObject p, int id)
        {
            var ch = p["characters"].AsArray().FirstOrDefault(x => Int(x["character_id"]) == id);
            if (ch == null) throw new ServerError("no character " + id);
            return ch.AsObject();
        }

        static JsonObject EquipOf(JsonObject p, string uuid)
        {
            var e = p["equips"].AsArray().FirstOrDefault(x => Str(x["equip_uuid"]) == uuid);
            if (e == null) throw new ServerError("no equip " + uuid);
            return e.AsObject();
        }

        /// <summary>The table row of an equip id.</summary>
        JsonNode EquipRow(int id) { return Row("Equips", id); }

        /// <summary>Whether the player has finished a tutorial (E_TutorialFlag value; bit flag - 1 of player_teaching_main).</summary>
        static bool TutorialDone(JsonObject p, int flag) { return (Int(p["playerinfo"]["player_teaching_main"]) & (1 << (flag - 1))) != 0; }
        const int EquipReformTutorial = 4;

        /// <summary>teams {team_index, battle_teams[3]{leader, members[4]}}: each member an owned character or 0, the leader a filled slot.</summary>
        JsonObject Teamup(Call c)
        {
            var p = c.Player;
            var teams = c.Args["teams"];
            var list = teams == null ? null : teams["battle_teams"] as JsonArray;
            int index = teams == null ? -1 : Int(teams["team_index"]);
            if (list == null || list.Count != 3 || index < 0 || index > 2) throw new ServerError("bad teams");
            var saved = new JsonArray();
            foreach (var t in list)
            {
                var members = (t["members"] as JsonArray ?? new JsonArray()).Select(Int).ToList();
                int leader = Int(t["leader"]);
                if (members.Count != 4 || leader < 0 || leader > 3 || members[leader] == 0) throw new ServerError("bad team");
                foreach (int id in members.Where(id => id != 0))
                    if (members.Count(x => x == id) > 1 || Character(p, id) == null) throw new ServerError("bad member " + id);
                saved.Add(new JsonObject { ["leader"] = leader, ["members"] = new JsonArray(members.Select(m => (JsonNode)m).ToArray()) });
            }
            p["teams"] = new JsonObject { ["team_index"] = index, ["battle_teams"] = saved };
            return new JsonObject { ["teams"] = p["teams"].DeepClone() };
        }

        /// <summary>equip {character_id, equip_uuid}: the character wears it; its old equip comes off, and so does the equip's former wearer.</summary>
        JsonObject Equip(Call c)
        {
            var p = c.Player;
            var ch = Character(p, Int(c.Args["equip"]["character_id"]));
            var eq = EquipOf(p, Str(c.Args["equip"]["equip_uuid"]));
            int unique = Int(EquipRow(Int(eq["equip_id"]))["UniqueID"]);
            if (unique > 0 && unique != Int(ch["character_id"])) throw new ServerError("equip is for another character");
            var reply = new JsonObject { ["oldequipuuid"] = null }; // EquipBack reads it always (null: nothing was swapped out)
            string old = Str(ch["character_equip"]);
            if (old != "" && old != Str(eq["equip_uuid"]))
            {
                EquipOf(p, old)["equip_characterid"] = 0;
                reply["oldequipuuid"] = old;
            }
            int wearer = Int(eq["equip_characterid"]);
            if (wearer != 0 && wearer != Int(ch["character_id"])) Character(p, wearer)["character_equip"] = "";
            ch["character_equip"] = Str(eq["equip_uuid"]);
            eq["equip_characterid"] = Int(ch["character_id"]);
            reply["character"] = new JsonObject { ["character_id"] = Int(ch["character_id"]), ["character_equip"] = Str(ch["character_equip"]) };
            reply["equip"] = new JsonObject { ["equip_uuid"] = Str(eq["equip_uuid"]), ["equip_characterid"] = Int(eq["equip_characterid"]) };
            return reply;
        }

        /// <summary>character_id: the character's equip comes off.</summary>
        JsonObject UnEquip(Call c)
        {
            var p = c.Player;
            var ch = Character(p, Int(c.Args["character_id"]));
            string uuid = Str(ch["character_equip"]);
            if (uuid == "") throw new ServerError("nothing equipped");
            EquipOf(p, uuid)["equip_characterid"] = 0;
            ch["character_equip"] = "";
            return new JsonObject { ["character"] = new JsonObject { ["character_id"] = Int(ch["character_id"]), ["character_equip"] = "" } };
        }

        /// <summary>The grow line of an equip (Classes table section of its E_GrowClass, which the table lists in enum order after None).</summary>
        List<JsonNode> GrowLine(JsonNode row)
        {
            return ((JsonObject)Table("Classes")).ElementAt(Int(row["Class"]) - 1).Value.AsArray().ToList();
        }

        /// <summary>
        /// equipuuid, equips[uuid]: each fed equip (not worn, not the target) gives the exp of its grow line up to its level
        /// plus its own exp (unitEquip.RecoverExp); the target levels by its grow line up to MaxLevel; costs Σ EquipReinforce_&lt;star&gt;
        /// (nothing before the EquipReform tutorial is done, as the game shows).
        /// </summary>
        JsonObject Reinforce(Call c)
        {
            var p = c.Player;
            var eq = EquipOf(p, Str(c.Args["equipuuid"]));
            var row = EquipRow(Int(eq["equip_id"]));
            int level = Int(eq["equip_level"]), max = Int(row["MaxLevel"]);
            if (level >= max) throw new ServerError("equip is at max level");
            var fed = (c.Args["equips"] as JsonArray ?? new JsonArray()).Select(Str).Distinct().Select(u => EquipOf(p, u)).ToList();
            if (fed.Any(f => f == eq || Int(f["equip_characterid"]) != 0)) throw new ServerError("a worn equip cannot be fed");
            int gain = 0, cost = 0;
            foreach (var f in fed)
            {
                var frow = EquipRow(Int(f["equip_id"]));
                int flevel = Int(f["equip_level"]);
                gain += GrowLine(frow).Take(flevel).Sum(g => Int(g["Exp"])) + Int(f["equip_exp"]);
                cost += (int)Param("EquipReinforce_" + Int(frow["Star"]));
            }
            if (!TutorialDone(p, EquipReformTutorial)) cost = 0;
            var info = p["playerinfo"];
            if (Int(info["player_coin"]) < cost) throw new ServerError("not enough coin");
            var line = GrowLine(row);
            int exp = Int(eq["equip_exp"]) + gain;
            while (level < max && exp >= Int(line[level - 1]["Exp"])) { exp -= Int(line[level - 1]["Exp"]); level++; }
            if (level >= max) exp = 0;
            eq["equip_level"] = level;
            eq["equip_exp"] = exp;
            eq["equip_allexp"] = Int(eq["equip_allexp"]) + gain;
            info["player_coin"] = Int(info["player_coin"]) - cost;
            var equips = p["equips"].AsArray();
            foreach (var f in fed) equips.Remove(f);
            return new JsonObject
            {
                ["equip"] = eq.DeepClone(),
                ["equips"] = new JsonArray(fed.Select(f => (JsonNode)Str(f["equip_uuid"])).ToArray()),
                ["coin"] = Int(info["player_coin"]),
            };
        }

        /// <summary>
        /// equipuuid, evolutionid: a max-level equip whose Evolutions list the id becomes a new level-1 equip of that id (kept on
        /// its wearer), spending the target's Formula materials and EvolutionPrice coins (none before the EquipReform tutorial).
        /// </summary>
        JsonObject Evolution(Call c)
        {
            var p = c.Player;
            var eq = EquipOf(p, Str(c.Args["equipuuid"]));
            var row = EquipRow(Int(eq["equip_id"]));
            int id = Int(c.Args["evolutionid"]);
            if (Int(eq["equip_level"]) < Int(row["MaxLevel"])) throw new ServerError("equip is not at max level");
            if (!row["Evolutions"].AsArray().Select(Int).Contains(id)) throw new ServerError("equip does not evolve into " + id);
            var target = EquipRow(id);
            var formula = target["Formula"].AsArray();
            if (formula.Count == 0) throw new ServerError("no formula");
            int cost = TutorialDone(p, EquipReformTutorial) ? Int(target["EvolutionPrice"]) : 0;
            var info = p["playerinfo"];
            if (Int(info["player_coin"]) < cost) throw new ServerError("not enough coin");
            var owned = new List<JsonNode>();
            foreach (var f in formula)
            {
                string kind = Int(f["GiftKind"]) == 3 ? "item" : "material";
                var have = p[kind + "s"].AsArray().FirstOrDefault(x => Int(x[kind + "_id"]) == Int(f["GiftID"]));
                if (have == null || Int(have[kind + "_count"]) < Int(f["GiftCount"])) throw new ServerError("not enough materials");
                owned.Add(have);
            }
            var left = new JsonArray();
            for (int i = 0; i < formula.Count; i++)
            {
                string kind = Int(formula[i]["GiftKind"]) == 3 ? "item" : "material";
                int n = Int(owned[i][kind + "_count"]) - Int(formula[i]["GiftCount"]);
                owned[i][kind + "_count"] = n;
                if (n == 0) p[kind + "s"].AsArray().Remove(owned[i]);
                left.Add(n);
            }
            info["player_coin"] = Int(info["player_coin"]) - cost;
            string oldUuid = Str(eq["equip_uuid"]);
            int wearer = Int(eq["equip_characterid"]);
            var made = new JsonObject
            {
                ["equip_id"] = id, ["equip_uuid"] = Uuid(), ["equip_characterid"] = wearer, ["equip_level"] = 1, ["equip_exp"] = 0,
                ["equip_allexp"] = 0, ["equip_hp_force"] = 0, ["equip_atk_force"] = 0, ["equip_def_force"] = 0,
            };
            var equips = p["equips"].AsArray();
            equips.Remove(eq);
            equips.Add(made);
            if (wearer != 0) Character(p, wearer)["character_equip"] = Str(made["equip_uuid"]);
            return new JsonObject
            {
                ["newequip"] = made.DeepClone(),
                ["oldinfo"] = new JsonObject { ["equip"] = oldUuid, ["formula"] = left },
                ["coin"] = Int(info["player_coin"]),
            };
        }
    }
}
