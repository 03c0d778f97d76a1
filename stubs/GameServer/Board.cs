// Stands in for the game's server: the older NGUI board's requests (renaming the player).
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        partial void AddBoardRoutes()
        {
            routes["Revision/Revision_Rename"] = Rename;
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
    }
}
