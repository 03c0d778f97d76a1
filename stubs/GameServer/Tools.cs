// Stands in for the game server's developer (GM) tool requests: grants to the calling player and the daily counters' reset.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        partial void AddToolRoutes()
        {
            routes["Tool/Tool_AddCharacter"] = c => Grant(c, 1, "Characters", Int(c.Args["characterid"]), 1);
            routes["Tool/Tool_AddEquip"] = c => Grant(c, 2, "Equips", Int(c.Args["equipid"]), 1);
            routes["Tool/Tool_AddItem"] = c => Grant(c, 3, "Items", Int(c.Args["itemid"]), 1);
            routes["Tool/Tool_AddMaterial"] = c => Grant(c, 4, "Materials", Int(c.Args["materialid"]), 1);
            routes["Tool/Tool_AddCoin"] = c => { Give(c.Player, 5, 0, Int(c.Args["coincount"]), Gains(), null); return Pick(c.Player, "playerinfo"); };
            routes["Tool/Tool_AddCrystal"] = c => { Give(c.Player, 6, 0, Int(c.Args["crystalcount"]), Gains(), null); return Pick(c.Player, "playerinfo"); };
            routes["Tool/Tool_AddExp"] = AddExp;
            routes["Tool/Tool_AddMail"] = AddMail;
            routes["Tool/Tool_SkipMainBattle"] = SkipMainBattle;
            // The day's area draws (Map.cs Lottery) and pet feeds and walks (PetsAndToys.cs Interactive) start again.
            routes["Tool/Tool_CleanDailyEvent"] = c => { c.Player["map_lottery"] = new JsonObject(); return new JsonObject(); };
            routes["Tool/Tool_CleanDailyInteractive"] = c =>
            {
                var info = c.Player["playerinfo"];
                info["player_interactive_feed"] = (int)Param("InteractiveFeed");
                info["player_interactive_walk"] = (int)Param("InteractiveWalk");
                return new JsonObject();
            };
        }

        /// <summary>One of a data table's rows (GiftKind as E_OwnerKind) into the bag; the reply lists it as ManagerSave.AddCharacters/AddEquips/AddItems read.</summary>
        JsonObject Grant(Call c, int kind, string table, int id, int count)
        {
            Row(table, id);
            var r = Gains();
            var full = new JsonArray();
            Give(c.Player, kind, id, count, r, full);
            if (full.Count > 0) throw new ServerError("equip box full");
            return r;
        }

        /// <summary>teamindex, teamexp: the exp goes to each member of that battle team (as Battle_End gives it), characters [...] as ManagerSave.UpdateCharacter reads.</summary>
        JsonObject AddExp(Call c)
        {
            var p = c.Player;
            int index = Int(c.Args["teamindex"]), exp = Int(c.Args["teamexp"]);
            if (index < 0 || index > 2) throw new ServerError("no team " + index);
            var members = p["teams"]["battle_teams"][index]["members"].AsArray().Select(Int).ToList();
            var characters = new JsonArray();
            foreach (var ch in p["characters"].AsArray().Where(x => members.Contains(Int(x["character_id"]))))
            {
                ch["character_exp"] = Int(ch["character_exp"]) + exp;
                ch["character_allexp"] = Int(ch["character_allexp"]) + exp;
                characters.Add(ch.DeepClone());
            }
            return new JsonObject { ["characters"] = characters };
        }

        /// <summary>mail {kind, event_no, gifts [{kind, id, count}]}: a mail in the box with the gifts of kind other than 0.</summary>
        JsonObject AddMail(Call c)
        {
            var mail = c.Args["mail"];
            var gifts = new JsonArray();
            foreach (var g in mail["gifts"].AsArray().Where(g => Int(g["kind"]) != 0))
                gifts.Add(new JsonObject { ["GiftKind"] = Int(g["kind"]), ["GiftID"] = Int(g["id"]), ["GiftCount"] = Int(g["count"]) });
            c.Player["mails"].AsArray().Add(new JsonObject { ["mail_uuid"] = Uuid(), ["mail_event"] = Int(mail["event_no"]), ["mail_time"] = Text(Clock()), ["mail_gift"] = gifts });
            return new JsonObject();
        }

        /// <summary>cindex, sindex (GMManager.AddEvent): the main-story stage is marked done, its event and its battle (no stars).</summary>
        JsonObject SkipMainBattle(Call c)
        {
            var p = c.Player;
            var ev = Table("Events").AsArray().FirstOrDefault(e => Int(e["Kind"]) == 1 && Int(e["CharterIndex"]) == Int(c.Args["cindex"]) && Int(e["StageIndex"]) == Int(c.Args["sindex"]));
            if (ev == null) throw new ServerError("no main stage " + Int(c.Args["cindex"]) + "-" + Int(c.Args["sindex"]));
            MarkDone(p, Int(ev["ID"]));
            int battle = Int(ev["BattleID"]);
            if (battle != 0 && !p["flags_battle"].AsArray().Any(b => Int(b["flags_battle_id"]) == battle))
                p["flags_battle"].AsArray().Add(new JsonObject { ["flags_battle_id"] = battle, ["flags_battle_star"] = 0 });
            return new JsonObject();
        }
    }
}
