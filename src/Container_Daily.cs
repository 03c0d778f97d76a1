using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Daily login rewards, seven days a page: the page holding today, with days already taken
/// marked.
/// </summary>
public class Container_Daily : MonoBehaviour {
    private const int ShowCount = 7;
    private GridManager myGrid;

    void Awake() {
        myGrid = GetComponentInChildren<GridManager>();
    }

    /// <summary>
    /// 初次開啟: the player info is fetched again so the day index is today's; the callback runs
    /// even when the request fails, with the saved values.
    /// </summary>
    public IEnumerator FormInit(Action _initDone) {
        bool isReady = false;
        ManagerConnect.Info.DoGetPlayerInfo(new JSONObject(), _callback => {
            if (ManagerInfo.ServerCallbackCheck("GetPlayerInfo", _callback))
                ManagerSave.GameSave.SetPlayerInfo(_callback);
            isReady = true;
        });
        while (!isReady) {
            yield return 0;
        }
        _initDone.Invoke();
    }

    /// <summary>
    /// 設置每日獎勵: DailyIndex is 1-based, so day 7 is still on the first page (days 1 to 7).
    /// </summary>
    public void ReSetForm() {
        int today = ManagerSave.Player.DailyIndex;
        baseDaily daily = ManagerData.GameData.AllDaily.Find(x => x.ID == ManagerSave.Player.DailyTableID);
        int start = Mathf.Max(today - 1, 0) / ShowCount * ShowCount;
        int count = daily.DailyGift == null ? 0 : Mathf.Clamp(daily.DailyGift.Count - start, 0, ShowCount);

        myGrid.Create_Child(count);
        for (int i = 0; i < count; i++) {
            baseElement gift = daily.DailyGift[start + i];
            int day = start + i + 1;
            ChildBoard child = myGrid.Grid_List.GetChildList()[i].GetComponentInChildren<ChildBoard>();
            child.SetData(gift.DataID, gift.Kind, false);
            child.SetMsg(day == today ? "今天" : string.Format("第{0}天", day));
            child.numLabel.text = "X" + gift.CheckValue;
            child.numLabel.gameObject.SetActive(true);
            // Days before today were already received.
            if (day < today)
                child.ShowLock();
            else
                child.HideLock();
        }
    }
}
