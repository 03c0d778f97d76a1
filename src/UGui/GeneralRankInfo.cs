/*
 * Shows one entry of an activity ranking by looking it up in the player's saved ranking lists.
 * RefreshGeneralRankInfo finds the list whose rank_id matches, then the entry whose rank equals
 * rankindex. From that entry it fills the character icon, laurel or flag, equip picture, property
 * icon, and the rank, name, level and score texts. The player's own ranking records decide whether
 * the flag turns blue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class GeneralRankInfo : MonoBehaviour
    {
        public Image CharacterIcon;
        public Text RankText;
        public Text NameText;
        public Text LvText;
        public Text ScoreText;
        public Image EquipIcon;
        public EnumIcon LaurelIcon;
        public EnumIcon PropertyIcon;
        public EnumIcon FlagIcon;
        /// <summary>
        /// These values are used as FlagIcon indices: red 0, black 1, blue 2.
        /// </summary>
        public enum   FlagColor
        {
            red,
            black,
            blue,
        }
        public void RefreshGeneralRankInfo(int rank_id, int rankindex)
        {
            // A rank below 1 or an empty ranking list leaves the row unchanged.
            if (rankindex <= 0)
            {
                return;
            }
            int count = ManagerSave.Player.ActivityRankdataList.Count;
            if (count <= 0)
            {
                return;
            }
            // The loops do not stop at the first match. If several entries match, the row ends up
            // showing the last one's data.
            for (int i = 0; i < count; i++)
            {
                if (ManagerSave.Player.ActivityRankdataList[i].rank_id == rank_id)
                {
                    int count_j = ManagerSave.Player.ActivityRankdataList[i].rankdata_list.Count;
                    for (int j = 0; j < count_j; j++)
                    {
                        if (ManagerSave.Player.ActivityRankdataList[i].rankdata_list[j].rank == rankindex)
                        {
                            baseCharacter Character = ManagerData.GameData.GetCharacter(ManagerSave.Player.ActivityRankdataList[i].rankdata_list[j].character_id);
                            string IconID = Character.IconID;
                            // A null or empty icon ID hides the character icon instead of loading
                            // it.
                            if (null != IconID && !IconID.Equals(string.Empty))
                            {
                                CharacterIcon.gameObject.SetActive(true);
                                ManagerBundle.GameBundle.GetSpriteAsync(IconID, E_BundleKind.Icon_Characters, CharacterIcon);
                            }
                            else
                            {
                                CharacterIcon.gameObject.SetActive(false);
                            }

                            // Ranks 1 to 3 pick laurel index rank - 1, so rank 2 gives 1. Any
                            // other rank hides the laurel and sets the flag to index 1, the same
                            // value as FlagColor.black. The flag is not set in the rank 1 to 3
                            // branch.
                            switch (rankindex)
                            {
                                case 1:
                                case 2:
                                case 3:
                                    UIHelper.SetEnum(LaurelIcon, rankindex - 1);
                                    break;
                                default:
                                    UIHelper.SetEnum(FlagIcon, 1);
                                    UIHelper.SetActive(LaurelIcon, false);
                                    break;
                            }
                            baseEquip Equip = ManagerData.GameData.GetEquip(ManagerSave.Player.ActivityRankdataList[i].rankdata_list[j].equip_id);
                            // Uses the equip's picture from the Equips bundle here, not its icon.
                            ManagerBundle.GameBundle.GetSpriteAsync(Equip.PictureID, E_BundleKind.Equips, EquipIcon);
                            UIHelper.SetEnum(PropertyIcon, (int)Equip.Property);

                            UIHelper.SetText(RankText, string.Concat("Rank:",ManagerSave.Player.ActivityRankdataList[i].rankdata_list[j].rank.ToString()));
                            UIHelper.SetText(NameText, ManagerSave.Player.ActivityRankdataList[i].rankdata_list[j].playername);
                            UIHelper.SetText(LvText, string.Concat("LV:", ManagerSave.Player.ActivityRankdataList[i].rankdata_list[j].character_level.ToString()));
                            UIHelper.SetText(ScoreText, string.Concat("Score:", ManagerSave.Player.ActivityRankdataList[i].rankdata_list[j].score.ToString()));
                            // If the player's own ranking info has the same ranking ID and rank,
                            // the flag switches to blue and overrides the default set above.
                            int count_my = ManagerSave.Player.MyActivityBattleRankingInfos.Count;
                            for (int my = 0; my < count_my; my++)
                            {
                                if (ManagerSave.Player.MyActivityBattleRankingInfos[my].ActivityBattleRankID == rank_id&&
                                    ManagerSave.Player.MyActivityBattleRankingInfos[my].ActivityBattleRank == rankindex)
                                {
                                    UIHelper.SetEnum(FlagIcon, (int)FlagColor.blue);
                                }
                            }
                        }
                    }
                }
            }
        }
        
    }
}
