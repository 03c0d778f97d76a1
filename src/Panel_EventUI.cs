/*
 * Drives the event-scene overlay: the map, home and gift-box shortcuts, left/right scroll
 * pointers, and an event lottery counter. Awake caches named children and finds the EventManager
 * and EventScrollController scene objects. Start then routes each button's Pressed to the DoClick
 * of the matching widget component. Every physics step, the pointers are restyled from the
 * camera's x position against the scroll limits, and the lottery label is rewritten from save
 * data.
 */
using UnityEngine;

public class Panel_EventUI : MonoBehaviour
{
	#region 私有欄位
	private Transform _GiftBox;
	private Transform _Map;
	private Transform _Home;
	private Transform _ExpoleEventHint;

	private UILabel _GiftBoxText;
	private UILabel _MapText;
	private UILabel _HomeText;
	private UILabel _ExpoleEventText;

	private Button_Fine _MapBtn;
	private Button_Fine _HomeBtn;
	private Button_Fine _TrackerBtn;

	private BtnHome _mapData;
	private BtnHome _homeData;
	private BtnTracker _missionTracker;

	private UISprite _pointerL;
	private UISprite _pointerR;
	private TweenScale _tweenPL;
	private TweenScale _tweenPR;
	#endregion

	/// <summary>
	/// 上下滾動控制器
	/// </summary>
	private EventScrollController _scrollController;
	/// <summary>
	/// 事件管理
	/// </summary>
	private EventManager EManager;

	private TweenAlpha itsAlpha;

	private void OnDestroy()
	{
		itsAlpha = null;
	}

	private void Awake()
	{
		// Awake needs scene objects named EventManager and EventScrollController and every named
		// child below; if any is missing, the chained calls throw.
		EManager = GameObject.Find("EventManager").GetComponent<EventManager>();

		_GiftBox = transform.FindChild("GiftBox");
		_Map  = transform.FindChild("MapWidget");
		_Home = transform.FindChild("HomeWidget");
		_ExpoleEventHint = transform.FindChild("ExpoleEventHint");

		_GiftBoxText = GeneralUtility.GetTypeInChildren<UILabel>(_GiftBox, "TextObj");
		_MapText = GeneralUtility.GetTypeInChildren<UILabel>(_Map, "TextObj");
		_HomeText = GeneralUtility.GetTypeInChildren<UILabel>(_Home, "TextObj");
		_ExpoleEventText = GeneralUtility.GetTypeInChildren<UILabel>(_ExpoleEventHint, "TextObj");

		_MapBtn = GeneralUtility.GetTypeInChildren<Button_Fine>(_Map, "Btn");
		_HomeBtn = GeneralUtility.GetTypeInChildren<Button_Fine>(_Home, "Btn");
		// The tracker's button is the child named Image under GiftBox, not a Btn child as for the
		// map and home widgets.
		_TrackerBtn = GeneralUtility.GetTypeInChildren<Button_Fine>(_GiftBox, "Image");

		_mapData  = _Map.GetComponent<BtnHome>();
		_homeData = _Home.GetComponent<BtnHome>();
		_missionTracker = _GiftBox.GetComponent<BtnTracker>();

		Transform pointer = transform.FindChild("pointer");
		_pointerL = GeneralUtility.GetTypeInChildren<UISprite>(pointer, "left");
		_pointerR = GeneralUtility.GetTypeInChildren<UISprite>(pointer, "right");

		_tweenPL = _pointerL.GetComponent<TweenScale>();
		_tweenPR = _pointerR.GetComponent<TweenScale>();

		_scrollController = GameObject.Find("EventScrollController").GetComponentInChildren<EventScrollController>();

		itsAlpha = GetComponent<TweenAlpha>();
	}

	private void Start()
	{
		Init();
	}

	/// <summary>
	/// 初始化
	/// </summary>
	private void Init()
	{
		// Start runs after every Awake, so the button and widget fields are filled before these
		// handlers are attached.
		_MapBtn.Pressed = OpenMap;
		_HomeBtn.Pressed = ReturnToBase;
		_TrackerBtn.Pressed = OpenMissionTracker;
	}

