// Stands in for the game server's requests that only the older battle controller (BattleManager) sends after Battle_End:
// the player's info again, the battle flags and an achievement's count.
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

        /// <summary>Sets an achievement's count (unitFlags.SendAchievement, Home.cs SetAchievement). The reply carries the
        /// flag both as the game updates one it knows and as a new one.</summary>
        JsonObject Achievement(Call c)
        {
            int id = Int(c.Args["achievement_id"]), count = Int(c.Args["achievement_value"]);
            var reply = (JsonObject)SetAchievement(c.Player, id, count).DeepClone();
            reply["flags_achievement_id"] = id;
            reply["flags_achievement_value"] = count;
            return reply;
        }
    }
}
