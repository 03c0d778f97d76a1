/*
 * Builds the list of equipment that can be consumed to reinforce the currently chosen equipment,
 * and tracks which items the player has picked. ReSetEquipList clears the picks and recomputes the
 * per-item price. ChooseEquip keeps the picked UUIDs, the total recovered experience and the total
 * cost in step and pushes them to the panel. DoReinforce checks the picks, sends them to the
 * server and, on success, applies the result and rebuilds the list. The sort callbacks read the
 * same stored equipment sort kind and use the same sort button as the readiness list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Container_Reinforce : MonoBehaviour {
    private UIScrollView myScrollview;
    private UIDragScrollView myDragScroll;
    private GridManager myGrid;
    private int mySort;

    private int recoverExp;             //在原素材立可獲得經驗值
    private int reinforceCost;          //強化需要金額
    /// <summary>
    /// Price per consumed item, taken from the chosen equipment's star and level; the total cost is
    /// this times the number of picks.
    /// </summary>
    private int baseCost;

    private List<unitEquip> tempEquips = new List<unitEquip>();
    /// <summary>
    /// UUIDs of the picked materials, at most 10, with no duplicates.
    /// </summary>
    private List<string> recoverEquips = new List<string>();

    void Awake() {
        Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init() {
        myScrollview = GeneralUtility.GetTypeInChildren<UIScrollView>(transform, "Scroll View");
        myDragScroll = GeneralUtility.GetTypeInChildren<UIDragScrollView>(transform, "Container");
        myGrid = GetComponent<GridManager>();
    }

    public void InitVector() {
        UIPanel panelScrollView = myScrollview.GetComponent<UIPanel>();
        panelScrollView.clipOffset = Vector2.zero;
        Vector2 temp = panelScrollView.transform.localPosition;
        temp.y = 0;
        panelScrollView.transform.localPosition = temp;
    }

    /// <summary>
    /// 設置裝備
    /// </summary>
    public void ReSetEquipList() {
        InitVector();

        tempEquips.Clear();
        recoverEquips.Clear();
        // Each rebuild drops every pick, so the running totals start again from zero.
        recoverExp = 0;
        reinforceCost = 0;
        baseCost = ManagerData.GameData.GetStarPrice(ManagerUI.GameUI.Ins_Reinforce.ChooseEquip.Star, ManagerUI.GameUI.Ins_Reinforce.ChooseEquip.Level);

        // The chosen equipment itself and any item with a nonzero CharacterID are left out, so
        // neither can be picked as material.
        foreach (var equip in ManagerSave.Player.Equips) {
            if (equip.UUID == ManagerUI.GameUI.Ins_Reinforce.ChooseEquip.UUID)
                continue;
            if (equip.CharacterID != 0)
                continue;
            tempEquips.Add(equip);
        }

        myGrid.Create_Child(tempEquips.Count);
        myGrid.Set_Child(tempEquips);

        for (int i = 0; i < tempEquips.Count; i++) {
            ChildBoard child = myGrid.Grid_List.GetChildList()[i].gameObject.GetComponent<ChildBoard>();
            switch (mySort) {
                case 2:
                    child.SetMsg(tempEquips[i].FinalAtk.ToString());
                    break;
                case 3:
                    child.SetMsg(tempEquips[i].FinalDef.ToString());
                    break;
                case 4:
                    child.SetMsg(tempEquips[i].FinalHP.ToString());
                    break;
            }
        }

        // The shared scroll bar is reset in both cases; it is attached to this scroll view only
        // when the rows exceed DragCount.
        ManagerUI.GameUI.UI_ScrollBar.value = 0;
        if (myGrid.Grid_List.GetChildList().Count <= myGrid.DragCount) {
            myDragScroll.enabled = false;
        } else {
            myScrollview.verticalScrollBar = ManagerUI.GameUI.UI_ScrollBar;
            myDragScroll.enabled = true;
        }
    }

    #region Callback
    /// <summary>
    /// 初始化排序
    /// </summary>
    public void InitSort() {
        mySort = SortHelper.GetSortKind(ESortType.SortEquip);
        DoSort(mySort);
    }

    /// <summary>
    /// 更改排序
    /// </summary>

    public void ChangeSort() {
        // The stored kind plus one, with 5 wrapping to 0.
        mySort = SortHelper.GetSortKind(ESortType.SortEquip);

        mySort++;
        if (mySort > 5)
            mySort = 0;

        DoSort(mySort);
    }

    /// <summary>
    /// 執行排序
    /// </summary>
    /// <param name="_sort"></param>
    void DoSort(int _sort) {
        UILabel l = ManagerUI.GameUI.UI_Button_Sort.GetComponentInChildren<UILabel>();

        switch (_sort) {
            case 0:
                l.text = "星等";
                break;
            case 1:
                l.text = "最愛";
                break;
            case 2:
                l.text = "攻擊力";
                break;
            case 3:
                l.text = "防禦力";
                break;
            case 4:
                l.text = "生命";
                break;
            case 5:
                l.text = "屬性";
                break;
        }
        // The saved list is sorted first so the rebuilt rows follow the new order.
        ManagerSave.Player.SortEquip(_sort);
        ReSetEquipList();
    }

    /// <summary>
    /// 選擇裝備觸發
    /// </summary>
    /// <param name="_toggle"></param>
    public void ChooseEquip(UIToggle _toggle) {
        ChildBoard child = _toggle.GetComponent<ChildBoard>();
        unitEquip equip;

        // A pick is refused by switching the toggle back off when the row has no UUID, the item is
        // a favorite, or 10 items are already picked. A refused UUID was never added, so if
        // switching the toggle off calls this method again, the deselect branch finds nothing to
        // remove.
        if (_toggle.value) {
            if (string.IsNullOrEmpty(child.UUID)) {
                _toggle.Set(false);
                return;
            }
            if (ManagerSave.Player.FavoriteEquips.Contains(child.UUID)) {
                _toggle.Set(false);
                ManagerUI.GameUI.UI_Message.ButtonCount = 1;
                ManagerUI.GameUI.UI_Message.BoardOpen("此為最愛的裝備", true);
                return;
            }

            if (recoverEquips.Count >= 10) {
                _toggle.Set(false);
                return;
            }

            // The Contains check keeps a repeated on event from adding the same item's experience
            // twice.
            if (!recoverEquips.Contains(child.UUID)) {
                recoverEquips.Add(child.UUID);
                equip = ManagerSave.Player.FindEquip(child.UUID);
                recoverExp += equip.RecoverExp;
            }
        }
        else {
            if (string.IsNullOrEmpty(child.UUID))
                return;
            if (recoverEquips.Contains(child.UUID)) {
                recoverEquips.Remove(child.UUID);
                equip = ManagerSave.Player.FindEquip(child.UUID);
                recoverExp -= equip.RecoverExp;
            }
        }

        // Cost is recomputed from the count, not accumulated: with baseCost 200 and three picks it
        // is 600.
        reinforceCost = baseCost * recoverEquips.Count;

        ManagerUI.GameUI.Ins_Reinforce.SetCost(reinforceCost);
        ManagerUI.GameUI.Ins_Reinforce.SetCount(recoverEquips.Count);
        ManagerUI.GameUI.Ins_Reinforce.SetRecover(recoverExp);
    }

    /// <summary>
    /// 做強化裝備
    /// </summary>
    public void DoReinforce() {
        // Checks run in order: no picks, target at MaxLevel, then cost above the player's coin.
        // Each failure shows one message and sends nothing.
        if (recoverEquips.Count <= 0) {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("請選擇強化的原料", true);
            return;
        }
        if (ManagerUI.GameUI.Ins_Reinforce.ChooseEquip.Level >= ManagerUI.GameUI.Ins_Reinforce.ChooseEquip.MaxLevel) {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("裝備已達上限等級", true);
            return;
        }
        if (reinforceCost > ManagerSave.Player.PlayerCoin) {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("進化素材不足", true);
            return;
        }

        JSONObject send = new JSONObject();

        // The payload is the target's UUID under equipuuid and the picked UUIDs as an array under
        // equips.
        send.AddField("equipuuid", ManagerUI.GameUI.Ins_Reinforce.ChooseEquip.UUID);
        send.AddField("equips", new JSONObject(JSONObject.Type.ARRAY));
        for (int i = 0; i < recoverEquips.Count; i++) {
            send["equips"].Add(recoverEquips[i]);
        }

        ManagerConnect.Item.DoReinforce(send,
            _callback => {
                string func = "Reinforce";
                JSONObject recieve = ManagerInfo.CallbackCheck(func, _callback);

                if (recieve["hasError"].b) {
                    ManagerUI.GameUI.UI_Message.BoardOpen(recieve["message"].str, 1,
                        Tips.eTipButton.OKnCancel,
                        ManagerUI.GameUI.UI_Message.BoardClose);
                    return;
                }
                
                // The updated target comes from the response's equip field, and each UUID in the
                // response's equips array is removed from the save, so the server's list decides
                // what is consumed.
                ManagerSave.GameSave.UpdateEquip(_callback["equip"]);
                for (int i = 0; i < _callback["equips"].Count; i++) {
                    ManagerSave.GameSave.DecEquip(_callback["equips"][i].str);
                }

                ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;
                UGui.InspectPanel panel = UGui.CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
                if (panel != null)
                    panel.Refresh(true);

                // The panel is set to the same target before the list is rebuilt. The rebuild then
                // clears all picks and recomputes baseCost from ChooseEquip.
                ManagerUI.GameUI.Ins_Reinforce.SetEquip(ManagerUI.GameUI.Ins_Reinforce.ChooseEquip.UUID);

                //update myself
                this.ReSetEquipList();
                ManagerUI.GameUI.Ins_Reinforce.UpFX.Play();
            });
    }

    /// <summary>
    /// 顯示最愛Lock
    /// </summary>
    /// <param name="_uuid"></param>
    public void ShowFavorite(string _uuid) {
        // Changes only the first grid row whose UUID matches; nothing happens when none matches.
        for (int i = 0; i < myGrid.Grid_List.GetChildList().Count; i++) {
            ChildBoard child = myGrid.Grid_List.GetChildList()[i].GetComponent<ChildBoard>();
            if (child.UUID == _uuid) {
                child.ShowLock();
                return;
            }
        }
    }

    /// <summary>
    /// 隱藏最愛Lock
    /// </summary>
    /// <param name="_uuid"></param>
    public void HideFavorite(string _uuid) {
        for (int i = 0; i < myGrid.Grid_List.GetChildList().Count; i++) {
            ChildBoard child = myGrid.Grid_List.GetChildList()[i].GetComponent<ChildBoard>();
            if (child.UUID == _uuid) {
                child.HideLock();
                return;
            }
        }
    }
    #endregion
}
