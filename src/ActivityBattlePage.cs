/*
 * Switches an activity battle screen between three child views (a chapter list, a stage list and a
 * ranking list) by toggling their game objects and the close button. Refresh dispatches on
 * CurrentPage. In the chapter case it rebuilds a list holding the first stage of each chapter and
 * hands it to the chapter view. In the stage case it opens the stage view for GotoEvent, which
 * must be set beforehand. Chapter bar buttons open the stage or rank view for the bar's
 * first-stage event, and the rank view opens only after a ranking request reports success.
 */
using System.Collections.Generic;
using ZalviMex.NetworkData;
using UGui;
using UnityEngine;
using UnityEngine.UI;

public class ActivityBattlePage : MonoBehaviour
{
    public ActivityBattleChapterUI ABChapterUi;
    public ActivityBattleStageUI ABStageUi;
    public ActivityBattleRankUI ABRankUi;
    public BattleMenuPanel Panel;
    public Button CloseButton;

    public eActivityBattlePage CurrentPage { get; protected set; }

    public baseEvent GotoEvent;

    List<baseEvent> CharpterEventList = new List<baseEvent>();

    public enum eActivityBattlePage
    {
        ActivityBattleCharterPage = 0,
        ActivityBattleStagePage,
        ActivityBattleRankPage
    };   

    /// <summary>
    /// Indices above 1 are clamped to 1, so 2 selects the stage page and the rank page cannot be
    /// chosen here.
    /// </summary>
    public void SetCurrentPage(int index)
    {
        if (index > 1)
        {
            index = 1;
        }
        CurrentPage = (eActivityBattlePage)index;
    }

    /// <summary>
    /// Also sets CurrentPage back to the chapter page, so a following Refresh rebuilds the chapter
    /// list.
    /// </summary>
    public void ResetActivityBattleUI()
    {
        Panel.MainBoardUi.SetTitle("BattleMenuPanel_ActivityBattle");
        CloseButton.gameObject.SetActive(false);
        ABChapterUi.gameObject.SetActive(true);
        ABStageUi.gameObject.SetActive(false);
        ABRankUi.gameObject.SetActive(false);
        SetCurrentPage(0);
    }

    public void Refresh()
    {
        switch (CurrentPage)
        {
            case eActivityBattlePage.ActivityBattleCharterPage:
            {
                ResetActivityBattleUI();
                CollectionChapterEventList();
                ABChapterUi.Refresh(CharpterEventList);
            }
            break;
            case eActivityBattlePage.ActivityBattleStagePage:
            {
                GotoActivityBattleStageUI(GotoEvent);
            }
            break;
            case eActivityBattlePage.ActivityBattleRankPage:
                break;
        }
    }

    /// <summary>
    /// Finds the highest numeric CharterIndex among all activity events, starting from 1 and
    /// skipping empty indices, then collects the stage 1 event of each chapter from 1 to that
    /// maximum. Example: indices "1", "3" and "" give a maximum of 3 and three entries, for
    /// chapters 1, 2 and 3. With no events, one entry for chapter 1 is still requested. A
    /// non-numeric index makes int.Parse throw.
    /// </summary>
    void CollectionChapterEventList()
    {
        CharpterEventList.Clear();
        baseEvent[] allevents = ManagerData.GameData.GetAllActivityEvents().ToArray();
        int maxChapterIndex = 1;
        for (int i = 0; i < allevents.Length; i++)
        {
            if (allevents[i].CharterIndex.Equals(string.Empty))
            {
                continue;
            }

            int chapter_index = int.Parse(allevents[i].CharterIndex);
            if (chapter_index > maxChapterIndex)
            {
                maxChapterIndex = chapter_index;
            }
        }
        for (int i = 0; i < maxChapterIndex; i++)
        {
            baseEvent cevent = ManagerData.GameData.GetActivityBattleEventsByChapterAndStage(i + 1, 1);
            CharpterEventList.Add(cevent);
        }
    }

    public void GotoActivityBattleStageUI(baseEvent inEvent)
    {
        CloseButton.gameObject.SetActive(true);
        ABChapterUi.gameObject.SetActive(false);
        ABStageUi.gameObject.SetActive(true);
        ABRankUi.gameObject.SetActive(false);
        // The stage view gets every event of this event's chapter, so any event of a chapter opens
        // the same list.
        int chapter_index = int.Parse(inEvent.CharterIndex);
        ABStageUi.Refresh(ManagerData.GameData.GetActivityBattleEventsByChapterIndex(chapter_index));
    }

    public void OnButtonActivityBattleCharterUIClicked(GeneralActivityChapterBar inBar)
    {
        UIAudioHelper.Play(eAudioType.Enter);
        CloseButton.gameObject.SetActive(true);
        ABChapterUi.gameObject.SetActive(false);
        ABStageUi.gameObject.SetActive(true);
        ABRankUi.gameObject.SetActive(false);
        int chapter_index = int.Parse(inBar.ChapterFirstStage.CharterIndex);
        ABStageUi.Refresh(ManagerData.GameData.GetActivityBattleEventsByChapterIndex(chapter_index));
    }

    public void GotoActivityBattleRankUI(baseEvent inEvent)
    {
        CloseButton.gameObject.SetActive(true);
        ABChapterUi.gameObject.SetActive(false);
        ABStageUi.gameObject.SetActive(false);
        ABRankUi.gameObject.SetActive(true);
        ABRankUi.Refresh(inEvent);
        Panel.MainBoardUi.SetTitle("BattleMenuPanel_ActivityRank");
    }

    public void OnButtonActivityBattleCharterUIClose()
    {
        UIAudioHelper.Play(eAudioType.Enter);
        // Refresh then runs the chapter case, which resets once more and rebuilds the chapter
        // list.
        ResetActivityBattleUI();
        Refresh();
    }

    public void OnButtonActivityBattleRankUIOpen(GeneralActivityChapterBar inChapterBar)
    {
        UIAudioHelper.Play(eAudioType.Enter);
        ManagerConnect.ActivityRankingInfo.GetActivityRankingTop(inChapterBar.ChapterFirstStage.ID, (inResult) =>
        {
            if (inResult)
            {
                GotoActivityBattleRankUI(inChapterBar.ChapterFirstStage);
            }
        });
    }
}
