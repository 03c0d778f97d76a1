using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mission list of one tab, grown or shrunk from its template row like the achievement list.
/// </summary>
public class Container_DayMission : MonoBehaviour {
    private UIGrid myGrid;
    private Transform myClone;

    void Awake() {
        myGrid = transform.FindChild("Grid").GetComponent<UIGrid>();
        // The template row is itself a grid child and is reused as the first row.
        myClone = myGrid.transform.FindChild("MissionBoard");
    }

    /// <summary>
    /// 改變任務列表: _idx is the tab number (1 to 4), which is the mission kind as in the quest
    /// tracker; missions the player has, unfinished first, then by ID.
    /// </summary>
    public void ChangeList(int _idx) {
        List<unitMission> missions = new List<unitMission>();
        ManagerSave.Flags.GetMissionByKind(_idx, ref missions);
        missions.Sort((x, y) => {
            int delta = (x.Step == 1).CompareTo(y.Step == 1);
            return delta != 0 ? delta : x.ID.CompareTo(y.ID);
        });

        myGrid.gameObject.SetActive(missions.Count > 0);
        if (missions.Count <= 0)
            return;

        int delta0 = missions.Count - myGrid.GetChildList().Count;
        for (int i = 0; i < delta0; i++) {
            NGUITools.AddChild(myGrid.gameObject, myClone.gameObject);
        }
        for (int i = 0; i < -delta0; i++) {
            NGUITools.Destroy(myGrid.GetChildList()[myGrid.GetChildList().Count - 1 - i].gameObject);
        }
        myGrid.Reposition();

        List<Transform> rows = myGrid.GetChildList();
        for (int i = 0; i < missions.Count; i++) {
            baseMission data = ManagerData.GameData.GetMission(missions[i].ID);
            // Step 1 means finished; the count is capped at the requested amount, e.g. "3/3".
            GeneralUtility.GetTypeInChildren<UILabel>(rows[i], "Label").text = data.Name;
            GeneralUtility.GetTypeInChildren<UILabel>(rows[i], "About").text = data.Description;
            GeneralUtility.GetTypeInChildren<UILabel>(rows[i], "Num").text = missions[i].Step == 1 ? "完成"
                : string.Format("{0}/{1}", System.Math.Min(missions[i].MissionCount, data.MissionRequestCount), data.MissionRequestCount);
        }
    }
}
