/*
 * Runs the bag form's four tabs: equipment, items, materials and a shop list that is built empty.
 * ChangeList rewires the shared sort and done buttons for the tab, then InitSort loads the saved
 * sort kinds. DoSort sorts the save data, labels the sort button and calls SetAllList, which
 * rebuilds every grid, clears the tab's new marks and shows the chosen list. Selling runs through
 * SetUUID, the tab's done handler and a server request; its reply updates the save and rebuilds
 * the lists through ChangeList.
 */
using UnityEngine;

using UGui;
public class Container_Bag : MonoBehaviour {
    /// <summary>
    /// Tab count; Init needs at least this many scroll views, and grid, tween and sort slots are
    /// indexed by tab number minus one.
    /// </summary>
    private const int ScrollCount = 4;

    /// <summary>
    /// Equipment sort kinds, cycled by ChangeSort from 0 to 5 and wrapping back to 0.
    /// </summary>
    private const int EquipSort_Star = 0;
    private const int EquipSort_Favorite = 1;
    private const int EquipSort_Atk = 2;
    private const int EquipSort_Def = 3;
    private const int EquipSort_Hp = 4;
    private const int EquipSort_Element = 5;

    /// <summary>
    /// Item sort kinds, cycled from 0 to 3.
    /// </summary>
    private const int ItemSort_Star = 0;
    private const int ItemSort_Favorite = 1;
    private const int ItemSort_Atk = 2;
    private const int ItemSort_Defend = 3;

    private UIScrollView[] myScrollview;
    private UIDragScrollView myDragScroll;
    private GridManager[] myGrid = new GridManager[ScrollCount];
    private TweenAlpha[] ScrollAlpha = new TweenAlpha[ScrollCount];
    /// <summary>
    /// Current sort kind per tab; only slots 0 and 1 ever take non-zero values.
    /// </summary>
    private int[] mySort = new int[ScrollCount];

    private int sellCount;
    private int nowIndex;
    /// <summary>
    /// UUID of the last entry whose toggle turned on; every SetAllList empties it, so each rebuild
    /// drops the selection.
    /// </summary>
    private string sellUUID = string.Empty;

    #region 生命週期
    void Awake (){
		Init();
	}

