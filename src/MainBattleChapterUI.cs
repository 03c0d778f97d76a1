/*
 * Shows one bar per main battle chapter and scrolls the list toward the player's current progress.
 */
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

public class MainBattleChapterUI : MonoBehaviour
{
    public GridLayoutGroup ChapterBarContainer;
    public GeneralChapterBar ChapterBarPrefab;
    public List<GeneralChapterBar> ChapterBars;

    public ScrollRect ChapterBarScrollRect;

    private string _prefabName = string.Empty;

    void Awake()
    {
        _prefabName = ChapterBarPrefab.name;
    }
    public void Refresh(List<baseEvent> CharpterEventList)
    {
        ChapterBars = ChapterBarContainer.gameObject.GetComponentsInChildren<GeneralChapterBar>(ChapterBarPrefab, CharpterEventList.Count);
        for (int i = 0; i < CharpterEventList.Count; i++)
        {
            ChapterBars[i].RefreshChapterBar(CharpterEventList[i]);

            // Each bar is named after the prefab with its list index appended.
            ChapterBars[i].name = _prefabName + "_" + i;
        }

        // The scroll position is 1 minus progress over the total chapter count. Progress is one
        // higher when the last stage is passed and one lower otherwise. Example: chapter 3 of 10,
        // not passed, gives 2, so the position is 1 − 0.2 = 0.8. The float fields keep the
        // division fractional.
        float chapter = ManagerSave.Flags.GetMainBattleEventMaxChapterIndex();
        float total_chapter = ManagerData.GameData.GetMainBattleEventMaxChapterIndex();

        if (ManagerSave.Flags.IsPassMainBattleEventLastStage())
        {           
            chapter++;
        }
        else
        {
            chapter--;
        }
        ChapterBarScrollRect.verticalNormalizedPosition = 1 - (chapter / total_chapter);
    }
}
