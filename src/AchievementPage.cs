/*
 * Builds the visible achievement list for one page and fills the container's entries with it.
 * Refresh loads the daily or general definitions from game data and keeps only those the saved
 * flags allow. It then gets one GeneralAchievementInfo per kept entry from the container and binds
 * each entry by achievement ID. Finally it re-sorts the container children using saved achievement
 * fields.
 */
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPage : MonoBehaviour
{
    public GridLayoutGroup AchievementPageContainer;
    public GeneralAchievementInfo AchievementPrefab;
    public List<GeneralAchievementInfo> AchievementInfos;
    public ScrollRect AchievementScrollRect;

    public void Refresh(int AchievementKind)
    {
        List<baseAchievement> infos = new List<baseAchievement>();
        // Any value other than the daily page index, including the general page, loads the general
        // list.
        if (AchievementKind == (int)AchievementPanel.eAchievementPage.DaliyAchievement)
        {
            infos = ManagerData.GameData.GetDailyAchievement();
        }
        else
        {
            infos = ManagerData.GameData.GetGeneralAchievement();
        }
        List<baseAchievement> resultInfos = new List<baseAchievement>();
        for (int i = 0; i < infos.Count; i++)
        {
            baseAchievement tmpAchievement = infos[i];
            // A null flag means nothing is saved yet for this achievement; such an entry stays
            // visible unless its prerequisite check below hides it.
            unitAchievement achievementFlag = ManagerSave.Flags.GetAchievement(tmpAchievement.ID);
            //剔除已領取獎勵的成就
            if (achievementFlag != null && achievementFlag.Status == (byte)baseAchievement.eAchiStatus.Reward)
            {
                continue;
            }
            //前置成就未達成則不顯示
            if (tmpAchievement.RequestPreAchievementID != 0)
            {
                // An ID of 0 means no prerequisite; otherwise the prerequisite needs a saved flag
                // whose Status byte is at least Done, so a missing flag hides the entry as well.
                unitAchievement tmpPreAchievement = ManagerSave.Flags.GetAchievement(tmpAchievement.RequestPreAchievementID);
                if (tmpPreAchievement == null)
                {
                    continue;
                }
                else
                {
                    if (tmpPreAchievement.Status < (byte)baseAchievement.eAchiStatus.Done)
                    {
                        continue;
                    }
                }
            }
            resultInfos.Add(tmpAchievement);
        }
        int count = resultInfos.Count;
        // The prefab and the filtered count are passed here, and entries are then bound index for
        // index in resultInfos order.
        AchievementInfos = AchievementPageContainer.gameObject.GetComponentsInChildren(AchievementPrefab, count);
        if (count > 0)
        {
            for (int i = 0; i < AchievementInfos.Count; i++)
            {
                GeneralAchievementInfo info = AchievementInfos[i];
                baseAchievement tmpAchievement = resultInfos[i];
                info.RefreshGeneralAchievementInfo(tmpAchievement.ID);
            }
        }
        // Binding comes first, then the children are sorted on the unitAchievement fields Status
        // and then CurrentValue, in descending direction.
        SortOption option = new SortOption{ FieldNames = new string[]{ "Status", "CurrentValue" } };
        AchievementPageContainer.gameObject.SortChilds<GeneralAchievementInfo, unitAchievement>(option, ESortDirection.Desc, false);
    }
}