	void Init (){
		myScrollview = GetComponentsInChildren<UIScrollView> ();
		myDragScroll = GeneralUtility.GetTypeInChildren<UIDragScrollView>(transform,"Container");

		myGrid[0] = myScrollview[0].GetComponent<GridManager>();
		myGrid[1] = myScrollview[1].GetComponent<GridManager>();
		myGrid[2] = myScrollview[2].GetComponent<GridManager>();
		myGrid[3] = myScrollview[3].GetComponent<GridManager>();

		ScrollAlpha [0] = myScrollview[0].GetComponent<TweenAlpha> ();
		ScrollAlpha [1] = myScrollview[1].GetComponent<TweenAlpha> ();
		ScrollAlpha [2] = myScrollview[2].GetComponent<TweenAlpha> ();
		ScrollAlpha [3] = myScrollview[3].GetComponent<TweenAlpha> ();
	}
    #endregion
    #region 顯示收藏和隱藏收藏
    /// <summary>
    /// Finds the first child in the equip grid (0) or item grid (1) with that UUID and shows its
    /// lock mark; other kinds and unmatched UUIDs do nothing.
    /// </summary>
    public void ShowFavorite(string _uuid, E_OwnerKind _kind){
		switch (_kind){
		case E_OwnerKind.Equip:
			for (int i = 0; i < myGrid [0].Grid_List.GetChildList ().Count; i++) {
				ChildBoard _child = myGrid [0].Grid_List.GetChildList () [i].GetComponent<ChildBoard>();
				if (_child.UUID == _uuid) {
					_child.ShowLock ();
					return;
				}
			}
			break;
		case E_OwnerKind.Item:
			for (int i = 0; i < myGrid [1].Grid_List.GetChildList ().Count; i++) {
				ChildBoard _child = myGrid [1].Grid_List.GetChildList () [i].GetComponent<ChildBoard>();
				if (_child.UUID == _uuid) {
					_child.ShowLock ();
					return;
				}
			}
			break;
		}
	}
	/// <summary>
	/// Same search as ShowFavorite, but hides the lock mark.
	/// </summary>
	public void HideFavorite(string _uuid, E_OwnerKind _kind){
		switch (_kind){
		case E_OwnerKind.Equip:
			for (int i = 0; i < myGrid [0].Grid_List.GetChildList ().Count; i++) {
				ChildBoard _child = myGrid [0].Grid_List.GetChildList () [i].GetComponent<ChildBoard>();
				if (_child.UUID == _uuid) {
					_child.HideLock ();
					return;
				}
			}
			break;
		case E_OwnerKind.Item:
			for (int i = 0; i < myGrid [1].Grid_List.GetChildList ().Count; i++) {
				ChildBoard _child = myGrid [1].Grid_List.GetChildList () [i].GetComponent<ChildBoard>();
				if (_child.UUID == _uuid) {
					_child.HideLock ();
					return;
				}
			}
			break;
		}
	}
    #endregion
    #region 道具、裝備和材料
    public void ChangeList(int _idx){
		nowIndex = _idx;
		// Handlers are set to null before adding, so each button holds only this tab's handler.
		// Tab 1 sells equipment directly, tabs 2 and 3 first ask for a count, and tab 4 has no
		// done handler. Tabs 3 and 4 get no sort handler.
		switch(nowIndex){
		case 1:
			ManagerUI.GameUI.UI_Boad.TitleAddBox [2].alpha = 1;
			ManagerUI.GameUI.UI_Button_Sort.Pressed = null;
			ManagerUI.GameUI.UI_Button_Sort.Pressed += ChangeSort;
			ManagerUI.GameUI.UI_Button_Done.Pressed = null;
			ManagerUI.GameUI.UI_Button_Done.Pressed += SellEquip;
			break;
		case 2:
			ManagerUI.GameUI.UI_Boad.TitleAddBox [2].alpha = 1;
			ManagerUI.GameUI.UI_Button_Sort.Pressed = null;
			ManagerUI.GameUI.UI_Button_Sort.Pressed += ChangeSort;
			ManagerUI.GameUI.UI_Button_Done.Pressed = null;
			ManagerUI.GameUI.UI_Button_Done.Pressed += SetSellCount;
			break;
		case 3:
			ManagerUI.GameUI.UI_Boad.TitleAddBox [2].alpha = 0;
			ManagerUI.GameUI.UI_Button_Sort.Pressed = null;
			ManagerUI.GameUI.UI_Button_Done.Pressed = null;
			ManagerUI.GameUI.UI_Button_Done.Pressed += SetSellCount;
			break;
		case 4:
			ManagerUI.GameUI.UI_Boad.TitleAddBox [2].alpha = 0;
			ManagerUI.GameUI.UI_Button_Sort.Pressed = null;
			ManagerUI.GameUI.UI_Button_Done.Pressed = null;
			break;
		}

		// Rebuilding runs through InitSort, DoSort and SetAllList, so every tab switch rebuilds
		// all four grids.
		myDragScroll.scrollView = myScrollview [_idx - 1];
		InitSort ();
	}

