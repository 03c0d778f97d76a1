// Stands in for the game server's recipe requests: learning a recipe with creative points and mixing items by a learned recipe.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        partial void AddRecipeRoutes()
        {
            routes["Revision/Revision_Skilltree"] = LearnRecipe;
            routes["Item/Item_MakerMix"] = MakerMix;
        }

        static bool Learned(JsonObject p, int mixId)
        {
            return p["flags_mixtable"].AsArray().Any(f => Int(f["flags_mixtable_id"]) == mixId);
        }

        /// <summary>id: a Skilltree row. Its parents' recipes learned and its points at hand, the points are spent and its
        /// mix joins flags_mixtable. Replies id: the mix learned (the game keeps the mix ids), cp: the points left.</summary>
        JsonObject LearnRecipe(Call c)
        {
            var p = c.Player;
            var row = Row("Skilltree", Int(c.Args["id"]));
            int mix = Int(row["MixId"]), cp = Int(p["playerinfo"]["player_creative_points"]);
            if (Learned(p, mix)) throw new ServerError("recipe already learned");
            if (row["PreSkills"].AsArray().Where(id => Int(id) > 0).Any(id => !Learned(p, Int(Row("Skilltree", Int(id))["MixId"]))))
                throw new ServerError("prerequisite recipes not learned");
            int ev = Int(row["RequestEventID"]);
            if (ev != 0 && !p["flags_event"].AsArray().Any(e => Int(e["flags_event_id"]) == ev)) throw new ServerError("event not done");
            if (Int(row["Cp"]) > cp) throw new ServerError("not enough creative points");
            cp -= Int(row["Cp"]);
            p["playerinfo"]["player_creative_points"] = cp;
            p["flags_mixtable"].AsArray().Add(new JsonObject { ["flags_mixtable_id"] = mix });
            return new JsonObject { ["id"] = mix, ["cp"] = cp };
        }

        /// <summary>mixid, mixcount: a learned Mix row made mixcount times. Its materials (equips, items, materials of the bag)
        /// and its price in coins are spent, its products join the bag. Replies materials [{kind, uuid, surplusNum}], finished
        /// {equips, items, materials} as the bag now holds them, coin, crystal.</summary>
        JsonObject MakerMix(Call c)
        {
            var p = c.Player;
            var mix = Row("Mix", Int(c.Args["mixid"]));
            int count = Int(c.Args["mixcount"]), coin = Int(p["playerinfo"]["player_coin"]);
            if (count < 1) throw new ServerError("bad count");
            if (!Learned(p, Int(mix["ID"]))) throw new ServerError("recipe not learned");
            int price = Int(mix["Price"]) * count;
            if (price > coin) throw new ServerError("not enough coins");
            string[] kinds = { "", "", "equip", "item", "material" }; // E_OwnerKind: Equip 2, Item 3, Material 4
            foreach (var m in mix["Materials"].AsArray())
            {
                string k = kinds[Int(m["Kind"])];
                int have = p[k + "s"].AsArray().Where(x => Int(x[k + "_id"]) == Int(m["DataID"]) && (k != "equip" || Int(x["equip_characterid"]) == 0))
                    .Sum(x => k == "equip" ? 1 : Int(x[k + "_count"]));
                if (have < Int(m["CheckValue"]) * count) throw new ServerError("not enough materials");
            }
            var used = new JsonArray();
            foreach (var m in mix["Materials"].AsArray())
            {
                int kind = Int(m["Kind"]), need = Int(m["CheckValue"]) * count;
                string k = kinds[kind];
                var bag = p[k + "s"].AsArray();
                foreach (var x in bag.Where(x => Int(x[k + "_id"]) == Int(m["DataID"]) && (k != "equip" || Int(x["equip_characterid"]) == 0)).ToList())
                {
                    if (need == 0) break;
                    int take = k == "equip" ? 1 : System.Math.Min(need, Int(x[k + "_count"])), left = k == "equip" ? 0 : Int(x[k + "_count"]) - take;
                    need -= take;
                    if (left > 0) x[k + "_count"] = left; else bag.Remove(x);
                    used.Add(new JsonObject { ["kind"] = kind, ["uuid"] = Str(x[k + "_uuid"]), ["surplusNum"] = left });
                }
            }
            var finished = new JsonObject { ["equips"] = new JsonArray(), ["items"] = new JsonArray(), ["materials"] = new JsonArray() };
            foreach (var f in mix["Finisheds"].AsArray())
            {
                string k = kinds[Int(f["Kind"])];
                var bag = p[k + "s"].AsArray();
                int n = Int(f["CheckValue"]) * count;
                if (k == "equip")
                    for (int i = 0; i < n; i++)
                    {
                        var e = new JsonObject { ["equip_id"] = Int(f["DataID"]), ["equip_uuid"] = Uuid(), ["equip_characterid"] = 0, ["equip_level"] = 1, ["equip_exp"] = 0,
                            ["equip_allexp"] = 0, ["equip_hp_force"] = 0, ["equip_atk_force"] = 0, ["equip_def_force"] = 0 };
                        bag.Add(e);
                        finished["equips"].AsArray().Add(e.DeepClone());
                    }
                else
                {
                    var x = bag.FirstOrDefault(y => Int(y[k + "_id"]) == Int(f["DataID"]));
                    if (x == null) bag.Add(x = new JsonObject { [k + "_id"] = Int(f["DataID"]), [k + "_uuid"] = Uuid(), [k + "_count"] = 0 });
                    x[k + "_count"] = Int(x[k + "_count"]) + n;
                    finished[k + "s"].AsArray().Add(x.DeepClone());
                }
            }
            p["playerinfo"]["player_coin"] = coin - price;
            return new JsonObject { ["materials"] = used, ["finished"] = finished, ["coin"] = coin - price, ["crystal"] = Int(p["playerinfo"]["player_crystal"]) };
        }
    }
}
