// Stands in for the game's server: an HTTP program on 127.0.0.1 that keeps each player's state in memory and answers the game's requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    /// <summary>A request as a handler sees it: its arguments (query or body) and the calling player.</summary>
    public class Call
    {
        public JsonObject Args;
        internal JsonObject player;
        /// <summary>The player named by the PlayerID and Token headers; a request without a valid pair fails.</summary>
        public JsonObject Player { get { if (player == null) throw new ServerError("unknown player or token"); return player; } }
    }

    /// <summary>Thrown by a handler: the reply is error code 1 with this description.</summary>
    public class ServerError : Exception { public ServerError(string message) : base(message) { } }

    /// <summary>
    /// The server. A player's state is kept in the shapes the game reads (playerinfo, characters, flags_..., as the
    /// sign-in and flag replies carry them) plus PlayerID, Token, friends [{friend_id, give_flag}] and invites [ids].
    /// </summary>
    public partial class Server
    {
        readonly Dictionary<string, Func<Call, JsonObject>> routes;
        readonly Dictionary<string, JsonObject> players = new Dictionary<string, JsonObject>();
        readonly Dictionary<string, JsonNode> tables = new Dictionary<string, JsonNode>();
        readonly List<JsonObject> companions = new List<JsonObject>();
        readonly JsonObject seed;
        readonly string resources;
        int nextId = 100000001; // nine digits: the game sends only nine-digit player ids (SearchFriendPage, MyFriendPage)
        HttpListener listener;
        Thread thread;

        /// <summary>The server's clock (local time); tests may move it.</summary>
        public Func<DateTime> Clock = () => DateTime.Now;
        public int PlayerCount { get { return players.Count; } }
        /// <summary>The seed a new player is made from; tests may change it before the player is made.</summary>
        public JsonObject Seed { get { return seed; } }

        /// <param name="resourcesDir">Where the game's data tables are; default: Resources beside the server.</param>
        public Server(string resourcesDir = null)
        {
            string dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            seed = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "seed.json")), null,
                new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
            resources = resourcesDir ?? Path.Combine(dir, "Resources");
            // Every request the server answers: old style "<E_ConnectKind>/<E_ConnectChoose>", new style the path.
            routes = new Dictionary<string, Func<Call, JsonObject>>
            {
                ["Login/Login_Hello"] = c => new JsonObject { ["server_time"] = Text(Clock()) },
                ["Login/Login_Create"] = Create,
                ["Login/Login_Signin"] = Signin,
                ["Info/Info_AllFlags"] = c => Pick(c.Player, "flags_album", "flags_event", "flags_battle", "flags_achievement", "flags_mission", "flags_mixtable"),
                ["Info/Info_Flags_Achievement"] = c => Pick(c.Player, "flags_achievement"),
                ["Info/Info_CheckBiscuit"] = CheckBiscuit,
                ["Info/Info_NotifyTips"] = NotifyTips,
                ["Info/Info_Friends"] = Friends,
            };
            // Each job's requests, in that job's own file.
            AddHomeRoutes(); AddFriendAndGachaRoutes(); AddCharacterRoutes(); AddRecipeRoutes(); AddPetAndToyRoutes();
            AddMapRoutes(); AddBattleRoutes(); AddTutorialRoutes(); AddBoardRoutes(); AddToolRoutes(); AddOldBattleRoutes();
            // The other players a new player meets (friends, invites), made once from the same seed.
            foreach (var c in seed["companions"].AsArray())
                companions.Add(NewPlayer(Str(c["player_name"]), Str(c["relation"])));
        }

        partial void AddHomeRoutes();
        partial void AddFriendAndGachaRoutes();
        partial void AddCharacterRoutes();
        partial void AddRecipeRoutes();
        partial void AddPetAndToyRoutes();
        partial void AddMapRoutes();
        partial void AddBattleRoutes();
        partial void AddTutorialRoutes();
        partial void AddBoardRoutes();
        partial void AddToolRoutes();
        partial void AddOldBattleRoutes();

        /// <summary>Listens on http://127.0.0.1:port/ (0: a free port) and returns the port.</summary>
        public int Start(int port = 5080)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
            return port;
        }

        public void Stop()
        {
            if (listener != null) listener.Close();
            if (thread != null) thread.Join();
            listener = null; thread = null;
        }

        // One request at a time, so the handlers need no locks.
        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string route = request.Url.AbsolutePath.Trim('/');
            // The new-style paths (revision/teamup, toy/setting...) start in lower case and carry an int error code.
            bool oldStyle = route.Length > 0 && char.IsUpper(route[0]);
            JsonObject reply;
            try
            {
                var call = new Call { Args = Args(request) };
                JsonObject p;
                string id = request.Headers["PlayerID"];
                if (id != null && players.TryGetValue(id, out p) && Str(p["Token"]) == request.Headers["Token"]) call.player = p;
                Func<Call, JsonObject> handler;
                if (!routes.TryGetValue(route, out handler)) throw new ServerError("unknown request " + route);
                reply = handler(call);
                reply.Insert(0, "error", Error(oldStyle, 0, ""));
            }
            catch (Exception e)
            {
                if (!(e is ServerError)) Console.Error.WriteLine("GameServer: " + route + ": " + e);
                reply = new JsonObject { ["error"] = Error(oldStyle, 1, e.Message) };
            }
            byte[] body = Encoding.UTF8.GetBytes(reply.ToJsonString());
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static JsonObject Error(bool oldStyle, int code, string description)
        {
            return new JsonObject { ["code"] = oldStyle ? (JsonNode)code.ToString() : code, ["description"] = description };
        }

        // POST: the JSON body. GET: the query parameters, each read as JSON when it parses, else as a string.
        static JsonObject Args(HttpListenerRequest request)
        {
            if (request.HttpMethod == "POST")
            {
                string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                return (string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text)) as JsonObject ?? new JsonObject(); // an empty JSONObject prints "null"
            }
            var args = new JsonObject();
            foreach (string key in request.QueryString.AllKeys.Where(k => k != null))
            {
                string value = request.QueryString[key];
                JsonNode node;
                try { node = JsonNode.Parse(value); }
                catch (JsonException) { node = value; }
                args[key] = node;
            }
            return args;
        }

        // ---- Values, times and data tables

        public static string Str(JsonNode n)
        {
            string s;
            return n == null ? "" : n is JsonValue && n.AsValue().TryGetValue(out s) ? s : n.ToJsonString();
        }

        public static int Int(JsonNode n)
        {
            int i;
            return n is JsonValue && n.AsValue().TryGetValue(out i) ? i : int.TryParse(Str(n), out i) ? i : 0;
        }

        /// <summary>A time as the game's DateTime.Parse reads it.</summary>
        public static string Text(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
        /// <summary>A time as Unix milliseconds in a string (the game's MsToDateTime).</summary>
        public static string Ms(DateTime t) { return new DateTimeOffset(t).ToUnixTimeMilliseconds().ToString(); }
        static string Uuid() { return Guid.NewGuid().ToString("N"); }

        static JsonObject Pick(JsonObject p, params string[] keys)
        {
            var r = new JsonObject();
            foreach (var k in keys) r[k] = p[k].DeepClone();
            return r;
        }

        /// <summary>A data table as the game reads it (Resources/Zhtw_d_&lt;name&gt;.txt, Base64 of the JSON text); null when absent.</summary>
        public JsonNode Table(string name)
        {
            JsonNode t;
            if (!tables.TryGetValue(name, out t))
            {
                string file = Path.Combine(resources, "Zhtw_d_" + name + ".txt");
                t = File.Exists(file) ? JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(file).Trim()))) : null;
                tables[name] = t;
            }
            return t;
        }

        /// <summary>The row of a data table with that ID (a table wrapped in one key, as Missions and Mix are, by its rows).</summary>
        public JsonNode Row(string table, int id)
        {
            var rows = Table(table) is JsonArray a ? a : ((JsonObject)Table(table)).First().Value.AsArray();
            var row = rows.FirstOrDefault(r => Int(r["ID"]) == id);
            if (row == null) throw new ServerError("no " + table + " " + id);
            return row;
        }

        /// <summary>A Parameter table value (ParaKey/ParaValue), else the seed's default.</summary>
        public float Param(string key)
        {
            var rows = Table("Parameter") == null ? null : Table("Parameter")["Parameter"];
            var row = rows == null ? null : rows.AsArray().FirstOrDefault(r => Str(r["ParaKey"]) == key);
            return row != null ? row["ParaValue"].GetValue<float>() : seed["defaults"][key].GetValue<float>();
        }

        // ---- Players

        JsonObject NewPlayer(string name = null, string relation = null)
        {
            var p = (JsonObject)seed["player"].DeepClone();
            DateTime now = Clock(), tomorrow = now.Date.AddDays(1);
            string id = (nextId++).ToString();
            p["PlayerID"] = id;
            p["Token"] = Uuid();
            var info = p["playerinfo"];
            if (name != null) info["player_name"] = name;
            info["player_biscuit_time"] = Text(now);
            info["player_logintime"] = Text(now);
            info["player_missioncleartime"] = Text(now);
            info["player_interactive_time"] = Text(tomorrow);
            info["player_interactive_walk_cd"] = Text(now);
            info["player_eventlotteryscleartime"] = Ms(tomorrow);
            info["player_friend_time"] = Ms(tomorrow);
            info["player_friend_give_time"] = Ms(tomorrow);
            info["player_supply_time"] = Ms(now);
            var equips = p["equips"].AsArray();
            foreach (var e in equips) e["equip_uuid"] = Uuid();
            foreach (var c in p["characters"].AsArray())
            {
                c["createtime"] = Text(now);
                var e = equips.FirstOrDefault(x => Int(x["equip_characterid"]) == Int(c["character_id"]));
                c["character_equip"] = e == null ? "" : Str(e["equip_uuid"]);
            }
            foreach (var kind in new[] { "item", "material", "shopitem" })
                foreach (var x in p[kind + "s"].AsArray()) x[kind + "_uuid"] = Uuid();
            foreach (var m in p["mails"].AsArray()) { m["mail_uuid"] = Uuid(); m["mail_time"] = Text(now); }
            foreach (var c in companions)
            {
                if (Str(c["relation"]) == "friend") p["friends"].AsArray().Add(new JsonObject { ["friend_id"] = Str(c["PlayerID"]), ["give_flag"] = 0 });
                else p["invites"].AsArray().Add(Str(c["PlayerID"]));
            }
            if (relation != null) p["relation"] = relation;
            players[id] = p;
            return p;
        }

        JsonObject Create(Call c)
        {
            var p = NewPlayer();
            return new JsonObject { ["PlayerID"] = Str(p["PlayerID"]), ["Token"] = Str(p["Token"]) };
        }

        JsonObject Signin(Call c)
        {
            JsonObject p;
            if (!players.TryGetValue(Str(c.Args["PlayerID"]), out p) || Str(p["Token"]) != Str(c.Args["Token"]))
                throw new ServerError("unknown player or token");
            DateTime now = Clock();
            var info = p["playerinfo"];
            // The first sign-in of a day moves the daily login on by one day and gives that day's gift, the one
            // DailyLoginRewardPanel shows as today's (the Dailys row's DailyGift[player_getdayilynum - 1]); none past the
            // row's last day. The reply below carries the new totals.
            if (DateTime.Parse(Str(info["player_getdayilytime"]), CultureInfo.InvariantCulture).Date < now.Date)
            {
                info["player_getdayilynum"] = Int(info["player_getdayilynum"]) + 1;
                info["player_getdayilydays"] = Int(info["player_getdayilydays"]) + 1;
                info["player_getdayilytime"] = Text(now);
                var gifts = Table("Dailys")["DailyGift"].AsArray();
                int day = Int(info["player_getdayilynum"]) - 1;
                if (day < gifts.Count) Give(p, Int(gifts[day]["Kind"]), Int(gifts[day]["DataID"]), Int(gifts[day]["CheckValue"]), Gains(), new JsonArray());
            }
            info["player_logintime"] = Text(now);
            Recover(p);
            var r = Pick(p, "playerinfo", "activity_battle_score", "teams", "characters", "equips", "items", "materials",
                "shopitems", "useitems", "skilltree", "mails", "mixs");
            r.Insert(0, "server_time", Text(now));
            return r;
        }

        // ---- Biscuits (stamina)

        /// <summary>The cap, as unitPlayer.MixBiscuit: the last Parameter "Biscuit" row whose battle is won, else row 0.</summary>
        int BiscuitCap(JsonObject p)
        {
            var rows = Table("Parameter") == null ? null : Table("Parameter")["Biscuit"];
            if (rows == null || rows.AsArray().Count == 0) return (int)seed["defaults"]["Biscuit"].GetValue<float>();
            var won = p["flags_battle"].AsArray().Select(b => Int(b["flags_battle_id"])).ToList();
            for (int i = rows.AsArray().Count - 1; i > 0; i--)
                if (won.Contains(Int(rows[i]["BattleID"]))) return Int(rows[i]["Biscuit"]);
            return Int(rows[0]["Biscuit"]);
        }

        /// <summary>
        /// One biscuit per BiscuitRecoveryTimer seconds after player_biscuit_time, up to the cap (the game counts down to
        /// player_biscuit_time + BiscuitRecoveryTimer while below the cap); at or above the cap the time is now.
        /// </summary>
        void Recover(JsonObject p)
        {
            var info = p["playerinfo"];
            int biscuit = Int(info["player_biscuit"]), cap = BiscuitCap(p);
            DateTime now = Clock(), time = DateTime.Parse(Str(info["player_biscuit_time"]), CultureInfo.InvariantCulture);
            double step = Param("BiscuitRecoveryTimer");
            if (biscuit < cap && step > 0)
            {
                int n = Math.Max(0, (int)((now - time).TotalSeconds / step));
                biscuit = Math.Min(cap, biscuit + n);
                time = biscuit == cap ? now : time.AddSeconds(n * step);
            }
            else time = now;
            info["player_biscuit"] = biscuit;
            info["player_biscuit_time"] = Text(time);
        }

        JsonObject CheckBiscuit(Call c)
        {
            Recover(c.Player);
            var info = c.Player["playerinfo"];
            return new JsonObject { ["server_time"] = Text(Clock()), ["biscuit_time"] = Str(info["player_biscuit_time"]), ["biscuit"] = Int(info["player_biscuit"]) };
        }

        // ---- Home screen

        /// <summary>counter: mails in the box, invites waiting (friend_ask), achievements ready to claim (status 1).</summary>
        JsonObject NotifyTips(Call c)
        {
            var p = c.Player;
            return new JsonObject
            {
                ["counter"] = new JsonObject
                {
                    ["mail"] = p["mails"].AsArray().Count,
                    ["friend_ask"] = p["invites"].AsArray().Count,
                    ["achievement"] = p["flags_achievement"].AsArray().Count(a => Int(a["status"]) == 1),
                }
            };
        }

        /// <summary>action 0: my friends; 1: the players who invite me (ConnectInfo.GetFriend).</summary>
        JsonObject Friends(Call c)
        {
            var p = c.Player;
            GiftReset(p);
            int action = Int(c.Args["action"]);
            var list = new JsonArray();
            if (action == 0)
                foreach (var f in p["friends"].AsArray()) AddCard(list, Str(f["friend_id"]), Int(f["give_flag"]));
            else if (action == 1)
                foreach (var id in p["invites"].AsArray()) AddCard(list, Str(id), 0);
            else throw new ServerError("unknown action " + action);
            return new JsonObject { ["list"] = list };
        }

        /// <summary>Another player as the friend lists show them (GeneralFriendInfo.FriendInfoData.SetData): team leader and its equip.</summary>
        void AddCard(JsonArray list, string id, int giveFlag)
        {
            JsonObject f;
            if (!players.TryGetValue(id, out f)) return;
            var team = f["teams"]["battle_teams"][Int(f["teams"]["team_index"]) % 3];
            int leader = Int(team["members"][Int(team["leader"])]);
            var ch = f["characters"].AsArray().FirstOrDefault(x => Int(x["character_id"]) == leader);
            var eq = ch == null ? null : f["equips"].AsArray().FirstOrDefault(x => Str(x["equip_uuid"]) == Str(ch["character_equip"]));
            list.Add(new JsonObject
            {
                ["friend_id"] = id,
                ["playerinfo"] = new JsonObject { ["player_name"] = Str(f["playerinfo"]["player_name"]), ["player_logintime"] = Str(f["playerinfo"]["player_logintime"]) },
                ["character"] = new JsonObject { ["character_id"] = leader, ["character_level"] = ch == null ? 0 : Int(ch["character_level"]), ["character_mood"] = ch == null ? 0 : Int(ch["character_mood"]) },
                ["equip"] = new JsonObject { ["equip_id"] = eq == null ? 0 : Int(eq["equip_id"]), ["equip_level"] = eq == null ? 0 : Int(eq["equip_level"]) },
                ["give_flag"] = giveFlag,
            });
        }
    }
}
