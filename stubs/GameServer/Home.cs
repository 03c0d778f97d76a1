// Stands in for the game's server: the home screen's requests (biscuits bought with crystals, mail gifts, achievement gifts and counts).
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

        /// <summary>Sets an achievement's count; it is finished (status 1) once its table row's MaxValue is reached.</summary>
        JsonNode SetAchievement(JsonObject p, int id, int count)
        {
            var flags = p["flags_achievement"].AsArray();
            var flag = flags.FirstOrDefault(f => Int(f["id"]) == id);
            if (flag == null) flags.Add(flag = new JsonObject { ["id"] = id, ["status"] = 0 });
            var row = Table("Achievement").AsArray().FirstOrDefault(a => Int(a["ID"]) == id);
            flag["count"] = count;
            if (Int(flag["status"]) == 0 && row != null && count >= Int(row["MaxValue"])) flag["status"] = 1;
            return flag;
        }

        /// <summary>
        /// Counts for every Achievement row of a kind (E_AchievementKind, the kinds the table holds: 1 a battle won at
        /// Battle_End, 2 an area explored at Info_SyncEnterMap, 3 the equips owned where Give adds one): adds to the count,
        /// or sets it to a total the player holds; a finished one counts no more.
        /// </summary>
        void CountAchievements(JsonObject p, int kind, int count, bool add)
        {
            foreach (var row in Table("Achievement").AsArray().Where(a => Int(a["AchievementKind"]) == kind))
            {
                var flag = p["flags_achievement"].AsArray().FirstOrDefault(f => Int(f["id"]) == Int(row["ID"]));
                if (flag != null && Int(flag["status"]) != 0) continue;
                SetAchievement(p, Int(row["ID"]), add && flag != null ? Int(flag["count"]) + count : count);
            }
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