	private void SetAllList(){
		sellUUID = string.Empty;
		sellCount = 0;
		//equip
		myGrid[0].Create_Child (ManagerSave.Player.Equips.Count);
		myGrid [0].Set_Child (ManagerSave.Player.Equips);
		for (int i = 0; i < ManagerSave.Player.Equips.Count; i++) {
			var _child = myGrid [0].Grid_List.GetChildList () [i].GetComponent<ChildBoard> ();
			// Under attack, defence or HP sort, each equip child shows that stat, with child i
			// paired with Equips[i]; other sort kinds set no message.
			switch(mySort[0]){
			case EquipSort_Atk:
				_child.SetMsg (ManagerSave.Player.Equips[i].FinalAtk.ToString());
				break;
			case EquipSort_Def:
				_child.SetMsg (ManagerSave.Player.Equips[i].FinalDef.ToString());
				break;
			case EquipSort_Hp:
				_child.SetMsg (ManagerSave.Player.Equips[i].FinalHP.ToString());
				break;
			}
		}

		//item
		myGrid [1].Create_Child (ManagerSave.Player.Items.Count);
		myGrid [1].Set_Child (ManagerSave.Player.Items);

		//material
		myGrid [2].Create_Child (ManagerSave.Player.Materials.Count);
		myGrid [2].Set_Child (ManagerSave.Player.Materials);

		//shop
		myGrid[3].Create_Child (0);

		// Only the shown tab's new marks are cleared.
		switch(nowIndex){
		case 1:
			ManagerSave.Player.ClearNewEquips ();
			break;
		case 2:
			ManagerSave.Player.ClearNewItems ();
			break;
		case 3:
			ManagerSave.Player.ClearNewMaterials ();
			break;
		case 4:
			ManagerSave.Player.ClearNewShopItems ();
			break;
		}

		// Same show-and-fade step as the album: the chosen list returns to its top, and dragging
		// and the shared scroll bar are enabled only when its grid has more children than
		// DragCount.
		for (int i = 0; i < ScrollCount; i++) {
			if (nowIndex - 1 == i) {
				Vector2 _vector2 = myScrollview [i].transform.localPosition;
				_vector2.y = 0;
				myScrollview [i].transform.localPosition = _vector2;
				myScrollview [i].GetComponent<UIPanel> ().clipOffset = Vector2.zero;

				ManagerUI.GameUI.UI_ScrollBar.value = 0;
				if (myGrid [i].Grid_List.GetChildList ().Count <= myGrid [i].DragCount) {
					myDragScroll.enabled = false;
				} else {
					myScrollview [i].verticalScrollBar = ManagerUI.GameUI.UI_ScrollBar;
					myDragScroll.enabled = true;
				}
				ScrollAlpha [i].PlayForward ();
			} else {
				ScrollAlpha [i].PlayReverse ();
			}
		}
	}
	#endregion
	#region 道具、裝備和材料排序
	/// <summary>
	/// Sort kinds reset to 0, then the equip and item kinds are read from SortHelper; the material
	/// and shop kinds stay 0.
	/// </summary>
	private void InitSort(){
		mySort [0] = 0;
		mySort [1] = 0;
		mySort [2] = 0;
		mySort [3] = 0;

		mySort[0] = SortHelper.GetSortKind(ESortType.SortEquip) ;
		mySort[1] = SortHelper.GetSortKind(ESortType.SortItem) ;
		DoSort ();
	}

	private void ChangeSort(){
		mySort [0] = 0;
		mySort [1] = 0;
		mySort [2] = 0;
		mySort [3] = 0;

		mySort[0] = SortHelper.GetSortKind(ESortType.SortEquip) ;
		mySort[1] = SortHelper.GetSortKind(ESortType.SortItem) ;

		// Advances the shown tab's kind from its SortHelper value. For example, equip at 5 becomes
		// 6, which is over EquipSort_Element, so it wraps to 0. Tabs 3 and 4 only re-sort.
		switch (nowIndex) {
		case 1:
            mySort [0]++;
				if (mySort [0] > EquipSort_Element) {
					mySort [0] = 0;
				}
			break;
		case 2:
                mySort[1]++;
				if ( mySort [1] > ItemSort_Defend) {
					mySort [1] = 0;
				}
			break;
		}
		DoSort ();
	}
	private void DoSort(){
		// Labels the sort button and sorts the save list for the shown tab. Tab 3 sorts materials
		// with no kind and tab 4 sorts nothing; every tab then rebuilds.
		UILabel _SortText = ManagerUI.GameUI.UI_Button_Sort.GetComponentInChildren<UILabel> ();
		switch(nowIndex){
		case 1:
			switch (mySort [0]) {
			case EquipSort_Star:
				_SortText.text = "星等";
				break;
			case EquipSort_Favorite:
				_SortText.text = "最愛";
				break;
			case EquipSort_Atk:
				_SortText.text = "攻擊力";
				break;
			case EquipSort_Def:
				_SortText.text = "防禦力";
				break;
			case EquipSort_Hp:
				_SortText.text = "生命";
				break;
			case EquipSort_Element:
				_SortText.text = "屬性";
				break;
			}
			ManagerSave.Player.SortEquip (mySort [0]);
			break;
		case 2:
			switch (mySort [1]) {
			case ItemSort_Star:
				_SortText.text = "星等";
				break;
			case ItemSort_Favorite:
				_SortText.text = "最愛";
				break;
			case ItemSort_Atk:
				_SortText.text = "攻擊優先";
				break;
			case ItemSort_Defend:
				_SortText.text = "輔助優先";
				break;			
			}
			ManagerSave.Player.SortItem (mySort [1]);
			break;
		case 3:
			ManagerSave.Player.SortMaterial();
			break;
		}
		SetAllList ();
	}
	#endregion
	#region 裝備和道具販賣
	/// <summary>
	/// Toggle callback: only a toggle turning on records its ChildBoard's UUID, so turning one off
	/// keeps the last selection.
	/// </summary>
	public void SetUUID(UIToggle _toggle){
		if (!_toggle.value) {
			return;
		}
		var _child = _toggle.GetComponent<ChildBoard> ();
		sellUUID = _child.UUID;
	}

