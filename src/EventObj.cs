/*
 * Turns a scene object into an interactive event point. It keeps a clickable input field over the
 * object, shows hint icons, a name label and random speech bubbles while the main character is
 * near, and when clicked runs the event named by EventIDs[CurEventIndex]. A click goes from
 * EventAction to LateEventAction, which plays an optional opening conversation and may ask for
 * confirmation; SortEvent then dispatches by event kind to battle, gift, lottery, mission and flag
 * handlers, most of which send a server request and finish in its callback. The _processingAction
 * flag is shared by all of them: it is set on entry and every exit path must clear it, or the
 * object stays unclickable. _talking holds the coroutines while a conversation panel plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UGui;
using Util;


/// <summary>
/// ts 事件 角色腳本
/// </summary>
[AddComponentMenu("valvatec/EventObj")]
public class EventObj : MonoBehaviour
{
	/// <summary>
	/// Each entry is parsed with int.Parse where it is used, so a non-numeric entry throws. Start
	/// reads only the first entry, while the click path and the hints read the entry at
	/// CurEventIndex, so CurEventIndex must stay below Count.
	/// </summary>
	[Inspect]   [Title(FontStyle.BoldAndItalic, "Events")]
	public List<string> EventIDs = new List<string>();

	[ReadOnly]  public bool            UseMovement;
	[ReadOnly]  public bool            UseArtContent    = true;
	[ReadOnly]  public bool            CreateCollider   = true;
	[ReadOnly]  public string          Source           = string.Empty;

	/// <summary>
	/// Set by AddSourceLoader. ProcessEventObjFace does nothing without it, and the hint height is
	/// captured only once its IsReady is true.
	/// </summary>
	[ReadOnly]  public SourceLoader    mSourceLoader;

	[ReadOnly]  public SourceGroup     SGroup;
	[ReadOnly]  public EventInputField InputField;
	/// <summary>
	/// Passed to InputField.Init when the field is created, so changing it afterwards does not
	/// affect an existing field.
	/// </summary>
	[ReadOnly]  public Vector2         IFScale          = Vector2.one;
	[ReadOnly]  public Vector3         MovFromPos       = Vector3.zero;
	[ReadOnly]  public Vector3		   MovToPos			= Vector3.zero;
	[ReadOnly]  public float		   MovTime			= 1;
	[ReadOnly]  public float		   WaitTime;

    /// <summary>
    /// In the MainEvent scene, Awake looks these up by object name. Elsewhere they keep whatever
    /// was assigned, possibly null, and several handlers test EManager for null and use EventHelper
    /// instead.
    /// </summary>
    public EventManager EManager;
    public EventCharacter MainChar;
    public int CurEventIndex = 0;

    public GameObject EventInput;
    public WanderScript wandercontroller;
    /// <summary>
    /// When false, Start and LateUpdate return at once and ResetEventObj skips the flag refresh, so
    /// the object gets no input field or hints.
    /// </summary>
    public bool EventSceneSystem = true;

    /// <summary>
    /// A nonzero ID turns on random bubble talk; Awake loads the conversation and seeds both
    /// timers.
    /// </summary>
    public int RandomConversationID = 0;
    /// <summary>
    /// With Min 3 and Max 5, the first bubble appears 3 seconds after start, because Awake seeds
    /// the timer with Min. Each later wait is drawn from 3 to 5 seconds, and each bubble stays
    /// visible for BubbleTalkDisplayTime seconds.
    /// </summary>
    public float RandomBubbleTalkTimeMax = 5.0f;
    public float RandomBubbleTalkTimeMin = 3.0f;
    public float BubbleTalkDisplayTime = 2.0f;

    /// <summary>
    /// Set by DynamicAction and never cleared in this class. While it is true, SimplySignFlag shows
    /// its result without a title and without the ResetEventObj callback.
    /// </summary>
    [HideInInspector]
    public bool DynamicEvent;

    private Transform IFPanel;
    private bool _charEvent = false;
    /// <summary>
    /// Guards EventAction against re-entry and is passed to the WanderScript each frame, so
    /// wandering stops while it is true. Every handler must clear it on success and on error.
    /// </summary>
    public bool _processingAction = false;
    /// <summary>
    /// True while a bubble is shown. ProcessInputField then hides the hints but keeps the input
    /// collider enabled.
    /// </summary>
    private bool _processingrandombubbletalk = false;
    /// <summary>
    /// These countdowns run in LateUpdate only when RandomConversationID is nonzero; Awake replaces
    /// the defaults in the MainEvent scene.
    /// </summary>
    private float randomupdatetime = 0.5f;
    private float displaybubbleupdatetime = 0.5f;
    private MeshFilter collidermeshfilter;
    private Mesh collidermesh;
    private int _completeTalk = 0;
    /// <summary>
    /// Set from ConversationID[1] in the Reciprocation callback and played by DoReportCompleteTalk
    /// before the result panel.
    /// </summary>
    private int _reportcompleteTalk = 0;
    /// <summary>
    /// Set in Start when the first event exists and is neither a Gift nor an EventLottery.
    /// ProcessInputField does nothing until it is true, so other objects never get hints or
    /// distance-based collider toggling.
    /// </summary>
    private bool IsMisssionEventObj = false;
    /// <summary>
    /// The hint height PosY follows the computed position every frame until the source loader is
    /// ready and the mesh has non-zero extents. After that it is frozen, so hints stop moving
    /// vertically.
    /// </summary>
    private bool IsGotObjY = false;
    private float PosY;
    private string NpcName = string.Empty;

    private GameObject _BubbleTalk;
    private baseConversation _RandomBubbletalkData;
    private UILabel RandomBubbleTalkLabel;
    /// <summary>
    /// These carry the Reciprocation server result into ShowQuestCompletePanel, which clears them
    /// after building its panels.
    /// </summary>
    private int ReciprocationMisssionID = 0;
    private int ReciprocationRewardCharacterID = 0;
    private string ReciprocationMisssionRewardInfo = string.Empty;
    private SkeletonAnimation SKAnim;
    /// <summary>
    /// Invoked only by the no-battle path of MainBattle. It is kept after use, so later MainBattle
    /// runs call it again.
    /// </summary>
    private Action DynamicCallback;

	public enum SourceGroup
	{
		character,
		profilePic,
		scenery,
		vfx,
	}

	/// <summary>
	/// The method named in the attribute, AddSourceLoaderBtn, returns true only while the object
	/// has no SourceLoader.
	/// </summary>
	[Inspect("AddSourceLoaderBtn")]
	public void AddSourceLoader()
	{
		mSourceLoader = gameObject.AddComponent<SourceLoader>();
	}

	bool AddSourceLoaderBtn()
	{
		// Unity's bool conversion treats a missing or destroyed component as false, so the result
		// is true exactly when none is attached.
		bool _result = !gameObject.GetComponent<SourceLoader>();
		
		return _result;
	}

	public void RemoveSourceLoader()
	{
		if (mSourceLoader == null)
		{
			return;
		}
		
		// After DestroyImmediate, Unity's equality reports mSourceLoader as null, so later null
		// checks on it take their null branch.
		UnityEngine.Object.DestroyImmediate(mSourceLoader);
	}

	[HideInInspector]
    private bool _talking = false;
    private GameObject _talkhint;
	private GameObject _NPCName;
    private GameObject _eventgethint;
    private GameObject _eventreporthint;
    private GameObject _eventlockhint;
	private GameObject _eventlockdonehint;

	void Awake()
	{
		// Lookups by name throw if "EventManager" or "EventCharacter" is missing, so both objects
		// must exist in the MainEvent scene.
		if (EventSceneSystem && SceneHelper.CheckScene(E_Scene.MainEvent))
        {
            EManager = GameObject.Find("EventManager").GetComponent<EventManager>();
            MainChar = GameObject.Find("EventCharacter").GetComponent<EventCharacter>();
            wandercontroller=GetComponent<WanderScript>();

            if (RandomConversationID != 0) {
                _RandomBubbletalkData = ManagerData.GameData.GetConversation(RandomConversationID);
                // Seeding with Min rather than a random value makes the first bubble wait exactly
                // RandomBubbleTalkTimeMin seconds.
                randomupdatetime = RandomBubbleTalkTimeMin;
                displaybubbleupdatetime = BubbleTalkDisplayTime;
            }
            // The message key joins the scenery name and the object name, for example "Forest" and
            // "Npc01" give "Forest_Npc01". A non-empty result makes ProcessTalkHint create a name
            // label.
            string _str = EManager._SceneryName + "_" + transform.name;
            NpcName = ManagerData.GameData.GetMessage(_str);
        }
	}

    public void DoStart()
    {
        // Reruns Start so a reactivated object registers again with EventManager and rebuilds its
        // input field and hint references; SetActive(true) uses this.
        Start();
    }

    void Start()
	{
        if (!EventSceneSystem) return;
        
        // Tells the manager to refresh its object list every time this object starts or restarts.
        if (EManager) EManager.UpdateEventObjs();
        if (!IFPanel)
        {
            // All event objects share one "EventInput" container under "UI Root". The first one to
            // start creates it and the others reuse it, so fields and hints share one panel.
            if (!GameObject.Find("EventInput"))
            {
                IFPanel = NGUITools.AddChild(GameObject.Find("UI Root")).transform;
                IFPanel.name = "EventInput";
            }else
            {
                IFPanel = GameObject.Find("EventInput").transform;
            }
            
        }

        if (CreateCollider) {
            // Field creation waits for the UI camera, because CalFieldPosition converts through
            // UICamera.currentCamera when one exists.
            StartCoroutine(LateInitInputField());
        }
        
        if(EventIDs.Count > 0) { 
            // _charEvent is true when the first event ID starts with the digit 3.
            _charEvent = EventIDs[0].Substring(0, 1).Equals("3");
            baseEvent _event = ManagerData.GameData.GetEvent(int.Parse(EventIDs[0]));
            // An event whose ID is 0 is treated as absent here, the same test ProcessTalkHint
            // uses.
            if (_event.ID != 0) {
                if (_event.Kind != E_EventKind.Gift && _event.Kind != E_EventKind.EventLottery){
                    IsMisssionEventObj = true;
                }
            }
        }

        // Read after the container is found or created above, so hints and bubbles are parented to
        // the same object as the input fields.
        EventInput = GameObject.Find("EventInput");
        if ( collidermeshfilter == null) collidermeshfilter = GetComponent<MeshFilter>();
        if ( SKAnim == null) SKAnim = GetComponent<SkeletonAnimation>();
    }

    IEnumerator LateInitInputField()
    {
        // Polls every 0.2 seconds and creates the field as soon as a UI camera exists.
        while (!UICamera.currentCamera) {
            yield return new WaitForSeconds(0.2f);
        }
        InitInputField();
    }

    void LateUpdate()
    {
        if (!EventSceneSystem) return;
        // Nothing runs until the delayed field creation has finished.
        if (InputField == null) {
            return;
        }

        // The mesh is read again every frame because the loaded art can replace the shared mesh
        // after start. The height offsets in the position methods depend on it.
        if (collidermeshfilter == null) collidermeshfilter = GetComponent<MeshFilter>();
        
        if (collidermeshfilter) {
            if(collidermeshfilter.sharedMesh){
                collidermesh = collidermeshfilter.sharedMesh;
            }
        }
        
        // Order matters: the field is moved first, then the hints and the collider are updated for
        // this frame's distance and state.
        RepositionInputField();
        ProcessInputField();

        if (wandercontroller) wandercontroller.SetStopWander(_processingAction);

        if (RandomConversationID != 0)
        {
            // While this or any other managed object is running an action, bubbles are hidden and
            // the timers pause. EManager must be non-null on this path.
            if (_processingAction || EManager.CheckHasEventObjectActioning())
            {
                ProcessBubbleTalk(false);
                return;
            }
            else
            {
                if (_BubbleTalk && _BubbleTalk.activeSelf)
                {
                    // Each frame of a visible bubble reduces its display time. For example, with
                    // BubbleTalkDisplayTime 2 it hides after about 2 seconds of frames, and the
                    // timer is reset to 2 for the next bubble.
                    displaybubbleupdatetime -= Time.deltaTime;
                    ProcessBubbleTalk(true);
                    if (displaybubbleupdatetime <= 0.0f)
                    {
                        displaybubbleupdatetime = BubbleTalkDisplayTime;
                        ProcessBubbleTalk(false);
                    }
                }
                else
                {
                    randomupdatetime -= Time.deltaTime;
                    if (randomupdatetime < 0.0f)
                    {
                        // The next wait is drawn before this bubble's text is chosen, so the wait
                        // between bubbles starts counting after the bubble is hidden.
                        randomupdatetime = UnityEngine.Random.Range(RandomBubbleTalkTimeMin, RandomBubbleTalkTimeMax);
                        if (!_processingAction)
                        {
                            GetRandomBubbleTalkData();
                            ProcessBubbleTalk(true);
                        }
                    }
                }
            }
        }

        if (SKAnim == null) SKAnim = GetComponent<SkeletonAnimation>();
    }

	private void InitInputField()
	{
		// The field is created once. Later calls return early until SetActive(false) destroys it.
		if (InputField != null) {
            return;
        }

        GameObject _obj = Resources.Load<GameObject>("prefab/InputField");
        GameObject _childobj = NGUITools.AddChild(IFPanel.gameObject, _obj);
		_childobj.transform.position = CalFieldPosition();
		InputField = _childobj.GetComponent<EventInputField>();
        // Registers EventAction as the field's action, which makes a click on the field the normal
        // way an event starts.
        InputField.Init(EventAction, IFScale);
	}

	private void CalMeshColliderBound()
	{
		// Scales the mesh half-extents by 100 and then 1.2. For example, extents (1, 2, 0) give
		// (120, 240, 0).
		if (collidermesh)
		{
			Vector3 _extents = collidermesh.bounds.extents;
			Collider _col = InputField.GetComponent<Collider>();
			if (_col != null)
			{
				Vector3 _p = _extents * 100 * 1.2f;
				_col.bounds.SetMinMax(_p, _p);
			}
		}
	}
	
    /// <summary>
    /// With a mesh, the object's pivot is raised by half the mesh height, projected to the screen
    /// with the main camera, and converted back with the UI camera. Without a mesh, GeneralUtility
    /// does the conversion. Z is always forced to 1.
    /// </summary>
    private Vector3 CalFieldPosition()
    {
        Vector3 _fieldPosition = new Vector3(0, 0, 1);
        if (collidermesh)
		{
			Vector3 _worldPos = gameObject.transform.position;
			_worldPos.y += collidermesh.bounds.extents.y;
			Vector3 _screenPos = Camera.main.WorldToScreenPoint(_worldPos);
            
			Camera _camera = UICamera.currentCamera ? UICamera.currentCamera : Camera.main;
			Vector3 _mapPos = _camera.ScreenToWorldPoint(_screenPos);
			_fieldPosition = new Vector3(_mapPos.x, _mapPos.y, 1);
		}else
		{
			_fieldPosition = GeneralUtility.WorldToNGUIPoint(gameObject.transform);
		}
		_fieldPosition = new Vector3(_fieldPosition.x, _fieldPosition.y, 1);
		
        return _fieldPosition;
    }

    /// <summary>
    /// Same conversion as CalFieldPosition, but the pivot is raised by 2.2 half-heights, for
    /// example 3.3 units for extents.y 1.5, so hints and bubbles sit above the input field.
    /// </summary>
    private Vector3 CalDisplayHintPosition()
    {
        Vector3 _fieldPosition = new Vector3(0, 0, 1);
        if (collidermesh)
        {
            Vector3 _worldPos = gameObject.transform.position;
            _worldPos.y += (collidermesh.bounds.extents.y * 2.2f);
            Vector3 _screenPos = Camera.main.WorldToScreenPoint(_worldPos);
            
            Camera _camera = UICamera.currentCamera ? UICamera.currentCamera : Camera.main;
            Vector3 _mapPos = _camera.ScreenToWorldPoint(_screenPos);
            _fieldPosition = new Vector3(_mapPos.x, _mapPos.y, 1);
        }else
        {
            _fieldPosition = GeneralUtility.WorldToNGUIPoint(gameObject.transform);
        }
        _fieldPosition = new Vector3(_fieldPosition.x, _fieldPosition.y, 1);
		
        return _fieldPosition;
    }

	private void RepositionInputField()
	{
		if (InputField == null) {
            return;
        }
        
		// Called every LateUpdate, so the field follows the object and camera movement.
		InputField.transform.position = CalFieldPosition();
	}
	
	public void SetEventID(int _eventID)
	{
		// Replaces all IDs with a single one. CurEventIndex is not reset, so it must already be 0
		// for the click path to find this ID.
		EventIDs.Clear();
		EventIDs.Add(_eventID.ToString());
	}

    public void DynamicAction(Action _callback = null){
        // A null callback keeps any earlier DynamicCallback rather than clearing it.
        if (_callback != null) {
            DynamicCallback = _callback;
        }
        DynamicEvent = true;
        EventAction();
	}

    public void EventAction()
    {
        // Inactive objects and objects already running an action ignore the call, so double clicks
        // cannot start two server requests.
        if (!gameObject.activeSelf || _processingAction) return;
        _processingAction = true;
        _processingrandombubbletalk = false;
        // Turns the object and the main character to face each other before any conversation
        // starts.
        ProcessEventObjFace();
        StartCoroutine(LateEventAction());
    }

	IEnumerator LateEventAction()
	{
        // The event is looked up again at every call, so a change to CurEventIndex between actions
        // takes effect.
        baseEvent _event = ManagerData.GameData.GetEvent(int.Parse(EventIDs[CurEventIndex]));
        ProcessPreTalk(_event);
        // ProcessPreTalk sets _talking when a conversation plays or a battle call is scheduled,
        // and CallBattle clears it. The kind-specific step waits for that.
        while (_talking) {
            yield return new WaitForEndOfFrame();
        }
        // These kinds can already be flagged as done and so may skip their action. All other kinds
        // go straight to SortEvent.
        if (_event.Kind == E_EventKind.MixMission
            || _event.Kind == E_EventKind.Activity
            || _event.Kind == E_EventKind.Skill
            || _event.Kind == E_EventKind.Reciprocation
            || _event.Kind == E_EventKind.MixList)
        {
            // Without a manager, Activity always runs, while the other kinds run only when
            // EventHelper has no flag for this event.
            if (_event.Kind == E_EventKind.Activity && EManager == null) {
                SortEvent(_event);
            }
            else if (EManager == null)
            {
                if (!EventHelper.HasFlag(E_PrerequisitesKind.Event, _event.ID))
                    SortEvent(_event);
            }
            else
            {
                // With a manager, an already-flagged event only releases the lock. The two checks
                // are exclusive, so exactly one of the two branches runs.
                if (EManager.HasFlag(E_PrerequisitesKind.Event, _event.ID))
                    _processingAction = false;
                if (!EManager.HasFlag(E_PrerequisitesKind.Event, _event.ID))
                {
                    // An empty ConfirmConversation runs the event at once. Otherwise a confirm box
                    // decides: yes runs ProcessGetEvent, and no plays the refusal talk.
                    if (_event.ConfirmConversation.Equals(string.Empty)) {
                        SortEvent(_event);
                    } else {
                        string _info = string.Equals(_event.ConfirmConversation, string.Empty) ? ManagerData.GameData.GetMessage("RequestMission_Start") : _event.ConfirmConversation;
                        MessageBox.ShowConfirmMessage(ManagerData.GameData.GetMessage("EventObj_GetMissionRequest"), _info, (bool result) => {
                            if (result) {
                                ProcessGetEvent();
                            } else {
                                ProcessRefuseEventTalk();
                            }
                        });
                    }
                    
                }
            }
        }
        else
        {
            SortEvent(_event);
        }
        
        // Keeps the coroutine alive until any talk started by the dispatched handler has finished.
        while (_talking)
		{
			yield return new WaitForSeconds(0.1f);
        }
	}

    private void ProcessGetEvent()
    {
        // Re-reads the event at CurEventIndex when the confirm box answers instead of using the
        // object captured in the coroutine.
        baseEvent _event = ManagerData.GameData.GetEvent(int.Parse(EventIDs[CurEventIndex]));
        SortEvent(_event);
    }

    private void ProcessRefuseEventTalk()
    {
        baseEvent _event = ManagerData.GameData.GetEvent(int.Parse(EventIDs[CurEventIndex]));
        // The refusal conversation is ConversationID[3], so the list needs at least four entries.
        // When it is 0, the lock is released without any talk.
        if (!_event.ConversationID[3].Equals(0))
        {
            _talking = true;
            baseConversation _conversation = ManagerData.GameData.GetConversation(_event.ConversationID[3]);
            TalkPanel _conditionpanel = CanvasControl.Instance.ShowPanel<TalkPanel>("UGuiPrefabs/TalkPanel");
            if (_conditionpanel != null)
            {
                _conditionpanel.Play(_conversation, CompleteRefuseEventTalk, transform);
            }
        }else
        {
            _processingAction = false;
            Debug.Log("ProcessRefuseEventTalk ConversationID Empty!!");
        }
    }

    private void CompleteRefuseEventTalk()
    {
        // CallBattle clears _talking before the lock is released, so a new click starts from a
        // clean state.
        CallBattle();
        _processingAction = false;
    }

    private IEnumerator tsCheckBattle()
    {
        // Plays the opening talk of the first event, waits for it to end, then disables the
        // "_controller" box collider and opens the manager's form the same way MainBattle does in
        // the event scene.
        baseEvent _event = ManagerData.GameData.GetEvent(int.Parse(EventIDs[0]));
        ProcessPreTalk(_event);
        while (_talking)
        {
            yield return new WaitForSeconds(0.2f);
        }
        GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = false;
        EManager.transform.GetComponent<Button_FormManager>().OnClick();
    }

    private void ProcessPreTalk(baseEvent _event)
    {
        // Battle or Activity events with no opening talk, or whose battle is already flagged,
        // store 0 under "IsFirstBattle". They schedule CallBattle instead of opening a panel.
        if (!IsTalkNeedStart(_event)) {
            PlayerPrefs.SetInt("IsFirstBattle",0);
            _talking = true;
            // _talking is set before the delayed CallBattle call, so LateEventAction waits at
            // least until that call clears it.
            Invoke("CallBattle", 0.1f);
            return;
        }
        PlayerPrefs.SetInt("IsFirstBattle",1);
        // With no opening conversation, _talking stays false and the caller goes on without
        // waiting.
        if (_event.ConversationID[0].Equals(0)) {
            return;
        }
        
        _talking = true;
        baseConversation _conversation = ManagerData.GameData.GetConversation(_event.ConversationID[0]);

        // For a MixMission whose mission is already flagged, ConversationID[2] replaces the
        // opening talk when it is non-zero. This path calls EManager without a null test.
        bool _processmix = _event.Kind == E_EventKind.MixMission;
        if (_processmix) {
            bool _missionfinish = EManager.HasFlag(E_PrerequisitesKind.Mission, _event.MixMissionID);
            if (_missionfinish && !_event.ConversationID[2].Equals(0)) {
                _conversation = ManagerData.GameData.GetConversation(_event.ConversationID[2]);
            }

        }

        TalkPanel _conversationpanel = CanvasControl.Instance.ShowPanel<TalkPanel>("UGuiPrefabs/TalkPanel");
        if (_conversationpanel != null)
        {
            _conversationpanel.Play(_conversation, CallBattle, transform);
        }
    }

    private void CallBattle()
    {
        // In the MainGame scene this re-enables the Button_FormManager that MainBattle and
        // ActivityBattle disable outside the event scene.
        if (SceneHelper.CheckScene(E_Scene.MainGame))
        {
            GetComponent<Button_FormManager>().enabled = true;
        }

        _talking = false;
    }

    private bool IsTalkNeedStart(baseEvent _event)
    {

        // Returns true for every kind except Battle and Activity. Those two need an opening
        // conversation and an unflagged battle, so an already-won battle skips its talk.
        if (_event.Kind != E_EventKind.Battle && _event.Kind != E_EventKind.Activity) {
            return true;
        }

        if (_event.ConversationID[0].Equals(0)) {
            return false;
        }
    
        if (ManagerSave.Flags.HasBattleFlag(_event.BattleID)){
            return false;
        }
        return true;
    }

    private void SortEvent(baseEvent _event)
    {
        // LogEvent
        Obrivel.GoogleAnalyticsSingleton.Instance.LogEvent(eTrackerEvent.Event.ToString(), _event.Kind.ToString(), _event.ID.ToString());

        // Each branch must end by clearing _processingAction, directly or in its server callback.
        // Conversation and Teaching do only that, since their talk already played in
        // ProcessPreTalk.
        switch (_event.Kind)
        {
            case E_EventKind.Battle:
                MainBattle(_event);
                break;
            case E_EventKind.Activity:
                ActivityBattle(_event);
                break;
            case E_EventKind.Skill:
                // A Skill with a battle runs as a battle; without one, it only sets its flag on
                // the server.
                if (!_event.BattleID.Equals(0)){
                    MainBattle(_event);
                }else{
                    SimplySignFlag(_event);
                }
                break;
			case E_EventKind.MixMission:
				MixMission(_event);
				break;
            case E_EventKind.Gift:
                Gift(_event);
                break;
			case E_EventKind.Conversation:
				FinishEventTrigger();
				break;
			case E_EventKind.Teaching:
                FinishEventTrigger();
                break;
            case E_EventKind.EventLottery:
                EventLottery(_event);
                break;
            case E_EventKind.MixList:
                MixList(_event);
                break;
            case E_EventKind.Course:
                MainBattle(_event);
                break;
            case E_EventKind.Reciprocation:
                Reciprocation(_event);
                break;
            case E_EventKind.UpdateMissionStep:
                UpdateMissionStep(_event);
                break;
        }
    }

    private void FinishEventTrigger()
    {
        _processingAction = false;
    }

    private void MainBattle(baseEvent _event)
    {
        // BattleID 0 means the event only completes a mission. It ends at once when
        // MarkFinishedMissionID is already in the mission flags; otherwise it asks the server to
        // trigger it.
        if (_event.BattleID == 0)
        {
            bool _Missioncompleted = false;
            foreach (unitMission _mission in ManagerSave.Flags.MissionFlags)
            {
                if (_mission.ID == _event.MarkFinishedMissionID)
                {
                    _Missioncompleted = true;
                }
            }
            if (_Missioncompleted)
            {
                _processingAction = false;
                if (DynamicCallback != null) DynamicCallback();
                return;
            }

            JSONObject _message = new JSONObject();
            _message.AddField("eventkind", (int)_event.Kind);
            _message.AddField("eventid", _event.ID);
            ManagerConnect.Event.DoEventTrigger(_message, (JSONObject _callback) => {
                JSONObject _result = ManagerInfo.CallbackCheck("MainBattleLock", _callback);

                // On a server error the lock is released and no flags are refreshed. On success
                // UpdateMission starts a refresh, and the lock is released again when the refresh
                // ends.
                if (_result["hasError"].b)
                {
                    MessageBox.ShowMessage(ManagerData.GameData.GetMessage("EventObj_Error"), _result["message"].str);
                    _processingAction = false;
                    return;
                }

                UpdateMission();
                _processingAction = false;

                if (DynamicCallback != null) DynamicCallback();
            });
            return;
        }
        else
        {
            // The battle cache and event cache are saved before the form opens, so the battle
            // scene can tell which event started it.
            ManagerTempInfo.Temp.NewBattleCache.Setup(_event.ID, _event.BattleID, true, string.Empty);
            ManagerTempInfo.Temp.NewBattleCache.BattleBeginLocalCache();
            ManagerTempInfo.Temp.EventCache.SaveCache();

            if (SceneHelper.CheckScene(E_Scene.MainEvent))
            {
                // In the event scene, the "_controller" collider is disabled and the EventInput
                // panel depth is lowered to -5, so scene input and event fields stay beneath the
                // battle form.
                GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = false;
                GameObject.Find("EventInput").GetComponent<UIPanel>().depth = -5;
                EManager.transform.GetComponent<Button_FormManager>().OnClick();
            }
            else
            {
                GetComponent<Button_FormManager>().OnClick();
                GetComponent<Button_FormManager>().enabled = false;
            }
        }
        _processingAction = false;
    }

    private void ActivityBattle(baseEvent _event)
    {
        // Same flow as the battle path of MainBattle, but the cache gets false and this object's
        // name where MainBattle passes true and an empty string.
        ManagerTempInfo.Temp.NewBattleCache.Setup(_event.ID, _event.BattleID, false, transform.name);
        ManagerTempInfo.Temp.NewBattleCache.BattleBeginLocalCache();
        ManagerTempInfo.Temp.EventCache.SaveCache();

        if (SceneHelper.CheckScene(E_Scene.MainEvent))
        {
            GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = false;
            GameObject.Find("EventInput").GetComponent<UIPanel>().depth = -5;
            EManager.transform.GetComponent<Button_FormManager>().OnClick();
        }
        else
        {
            GetComponent<Button_FormManager>().OnClick();
            GetComponent<Button_FormManager>().enabled = false;
        }
        _processingAction = false;
    }

    private void MixMission(baseEvent _event)
    {
        bool _isgotmissionmix = true;
        // Without a manager, EventHelper answers the mission-flag question. When the mission is
        // already held, the lock is only released.
        if (EManager == null) {
            _isgotmissionmix = EventHelper.HasFlag(E_PrerequisitesKind.Mission, _event.MixMissionID);
        }else{
            _isgotmissionmix = EManager.HasFlag(E_PrerequisitesKind.Mission, _event.MixMissionID);
        }

        if (!_isgotmissionmix)
        {
            SimplySignFlag(_event);
        }
        else
        {
            _processingAction = false;
        }
    }

    private void UpdateMissionStep(baseEvent _event)
    {
        JSONObject _message = new JSONObject();
        _message.AddField("eventkind", (int)_event.Kind);
        _message.AddField("eventid", _event.ID);
        
        // The server reports progress, items or materials to take, and rewards. Taken items and
        // materials are removed from the local save before the quest update panel opens.
        ManagerConnect.Event.DoEventTrigger(_message, (JSONObject _callback) => {
            JSONObject _result = ManagerInfo.CallbackCheck("UpdateMissionStep", _callback);

            if (_result["hasError"].b)
            {
                MessageBox.ShowMessage(ManagerData.GameData.GetMessage("EventObj_Error"), _result["message"].str);
                _processingAction = false;
                return;
            }

            baseMission _mission = ManagerData.GameData.GetMission(_event.MixMissionID);
            string _info = string.Empty;
            // The progress line reads the server's mission_count against MissionRequestCount, for
            // example 2 of 5.
            if (_callback.HasField("mission_count"))
            {
                string _itemMIndex = _callback["mission_count"].ToString();
                _info = _mission.Name + "\n進度: " + _itemMIndex + "/" + _mission.MissionRequestCount;
            }else
            {
                _info = "請洽Server!!";
            }

            if (_callback["take"].Count > 0)
            {
                _info = "扣除";
                switch (_event.TaskKind)
                {
                    case E_OwnerKind.Item:
                        ManagerSave.GameSave.FinishDecItems(_callback);
                        // Only the first entry of "take" is named in the text, although
                        // FinishDecItems is given the whole callback.
                        baseItem _item = ManagerData.GameData.GetItem(_callback["take"][0]["id"].IntNum);
                        _info += "道具：\n<b><color=#d6462d>";
                        _info += _item.Name;
                        _info += "</color></b> X " + _callback["take"][0]["count"].IntNum + ManagerInfo.BColor_Done;
                        break;
                    case E_OwnerKind.Material:
                        ManagerSave.GameSave.FinishDecMaterials(_callback);
                        baseMaterial _material = ManagerData.GameData.GetMaterial(_callback["take"][0]["id"].IntNum);
                        _info += "素材：\n<b><color=#d6462d>";
                        _info += _material.Name;
                        _info += "</color></b> X " + _callback["take"][0]["count"].IntNum + ManagerInfo.BColor_Done;
                        break;
                }
            }

            if (_callback["reward"].Count > 0)
            {
                _info += "獲得";
                _callback = _callback["reward"];
                EventHelper.GetRewardInfo(_callback, ref _info, true);
            }

            ShowQuestUpdatePanel(_event.ID);
        });
        // Disabling the component stops LateUpdate, so the field, hints and bubbles stay as they
        // are until ResetEventObj or RefreshEventFlagAndEndEvent enables it again.
        enabled = false;
    }

    #region BattleEventCallback

    /// <summary>
    /// 更新任務旗標
    /// </summary>
    private void UpdateMission()
    {
        // Reached only after a successful server trigger in MainBattle. It refreshes mission
        // flags, then event flags, then releases the lock.
        ResetEventPorcessing();
    }

    /// <summary>
    /// 送交任務
    /// </summary>
    private void Reciprocation(baseEvent _event)
    {
        // Type 1 skips the already-owned-character check but keeps the full equipment check.
        UIAudioHelper.Play(eAudioType.Mission);

        if (CheckBackPackLimit(_event, 1))
        {
            _processingAction = false;
            return;
        }
            
        JSONObject _message = new JSONObject();
        _message.AddField("eventkind", (int)_event.Kind);
        _message.AddField("eventid", _event.ID);
        
        ManagerInfo.ValvatecLog("Do Reciprocation", _message, ManagerInfo.LogType.Normal);
        ManagerInfo.ValvatecLog("myGameObject", gameObject.name, ManagerInfo.LogType.Normal);

        ManagerConnect.Event.DoEventTrigger(_message, (JSONObject _callback) => {
            JSONObject _result = ManagerInfo.CallbackCheck("Event Reciprocation", _callback);

            if (_result["hasError"].b)
            {
                MessageBox.ShowMessage(ManagerData.GameData.GetMessage("EventObj_Error"), _result["message"].str);
                _processingAction = false;
                return;
            }

            string _info = string.Empty;
            // Taken items or materials are removed from the local save before the reward text is
            // built.
            if (_callback["take"].Count > 0)
            {
                _info = "扣除";
                switch (_event.TaskKind)
                {
                    case E_OwnerKind.Item:
                        ManagerSave.GameSave.FinishDecItems(_callback);
                        baseItem _item = ManagerData.GameData.GetItem(_callback["take"][0]["id"].IntNum);
                        _info += "道具：\n<b><color=#d6462d>";
                        _info += _item.Name;
                        _info += "</color></b> X " + _callback["take"][0]["count"].IntNum + ManagerInfo.BColor_Done;
                        break;
                    case E_OwnerKind.Material:
                        ManagerSave.GameSave.FinishDecMaterials(_callback);
                        baseMaterial _material = ManagerData.GameData.GetMaterial(_callback["take"][0]["id"].IntNum);
                        _info += "素材：\n<b><color=#d6462d>";
                        _info += _material.Name;
                        _info += "</color></b> X " + _callback["take"][0]["count"].IntNum + ManagerInfo.BColor_Done;
                        break;
                }
            }

            _info = string.Empty;
            if (_callback["reward"].Count > 0)
            {
                // From here on _callback is the reward object when a reward was present, so the
                // character check below reads from it.
                _callback = _callback["reward"];
                EventHelper.GetRewardInfo(_callback,ref _info,false);
            }

            _reportcompleteTalk = _event.ConversationID[1];
            ReciprocationMisssionID = _event.ID;
            ReciprocationMisssionRewardInfo = _info;

            if (EventHelper.IsGotCharacter(_callback))
            {
                ReciprocationRewardCharacterID = _callback["characters"][0]["character_id"].IntNum;
            }

            // The report-complete talk plays first, then the quest result panel. SendAlbum runs
            // without waiting for either.
            DoReportCompleteTalk(ShowQuestCompletePanel);
            ManagerSave.Flags.SendAlbum(() => {});
        });
    }

    private void ShowQuestCompletePanel()
    {
        UIAudioHelper.Play(eAudioType.MissionFinish);

        // A rewarded character gets its detail panel before the result panel is shown.
        if (!ReciprocationRewardCharacterID.Equals(0))
        {
            CharacterDetailPanel _characterpanel = CanvasControl.Instance.ShowPanel<CharacterDetailPanel>("UGuiPrefabs/CharacterDetailPanel");
            unitCharacter _character = new unitCharacter();
            _character.Character_SetInfo(ReciprocationRewardCharacterID);
            _characterpanel.Refresh(_character);
        }
        baseEvent _event = ManagerData.GameData.GetEvent(ReciprocationMisssionID);

        QuestResultPanel _resultpanel = CanvasControl.Instance.ShowPanel<QuestResultPanel>("UGuiPrefabs/QuestResultPanel");

        // An Exp gift shows the result panel in mode 1 with the reward text and loops the "Win"
        // animation, which needs a SkeletonAnimation on this object. Other gifts use mode 0
        // without text.
        if (_event.GiftKind == E_OwnerKind.Exp) {
            // Closing the panel calls ResetEventPorcessing, which switches back to "Idle" and
            // refreshes flags before releasing the lock.
            _resultpanel.Refresh(ReciprocationMisssionID, 1, ReciprocationMisssionRewardInfo, ResetEventPorcessing);
            SKAnim.PlayAnim("Win", 1f, true);
        }else{
            _resultpanel.Refresh(ReciprocationMisssionID, 0, string.Empty, ResetEventPorcessing);
        }

        // The stored reward state is cleared once the panels are built, so the next Reciprocation
        // starts empty.
        ReciprocationMisssionRewardInfo = string.Empty;
        ReciprocationMisssionID = 0;
        ReciprocationRewardCharacterID = 0;
    }

    private void ShowQuestUpdatePanel(int UpdateMissionEventID)
    {
        UIAudioHelper.Play(eAudioType.Mission);

        QuestResultPanel _resultpanel = CanvasControl.Instance.ShowPanel<QuestResultPanel>("UGuiPrefabs/QuestResultPanel");
        // Mode 2 marks a step update. Closing the panel refreshes flags and releases the lock
        // through ResetEventPorcessing.
        _resultpanel.Refresh(UpdateMissionEventID, 2, string.Empty, ResetEventPorcessing);
    }

    /// <summary>
    /// 給予禮物
    /// </summary>
    private void Gift(baseEvent _event)
    {
        // Type 0 blocks a character gift the player already owns as well as any equipment gift
        // when the equipment bag is full.
        if (CheckBackPackLimit(_event))
        {
            _processingAction = false;
            return;
        }

        JSONObject _message = new JSONObject();
        _message.AddField("eventkind", (int)_event.Kind);
        _message.AddField("eventid", _event.ID);
        ManagerInfo.ValvatecLog("Send Gift", _message, ManagerInfo.LogType.Normal);
        ManagerInfo.ValvatecLog("myGameObject", gameObject.name, ManagerInfo.LogType.Normal);
        
        ManagerConnect.Event.DoEventTrigger(_message, (JSONObject _callback) => {

            JSONObject _result = ManagerInfo.CallbackCheck("Event Gift", _callback);
            if (_result["hasError"].b)
            {
                MessageBox.ShowMessage(ManagerData.GameData.GetMessage("EventObj_Error"), _result["message"].str);
                _processingAction = false;
                return;
            }
            UIAudioHelper.Play(eAudioType.MissionFinish);
            string _info = "獲得";
            string _infotitle = "獎勵";
            // The reward text is appended after the fixed prefix. Open inspect and battle-menu
            // panels are refreshed, so counts shown there match the new save.
            EventHelper.GetRewardInfo(_callback, ref _info, true);
            InspectPanel _inspectpanel = CanvasControl.Instance.FindPanel<InspectPanel>();
            if (_inspectpanel != null)
            {
                _inspectpanel.Refresh(true);
            }
            BattleMenuPanel _battlemenu = CanvasControl.Instance.FindPanel<BattleMenuPanel>();
            if (_battlemenu != null)
            {
                _battlemenu.MBPage.MBStageUi.RefreshFocusStageInfo();
            }

            // With no text the object resets at once. Otherwise the reset waits until the player
            // closes the message.
            if (string.IsNullOrEmpty(_info))
            {
                ResetEventObj();
            }else
            {
                MessageBox.ShowMessage(_infotitle, _info, ResetEventObj);
            }
            
            ManagerSave.Flags.SendAlbum(() => {});
            _processingAction = false;
        });
        enabled = false;
    }

    /// <summary>
    /// 觀察任務抽獎
    /// </summary>
    private void EventLottery(baseEvent _event)
    {
        // Type 1 skips the owned-character check before the lottery request.
        UIAudioHelper.Play(eAudioType.Light);

        if (CheckBackPackLimit(_event,1))
        {
            _processingAction = false;
            return;
        }

        JSONObject _message = new JSONObject();
        _message.AddField("eventkind", (int)_event.Kind);
        // Unlike the other requests, "eventid" carries the manager's scenery name instead of this
        // event's ID, and EManager must be non-null.
        _message.AddField("eventid", EManager._SceneryName);
        ManagerInfo.ValvatecLog("Send Gift", _message, ManagerInfo.LogType.Normal);

        ManagerConnect.Event.DoEventTrigger(_message, (JSONObject _callback) => {

            JSONObject _result = ManagerInfo.CallbackCheck("Event Gift", _callback);
            if (_result["hasError"].b)
            {
                MessageBox.ShowMessage(ManagerData.GameData.GetMessage("EventObj_Error"), _result["message"].str);
                _processingAction = false;
                return;
            }

            string _info = "獲得";
            // The server sends "id" as a string while "chance" and "used" are numbers. All three
            // are stored per map with SetMapEventLottery.
            int id = int.Parse(_callback["id"].str);
            int chance = _callback["chance"].IntNum;
            int used = _callback["used"].IntNum;

            ManagerSave.Player.SetMapEventLottery(id, used, chance);

            _callback = _callback["reward"];
            string _infotitle = "獎勵";
            EventHelper.GetRewardInfo(_callback, ref _info, true);
            InspectPanel _inspectpanel = CanvasControl.Instance.FindPanel<InspectPanel>();
            if (_inspectpanel != null)
            {
                _inspectpanel.Refresh(true);
            }
            MessageBox.ShowMessage(_infotitle, _info);

            // The object is handed to the manager's lottery list and deactivated instead of being
            // reset.
            EManager.LotteryEventObjList.Add(this);
            gameObject.SetActive(false);
            _processingAction = false;
        });
        enabled = false;
    }

    private void MixList(baseEvent _event)
    {
        SimplySignFlag(_event);
    }

    public void SimplySignFlag(baseEvent _event)
    {
        // Public entry that only asks the server to set this event's flag. MixMission and MixList
        // then refresh their flag lists and build a message.
        JSONObject _message = new JSONObject();
        _message.AddField("eventkind", (int)_event.Kind);
        _message.AddField("eventid", _event.ID);

		ManagerConnect.Event.DoEventTrigger(_message, (JSONObject _callback) =>
		{
			JSONObject _result = ManagerInfo.CallbackCheck("Simple Event Flag", _callback);

            if (_result["hasError"].b)
			{
				MessageBox.ShowMessage(ManagerData.GameData.GetMessage("EventObj_Error"), _result["message"].str);
				_processingAction = false;
				return;
			}

            UIAudioHelper.Play(eAudioType.Mission);

            string _info = string.Empty;
			string _infotitle = string.Empty;
			switch (_event.Kind)
			{
				case E_EventKind.MixMission:
					baseMission _mission = ManagerData.GameData.GetMission(_event.MixMissionID);
					_infotitle = "委託任務";
                    _info += "取得 委託任務：\n<b><color=#d6462d>";
					_info += _mission.Name;
                    _info += "</color></b>";
                    // The mission refresh calls ResetEventObj when it finishes, so this kind
                    // re-enables the component even on the dynamic path.
                    ManagerSave.Flags.RefreshMissionFlags(ResetEventObj);
					break;
				case E_EventKind.MixList:
					baseMix _mix = ManagerData.GameData.GetMix(_event.MixListID);
                    _info += "獲得 合成配方：\n<b><color=#d6462d>";
                    _info += _mix.Name;
                    _info += "</color></b>";
                    ManagerSave.Flags.RefreshMixtableFlags(null);
					break;
			}
            // Skill events reset without a message. Other kinds show the message, and only the
            // non-dynamic path resets when it is closed.
            if (_event.Kind == E_EventKind.Skill)
            {
                ResetEventObj();
            }
            else
            {
                if (!DynamicEvent)
                {
                    MessageBox.ShowMessage(_infotitle, _info, ResetEventObj);
                }else{
                    MessageBox.ShowMessage(string.Empty, _info, null);
                }
            }

			_processingAction = false;
		});
		
        // Runs before the server answers, so the object stays disabled for the whole request.
        enabled = false;
    }

    #endregion

    private void ResetEventObj()
    {
        // Re-enables LateUpdate, then refreshes event flags and lets the manager update its
        // objects. It never touches _processingAction.
        enabled = true;
        if (EventSceneSystem) ManagerSave.Flags.RefreshEventFlags(()=>{if (EManager) EManager.UpdateEventObjs();});
    }

    private void RefreshEventFlagAndEndEvent()
    {
        enabled = true;
        // The lock is released only after the refresh finishes, so the object cannot be clicked
        // again while flags are stale.
        if (EventSceneSystem) ManagerSave.Flags.RefreshEventFlags(()=>{if (EManager) EManager.UpdateEventObjs();_processingAction = false;});
    }

    #region Role In-field methods

    public void SetActive(bool _active)
    {
        if (_active)
        {
            // Activating reruns Start, which recreates the input field, registers with the manager
            // and re-reads components.
            gameObject.SetActive(true);
            DoStart();
        }
        else
        {
            // An already-inactive object returns before the smoke effect, so hiding twice plays it
            // only once.
            if (!gameObject.activeSelf) {
                return;
            }

            // The smoke effect from ResourceHelper.Load is moved to this object's position before
            // the field and hints are removed.
            ParticleSystem _particle = ResourceHelper.Load<ParticleSystem>("EffectPrefab/VFX_Smoke01");
            if (_particle != null)
            {
                _particle.transform.position = this.transform.position;
            }

            // Destroyed field and hints compare as null afterwards, so InitInputField and
            // ProcessTalkHint build new ones after reactivation.
            if (InputField != null)
			{
				GameObject.Destroy(InputField.gameObject);
			}

			if (_talkhint != null)
			{
				GameObject.Destroy(_talkhint);
			}

			if (_eventgethint != null)
			{
				GameObject.Destroy(_eventgethint);
			}

			if (_eventreporthint != null)
			{
				GameObject.Destroy(_eventreporthint);
			}

			if (_eventlockhint != null)
			{
				GameObject.Destroy(_eventlockhint);
			}

			if (_NPCName != null)
			{
				GameObject.Destroy(_NPCName);
			}

            if (_eventlockdonehint != null)
            {
                GameObject.Destroy(_eventlockdonehint);
            }

            gameObject.SetActive(false);
        }
    }

    private void ProcessTalkHint(bool _active)
    {
        // Hints are parented to the shared EventInput container, so nothing is shown until Start
        // has found it.
        if (EventInput == null)
        {
            return;
        }

		// Each hint prefab is instantiated once under EventInput and reused. The name label is
		// created only when Awake found a non-empty NPC name.
		if (_talkhint == null)
        {
            GameObject _hintTalk = Resources.Load<GameObject>("prefab/tsEventHintTalk");
            _talkhint = NGUITools.AddChild(EventInput, _hintTalk);
        }

        if (_eventgethint == null)
        {
            GameObject _eventGetTalk = Resources.Load<GameObject>("prefab/tsEventGetHint");
            _eventgethint = NGUITools.AddChild(EventInput, _eventGetTalk);
        }

        if (_eventreporthint == null)
        {
            GameObject _eventReportTalk = Resources.Load<GameObject>("prefab/tsEventReportHint");
            _eventreporthint = NGUITools.AddChild(EventInput, _eventReportTalk);
        }

        if (_eventlockhint == null)
        {
            GameObject _eventLockTalk = Resources.Load<GameObject>("prefab/tsEventLockHint");
            _eventlockhint = NGUITools.AddChild(EventInput, _eventLockTalk);
        }

        if (_eventlockdonehint == null)
        {
            GameObject _eventLockDoneTalk = Resources.Load<GameObject>("prefab/tsEventLockDoneHint");
            _eventlockdonehint = NGUITools.AddChild(EventInput, _eventLockDoneTalk);
        }

		if (!NpcName.Equals(string.Empty) && _NPCName == null)
		{
			GameObject _npcnameObj = Resources.Load<GameObject>("prefab/BubbleName");
			_NPCName = NGUITools.AddChild(EventInput, _npcnameObj);
			UILabel _label = _NPCName.GetComponentInChildren<UILabel>();
			if (_label)
			{
				_label.text = NpcName;
			}
		}

		// First every hint is set to the requested state. The checks below then leave only one of
		// them visible.
		if(_talkhint.activeSelf != _active)
        {
            _talkhint.SetActive(_active);
        }

        if(_eventgethint.activeSelf != _active)
        {
            _eventgethint.SetActive(_active);
        }

        if (_eventreporthint.activeSelf != _active)
        {
            _eventreporthint.SetActive(_active);
        }

        if (_eventlockhint.activeSelf != _active)
        {
            _eventlockhint.SetActive(_active);
        }

        if (_eventlockdonehint.activeSelf != _active)
        {
            _eventlockdonehint.SetActive(_active);
        }

		if (_NPCName && _NPCName.activeSelf != _active)
		{
			_NPCName.SetActive(_active);
		}

        // When hiding, the function stops here, so positions and the event lookup below run only
        // while hints are shown.
        if (!_active)
        {
            return;
        }

        Vector3 _fieldPosition = CalDisplayHintPosition();

        // Until the loader is ready and the mesh has non-zero extents, PosY follows the computed
        // height every frame. Once both hold, the last value stays fixed.
        if (!IsGotObjY && mSourceLoader && mSourceLoader.IsReady)
        {
            if (collidermesh)
            {
                if (!collidermesh.bounds.extents.Equals(Vector3.zero))
                {
                    IsGotObjY = true;
                }
            }
            PosY = _fieldPosition.y;
        }

		// The name sits at PosY and the icons 0.1 units above it; with PosY 2.0 the icons go to
		// 2.1.
		if (_NPCName)
		{
			_NPCName.transform.position = new Vector3(_fieldPosition.x, PosY, _fieldPosition.z);
		}

        _talkhint.transform.position = new Vector3(_fieldPosition.x, PosY + 0.1f, _fieldPosition.z);
        _eventgethint.transform.position = new Vector3(_fieldPosition.x, PosY + 0.1f, _fieldPosition.z);
        _eventreporthint.transform.position = new Vector3(_fieldPosition.x, PosY + 0.1f, _fieldPosition.z);
        _eventlockhint.transform.position = new Vector3(_fieldPosition.x, PosY + 0.1f, _fieldPosition.z);
        _eventlockdonehint.transform.position = new Vector3(_fieldPosition.x, PosY + 0.1f, _fieldPosition.z);

        // One hint wins in this order: LockEventStatus "2" with its mission step or precondition
        // met, then LockEventStatus "1", then the get, report and talk hints by event kind. An
        // event with ID 0 keeps all hints as set above.
        baseEvent _eventtsitem = ManagerData.GameData.GetEvent(int.Parse(EventIDs[CurEventIndex]));
        if (_eventtsitem.ID != 0 && _eventtsitem.LockEventStatus.Equals("2")
            && (EventHelper.CheckMissionStep(_eventtsitem.MarkFinishedMissionID,2)
                || EventHelper.CheckEventPreCondition(_eventtsitem))){
			if (_active)
			{
				if(_active != _eventgethint.activeSelf)
				{
					// Shows the lock-done hint and hides the other four icons; the name label is
					// left as it is.
					_eventlockdonehint.SetActive(_active);
				}
                _eventreporthint.SetActive(false);
                _eventgethint.SetActive(false);
				_talkhint.SetActive(false);
                _eventlockhint.SetActive(false);
			}
			else
			{
                ResetAllHint();
			}
		}else if (_eventtsitem.ID != 0 && _eventtsitem.LockEventStatus.Equals("1")){

			if (_active)
			{
				if(_active != _eventgethint.activeSelf)
				{
					_eventlockhint.SetActive(_active);
				}
                _eventreporthint.SetActive(false);
                _eventgethint.SetActive(false);
                _talkhint.SetActive(false);
                _eventlockdonehint.SetActive(false);
			}
			else
			{
                ResetAllHint();
			}
		}
        else if (_eventtsitem.ID != 0 && 
                    (_eventtsitem.Kind == E_EventKind.MixMission 
                    || _eventtsitem.Kind == E_EventKind.Activity
					|| _eventtsitem.Kind == E_EventKind.UpdateMissionStep))
		{
            
			if (_active)
			{
				if(_active != _eventgethint.activeSelf)
				{
                    // MixMission, Activity and UpdateMissionStep show the get hint, matching the
                    // kinds that take a new task.
                    _eventgethint.SetActive(_active);
				}
                _eventreporthint.SetActive(false);
                _eventlockhint.SetActive(false);
                _talkhint.SetActive(false);
                _eventlockdonehint.SetActive(false);
			}
			else
			{
                ResetAllHint();
            }
        }
        else if (_eventtsitem.ID != 0 && _eventtsitem.Kind == E_EventKind.Reciprocation)
        {
            if (_active)
            {
                if(_active != _eventreporthint.activeSelf)
                {
                    // Reciprocation events show the report hint, matching the hand-in step.
                    _eventreporthint.SetActive(_active);
                }
                _eventgethint.SetActive(false);
                _eventlockhint.SetActive(false);
                _talkhint.SetActive(false);
                _eventlockdonehint.SetActive(false);
            }
            else
            {
                ResetAllHint();
            } 
        }
        else if (_eventtsitem.ID != 0)
        {
            // Any other existing event kind shows the plain talk hint.
            _talkhint.SetActive(_active);
            _eventreporthint.SetActive(false);
            _eventlockhint.SetActive(false);
            _eventgethint.SetActive(false);
            _eventlockdonehint.SetActive(false);
        }
    }

    private void ResetAllHint()
    {
        // Hides every icon and the name label. It expects all of them to exist, including the name
        // label.
        _talkhint.SetActive(false);
        _eventreporthint.SetActive(false);
        _eventlockhint.SetActive(false);
        _eventgethint.SetActive(false);
        _NPCName.SetActive(false);
        _eventlockdonehint.SetActive(false);
	}

    private void ProcessBubbleTalk(bool _active)
    {
        // Nothing happens until GetRandomBubbleTalkData has created the bubble.
        if (_BubbleTalk == null)
        {
            return;
        }

        _BubbleTalk.SetActive(_active);
        // This flag keeps ProcessInputField from showing hints while the bubble is up.
        _processingrandombubbletalk = _active;

        if (!_active)
        {
            return;
        }

        Vector3 _fieldPosition = CalDisplayHintPosition();

        // Uses the same frozen PosY as the hints, so the bubble and the name label line up.
        if (!IsGotObjY && mSourceLoader && mSourceLoader.IsReady)
        {
            if (collidermesh)
            {
                if (!collidermesh.bounds.extents.Equals(Vector3.zero))
                {
                    IsGotObjY = true;
                }
            }
            PosY = _fieldPosition.y;
        }

        _BubbleTalk.transform.position = new Vector3(_fieldPosition.x, PosY, _fieldPosition.z);
    }

    private void GetRandomBubbleTalkData()
    {
        if (_BubbleTalk == null)
        {
            // The bubble is created lazily under EventInput on the first timer expiry, not in
            // Start.
            GameObject _hintTalk = Resources.Load<GameObject>("prefab/BubbleTalk");
            _BubbleTalk = NGUITools.AddChild(EventInput, _hintTalk);
        }

        if (RandomBubbleTalkLabel == null)
        {
            RandomBubbleTalkLabel = _BubbleTalk.GetComponentInChildren<UILabel>();
        }

        if (RandomBubbleTalkLabel == null)
        {
            return;
        }

        baseTalk _talk;
        // Random conversations pick uniformly with an exclusive upper bound, for example index 0,
        // 1 or 2 for three talks. Otherwise the first talk is always used, so Talks needs at least
        // one entry.
        if (_RandomBubbletalkData.IsRandomType)
        {
            int _count = _RandomBubbletalkData.Talks.Count;
            _talk = _RandomBubbletalkData.Talks[UnityEngine.Random.Range(0, _count)];
        }else
        {
            _talk = _RandomBubbletalkData.Talks[0];
        }

        RandomBubbleTalkLabel.text = _talk.Text;
    }

    private void ProcessCompleteTalk()
    {
        // A zero conversation ID plays nothing. Otherwise the conversation plays and CallBattle
        // clears _talking when it ends.
        if (_completeTalk == 0) { return; }
        _talking = true;
        baseConversation _conversation = ManagerData.GameData.GetConversation(_completeTalk);
        TalkPanel _conversationpanel = CanvasControl.Instance.ShowPanel<TalkPanel>("UGuiPrefabs/TalkPanel");
        if (_conversationpanel != null)
        {
            _conversationpanel.Play(_conversation, CallBattle,transform);
        }
    }

    private void DoReportCompleteTalk(Action _callback)
    {
        // With no report conversation the callback runs at once; otherwise it runs after the talk
        // ends and _talking is cleared.
        if (_reportcompleteTalk == 0)
        {
            _callback();
            return;
        }
        _talking = true;
        baseConversation _conversation = ManagerData.GameData.GetConversation(_reportcompleteTalk);
        TalkPanel _conversationpanel = CanvasControl.Instance.ShowPanel<TalkPanel>("UGuiPrefabs/TalkPanel");
        if (_conversationpanel != null)
        {
            _conversationpanel.Play(_conversation, () => { _talking = false; _callback(); }, transform);
        }
    }

    private void ResetEventPorcessing()
    {
        // Switches the animation back to "Idle", for example after the "Win" loop, then refreshes
        // mission flags. The lock is released after the event flags are refreshed too.
        if (SKAnim != null) SKAnim.PlayAnim("Idle", 1f, true);
        ManagerSave.Flags.RefreshMissionFlags(RefreshEventFlagAndEndEvent);
    }

    /// <summary>
    /// 更新輸入框顯示狀態
    /// </summary>
    private void ProcessInputField()
    {
        // This branch runs only if the method is called while the component is disabled; it hides
        // the hints.
        if (!enabled)
        {
            ProcessTalkHint(false);
            return;
        }

        // The chain of guards needs a main character, a mission event, a field and a field
        // collider before it does anything.
        if (MainChar == null) { return; }

        if (!IsMisssionEventObj) {
            return;
        }

        if (InputField == null)
        {
            return;
        }

        if (InputField.GetComponent<Collider>() == null)
        {
            return;
        }

        // Only horizontal distance counts. With the main character at x 12 and the object at x 4,
        // the distance is 8, which is under 10, so hints show and the field can be clicked.
        float _distance = MainChar.transform.position.x - transform.position.x;

        if (Mathf.Abs(_distance) < 10f && !_processingAction && !_processingrandombubbletalk)
        {
            CalMeshColliderBound();
            ProcessTalkHint(true);
            InputField.GetComponent<Collider>().enabled = true;
        }
        else
        {
            ProcessTalkHint(false);
            // While a bubble is showing, the collider stays enabled even when the hints are
            // hidden.
            if (_processingrandombubbletalk) {
                InputField.GetComponent<Collider>().enabled = true;
            }else{
                InputField.GetComponent<Collider>().enabled = false;
            }
        }
    }

	/// <summary>
	/// 進入事件時強制轉身
	/// </summary>
	private void ProcessEventObjFace()
	{
		// Both the main character and a source loader are needed; otherwise facing is left
		// unchanged.
		if (MainChar == null) { return; }
        if (mSourceLoader == null) return;

		float _distance = MainChar.transform.position.x - transform.position.x;

		// A negative distance means the main character is left of the object; for example x 2
		// against x 5 gives -3. Abs keeps each scale's size and only sets its sign; IsReverse
		// flips the sign used for this object.
		if (_distance < 0f)
		{
            if (mSourceLoader.IsReverse)
            {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * -1f, transform.localScale.y, transform.localScale.z);
            }else
            {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * 1f, transform.localScale.y, transform.localScale.z);
            }
            
			// On this side the main character gets a positive x scale; on the other side it gets a
			// negative one.
			MainChar.transform.localScale = new Vector3(Mathf.Abs(MainChar.transform.localScale.x) * 1f, MainChar.transform.localScale.y, MainChar.transform.localScale.z);
		}
		else
		{
            if (mSourceLoader.IsReverse)
            {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * 1f, transform.localScale.y, transform.localScale.z);
            }
            else
            {
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * -1f, transform.localScale.y, transform.localScale.z);
            }
			MainChar.transform.localScale = new Vector3(Mathf.Abs(MainChar.transform.localScale.x) * -1f, MainChar.transform.localScale.y, MainChar.transform.localScale.z);
		}
	}
    #endregion


    private bool CheckBackPackLimit(baseEvent _event, int type = 0)
    {
        bool _checkcondition = false;
        string _warning = string.Empty;

        // The owned-character check runs only for type 0, when the gift is a character already in
        // the player's list.
        if (type == 0 && _event.GiftKind == E_OwnerKind.Character && ManagerSave.Player.Characters.FindIndex(x => x.DataID.Equals(_event.GiftID)) >= 0)
        {
            _warning = ManagerData.GameData.GetMessage("Already_Own_Char");
            _checkcondition = true;
        }
        // The equipment check applies to every type and blocks when the bag holds at least
        // CountEquip items. When both checks match, the equipment warning replaces the character
        // one.
        if (_event.GiftKind == E_OwnerKind.Equip
            && ManagerSave.Player.Equips.Count >= ManagerSave.Player.CountEquip)
        {
            _warning = ManagerData.GameData.GetMessage("BackBag_Equips_Full");
            _checkcondition = true;
        }

        // A true result makes the callers release the lock and send no request, after this message
        // has been shown.
        if (_checkcondition) {
            MessageBox.ShowMessage("提示",_warning);
        }
        
        return _checkcondition;
    }
}
