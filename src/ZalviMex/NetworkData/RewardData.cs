/*
 * Holds a reward from the server: lists of equipment, items, materials and shop items, plus coin,
 * crystal and point totals and an ordered info table. ToRewardStrings turns it into display lines
 * using Diff values set elsewhere. GetInfo wraps one info row as a RewardInfo, and CheckChanged
 * records which totals the raw JSON actually contained.
 */
using System.Collections.Generic;
using SimpleJson;

namespace ZalviMex.NetworkData
{
    //獎勵資料型別
    public class RewardData
    {
        public List<EquipData> equips; 	//裝備
        public List<ItemData> items; 	//獎勵
        public List<MaterialData> materials; //素材
        public List<ShopItemData> shopitems; //buff道具
        public int coin;
        public int crystal;
        public int points;
        public List<List<int>> info; //所有獎勵依照順序

        public int CoinDiff { get; set; }
        public int CrystalDiff { get; set; }
        public int PointsDiff { get; set; }

        public bool CoinChanged { get; set; }
        public bool CrystalChanged { get; set; }

        public bool PointsChagned { get; set; }

        /// <summary>
        /// Lines come out in the order equipment, items, materials, shop items, coin, crystal,
        /// points. Equipment is always listed, while every other entry needs a nonzero Diff. For
        /// example, an item with CountDiff 2 yields one "WalkReward_Item" line with its name and 2;
        /// items, materials and shop items share that message key.
        /// </summary>
        public List<string> ToRewardStrings()
        {
            List<string> strs = new List<string>();
            if (equips != null)
            {
                foreach (var equip in equips)
                {
                    baseEquip _t = ManagerData.GameData.GetEquip(equip.equip_id);
                    // Each equipment id must resolve in game data, since its Name is read
                    // directly.
                    strs.Add(string.Format( ManagerData.GameData.GetMessage("WalkReward_Equip"),_t.Name));
                }
            }

            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item.CountDiff == 0) continue;

                    baseItem _t = ManagerData.GameData.GetItem(item.item_id);
                    strs.Add(string.Format(ManagerData.GameData.GetMessage("WalkReward_Item"), _t.Name, item.CountDiff));
                }
            }

            if (materials != null)
            {
                foreach (var material in materials)
                {
                    if (material.CountDiff == 0) continue;

                    baseMaterial _t = ManagerData.GameData.GetMaterial(material.material_id);
                    strs.Add(string.Format(ManagerData.GameData.GetMessage("WalkReward_Item"), _t.Name, material.CountDiff));
                }
            }

            if (shopitems != null)
            {
                foreach (var shopItem in shopitems)
                {
                    if (shopItem.CountDiff == 0) continue;

                    baseShopItem _t = ManagerData.GameData.GetShopItem(shopItem.shopitem_id);
                    strs.Add(string.Format(ManagerData.GameData.GetMessage("WalkReward_Item"), _t.Name, shopItem.CountDiff));
                }
            }

            if (CoinDiff != 0)
            {
                strs.Add(string.Format(ManagerData.GameData.GetMessage("WalkReward_Coin"),CoinDiff));
            }

            if (CrystalDiff != 0)
            {
                strs.Add(string.Format(ManagerData.GameData.GetMessage("WalkReward_Crystal"), CrystalDiff));
            }

            if (PointsDiff != 0)
            {
                strs.Add(string.Format(ManagerData.GameData.GetMessage("WalkReward_Points"), PointsDiff));
            }
            return strs;
        }

        public RewardInfo GetInfo(int inIndex)
        {

            // Out-of-range indexes, including negative ones, return null; info itself must not be
            // null.
            if (inIndex < info.Count && inIndex >= 0)
            {
                return new RewardInfo(info[inIndex]);
            }
            return null;
        }

        /// <summary>
        /// Each flag means the key was present in the reply, not that the value differs from
        /// before.
        /// </summary>
        public void CheckChanged(JsonObject inJson)
        {
            CoinChanged = inJson.ContainsKey("coin");
            CrystalChanged = inJson.ContainsKey("crystal");
            PointsChagned = inJson.ContainsKey("points");
        }

    }


}