	public void SetSellCount(){
		// A selection is needed, and on the item tab favourites are refused. The slider's range is
		// set from the owned count, and its confirm runs SellItem or SellMaterial; on other tabs
		// no board opens.
		if (string.IsNullOrEmpty (sellUUID)) {
			ManagerUI.GameUI.UI_Message.ButtonCount = 1;
			ManagerUI.GameUI.UI_Message.BoardOpen ("請選販賣物品", true);
			return;
		}

		if (nowIndex == 2) {
			if (ManagerSave.Player.FavoriteItems.Contains (sellUUID)) {
				ManagerUI.GameUI.UI_Message.ButtonCount = 1;
				ManagerUI.GameUI.UI_Message.BoardOpen ("此為最愛的道具", true);
				return;
			}
		}
	
		ManagerUI.GameUI.UI_ScrollbarMessage.SetTipTitle ("販賣數量");
		int _count = 0;
		switch(nowIndex){
		case 2:
			_count = ManagerSave.Player.FindItem (sellUUID).OwnerCount;
			ManagerUI.GameUI.UI_ScrollbarMessage.SetSliderStep (_count);
			ManagerUI.GameUI.UI_ScrollbarMessage.BoardOpen (new System.Action[]{ SellItem });
			break;
		case 3:
			_count = ManagerSave.Player.FindMaterial (sellUUID).Count;
			ManagerUI.GameUI.UI_ScrollbarMessage.SetSliderStep (_count);
			ManagerUI.GameUI.UI_ScrollbarMessage.BoardOpen (new System.Action[]{ SellMaterial });
			break;
		}

	}

	#region 道具和裝備販賣轉接口
	public void SellEquip(){
		// Refuses with a message when nothing is selected, when the equipment is worn (non-zero
		// CharacterID) or when it is a favourite. Otherwise it posts {"equips":[{"uuid":...}]}.
		if (string.IsNullOrEmpty (sellUUID)) {
			ManagerUI.GameUI.UI_Message.ButtonCount = 1;
			ManagerUI.GameUI.UI_Message.BoardOpen ("請選販賣物品", true);
			return;
		}
		if (ManagerSave.Player.FindEquip (sellUUID).CharacterID != 0) {
			ManagerUI.GameUI.UI_Message.ButtonCount = 1;
			ManagerUI.GameUI.UI_Message.BoardOpen ("物品裝備中", true);
			return;
		}

		if (ManagerSave.Player.FavoriteEquips.Contains (sellUUID)) {
			ManagerUI.GameUI.UI_Message.ButtonCount = 1;
			ManagerUI.GameUI.UI_Message.BoardOpen ("此為最愛的裝備", true);
			return;
		}

		JSONObject _postData = new JSONObject ();
		_postData.AddField ("equips", new JSONObject (JSONObject.Type.ARRAY));
		_postData ["equips"].Add (new JSONObject (JSONObject.Type.OBJECT));
		_postData ["equips"] [0].AddField ("uuid", sellUUID);
		ManagerConnect.Item.SellEquip (_postData, (JSONObject _callback) => {
			string _event = "SellEquip";
			// CallbackCheck decides failure; on error only its message is shown and the save is
			// left unchanged.
			JSONObject _checkResult = ManagerInfo.CallbackCheck (_event, _callback);
			if (_checkResult ["hasError"].b) {
				ManagerUI.GameUI.UI_Message.BoardOpen (_checkResult ["message"].str, 1, Tips.eTipButton.OKnCancel, new System.Action[]{ ManagerUI.GameUI.UI_Message.BoardClose });
				return;
			}
			// The equip removed is the UUID the server sends back, and the coin total is replaced
			// by the server's value, not added to.
			ManagerSave.GameSave.DecEquip (_callback ["equips"] [0] ["uuid"].str);
			ManagerSave.Player.PlayerCoin = _callback ["coin"].IntNum;

			// Rebuilds the lists, which also clears sellUUID.
			ChangeList (nowIndex);

			ManagerUI.GameUI.UI_Message.ButtonCount = 1;
			ManagerUI.GameUI.UI_Message.BoardOpen ("已販賣", true);

			// An open inspect panel is refreshed so it shows the sale.
			InspectPanel _Inspect = CanvasControl.Instance.FindPanel<InspectPanel> ();
			if (_Inspect != null) {
				_Inspect.Refresh (true);
			}
		});
	}

