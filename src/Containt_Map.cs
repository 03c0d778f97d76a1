/*
 * Drives the big map panel: it marks which map buttons are open, counts down to the next map
 * refresh, places the Andy figure on the map and flags buttons whose map has an event whose
 * prerequisites are met. Awake caches the map sprite, its Button_Map children, the home button and
 * Andy, so every other member depends on it having run first. InitMap must run before the panel is
 * shown: it fills _openList, labels the buttons, finds the EventManager and clears resetPos, which
 * lets SetAndy place Andy again the next time the panel is fully visible. FixedUpdate drives the
 * countdown only while IsOpen is true, while Update moves and shows or hides Andy every frame.
 * SignHints reads _openList, so it gives useful results only after InitMap.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class Containt_Map : MonoBehaviour
{
	// 所有按鈕在Cotaint_Map節點下

	private UI2DSprite MainMap;
	// Map上的所有按鈕
	private Button_Map[] Btns = new Button_Map[0];
	// 所有按鈕清單
	private List<Button_Map> _btns = new List<Button_Map>();
	// Select開啟的地圖
	public List<string> _openList = new List<string>();
	// Home按鈕，用來抓Andy的位置
	private BtnHome homebtn;
	// 是否開啟
	public bool IsOpen = false;
	// 更新時間文字
	private UILabel UpdateTimeText;
	// Andy
	private SkeletonAnimation mAndy;
	/// <summary>
	/// The panel on this same GameObject; SetAndy treats an alpha of 1 or more as "map fully
	/// shown".
	/// </summary>
	private UIPanel BigMapPanel;
	/// <summary>
	/// Found by GameObject name in InitMap and then kept; while it is null, Andy is placed under
	/// the home button.
	/// </summary>
	private EventManager EManager;
	/// <summary>
	/// True once Andy has been placed for the current opening; InitMap clears it so the next fully
	/// visible frame places him again.
	/// </summary>
	private bool resetPos = false;
	/// <summary>
	/// Countdown state shared across ticks: _nextUpdateTime holds the boundary from the last tick,
	/// so UpdateTimer can see when that boundary has been passed.
	/// </summary>
	private System.DateTime _curTime;
	private System.DateTime _nextUpdateTime;
	private System.DateTime _fixedTime;
	private System.TimeSpan _calTime;

	void Awake()
	{
		// Button_Map components are collected under the "Map" child, so buttons placed elsewhere
		// are never listed.
		MainMap = GeneralUtility.GetTypeInChildren<UI2DSprite>(this.transform, "Map");
		Btns = MainMap.GetComponentsInChildren<Button_Map>();
		BtnHome[] _tempBtnHome = MainMap.GetComponentsInChildren<BtnHome>();
		for (int i = 0; i < _tempBtnHome.Length; i++)
		{
			// Only the BtnHome named "Base" is kept; if several carry that name, the last one
			// found wins.
			if (_tempBtnHome[i].gameObject.name.Equals("Base"))
			{
				homebtn = _tempBtnHome[i];
			}
		}
		for (int i = 0; i < Btns.Length; i++)
		{
			// _btns has the same order as Btns, so an index found in one list is valid in the
			// other.
			_btns.Add(Btns[i]);
		}
		UpdateTimeText = GeneralUtility.GetTypeInChildren<UILabel>(this.transform, "UpdateTime");
		mAndy = MainMap.GetComponentInChildren<SkeletonAnimation>();
		BigMapPanel = this.transform.GetComponent<UIPanel>();
		// Andy starts hidden, and SetAndy shows him only when the panel is fully visible.
		if (mAndy)
		{
			mAndy.transform.gameObject.SetActive(false);
		}
	}

	public void RefreshEventLottery()
	{
	}

	void FixedUpdate()
	{
		if (!IsOpen) return;
		UpdateTimer();
	}

	private void UpdateTimer()
	{
		// Local clock time, while CheckPrerequisites uses Util.DateTimeHelper.DateTimeNow.
		_curTime = DateTime.Now;
		DateTime _lastUpdateTime = _nextUpdateTime;
		// 大地圖更新時間最慢為6:00，算出下次更新時間
		if (_curTime.Hour >= 18 || _curTime.Hour < 6)
		{
			if (_curTime.Hour >= 18)
			{
				_fixedTime = _curTime.AddDays(1);
			}
			else
			{
				_fixedTime = _curTime;
			}
			_nextUpdateTime = new DateTime(_fixedTime.Year, _fixedTime.Month, _fixedTime.Day, 6, 00, 00);
		}
		else if (_curTime.Hour >= 6 && _curTime.Hour < 12)
		{
			_nextUpdateTime = new DateTime(_curTime.Year, _curTime.Month, _curTime.Day, 12, 00, 00);
		}
		else if (_curTime.Hour >= 12 && _curTime.Hour < 18)
		{
			_nextUpdateTime = new DateTime(_curTime.Year, _curTime.Month, _curTime.Day, 18, 00, 00);
		}

		// 更新地圖 once the time counted down to on an earlier tick has passed
		if (_lastUpdateTime != default(DateTime) && _curTime >= _lastUpdateTime)
		{
			RefreshEventLottery();
		}

		// 更新距離時間
		_calTime = _nextUpdateTime - _curTime;
		UpdateTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _calTime.Hours, _calTime.Minutes, _calTime.Seconds);
	}

	void Update()
	{
		UpdateAndyState();
	}

	private void UpdateAndyState()
	{
		SetAndy();
	}

	private void SetAndy()
	{
		// 這邊要取得全部GUI上開啟的介面來進行判斷
		if (mAndy == null) return;

		// 取得開啟的大地圖的GUI
		if (BigMapPanel)
		{
			// Anything below full alpha, including a fade-in, counts as hidden and turns Andy off.
			if (BigMapPanel.alpha >= 1)
			{
				if (!resetPos)
				{
					resetPos = true;
					// Andy sits 65 units below the chosen button. Without an EventManager that is
					// the home button; otherwise it is the enabled button whose GameObject name
					// matches _SceneryName. If none matches, Andy keeps his previous position.
					if (EManager == null)
					{
						Vector3 _pos = homebtn.transform.localPosition;
						mAndy.transform.localPosition = new Vector3(_pos.x, _pos.y - 65, _pos.z);
					}
					else
					{
						for (int i = 0; i < Btns.Length; i++)
						{
							if (!Btns[i].Btn.enabled) continue;
							if (Btns[i].name.Equals(EManager._SceneryName))
							{
								Vector3 _pos = Btns[i].transform.localPosition;
								mAndy.transform.localPosition = new Vector3(_pos.x, _pos.y - 65, _pos.z);
							}
						}
					}
				}
				if (!mAndy.transform.gameObject.activeSelf)
				{
					mAndy.transform.gameObject.SetActive(true);
				}

				// Flips a negative x scale to positive, so Andy always faces the same way while
				// the map is shown.
				Vector3 _s = mAndy.transform.localScale;
				if (_s.x < 0)
				{
					mAndy.transform.localScale = new Vector3(_s.x * -1, _s.y, _s.z);
				}
			}
			else
			{
				if (mAndy.transform.gameObject.activeSelf)
				{
					mAndy.transform.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// 隨機選地圖放入List
	/// </summary>
	private void RandomizeMapBtn()
	{
		// If more scenes are needed than there are active buttons, every active button's scene is
		// appended. Otherwise it draws at random, skipping scenes already in the list, until _need
		// new scenes are added. For example, 2 needed from 5 active buttons gives 2 distinct
		// scenes.
		int _need = ManagerSave.Player.EventLottery;
		List<Button_Map> _activeBtns = GetActiveBtns();
		if (_need > _activeBtns.Count)
		{
			for (int i = 0; i < _activeBtns.Count; i++)
			{
				ManagerSave.Player.EventLotteryScenes.Add(_activeBtns[i].TargetScenery);
			}
		}
		else
		{
			int _rand = -1;
			while (_need > 0)
			{
				_rand = UnityEngine.Random.Range(0, _activeBtns.Count);
				if (ManagerSave.Player.EventLotteryScenes.Contains(_activeBtns[_rand].TargetScenery)) continue;
				ManagerSave.Player.EventLotteryScenes.Add(_activeBtns[_rand].TargetScenery);
				_need--;
			}
		}
	}

	private List<Button_Map> GetActiveBtns()
	{
		List<Button_Map> _btns = new List<Button_Map>();
		for (int i = 0; i < Btns.Length; i++)
		{
			// A button counts as active only if its UIButton component is enabled and NGUI also
			// reports it as enabled.
			if (Btns[i].GetComponent<UIButton>().enabled &&
				Btns[i].GetComponent<UIButton>().isEnabled)
			{
				_btns.Add(Btns[i]);
			}
		}
		return _btns;
	}

	public void InitMap()
	{
		_openList.Clear();
		// In normal play the open maps come from the save's lottery list of map IDs. With the
		// debug menu on, every map name in ParaMap is opened.
		if (!ManagerSystem.manager.UseDebugGUIMenu)
		{
			for (int i = 0; i < ManagerSave.Player.MapEventLottrtyList.Count; i++)
			{
				_openList.Add(ManagerSave.Player.MapEventLottrtyList[i].MapID.ToString());
			}
		}
		else
		{
			for (int i = 0; i < ManagerData.GameData.ParaMap.Count; i++)
			{
				_openList.Add(ManagerData.GameData.ParaMap[i].MapName);
			}
		}
		// 把List上的按鈕亮起來
		for (int i = 0; i < Btns.Length; i++)
		{
			// Buttons are matched to the open list by GameObject name. Matched buttons get a
			// label; unmatched enabled ones are turned off.
			if (!Btns[i].Btn.enabled) continue;
			int _oIdx = _openList.FindIndex(x => x.Equals(Btns[i].name));
			if (_oIdx < 0)
			{
				Btns[i].SetActive(false);
				continue;
			}
			// The label is the location name, then the current count, then " / " and the max
			// count. A -1 count drops that part, so location L with current 2 and max 5 reads "L2
			// / 5".
			string _cName = ManagerData.GameData.GetLocationNameFromMapData(_openList[_oIdx]);
			int _currCount = ManagerSave.Player.GetCurrentEventLotteryCount(_openList[_oIdx]);
			if (_currCount != -1)
			{
				_cName += _currCount.ToString();
				int _maxCount = ManagerSave.Player.GetMaxEventLotteryCount(_openList[_oIdx]);
				if (_maxCount != -1)
				{
					_cName += " / " + _maxCount.ToString();
				}
			}
			Btns[i].SetName(_cName);
			Btns[i].SetActive(true);
		}
		// 表示Andy的位置
		if (EManager == null)
		{
			GameObject _EM = GameObject.Find("EventManager");
			if (_EM)
				EManager = _EM.GetComponent<EventManager>();
		}
		resetPos = false;
	}

	/// <summary>
	/// 標記提示
	/// </summary>
	public void SignHints()
	{
		// Hints are applied 0.1 s later in a coroutine. They are only ever switched on here and
		// never cleared.
		StartCoroutine(_lateSignHints());
	}

	IEnumerator _lateSignHints()
	{
		yield return new WaitForSeconds(0.1f);
		bool _needHint = false;
		for (int i = 0; i < _openList.Count; i++)
		{
			// Looks the button up by its ID, while InitMap matches by name. The found index is
			// used on Btns, which shares _btns' order.
			int _idx = _btns.FindIndex(x => x.ID.Equals(_openList[i]));
			string _hintType = string.Empty;
			_needHint = PrepareHints(_openList[i], out _hintType);
			if (_needHint)
			{
				Btns[_idx].SetHint(true, _hintType);
			}
		}
	}

	/// <summary>
	///  準備要標記的內容
	/// </summary>
	/// <param name="_unlockedMap"></param>
	public bool PrepareHints(string _unlockedMap, out string _hintType)
	{
		bool _needHint = false;
		_hintType = string.Empty;
		// Loads and instantiates the prefab "event/Event_" plus the map key to read its EventObj
		// children, then destroys the instance before returning.
		GameObject _event = (GameObject)Instantiate(Resources.Load<GameObject>("event/Event_" + _unlockedMap), Vector3.zero, Quaternion.identity);
		EventObj[] _evts = _event.GetComponentsInChildren<EventObj>();
		for (int i = 0; i < _evts.Length; i++)
		{
			// 只找"ID首字index"是3或是7的物件
			if (_evts[i].EventIDs.Count <= 0) continue;
			// Only events whose first ID starts with "3", or is exactly "700001", are checked. The
			// first one that passes decides the hint type: "NormalEvent" for 700001 and
			// "CharacterEvent" for the others.
			if (!_evts[i].EventIDs[0].Substring(0, 1).Equals("3") && !_evts[i].EventIDs[0].Equals("700001")) continue;
			if (CheckPrerequisites(_evts[i], _unlockedMap))
			{
				_needHint = true;
				_hintType = _evts[i].EventIDs[0].Equals("700001") ? "NormalEvent" : "CharacterEvent";
				break;
			}
		}
		Destroy(_event);

		return _needHint;
	}

	/// <summary>
	/// 確認地圖上EventObj的觸發條件，如果有滿足就回傳True
	/// </summary>
	/// <param name="_obj">目標EventObj</param>
	/// <param name="_mapName">目標地圖</param>
	/// <returns>條件成立:true | 條件不成立:false</returns>
	private bool CheckPrerequisites(EventObj _obj, string _mapName)
	{
		bool _result = false;
		if (_obj.EventIDs.Count <= 0) return false;
		IFormatProvider _culture = new CultureInfo("zh-TW", true);
		// Only the first event ID is evaluated, and it must parse as an int.
		baseEvent _eData = ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[0]));
		bool _c1 = false;
		bool _c2 = false;
		// 合併的指定特殊事件的類型判斷
		bool _isEventL = _eData.Kind == E_EventKind.EventLottery;
		if (_isEventL)
		{
			// A lottery event passes only if this map is in the save's EventLotteryScenes, and its
			// own prerequisites are not checked.
			if (ManagerSave.Player.EventLotteryScenes.Contains(_mapName))
			{
				_c1 = true;
				_c2 = true;
			}
			else
			{
				_c1 = false;
				_c2 = false;
			}
		}
		else
		{
			// 如果事件時效性是一次性，而且已經執行過一次事件旗標，則不顯示標記
			if (_eData.Timing == E_EventTiming.NotPermanent)
			{
				bool _hasThisFlag = HasFlag(E_PrerequisitesKind.Event, _eData.ID);
				if (_hasThisFlag) return false;
			}

			// There are two prerequisite slots, and both must pass. A slot left false stays false,
			// so Achievement slots and unlisted OwnerKinds always fail.
			switch (_eData.PrerequisitesKind[0])
			{
				case E_PrerequisitesKind.None:
					_c1 = true;
					break;
				case E_PrerequisitesKind.Owner:
					switch (_eData.Prerequisites[0].OwnerKind)
					{
						case E_OwnerKind.Character:
							_c1 = HasItem(_eData.Prerequisites[0].OwnerKind, _eData.Prerequisites[0].OwnerID, _eData.Prerequisites[0].OwnerValue);
							break;
						case E_OwnerKind.Equip:
							_c1 = HasItem(_eData.Prerequisites[0].OwnerKind, _eData.Prerequisites[0].OwnerID, _eData.Prerequisites[0].OwnerValue);
							break;
						case E_OwnerKind.Item:
							_c1 = HasItem(_eData.Prerequisites[0].OwnerKind, _eData.Prerequisites[0].OwnerID, _eData.Prerequisites[0].OwnerValue);
							break;
						case E_OwnerKind.Material:
							_c1 = HasItem(_eData.Prerequisites[0].OwnerKind, _eData.Prerequisites[0].OwnerID, _eData.Prerequisites[0].OwnerValue);
							break;
					}
					break;
				case E_PrerequisitesKind.Event:
					_c1 = HasFlag(_eData.PrerequisitesKind[0], _eData.Prerequisites[0].MissionID);
					break;
				case E_PrerequisitesKind.Achievement:
					break;
				case E_PrerequisitesKind.DayOfWeek:
					// Weeks is indexed by the server day's enum value.
					_c1 = _eData.Prerequisites[0].Weeks[(int)ManagerMain.GameMain.ServerDay];
					break;
				case E_PrerequisitesKind.DateTime:
					// Dates are 12-digit year-month-day-hour-minute strings. The window includes
					// its start and excludes its end.
					DateTime _dStart = DateTime.ParseExact(_eData.Prerequisites[0].DateStart, "yyyyMMddHHmm", _culture);
					DateTime _dEnd = DateTime.ParseExact(_eData.Prerequisites[0].DateEnd, "yyyyMMddHHmm", _culture);
					double _secStart = (Util.DateTimeHelper.DateTimeNow - _dStart).TotalSeconds;
					double _secEnd = (Util.DateTimeHelper.DateTimeNow - _dEnd).TotalSeconds;
					if (_secStart >= 0 && _secEnd < 0)
						_c1 = true;
					break;
				case E_PrerequisitesKind.BetweenChapters:
					// Passes after the "from" event flag is set and before the "to" flag is set.
					_c1 = HasFlag(_eData.PrerequisitesKind[0], _eData.Prerequisites[0].BetweenEventFrom) &&
								!HasFlag(_eData.PrerequisitesKind[0], _eData.Prerequisites[0].BetweenEventTo);
					break;
			}

			switch (_eData.PrerequisitesKind[1])
			{
				case E_PrerequisitesKind.None:
					_c2 = true;
					break;
				case E_PrerequisitesKind.Owner:
					switch (_eData.Prerequisites[1].OwnerKind)
					{
						case E_OwnerKind.Character:
							_c2 = HasItem(_eData.Prerequisites[1].OwnerKind, _eData.Prerequisites[1].OwnerID, _eData.Prerequisites[1].OwnerValue);
							break;
						case E_OwnerKind.Equip:
							_c2 = HasItem(_eData.Prerequisites[1].OwnerKind, _eData.Prerequisites[1].OwnerID, _eData.Prerequisites[1].OwnerValue);
							break;
						case E_OwnerKind.Item:
							_c2 = HasItem(_eData.Prerequisites[1].OwnerKind, _eData.Prerequisites[1].OwnerID, _eData.Prerequisites[1].OwnerValue);
							break;
						case E_OwnerKind.Material:
							_c2 = HasItem(_eData.Prerequisites[1].OwnerKind, _eData.Prerequisites[1].OwnerID, _eData.Prerequisites[1].OwnerValue);
							break;
					}
					break;
				case E_PrerequisitesKind.Event:
					_c2 = HasFlag(_eData.PrerequisitesKind[1], _eData.Prerequisites[1].MissionID);
					break;
				case E_PrerequisitesKind.Achievement:
					break;
				case E_PrerequisitesKind.DayOfWeek:
					_c2 = _eData.Prerequisites[1].Weeks[(int)ManagerMain.GameMain.ServerDay];
					break;
				case E_PrerequisitesKind.DateTime:
					DateTime _dStart = DateTime.ParseExact(_eData.Prerequisites[1].DateStart, "yyyyMMddHHmm", _culture);
					DateTime _dEnd = DateTime.ParseExact(_eData.Prerequisites[1].DateEnd, "yyyyMMddHHmm", _culture);
					double _secStart = (Util.DateTimeHelper.DateTimeNow - _dStart).TotalSeconds;
					double _secEnd = (Util.DateTimeHelper.DateTimeNow - _dEnd).TotalSeconds;
					if (_secStart >= 0 && _secEnd < 0)
						_c2 = true;
					break;
				case E_PrerequisitesKind.BetweenChapters:
					_c2 = HasFlag(_eData.PrerequisitesKind[1], _eData.Prerequisites[1].BetweenEventFrom) &&
								!HasFlag(_eData.PrerequisitesKind[1], _eData.Prerequisites[1].BetweenEventTo);
					break;
			}
		}
		bool _evtC1C2 = _c1 && _c2;
		if (_evtC1C2)
		{
			_result = true;
		}
		else
		{
			_result = false;
		}

		return _result;
	}

	// 檢查是否存在章節旗標
	private bool HasFlag(E_PrerequisitesKind _kind, int _id)
	{
		bool _result = false;
		int _idx = -1;
		// Event and BetweenChapters both search EventFlags by ID. Achievement leaves the index at
		// -1, so it returns false.
		switch (_kind)
		{
			case E_PrerequisitesKind.Event:
				_idx = ManagerSave.Flags.EventFlags.FindIndex(x => x.EventID.Equals(_id));
				break;
			case E_PrerequisitesKind.Achievement:

				break;
			case E_PrerequisitesKind.BetweenChapters:
				_idx = ManagerSave.Flags.EventFlags.FindIndex(x => x.EventID.Equals(_id));
				break;
		}
		_result = !_idx.Equals(-1);
		return _result;
	}

	// 檢查是否存在該物件道具
	private bool HasItem(E_OwnerKind _kind, int _id, int _value)
	{
		bool _result = false;
		int _idx = -1;
		switch (_kind)
		{
			// Characters need Level at least _value, Items need OwnerCount at least _value and
			// Materials need Count at least _value. Equips need only to exist, and _value is
			// ignored.
			case E_OwnerKind.Character:
				_idx = ManagerSave.Player.Characters.FindIndex(x => x.DataID.Equals(_id) &&
																				x.Level >= _value);
				break;
			case E_OwnerKind.Equip:
				_idx = ManagerSave.Player.Equips.FindIndex(x => x.DataID.Equals(_id));
				break;
			case E_OwnerKind.Item:
				_idx = ManagerSave.Player.Items.FindIndex(x => x.DataID.Equals(_id) &&
																			x.OwnerCount >= _value);
				break;
			case E_OwnerKind.Material:
				_idx = ManagerSave.Player.Materials.FindIndex(x => x.DataID.Equals(_id) &&
																			x.Count >= _value);
				break;
		}
		_result = !_idx.Equals(-1);

		return _result;
	}
}
