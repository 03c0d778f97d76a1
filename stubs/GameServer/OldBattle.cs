// Stands in for the game server's requests that only the older battle controller (BattleManager) sends after Battle_End:
// the player's info again, the battle flags and an achievement's count.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        partial void AddOldBattleRoutes()
        {
            routes["Info/Info_PlayierInfo"] = c => { Recover(c.Player); return Pick(c.Player, "playerinfo", "activity_battle_score"); };
            routes["Info/Info_FlagBattle"] = c => Pick(c.Player, "flags_battle"); // also after GMManager.AddEvent
            routes["Revision/Revision_Achievement"] = Achievement;
        }

        /// <summary>Sets an achievement's count (unitFlags.SendAchievement); it is finished (status 1) once its table row's
        /// MaxValue is reached. The reply carries the flag both as the game updates one it knows and as a new one.</summary>
        JsonObject Achievement(Call c)
        {
            int id = Int(c.Args["achievement_id"]), count = Int(c.Args["achievement_value"]);
            var flags = c.Player["flags_achievement"].AsArray();
            var flag = flags.FirstOrDefault(f => Int(f["id"]) == id);
            if (flag == null) flags.Add(flag = new JsonObject { ["id"] = id, ["status"] = 0 });
            var row = Table("Achievement").AsArray().FirstOrDefault(a => Int(a["ID"]) == id);
            flag["count"] = count;
            if (Int(flag["status"]) == 0 && row != null && count >= Int(row["MaxValue"])) flag["status"] = 1;
            var reply = (JsonObject)flag.DeepClone();
            reply["flags_achievement_id"] = id;
            reply["flags_achievement_value"] = count;
            return reply;
        }
    }
}