	public void SellItem(){
		// Sends the selected UUID with the slider's TipNum as the count; the value is read before
		// the slider board closes.
		JSONObject _postData = new JSONObject ();
		_postData.AddField ("items", new JSONObject (JSONObject.Type.ARRAY));
		_postData ["items"].Add (new JSONObject (JSONObject.Type.OBJECT));
		_postData ["items"] [0].AddField ("uuid", sellUUID);
		_postData ["items"] [0].AddField ("count", ManagerUI.GameUI.UI_ScrollbarMessage.TipNum);
		ManagerUI.GameUI.UI_ScrollbarMessage.BoardClose ();

		ManagerConnect.Item.SellItem (_postData, (JSONObject _callback) => {
			string _event = "SellItem";
			JSONObject _checkResult = ManagerInfo.CallbackCheck (_event, _callback);
			if (_checkResult ["hasError"].b) {
				ManagerUI.GameUI.UI_Message.BoardOpen (_checkResult ["message"].str, 1, Tips.eTipButton.OKnCancel, new System.Action[]{ ManagerUI.GameUI.UI_Message.BoardClose });
				return;
			}
			// surplusNum is the amount left: above 0 it updates the stored count, while 0 or less
			// removes the item.
			if(_callback["items"] [0] ["surplusNum"].IntNum > 0){
				ManagerSave.GameSave.UpdateItem(_callback["items"][0]["uuid"].str, _callback["items"] [0] ["surplusNum"].IntNum);
			}else{
				ManagerSave.GameSave.DecItem (_callback ["items"] [0] ["uuid"].str);
			}
			ManagerSave.Player.PlayerCoin = _callback ["coin"].IntNum;

			InspectPanel _Inspect = CanvasControl.Instance.FindPanel<InspectPanel> ();
			if (_Inspect != null) {
				_Inspect.Refresh (true);
			}

			ChangeList (nowIndex);
			ManagerUI.GameUI.UI_Message.ButtonCount = 1;
			ManagerUI.GameUI.UI_Message.BoardOpen ("已販賣", true);
		});
	}

	/// <summary>
	/// Sells the material.
	/// </summary>
	public void SellMaterial(){
		// Same flow as SellItem, but for materials under the "materials" key.
		JSONObject _postData = new JSONObject ();
		_postData.AddField ("materials", new JSONObject (JSONObject.Type.ARRAY));
		_postData ["materials"].Add (new JSONObject (JSONObject.Type.OBJECT));
		_postData ["materials"] [0].AddField ("uuid", sellUUID);
		_postData ["materials"] [0].AddField ("count", ManagerUI.GameUI.UI_ScrollbarMessage.TipNum);
		ManagerUI.GameUI.UI_ScrollbarMessage.BoardClose ();
		ManagerConnect.Item.SellMaterial (_postData, (JSONObject _callback) => {
			string _event = "SellMaterial";
			JSONObject _checkResult = ManagerInfo.CallbackCheck (_event, _callback);
			if (_checkResult ["hasError"].b) {
				ManagerUI.GameUI.UI_Message.BoardOpen (_checkResult ["message"].str, 1, Tips.eTipButton.OKnCancel, new System.Action[]{ ManagerUI.GameUI.UI_Message.BoardClose });
				return;
			}
			if (_callback ["materials"] [0] ["surplusNum"].IntNum > 0) {
				ManagerSave.GameSave.UpdateMaterial (_callback ["materials"] [0] ["uuid"].str, _callback ["materials"] [0] ["surplusNum"].IntNum);
			} else {
				ManagerSave.GameSave.DecMaterial (_callback ["materials"] [0] ["uuid"].str);
			}
			ManagerSave.Player.PlayerCoin = _callback ["coin"].IntNum;

			InspectPanel _Inspect = CanvasControl.Instance.FindPanel<InspectPanel> ();
			if (_Inspect != null) {
				_Inspect.Refresh (true);
			}

			ChangeList (nowIndex);
			ManagerUI.GameUI.UI_Message.ButtonCount = 1;
			ManagerUI.GameUI.UI_Message.BoardOpen ("已販賣", true);
		});
	}
		
	/// <summary>
	/// Shows the same sold message that the sell callbacks show inline.
	/// </summary>
	private void SellDone(){
		ManagerUI.GameUI.UI_Message.ButtonCount = 1;
		ManagerUI.GameUI.UI_Message.BoardOpen ("已販賣", true);
	}
	#endregion
	#endregion
}
