// Stands in for the game server's tutorial requests: revision/teaching keeps the tutorials the player has finished.
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        partial void AddTutorialRoutes()
        {
            routes["revision/teaching"] = SaveTeaching;
        }

        /// <summary>main: the finished tutorials, one bit per E_TutorialFlag (as player_teaching_main), sent whole by the game.</summary>
        JsonObject SaveTeaching(Call c)
        {
            if (c.Args["main"] == null) throw new ServerError("main missing");
            c.Player["playerinfo"]["player_teaching_main"] = Int(c.Args["main"]);
            return new JsonObject { ["Result"] = true };
        }
    }
}
