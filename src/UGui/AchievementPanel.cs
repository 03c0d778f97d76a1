/*
 * Hosts the achievement panel, with a general tab and a daily tab whose page indexes are the
 * eAchievementPage values. Showing a page records CurrentPage and refreshes AchiPage with it.
 * Every page show and every gift claim also recomputes the hint markers on the tab buttons from
 * saved status. The Show methods choose the default page and which tabs are enabled.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace UGui
{
    public class AchievementPanel : BaseZalviMexPanel
    {
        public const string Name = "UGuiPrefabs/AchievementPanel";
        /// <summary>
        /// Order matters: GeneralAchievement is 0 and DaliyAchievement is 1, matching OnPageShow
        /// indexes, tab button positions and the bool lists given to SetPageButtons.
        /// </summary>
        public enum eAchievementPage
        {
            GeneralAchievement,
            DaliyAchievement,
        }
        public AchievementPage AchiPage;
        public eAchievementPage CurrentPage { get; protected set; }

        protected override void OnStart()
        {
        }

        protected override void OnPageShow(int inPageIndex)
        {
            if (((int)CurrentPage) != inPageIndex)
            {
                this.CurrentPage = (eAchievementPage)inPageIndex;
            }
            AchiPage.Refresh((int)CurrentPage);
            RefreshPageButtonHint();
        }

        public void RefreshPageButtonHint()
        {
            // Each flag becomes true if any achievement in its list has a saved Status of Recieve;
            // achievements with no saved flag are skipped.
            bool isHaveRewardDailyAchi = false;
            bool isHaveRewardGeneralAchi = false;
            List<baseAchievement> tmpDailyAchievements = ManagerData.GameData.GetDailyAchievement();
            for (int i = 0; i < tmpDailyAchievements.Count; i++)
            {
                unitAchievement achievementFlag = ManagerSave.Flags.GetAchievement(tmpDailyAchievements[i].ID);
                if (achievementFlag != null)
                {
                    if (achievementFlag.Status == (byte)baseAchievement.eAchiStatus.Recieve)
                    {
                        isHaveRewardDailyAchi = true;
                    }

                }
            }
            List<baseAchievement> tmpGeneralAchievements = ManagerData.GameData.GetGeneralAchievement();
            for (int i = 0; i < tmpGeneralAchievements.Count; i++)
            {
                unitAchievement achievementFlag = ManagerSave.Flags.GetAchievement(tmpGeneralAchievements[i].ID);
                if (achievementFlag != null)
                {
                    if (achievementFlag.Status == (byte)baseAchievement.eAchiStatus.Recieve)
                    {
                        isHaveRewardGeneralAchi = true;
                    }
                }
            }
            int tmpIndex = 0;
            // Buttons are matched by position: the first gets the general hint, the second the
            // daily hint, and any further buttons are left unchanged.
            foreach (PageButton item in MainBoardUi.PageButtons)
            {
                if (tmpIndex == (int)eAchievementPage.GeneralAchievement)
                {
                    item.SetPageButtonHintActive(isHaveRewardGeneralAchi);
                }
                else if (tmpIndex == (int)eAchievementPage.DaliyAchievement)
                {
                    item.SetPageButtonHintActive(isHaveRewardDailyAchi);
                }
                tmpIndex = tmpIndex + 1;
            }
        }

        public void OnGotAchievementButtonClick(GeneralAchievementInfo achievementinfo)
        {
            // The implicit Unity object test is also false for a destroyed component, so then no
            // sound plays and no claim is made.
            if (achievementinfo)
            {
                UIAudioHelper.Play(eAudioType.Enter);
                // The page and hints are rebuilt in the callback given to GetAchiGift rather than
                // right away.
                achievementinfo.GetAchiGift(() =>
                        {
                            AchiPage.Refresh((int)CurrentPage);
                            RefreshPageButtonHint();
                        });
            }
        }

        public void ShowDaliyAchievement()
        {
            this.SetDefaultPage((int)eAchievementPage.DaliyAchievement);
            // Enables only the daily tab, in enum order: index 0 (general) false, index 1 (daily)
            // true.
            this.SetPageButtons(new List<bool> { false, true });
        }

        public void ShowGeneralAchievement()
        {
            this.SetDefaultPage((int)eAchievementPage.GeneralAchievement);
            this.SetPageButtons(new List<bool> { true, false });
        }
    }
}
