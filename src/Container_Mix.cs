/*
 * Builds the mixing board's recipe list and sends make requests. FormInit waits for the
 * unlocked-recipe flags, then DoSort copies the Mix table, orders it by the stored mode and fills
 * the grid; ChangeSort steps that mode and sorts again. SetMakerCount finds the toggled row, works
 * out how many can be made and opens the count dialog with DoMakerMix as its action, passing the
 * chosen recipe through makeMix. DoMakerMix sends the request and applies the reply's used stacks,
 * made stacks and coin total to the save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGui;

/// <summary>
/// Recipe list of the mixing board: every recipe of the Mix table (locked ones shown unknown),
/// sorted, and the make count chosen in the scroll-bar dialog.
/// </summary>
public class Container_Mix : MonoBehaviour {
    /// <summary>
    /// Sort modes stored under ESortType.SortMix; ChangeSort cycles 0, 1, 2 and back to 0, so the
    /// order of these values sets the cycle.
    /// </summary>
    private const int MixSort_ID = 0;
    private const int MixSort_Favorite = 1;
    private const int MixSort_Unlock = 2;

    private UIScrollView myScrollview;
    private UIDragScrollView myDragScroll;
    private GridManager myGrid;
    private int mySort;
    /// <summary>
    /// Set by SetMakerCount and read by DoMakerMix and its reply callback for the recipe ID and
    /// name.
    /// </summary>
    private baseMix makeMix;            //製作中的配方
    private List<baseMix> tempMixs = new List<baseMix>();

    void Awake() {
        myScrollview = GeneralUtility.GetTypeInChildren<UIScrollView>(transform, "Scroll View");
        myDragScroll = GeneralUtility.GetTypeInChildren<UIDragScrollView>(transform, "Container");
        myGrid = GetComponent<GridManager>();
    }

    /// <summary>
    /// 初次開啟: the unlocked recipes are fetched again before the list is built.
    /// </summary>
    public IEnumerator FormInit(Action _initDone) {
        bool isReady = false;
        // The flags decide which recipes can be made, so sorting waits until the callback sets
        // isReady; the loop yields one frame per check.
        ManagerSave.Flags.RefreshMixtableFlags(() => { isReady = true; });
        while (!isReady) {
            yield return 0;
        }
        mySort = SortHelper.GetSortKind(ESortType.SortMix);
        DoSort();
        _initDone.Invoke();
    }

    /// <summary>
    /// 更改排序: one step from the stored mode, wrapping after MixSort_Unlock.
    /// </summary>
    public void ChangeSort() {
        // Steps from the stored value rather than mySort, e.g. stored 2 (Unlock) gives 3, which
        // wraps to 0 (ID).
        mySort = SortHelper.GetSortKind(ESortType.SortMix) + 1;
        if (mySort > MixSort_Unlock)
            mySort = MixSort_ID;
        SortHelper.SetSortKind(ESortType.SortMix, mySort);
        DoSort();
    }

    void DoSort() {
        UILabel l = ManagerUI.GameUI.UI_Button_Sort.GetComponentInChildren<UILabel>();
        l.text = mySort == MixSort_Favorite ? "最愛" : mySort == MixSort_Unlock ? "已解鎖" : "編號";

        // A copy, so sorting does not reorder the list the table returns.
        tempMixs = new List<baseMix>(ManagerData.GameData.GetMix());
        // Favourite or unlocked recipes come first in those modes; ties keep the ID order.
        tempMixs.Sort((x, y) => {
            int delta = 0;
            // Comparing y's Contains with x's puts true first: x a favourite and y not gives
            // false.CompareTo(true) = -1, so x sorts ahead.
            if (mySort == MixSort_Favorite)
                delta = ManagerSave.Player.FavoriteMixs.Contains(y.ID).CompareTo(ManagerSave.Player.FavoriteMixs.Contains(x.ID));
            else if (mySort == MixSort_Unlock)
                delta = ManagerSave.Flags.MixtableFlags.Contains(y.ID).CompareTo(ManagerSave.Flags.MixtableFlags.Contains(x.ID));
            return delta != 0 ? delta : x.ID.CompareTo(y.ID);
        });

        myGrid.Create_Child(tempMixs.Count);
        myGrid.Set_Child(tempMixs);

        // Each sort returns the view to its top: the panel's y, its clip offset and the scroll bar
        // are all zeroed together.
        Vector2 temp = myScrollview.transform.localPosition;
        temp.y = 0;
        myScrollview.transform.localPosition = temp;
        myScrollview.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        ManagerUI.GameUI.UI_ScrollBar.value = 0;
        // With no more rows than DragCount the list fits, so dragging is turned off and the scroll
        // bar is not attached.
        if (myGrid.Grid_List.GetChildList().Count <= myGrid.DragCount) {
            myDragScroll.enabled = false;
        } else {
            myScrollview.verticalScrollBar = ManagerUI.GameUI.UI_ScrollBar;
            myDragScroll.enabled = true;
        }
    }

    /// <summary>
    /// 設定製作數量: the toggled recipe is read from the grid; the dialog's maximum is what the
    /// coins and every material allow, e.g. 500 coins at 100 with 7 of a material needing 2 gives 3.
    /// </summary>
    public void SetMakerCount() {
        makeMix = null;
        foreach (Transform child in myGrid.Grid_List.GetChildList()) {
            UIToggle toggle = child.GetComponentInChildren<UIToggle>();
            // The first active row with its toggle on wins; inactive rows are skipped even when
            // their toggle is still on.
            if (toggle != null && toggle.value && child.gameObject.activeSelf) {
                makeMix = ManagerData.GameData.GetMix(child.GetComponentInChildren<ChildBoard>().MixID);
                break;
            }
        }
        // A locked recipe can be toggled in the list but not made.
        if (makeMix == null || makeMix.IsEmpty || !ManagerSave.Flags.MixtableFlags.Contains(makeMix.ID)) {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("請選擇合成物品", true);
            return;
        }

        // Integer division floors, e.g. 550 coins at 100 gives 5; a free recipe starts from 9999,
        // so only its materials limit it.
        int count = makeMix.Price > 0 ? ManagerSave.Player.PlayerCoin / makeMix.Price : 9999;
        foreach (baseElement mat in makeMix.Materials) {
            int owned = mat.Kind == E_OwnerKind.Item ? ManagerSave.Player.FindItemCount(mat.DataID)
                : ManagerSave.Player.FindMaterialCount(mat.DataID);
            // A material needing 0 is skipped, which keeps the division below from dividing by
            // zero.
            if (mat.CheckValue > 0)
                count = System.Math.Min(count, owned / mat.CheckValue);
        }
        if (count <= 0) {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("合成素材不足", true);
            return;
        }

        ManagerUI.GameUI.UI_ScrollbarMessage.SetTipTitle("製作數量");
        // The slider is bounded by count; DoMakerMix reads the chosen value as TipNum.
        ManagerUI.GameUI.UI_ScrollbarMessage.SetSliderStep(count);
        ManagerUI.GameUI.UI_ScrollbarMessage.BoardOpen(new Action[] { DoMakerMix });
    }

    /// <summary>
    /// Reached from the count dialog; the count is read before the dialog closes.
    /// </summary>
    void DoMakerMix() {
        JSONObject send = new JSONObject();
        send.AddField("mixid", makeMix.ID);
        send.AddField("mixcount", ManagerUI.GameUI.UI_ScrollbarMessage.TipNum);
        send.AddField("mixfinish", true);
        ManagerUI.GameUI.UI_ScrollbarMessage.BoardClose();

        ManagerConnect.Item.DoMakerMix(send, _callback => {
            JSONObject recieve = ManagerInfo.CallbackCheck("MakerMix", _callback);
            if (recieve["hasError"].b) {
                ManagerUI.GameUI.UI_Message.BoardOpen(recieve["message"].str, 1, Tips.eTipButton.OKnCancel,
                    ManagerUI.GameUI.UI_Message.BoardClose);
                return;
            }
            // Used stacks: a positive surplusNum is the remaining count, otherwise the stack is gone.
            JSONObject used = _callback["materials"];
            for (int i = 0; i < used.Count; i++) {
                string uuid = used[i]["uuid"].str;
                int left = used[i]["surplusNum"].IntNum;
                // Kind arrives as an int and is cast to E_OwnerKind; an equip is removed whatever
                // its surplusNum, and any other kind changes nothing.
                switch ((E_OwnerKind)used[i]["kind"].IntNum) {
                    case E_OwnerKind.Equip:
                        ManagerSave.GameSave.DecEquip(uuid);
                        break;
                    case E_OwnerKind.Item:
                        if (left > 0) ManagerSave.GameSave.UpdateItem(uuid, left); else ManagerSave.GameSave.DecItem(uuid);
                        break;
                    case E_OwnerKind.Material:
                        if (left > 0) ManagerSave.GameSave.UpdateMaterial(uuid, left); else ManagerSave.GameSave.DecMaterial(uuid);
                        break;
                }
            }
            // Made entries carry the new stack total, so an owned stack is updated, a new one added.
            JSONObject finished = _callback["finished"];
            // AddEquips is given the whole finished object, not just its equips array.
            if (finished["equips"].Count > 0)
                ManagerSave.GameSave.AddEquips(finished);
            for (int i = 0; i < finished["items"].Count; i++) {
                JSONObject item = finished["items"][i];
                if (ManagerSave.Player.CheckItem(item["item_uuid"].str))
                    ManagerSave.GameSave.UpdateItem(item["item_uuid"].str, item["item_count"].IntNum);
                else
                    ManagerSave.GameSave.AddItem(item);
            }
            for (int i = 0; i < finished["materials"].Count; i++) {
                JSONObject mat = finished["materials"][i];
                if (ManagerSave.Player.CheckMaterial(mat["material_uuid"].str))
                    ManagerSave.GameSave.UpdateMaterial(mat["material_uuid"].str, mat["material_count"].IntNum);
                else
                    ManagerSave.GameSave.AddMaterial(mat);
            }
            // The coin total is replaced by the reply's value, not reduced locally.
            ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;

            // An open InspectPanel is refreshed; when none is open this step is skipped.
            InspectPanel panel = CanvasControl.Instance.FindPanel<InspectPanel>();
            if (panel != null)
                panel.Refresh(true);

            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            // makeMix is read when the reply arrives, so the name shown is that of the recipe held
            // at that moment.
            ManagerUI.GameUI.UI_Message.BoardOpen(string.Format("{0} 製作完成", makeMix.Name), true);
        });
    }
}
