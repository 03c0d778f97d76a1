/*
 * Fills and switches four album scroll lists: main chapters, activity events, characters, and a
 * shared equipment, item and material list. ChangeList shows one list, fades the others out and
 * starts the SetAllList coroutine, which sets isReady when it ends; FormInit waits on that flag
 * before invoking its callback. The first SetAllList pass builds the data lists and grid children
 * and spreads the work across frames. Later passes only update entries the save's album flags now
 * list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 道具側放置容器
/// </summary>
public class Container_Album : MonoBehaviour {
	/// <summary>
	/// Init indexes four scroll views, grids and tweens, so at least this many UIScrollView
	/// children are needed.
	/// </summary>
	private const int ScrollCount = 4;

	[SerializeField]
	private UIScrollView[] myScrollview;
	[SerializeField]
	private UIDragScrollView myDragScroll;
	[SerializeField]
	private GridManager[] myGrid = new GridManager[ScrollCount];
	[SerializeField]
	private TweenAlpha[] ScrollAlpha = new TweenAlpha[ScrollCount];

	private int nowIndex;
	private bool isReady;
	private List<baseCharacter> albumCharacter = new List<baseCharacter> ();
	private List<baseElement> albumElement = new List<baseElement>();
	/// <summary>
	/// True until the first SetAllList pass ends; chooses the full build over the update-only pass.
	/// </summary>
	private bool isFist = true;

	#region 生命週期
	void Awake(){
		Init ();
	}
		
	void Init(){
		myScrollview = GetComponentsInChildren<UIScrollView> ();
		myDragScroll = GeneralUtility.GetTypeInChildren<UIDragScrollView>(transform,"Container");

		myGrid [0] = myScrollview [0].GetComponent<GridManager> ();
		myGrid [1] = myScrollview [1].GetComponent<GridManager> ();
		myGrid [2] = myScrollview [2].GetComponent<GridManager> ();
		myGrid [3] = myScrollview [3].GetComponent<GridManager> ();

		ScrollAlpha [0] = myScrollview [0].GetComponent<TweenAlpha> ();
		ScrollAlpha [1] = myScrollview [1].GetComponent<TweenAlpha> ();
		ScrollAlpha [2] = myScrollview [2].GetComponent<TweenAlpha> ();
		ScrollAlpha [3] = myScrollview [3].GetComponent<TweenAlpha> ();

	}

	/// <summary>
	/// 初次開啟
	/// </summary>
	/// <returns>The init.</returns>
	/// <param name="_initDone">Initialize done.</param>
	public IEnumerator FormInit(Action _initDone){
        
		// The loop ends only when the SetAllList callback started by ChangeList sets isReady, so
		// opening waits on a finished list pass.
		ManagerUI.GameUI.Ins_Album.InsteadInit ();
		while (!isReady) {
			yield return 0;     
		}
		_initDone.Invoke ();
	}

    #endregion

    #region == 改變道具和裝備的List ==
    /// <summary>
    /// 改變道具和裝備的List
    /// </summary>
    public void ChangeList(int _idx){
		// _idx must be 1 to 4; isReady drops first so FormInit waits for the new pass.
		isReady = false;
		nowIndex = _idx;
		myDragScroll.scrollView = myScrollview [_idx - 1];

		for (int i = 0; i < ScrollCount; i++) {
			if (_idx - 1 == i) {
				Vector2 _vector2 = myScrollview [i].transform.localPosition;
				_vector2.y = 0;
				myScrollview [i].transform.localPosition = _vector2;
				myScrollview [i].GetComponent<UIPanel> ().clipOffset = Vector2.zero;

				ManagerUI.GameUI.UI_ScrollBar.value = 0;
				// Dragging stays off unless the grid has more children than DragCount; only then
				// is the shared scroll bar attached.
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
		StartCoroutine(SetAllList (()=>{ 
			isReady = true;
		}));
	}
    #endregion
    #region 刷新道具、裝備、材料列表
    private IEnumerator SetAllList(Action _function){
		
		if (isFist) {
			
			// Characters are kept when their ID lies strictly between 11000 and 25000; the list
			// fills only while it is empty.
			if (albumCharacter.Count == 0) {
				foreach (var _char in ManagerData.GameData.DataCharacters) {
					if (_char.ID > 11000 && _char.ID < 25000) {
						albumCharacter.Add (_char);
					}
					// One yield per entry, matched or not, spreads large tables over many frames.
					yield return 0;
				}
			}

			//裝備+道具+材料
			if (albumElement.Count == 0) {
				// Equips, items and materials share one list, each entry tagged with its
				// E_OwnerKind and filtered by its own ID range.
				baseElement _element;
				foreach (var _equip in ManagerData.GameData.DataEquips) {
					if (_equip.ID > 21000 && _equip.ID < 25000) {
						_element = new baseElement ();
						_element.DataID = _equip.ID;
						_element.Kind = E_OwnerKind.Equip;
						albumElement.Add (_element);
					}
					yield return 0;
				}
				foreach (var _item in ManagerData.GameData.DataItems) {
					if (_item.ID > 31000 && _item.ID < 35000) {
						_element = new baseElement ();
						_element.DataID = _item.ID;
						_element.Kind = E_OwnerKind.Item;
						albumElement.Add (_element);
					}
					yield return 0;
				}
				foreach (var _material in ManagerData.GameData.DataMaterials) {
					if (_material.ID > 51000 && _material.ID < 55000) {
						_element = new baseElement ();
						_element.DataID = _material.ID;
						_element.Kind = E_OwnerKind.Material;
						albumElement.Add (_element);
					}
					yield return 0;
				}
			}

			string _finalTitle = string.Empty;
			string _numberTex = string.Empty;
			string _indexTex = string.Empty;
			string _activityID = string.Empty;

			//主線
			myGrid [0].Create_Child (Containt_Chapter.GetChapterCount (E_EventKind.Battle));
			// One button per main chapter child; each reads its name and icon from an event looked
			// up by a built ID.
			for (int i = 0; i < myGrid[0].Grid_List.GetChildList ().Count; i++) {
				Hashtable _hash = new Hashtable ();
				//==章節名稱==
				int _index = i + 1;
				_hash.Add ("ChapterKind", E_EventKind.Battle);
				_hash.Add ("ChapterNo", _index);
				_finalTitle = string.Empty;
				// The title numeral is entry i of ManagerInfo._tempZhNum.
				_numberTex = ManagerInfo._tempZhNum [i];
				// Two-digit padding: 3 gives "03", 12 gives "12". Chapter 3 then builds
				// "1"+"03"+"0"+"1"+"1" = "103011".
				_indexTex = _index > 9 ? _index.ToString () : "0" + _index.ToString ();
				_activityID = string.Format ("{0}{1}0{2}1", 1, _indexTex, 1);
				baseEvent _activity = ManagerData.GameData.GetEvent (int.Parse (_activityID));
				_finalTitle = string.Format ("第{0}章", _numberTex);
				_hash.Add ("Title", _finalTitle);
				_hash.Add ("Chapter", _activity.ChapterName);
				_hash.Add ("ChapterPic", _activity.ChapterIcon);
				var _btn = myGrid[0].Grid_List.GetChildList ()[i].GetComponentInChildren<Button_Chapter> ();
				_btn.SetChapter (_hash);
				yield return 0;
			}

			//活動
			baseEvent[] _events = ManagerData.GameData.GetAllChapterEvents(2.ToString(),6).ToArray();
			List<baseEvent> ActivityList = new List<baseEvent>();
			string _lastStr = string.Empty;
			for ( int i = 0 ; i<_events.Length; i++){
				// Keeps events whose ID has "1" as its sixth character, e.g. 201011.
				_lastStr = _events[i].ID.ToString().Substring(5,1);
				if( _lastStr == "1"){
					ActivityList.Add(_events[i]);
				}
			}

			// Grid size comes from GetEventChapterCount, not ActivityList; the loop stops at once
			// when no activity was kept.
			myGrid [1].Create_Child (Containt_Chapter.GetEventChapterCount());
			for (int i = 0; i < myGrid[1].Grid_List.GetChildList ().Count; i++) {
				if (ActivityList.Count <= 0)
					break;
				Hashtable _hash = new Hashtable ();
				//==章節名稱==
				_hash.Add("ChapterKind",E_EventKind.Activity);
				//0为非主线副本
				_hash.Add("ChapterNo",0);
				_hash.Add("Title", ActivityList[i].Name);
				_hash.Add("Chapter",ActivityList[i].Name);
				_hash.Add ("ChapterPic", ActivityList[i].ChapterIcon);
				var _btn = myGrid[1].Grid_List.GetChildList()[i].GetComponentInChildren<Button_Chapter>();
				_btn.SetChapter( _hash);
				yield return 0;
			}
				
			//角色
			if (myGrid [2].Grid_List.GetChildList ().Count != albumCharacter.Count) {
				myGrid [2].Create_Child (albumCharacter.Count);
			}
			myGrid [2].Set_Child (albumCharacter);

			//裝備
			if (myGrid [3].Grid_List.GetChildList ().Count != albumElement.Count) {
				myGrid [3].Create_Child (albumElement.Count);
			}
			myGrid [3].Set_Child (albumElement);


		} else {
			// Later passes: for each child still marked IsUnKnow whose DataID and Kind now appear
			// in the save's album flags, SetAlbum is called again with true.
			for (int i = 0; i < myGrid[2].Grid_List.GetChildList().Count; i++) {
				ChildBoard _child = myGrid [2].Grid_List.GetChildList () [i].GetComponent<ChildBoard>();
				if (_child.IsUnKnow) {
					if (ManagerSave.Flags.AlbumFlags.FindIndex (x => x.DataID == _child.DataID && x.Kind == _child.Kind) >= 0) {
						_child.SetAlbum (_child.DataID, _child.Kind, true);
					}
				}
			}

			for (int i = 0; i < myGrid[3].Grid_List.GetChildList().Count; i++) {
				ChildBoard _child = myGrid [3].Grid_List.GetChildList () [i].GetComponent<ChildBoard>();
				if (_child.IsUnKnow) {
					if (ManagerSave.Flags.AlbumFlags.FindIndex (x => x.DataID == _child.DataID && x.Kind == _child.Kind) >= 0) {
						_child.SetAlbum (_child.DataID, _child.Kind, true);
					}
				}
			}
		}

		// Set only after a full pass, before the callback marks the album ready.
		isFist = false;
		_function ();
	}
    #endregion
}
