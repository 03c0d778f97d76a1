using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The event-battle chapter list: one GeneralActivityChapterBar per chapter (its first stage),
/// as MainBattleChapterUI does for the main story.
/// </summary>
public class ActivityBattleChapterUI : MonoBehaviour
{
    public GridLayoutGroup ChapterBarContainer;
    public GeneralActivityChapterBar ChapterBarPrefab;
    public List<GeneralActivityChapterBar> ChapterBars;

    public ScrollRect ChapterBarScrollRect;

    private string _prefabName = string.Empty;

    void Awake()
    {
        _prefabName = ChapterBarPrefab.name;
    }

    /// <summary>
    /// Event chapters have no progress order, so the list opens at its top.
    /// </summary>
    public void Refresh(List<baseEvent> CharpterEventList)
    {
        ChapterBars = ChapterBarContainer.gameObject.GetComponentsInChildren<GeneralActivityChapterBar>(ChapterBarPrefab, CharpterEventList.Count);
        for (int i = 0; i < CharpterEventList.Count; i++)
        {
            // A chapter number with no first stage gives an empty event; its bar stays hidden.
            bool hasStage = !string.IsNullOrEmpty(CharpterEventList[i].CharterIndex);
            ChapterBars[i].gameObject.SetActive(hasStage);
            if (hasStage)
                ChapterBars[i].RefreshChapterBar(CharpterEventList[i]);
            ChapterBars[i].name = _prefabName + "_" + i;
        }

        if (ChapterBarScrollRect != null)
            ChapterBarScrollRect.verticalNormalizedPosition = 1;
    }
}
