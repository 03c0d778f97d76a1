// Stands in for the game's server: the home screen's requests (biscuits bought with crystals, mail gifts, achievement gifts).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        partial void AddHomeRoutes()
        {
            routes["Shop/Shop_Biscuit"] = BuyBiscuit;
            routes["Mail/Mail_GetGift"] = MailGetGift;
            routes["Revision/Revision_GetAchiGift"] = GetAchiGift;
        }

        /// <summary>Fills the biscuits up to the cap for Parameter CrystalToBiscuit crystals (CostCrystalHelper.SendBuyBatteryToServer).</summary>
        JsonObject BuyBiscuit(Call c)
        {
            var p = c.Player;
            var info = p["playerinfo"];
            Recover(p);
            int price = (int)Param("CrystalToBiscuit"), cap = BiscuitCap(p);
            if (Int(info["player_crystal"]) < price) throw new ServerError("not enough crystals");
            if (Int(info["player_biscuit"]) >= cap) throw new ServerError("biscuits are full");
            info["player_crystal"] = Int(info["player_crystal"]) - price;
            info["player_biscuit"] = cap;
            info["player_biscuit_time"] = Text(Clock());
            return new JsonObject
            {
                ["crystal"] = Int(info["player_crystal"]), ["biscuit"] = cap,
                ["biscuit_time"] = Str(info["player_biscuit_time"]), ["server_time"] = Text(Clock()),
            };
        }

        /// <summary>Moves the gifts of the mails named in mail_uuid into the bag and removes the mails (MailBoxPanel, GeneralMailInfo).</summary>
        JsonObject MailGetGift(Call c)
        {
            var p = c.Player;
            var mails = p["mails"].AsArray();
            var taken = c.Args["mail_uuid"].AsArray().Select(u => mails.FirstOrDefault(m => Str(m["mail_uuid"]) == Str(u))).ToList();
            if (taken.Count == 0 || taken.Contains(null)) throw new ServerError("no such mail");
            var r = Gains();
            foreach (var m in taken)
            {
                foreach (var g in m["mail_gift"].AsArray()) Give(p, Int(g["GiftKind"]), Int(g["GiftID"]), Int(g["GiftCount"]), r, new JsonArray());
                mails.Remove(m);
                r["mail_uuid"].AsArray().Add(Str(m["mail_uuid"]));
            }
            return r;
        }

        /// <summary>The gift of a finished achievement (status 1), once: its status becomes 2 (GeneralAchievementInfo.GetAchiGift).</summary>
        JsonObject GetAchiGift(Call c)
        {
            var p = c.Player;
            int id = Int(c.Args["achiid"]);
            var flag = p["flags_achievement"].AsArray().FirstOrDefault(a => Int(a["id"]) == id);
            var row = Table("Achievement").AsArray().FirstOrDefault(a => Int(a["ID"]) == id);
            if (flag == null || row == null || Int(flag["status"]) != 1) throw new ServerError("achievement not finished or already claimed");
            var r = Gains();
            Give(p, Int(row["GiftKind"]), Int(row["GiftID"]), Int(row["GiftValue"]), r, new JsonArray());
            flag["status"] = 2;
            return new JsonObject { ["reward"] = r };
        }

        /// <summary>A reply for FriendsAndGacha.cs's Give: the lists the game reads, filled as the gifts go into the bag.</summary>
        static JsonObject Gains()
        {
            var r = new JsonObject();
            foreach (var k in new[] { "characters", "equips", "items", "materials", "shopitems", "mail_uuid", "info" }) r[k] = new JsonArray();
            return r;
        }
    }
}
