/*
 * Shows every achievement as a button in an NGUI grid and handles claiming a reward.
 * AchievementInit resizes the grid to the achievement count by cloning the MissionBoard row or
 * deleting the last rows, sorts the shared achievement list and binds button i to entry i. A claim
 * sends the achievement ID, reports the gained reward and copies the new totals into the save.
 * ReGetAchi then refreshes each achievement's Gift flag from the server and rebinds the buttons in
 * the list's current order.
 */
using System;
using UnityEngine;

public class Containt_Achievement : MonoBehaviour {
    private UIGrid myGrid;
    /// <summary>
    /// Template row that new rows are cloned from; it is itself one of the grid's children.
    /// </summary>
    private Transform myClone;

    void Awake() {
        Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init() {
        myGrid = transform.FindChild("Grid").GetComponent<UIGrid>();
        myClone = myGrid.transform.FindChild("MissionBoard");
    }

    #region Callback

    /// <summary>
    /// 設置成就
    /// </summary>
    public void AchievementInit() {
        // With no achievements the grid is hidden and its rows are left as they are.
        if (ManagerData.GameData.GetAllAchievement.Count <= 0) {
            myGrid.gameObject.SetActive(false);
            return;
        }

        myGrid.gameObject.SetActive(true);

        // A positive delta clones that many rows and a negative one deletes from the end: 12
        // achievements with 10 rows adds 2, while 8 achievements with 10 rows removes the last 2.
        int delta = ManagerData.GameData.GetAllAchievement.Count - myGrid.GetChildList().Count;
        if (delta >= 0) {
            for (int i = 0; i < delta; i++) {
                NGUITools.AddChild(myGrid.gameObject, myClone.gameObject);
            }
            myGrid.Reposition();
        } else {
            for (int i = 0; i < Mathf.Abs(delta); i++) {
                NGUITools.Destroy(myGrid.GetChildList()[myGrid.GetChildList().Count - 1].gameObject);
            }
            myGrid.Reposition();
        }

        // Sorting runs before binding, so the rows follow the sorted order of the shared list.
        Sort();

        for (int i = 0; i < myGrid.GetChildList().Count; i++) {
            Button_Achievement _btn = myGrid.GetChildList()[i].GetComponent<Button_Achievement>();
            _btn.AchievementInit(ManagerData.GameData.GetAllAchievement[i]);
        }
    }

    /// <summary>
    /// 領取成就
    /// </summary>
    /// <param name="_achiID"></param>
    public void GetAchiGift(int _achiID) {
        JSONObject send = new JSONObject();
        send.AddField("achiid", _achiID);
        ManagerConnect.Revision.DoGetAchiGift(send,
            _callback => {
                string func = "GetAchiGift";
                JSONObject result = ManagerInfo.CallbackCheck(func, _callback);

                if (result["hasError"].b) {
                    ManagerUI.GameUI.UI_Message.ButtonCount = 1;
                    ManagerUI.GameUI.UI_Message.BoardOpen(result["message"].str, true);
                    return;
                }

                string _tipMsg = string.Empty;
                // Only one reward kind is reported, tested in the order coin, crystal, then
                // points, as the new total minus the current one: a coin total of 500 with 800
                // reported shows ×300. Points are shown whenever coin and crystal are unchanged,
                // even if the difference is 0.
                if (ManagerSave.Player.PlayerCoin != _callback["finished"]["coin"].IntNum) {
                    _tipMsg = string.Format("獲得獎勵\n金幣 ×{0}",
                                _callback["finished"]["coin"].IntNum - ManagerSave.Player.PlayerCoin);
                    ManagerUI.GameUI.UI_Message.ButtonCount = 1;
                    ManagerUI.GameUI.UI_Message.BoardOpen(_tipMsg, true);
                }
                else if (ManagerSave.Player.PlayerCrystal != _callback["finished"]["crystal"].IntNum) {
                    _tipMsg = string.Format("獲得獎勵\n能量水晶 ×{0}",
                                _callback["finished"]["crystal"].IntNum - ManagerSave.Player.PlayerCrystal);
                    ManagerUI.GameUI.UI_Message.ButtonCount = 1;
                    ManagerUI.GameUI.UI_Message.BoardOpen(_tipMsg, true);
                }
                else {
                    _tipMsg = string.Format("獲得獎勵\n創意點數 ×{0}",
                                _callback["finished"]["points"].IntNum - ManagerSave.Player.PlayerCreative);
                    ManagerUI.GameUI.UI_Message.ButtonCount = 1;
                    ManagerUI.GameUI.UI_Message.BoardOpen(_tipMsg, true);
                }

                // The save is updated only after the message is built, because the differences
                // above need the old totals.
                ManagerSave.Player.PlayerCoin = _callback["finished"]["coin"].IntNum;
                ManagerSave.Player.PlayerCrystal = _callback["finished"]["crystal"].IntNum;
                ManagerSave.Player.PlayerCreative = _callback["finished"]["points"].IntNum;

                //update InspectPanel
                UGui.InspectPanel panel = UGui.CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
                if (panel != null)
                    panel.Refresh(true);
                ReGetAchi();
            }
        );
    }

    /// <summary>
    /// 重取成就
    /// </summary>
    private void ReGetAchi() {
        ManagerConnect.Info.GetFlagsAchievement(
            _callback => {
                int dbIndex = 0;
                int _achiID = 0;
                for (int i = 0; i < _callback["flags_achievement"].Count; i++) {
                    _achiID = _callback["flags_achievement"][i]["flags_achievement_id"].IntNum;
                    // Entries are matched by DataID; server IDs that are not in the save are
                    // skipped.
                    dbIndex = ManagerSave.Flags.AllAchievement.FindIndex(achi => achi.DataID == _achiID);
                    if (dbIndex >= 0) {
                        ManagerSave.Flags.AllAchievement[dbIndex].Gift = _callback["flags_achievement"][i]["flags_achievement_gift"].b;
                    }
                }

                for (int i = 0; i < myGrid.GetChildList().Count; i++) {
                    Button_Achievement _btn = myGrid.GetChildList()[i].GetComponent<Button_Achievement>();
                    _btn.AchievementInit(ManagerData.GameData.GetAllAchievement[i]);
                }
            }
        );
    }

    /// <summary>
    /// 排序
    /// </summary>
    private void Sort() {
        // An achievement with save data comes before one without unless its Gift is set, in which
        // case it goes after. Two without save data go by ascending ID. Two with save data put
        // Gift false before true, then the smaller MaxValue minus CurrentValue first, so a
        // remainder of 3 (10 minus 7) comes before 5.
        ManagerData.GameData.GetAllAchievement.Sort((baseAchievement x, baseAchievement y) => {
            int delta = 0;
            int giftOrder = 0;
            int xDB = ManagerSave.Flags.AllAchievement.FindIndex(achi => achi.DataID == x.ID);
            int yDB = ManagerSave.Flags.AllAchievement.FindIndex(achi => achi.DataID == y.ID);
            
            if(xDB >= 0 && yDB < 0) {
                if(ManagerSave.Flags.AllAchievement[xDB].Gift) {
                    return 1;
                }
                else {
                    return -1;
                }    
            }
            else if(xDB < 0 && yDB >= 0) {
                if(ManagerSave.Flags.AllAchievement[yDB].Gift) {
                    return -1;
                }
                else {
                    return 1;
                }
            }
            else if(xDB < 0 && yDB < 0) {
                return x.ID.CompareTo(y.ID);
            }

            giftOrder = ManagerSave.Flags.AllAchievement[xDB].Gift.CompareTo(ManagerSave.Flags.AllAchievement[yDB].Gift);
            if (giftOrder != 0) {
                return giftOrder;
            }

            int xTemp = x.MaxValue - ManagerSave.Flags.AllAchievement[xDB].CurrentValue;
            int yTemp = y.MaxValue - ManagerSave.Flags.AllAchievement[yDB].CurrentValue;

            
            delta = xTemp.CompareTo(yTemp);
            return delta;

        });
    }
    #endregion
}