	/// <summary>
	/// Both updates run once per physics step rather than once per rendered frame.
	/// </summary>
	private void FixedUpdate()
	{
		UpdatePointer();
		UpdateExpoleeventHintCount();
	}

	/// <summary>
	/// 更新滾動指針
	/// </summary>
	private void UpdatePointer()
	{
		//已到頂
		if (_scrollController.CamTrans.position.x >= _scrollController.RightLimit - 1)
		{
			// Within 1 unit of RightLimit, the right pointer stops pulsing and turns grey while
			// the left one pulses. For example, RightLimit 20 with camera x 19.2 lands here.
			// Checking enabled before PlayForward keeps a running tween from restarting every
			// step.
			_tweenPR.enabled = false;

			if (!_tweenPL.enabled)
				_tweenPL.PlayForward();

			_pointerR.color = Color.gray;
			_pointerL.color = Color.white;
		}
		//已到底
		else if (_scrollController.CamTrans.position.x <= _scrollController.LeftLimit + 1)
		{
			// Mirror case within 1 unit of LeftLimit: the left pointer is frozen and greyed, and
			// the right one pulses.
			_tweenPL.enabled = false;

			if (!_tweenPR.enabled)
				_tweenPR.PlayForward();

			_pointerL.color = Color.gray;
			_pointerR.color = Color.white;
		}
		else
		{
			BothOn();
		}
	}

	// 更新機率提示
	private void UpdateExpoleeventHintCount()
	{
		// Produces text such as "3 / 5" from the current and maximum lottery counts for this
		// scene's EManager._SceneryName.
		if (EManager && _ExpoleEventText)
			_ExpoleEventText.text = ManagerSave.Player.GetCurrentEventLotteryCount(EManager._SceneryName) + " / " +
										ManagerSave.Player.GetMaxEventLotteryCount(EManager._SceneryName);
	}

	/// <summary>
	/// 兩邊都開啟
	/// </summary>
	private void BothOn()
	{
		// Away from both limits, each pointer is started only if its tween is not already running,
		// and both are shown white.
		if (!_tweenPL.enabled)
			_tweenPL.PlayForward();
		if (!_tweenPR.enabled)
			_tweenPR.PlayForward();

		_pointerR.color = Color.white;
		_pointerL.color = Color.white;
	}

	/// <summary>
	/// 開啟任務追蹤器
	/// </summary>
	public void OpenMissionTracker()
	{
		_missionTracker.DoClick();
	}

	/// <summary>
	/// 開啟地圖
	/// </summary>
	public void OpenMap()
	{
		_mapData.DoClick();
	}

	/// <summary>
	/// 回到部隊編成
	/// </summary>
	public void ReturnToBase()
	{
		_homeData.DoClick();
	}

	/// <summary>
	/// Temp Fix Event UI Depth & Collider
	/// </summary>
	void _tempEventFixOff()
	{
		// Finds three objects by name on every call. It lowers the panel depth to -1 and
		// EventInput to -5, and disables the box collider on _controller.
		GameObject.Find("Panel_EventUI").GetComponent<UIPanel>().depth = -1;
		
		GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = false;
		
		GameObject.Find("EventInput").GetComponent<UIPanel>().depth = -5;
	}

	void _tempEventFixOn()
	{
		// Restores depth 5 and 3 and re-enables the _controller collider, reversing
		// _tempEventFixOff.
		GameObject.Find("Panel_EventUI").GetComponent<UIPanel>().depth = 5;
		
		GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = true;
		
		GameObject.Find("EventInput").GetComponent<UIPanel>().depth = 3;
	}

	public void SetFade(bool bFade)
	{
		// Play(true) runs the fade forward and Play(false) runs it in reverse. The null check
		// skips the call once OnDestroy has cleared the reference.
		if (itsAlpha != null)
			itsAlpha.Play(bFade);
	}
}
