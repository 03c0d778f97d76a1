/*
 * Lists the player's equipment in a scrolling grid for the readiness screen and reports the picked
 * item to the readiness panel. A sort change sets mySort, relabels the shared sort button, sorts
 * the saved equipment list and then rebuilds the grid, which also selects the first row.
 * ReSetEquipList reads mySort to decide which stat each row shows, so mySort must be set before it
 * runs. Init, run from Awake, must come before any public method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Container_Readiness : MonoBehaviour {
    private UIScrollView myScrollview;
    private UIDragScrollView myDragScroll;
    private GridManager myGrid;
    /// <summary>
    /// Sort kind from 0 to 5, matching the labels in DoSort; only 2, 3 and 4 make rows show a stat
    /// value.
    /// </summary>
    private int mySort;
    private Color32 shdowColor = new Color32(80, 80, 80, 255);
    private List<unitEquip> tempEquips = new List<unitEquip>();
    
	void Awake () {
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

    /// <summary>
    /// Returns the scroll view to the top by zeroing the clip offset and the panel's local y,
    /// keeping its x.
    /// </summary>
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

        // Equips is copied in the order SortEquip left it, so row i shows tempEquips[i].
        foreach (var equip in ManagerSave.Player.Equips) {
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

        // When every row fits within DragCount, dragging is switched off and the shared scroll bar
        // is reset to 0; otherwise the shared scroll bar is attached to this scroll view.
        if (myGrid.Grid_List.GetChildList().Count <= myGrid.DragCount) {
            myDragScroll.enabled = false;
            ManagerUI.GameUI.UI_ScrollBar.value = 0;
        } else {
            myScrollview.verticalScrollBar = ManagerUI.GameUI.UI_ScrollBar;
            myDragScroll.enabled = true;
        }

        ReSetInfo();
    }

    /// <summary>
    /// 重設資訊
    /// </summary>
    public void ReSetInfo() {
        // Selects the first row; with no equipment only the hidden template row is left, and
        // it is not selected.
        if (tempEquips.Count == 0)
            return;
        UIToggle toggle = myGrid.Grid_List.GetChildList()[0].GetComponent<UIToggle>();
        toggle.Set(true);
    }

    #region Callback

    /// <summary>
    /// 設置排序
    /// </summary>
    public void InitSort() {
        mySort = SortHelper.GetSortKind(ESortType.SortEquip);
        DoSort(mySort);
    }

    /// <summary>
    /// 更改排序
    /// </summary>
    public void ChangeSort() {
        mySort = SortHelper.GetSortKind(ESortType.SortEquip);

        // The stored kind is read again rather than taken from mySort, then stepped with
        // wraparound: 5 becomes 0, and 2 becomes 3.
        mySort++;
        if (mySort > 5)
            mySort = 0;

        DoSort(mySort);
    }

    /// <summary>
    /// 執行排序
    /// </summary>
    /// <param name="_sort"></param>
    private void DoSort(int _sort) {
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

        // DoSort does not change mySort itself; callers set it first so the rebuilt rows show the
        // matching stat.
        ManagerSave.Player.SortEquip(_sort);

        ReSetEquipList();
    }

    /// <summary>
    /// 裝備觸發
    /// </summary>
    /// <param name="_toggle"></param>
    public void ChooseEquip(UIToggle _toggle) {
        // Only the toggle being switched on is handled, so deselecting the previous row does not
        // send a second choice.
        if (!_toggle.value)
            return;
        ChildBoard child = _toggle.GetComponent<ChildBoard>();
        ManagerUI.GameUI.Ins_Readiness.SetEquip(child.UUID);
    }

    /// <summary>
    /// 顯示最愛Lock
    /// </summary>
    /// <param name="_uuid"></param>
    public void ShowFavorite(string _uuid) {
        // Scans the grid rows and changes only the first row whose UUID matches; with no match
        // nothing happens.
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
