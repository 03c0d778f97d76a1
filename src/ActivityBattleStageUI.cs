/*
 * Lists an activity chapter's stages as bars and starts the event behind a clicked bar. Refresh
 * fills one bar per event, then reorders the bars by their bActive field in descending order.
 * Launching checks battle readiness, shows a connect panel and drives the shared EventObj found in
 * Awake.
 */
using System.Collections.Generic;
using ZalviMex;
using UGui;
using UnityEngine;
using UnityEngine.UI;

public class ActivityBattleStageUI : MonoBehaviour
{
    public GridLayoutGroup StageBarContainer;
    public GeneralActivityStageBar StageBarPrefab;
    public List<GeneralActivityStageBar> StageBars;

    public ScrollRect StageBarScrollRect;

    private EventObj ShareEventObj;

    void Awake()
    {
        ShareEventObj =  GameObject.Find("EventManager").GetComponent<EventObj>();
    }

    public void Refresh(List<baseEvent> StageEventList)
    {
        // An empty list leaves the earlier bars unchanged.
        if (StageEventList.Count <= 0)
        {
            return;
        }

        StageBars = StageBarContainer.gameObject.GetComponentsInChildren<GeneralActivityStageBar>(StageBarPrefab, StageEventList.Count);
        for (int i = 0; i < StageBars.Count; i++)
        {
            StageBars[i].RefreshStageBar(StageEventList[i]);
        }

        SortOption lOption = new SortOption();
        lOption.FieldNames = new string[] { "bActive" };
        StageBarContainer.gameObject.SortChilds<GeneralActivityStageBar, GeneralActivityStageBar>(lOption, ESortDirection.Desc, false);
    }

    public void OnButtonMainBattleStageUIClicked(GeneralActivityStageBar inActivityStageBar)
    {
        UIAudioHelper.Play(eAudioType.Enter);
        if (inActivityStageBar != null)
        {
            LaunchActivityBattleEvent(inActivityStageBar.StageEvent);
        }       
    }

    /// <summary>
    /// When the readiness check fails, nothing is shown. Otherwise the EventObj is switched to a
    /// dynamic, non-scene event before its ID is set and its action is run, and the battle menu is
    /// hidden afterwards.
    /// </summary>
    public void LaunchActivityBattleEvent(baseEvent inEvent)
    {
        if (!BattlePrepareHelper.IsReadyForBattle(inEvent.BattleID))
            return;

        CanvasControl.Instance.ShowPanel<ConnectPanel>("UGuiPrefabs/ConnectPanel");
        if (ShareEventObj)
        {
            ShareEventObj.DynamicEvent = true;
            ShareEventObj.EventSceneSystem = false;
            ShareEventObj.SetEventID(inEvent.ID);
            ShareEventObj.DynamicAction(null);
            CanvasControl.Instance.HidePanel<BattleMenuPanel>();
        }
    }
}
