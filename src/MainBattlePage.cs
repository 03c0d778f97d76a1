/*
 * Switches the main battle screen between a chapter list and a stage list. Refresh rebuilds the
 * chapter list from the first stage of each chapter and passes it to the chapter view. A chapter
 * bar click or GoMainBattleStagePage opens the stage view for a chapter's stage 1 event. Closing
 * only restores visibility and does not refresh.
 */
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

public class MainBattlePage : MonoBehaviour
{
    public MainBattleChapterUI MBChapterUi;
    public MainBattleStageUI MBStageUi;
    public Button CloseButton;

    public enum eMainBattlePage
    {
        MainBattleCharterPage = 0,
        MainBattleStagePage,
    };
    public eMainBattlePage CurrentPage { get; protected set; }

    public void ResetMainBattleUI()
    {
        CloseButton.gameObject.SetActive(false);
        MBChapterUi.gameObject.SetActive(true);
        MBStageUi.gameObject.SetActive(false);
    }

    List<baseEvent> CharpterEventList = new List<baseEvent>();

    public void Refresh()
    {      
        CollectionChapterEventList();
        MBChapterUi.Refresh(CharpterEventList);
    }

    /// <summary>
    /// Runs the same scan as the activity page but over main battle events: the highest numeric
    /// CharterIndex, at least 1, decides how many stage 1 events are collected.
    /// </summary>
    void CollectionChapterEventList()
    {
        CharpterEventList.Clear();
        baseEvent[] allevents = ManagerData.GameData.GetAllMainBattleEvents().ToArray();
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
            baseEvent cevent = ManagerData.GameData.GetMainBattleEventsByChapterAndStage(i + 1, 1);
            CharpterEventList.Add(cevent);
        }
    }

    public void OnButtonMainBattleCharterUIClicked(GeneralChapterBar inBar)
    {
        UIAudioHelper.Play(eAudioType.Select);
        if (inBar != null)
        {
            CloseButton.gameObject.SetActive(true);
            MBChapterUi.gameObject.SetActive(false);
            MBStageUi.gameObject.SetActive(true);
            // Clearing the focus first means a bar click shows the chapter with no focused stage.
            MBStageUi.FocusStage = null;
            MBStageUi.Refresh(inBar.ChapterFirstStage);
        }
    }

    public void OnButtonMainBattleCharterUIClose()
    {
        ResetMainBattleUI();
    }

    public void GoMainBattleStagePage(baseEvent inEvent)
    {
        // The stage view is refreshed with stage 1 of the event's chapter; the given event is used
        // only afterwards, as the focus.
        int chapter_index = int.Parse(inEvent.CharterIndex);
        baseEvent cevent = ManagerData.GameData.GetMainBattleEventsByChapterAndStage(chapter_index, 1);

        CloseButton.gameObject.SetActive(true);
        MBChapterUi.gameObject.SetActive(false);
        MBStageUi.gameObject.SetActive(true);
        MBStageUi.Refresh(cevent);

        // For event ID 101011 no focus stage is set.
        if (inEvent.ID != 101011)
        {
            MBStageUi.SetFocusStage(inEvent);
        }

    }
}
