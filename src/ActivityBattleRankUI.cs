/*
 * Fills a ranking view for one activity event from rank data held on the saved player: up to three
 * top-rank slots, one row per stored record, and a row for the player. The event ID selects the
 * matching entry in ActivityRankdataList, and the size of its rankdata_list decides how many top
 * slots and rows appear. The player's row is then filled from the current team's leader and from
 * MyActivityBattleRankingInfos, and the row list is moved so the player's rank is in view.
 * RankInfos must be built before the player's row is filled, since the scroll math reads its
 * count.
 */
using ZalviMex;
using ZalviMex.NetworkData;
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

public class ActivityBattleRankUI : MonoBehaviour
{
    public GridLayoutGroup RankinfoContainer;
    public GeneralRankInfo RankInfoPrefab;
    public List<GeneralRankInfo> RankInfos;

    public ScrollRect RankInfoScrollRect;

    public GeneralRankInfo Rank1;
    public GeneralRankInfo Rank2;
    public GeneralRankInfo Rank3;

    public GeneralRankInfo MyRank;

    public void Refresh(baseEvent inEvent)
    {
        RefreshTop3Info(inEvent.ID);
        int count = GetRankingCount(inEvent.ID);
        // A count of -1 means no rank data exists for this event; the rows are then left as they
        // were and RankInfos keeps its earlier list.
        if (count != -1)
        {
            RankInfos = RankinfoContainer.gameObject.GetComponentsInChildren<GeneralRankInfo>(RankInfoPrefab, count);
            for (int i = 0; i < RankInfos.Count; i++)
            {
                // Rows show ranks from 1 upward, in list order.
                RankInfos[i].RefreshGeneralRankInfo(inEvent.ID, i + 1);
            }
        }

        RefreshMyRankData(inEvent.ID);
    }

    /// <summary>
    /// Only the first ranking info whose ID matches the event is used; if none matches, the row
    /// shows score 0 and rank "-".
    /// </summary>
    void RefreshMyRankData(int eventid) {
        BattleTeamData battledata = ManagerSave.Player.PlayerTeams.CurrentTeam;
        unitCharacter chara = ManagerSave.Player.FindCharacter(battledata.LeaderId);

        UIHelper.SetText(MyRank.NameText, ManagerSave.Player.PlayerName);
        UIHelper.SetText(MyRank.LvText, string.Format("LV.{0}", chara.Level));
        UIHelper.SetEnum(MyRank.PropertyIcon, (int)chara.Equip.Property);
        UIHelper.SetEnum(MyRank.FlagIcon, (int)eGameFlagType.OwnPlayerSelf);

        ManagerBundle.GameBundle.GetSpriteAsync(chara.Equip.Picture, E_BundleKind.Equips, MyRank.EquipIcon);
        ManagerBundle.GameBundle.GetSpriteAsync(chara.Icon, E_BundleKind.Icon_Characters, MyRank.CharacterIcon);

        int maxranking = ManagerSave.Player.MyActivityBattleRankingInfos.Count;
        for (int i = 0; i < maxranking; ++i)
        {
            if (ManagerSave.Player.MyActivityBattleRankingInfos[i].ActivityBattleRankID == eventid)
            {
                UIHelper.SetText(MyRank.ScoreText, "Score:" + ManagerSave.Player.MyActivityBattleRankingInfos[i].ActivityBattleScore.ToString());
                UIHelper.SetActive(MyRank.LaurelIcon, false);
                if (ManagerSave.Player.MyActivityBattleRankingInfos[i].ActivityBattleRank > 0)
                {
                    UIHelper.SetText(MyRank.RankText, "Rank:" + ManagerSave.Player.MyActivityBattleRankingInfos[i].ActivityBattleRank.ToString());
                    // The laurel is shown only for ranks 1 to 3, with its enum set to rank minus
                    // 1.
                    if (ManagerSave.Player.MyActivityBattleRankingInfos[i].ActivityBattleRank <= 3)
                    {
                        UIHelper.SetActive(MyRank.LaurelIcon, true);
                        UIHelper.SetEnum(MyRank.LaurelIcon, ManagerSave.Player.MyActivityBattleRankingInfos[i].ActivityBattleRank - 1);
                    }

                    // The visible row count is the parent's height divided by one row's height
                    // plus spacing. Example: a parent 500 high with cells 90 high and spacing 10
                    // gives 5 rows. With 50 rows, rank 12 scrolls to 11 × 100 = 1100, putting rank
                    // 12 at the top. Rank 48 exceeds 50 − 5, so it is capped at 4500 and the list
                    // stops at its end. Ranks up to 5 leave the position at 0.
                    float panelheight = RankinfoContainer.transform.parent.GetComponent<RectTransform>().rect.height;
                    float oneitemheight = RankinfoContainer.cellSize.y + RankinfoContainer.spacing.y;
                    int count = (int)(panelheight / oneitemheight);
                    float scrollheight = 0;
                    if (ManagerSave.Player.MyActivityBattleRankingInfos[i].ActivityBattleRank > count)
                    {
                        if (ManagerSave.Player.MyActivityBattleRankingInfos[i].ActivityBattleRank <= RankInfos.Count - count)
                        {
                            scrollheight = (ManagerSave.Player.MyActivityBattleRankingInfos[i].ActivityBattleRank - 1) * oneitemheight;
                        }
                        else
                        {
                            scrollheight = (RankInfos.Count - count) * oneitemheight;
                        }
                    }
                    // The position is written even when no scroll is needed, which resets any
                    // earlier offset to 0.
                    RankinfoContainer.transform.localPosition = new Vector2(0, scrollheight);
                }
                else
                {
                    UIHelper.SetText(MyRank.RankText, "Rank:-");
                }
                // Returning here stops the default score and rank below from overwriting the
                // values just set.
                return;
            }
        }
        UIHelper.SetText(MyRank.ScoreText, "Score:0");       
        UIHelper.SetText(MyRank.RankText, "Rank:-");
    }

    /// <summary>
    /// Returns the record count of the last ActivityRankdataList entry with this ID, or -1 when
    /// none matches; a matching entry with an empty list gives 0.
    /// </summary>
    int GetRankingCount(int rank_id) {
        int count = -1;
        int rankingInfo = ManagerSave.Player.ActivityRankdataList.Count;
        for (int i = 0; i < rankingInfo; ++i) {
            if (ManagerSave.Player.ActivityRankdataList[i].rank_id == rank_id)
            {
                count = ManagerSave.Player.ActivityRankdataList[i].rankdata_list.Count;
            }            
        }
        return count;
    }
    /// <summary>
    /// All three top slots are hidden first. Then as many slots as the matching entry has records,
    /// up to three, are shown in rank order. An entry with no records leaves all three hidden.
    /// </summary>
    void RefreshTop3Info(int rank_id) {
        Rank1.gameObject.SetActive(false);
        Rank2.gameObject.SetActive(false);
        Rank3.gameObject.SetActive(false);        

        int rankingInfo = ManagerSave.Player.ActivityRankdataList.Count;
        for (int i = 0; i < rankingInfo; ++i) {
            if (ManagerSave.Player.ActivityRankdataList[i].rank_id == rank_id)
            {
                int infoCount = ManagerSave.Player.ActivityRankdataList[i].rankdata_list.Count;
                if (infoCount >= 3)
                {
                    Rank1.gameObject.SetActive(true);
                    Rank1.RefreshGeneralRankInfo(rank_id, 1);
                    Rank2.gameObject.SetActive(true);
                    Rank2.RefreshGeneralRankInfo(rank_id, 2);
                    Rank3.gameObject.SetActive(true);
                    Rank3.RefreshGeneralRankInfo(rank_id, 3);
                }
                else if (infoCount == 2)
                {
                    Rank1.gameObject.SetActive(true);
                    Rank1.RefreshGeneralRankInfo(rank_id, 1);
                    Rank2.gameObject.SetActive(true);
                    Rank2.RefreshGeneralRankInfo(rank_id, 2);
                }
                else if (infoCount == 1)
                {
                    Rank1.gameObject.SetActive(true);
                    Rank1.RefreshGeneralRankInfo(rank_id, 1);
                }         
            }
        }
    }
}
