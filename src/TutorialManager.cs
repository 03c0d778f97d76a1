/*
 * Drives step-by-step tutorials, one track per E_TutorialFlag value. StartTutorial marks a track
 * as started. Each frame, Update finds started tracks with no active processor and calls
 * ProcessTutorial, which advances the cached step id, loads that table row and builds a processor
 * chosen by the row's Event string. The processor reports back through OnTutorialStepFinished,
 * which logs, may save progress to PlayerPrefs and clears the processor, so the next frame runs
 * the next step. This repeats until the id reaches TutorialFinishedId or passes the table's last
 * id. Game-event waits are kept in per-flag slots and dispatched through FrameworkManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Util;

public class TutorialManager : Framework {
    /// <summary>
    /// Runtime state for one flag. Id is the current step id, and -1 means it has not yet been read
    /// from PlayerPrefs. Start means the track should keep advancing, and Processor is non-null
    /// while a step runs.
    /// </summary>
    public class TutorialState {
        public E_TutorialFlag Flag;
        public TutorialTableData Data;
        public Tutorial.BaseTutorialProcessor Processor;
        public int Id = -1;
        public bool Start;
    }

    /// <summary>
    /// The pending game-event wait for one flag; an empty Name and a null Callback mark the slot as
    /// idle.
    /// </summary>
    public class TutorialEvent {
        public string Name;
        public Action Callback;
    }

    public const string EVENT_BUTTON = "BUTTON";
    public const string EVENT_TALK = "TALK";
    public const string EVENT_UI = "UI";
    public const string EVENT_MESSAGE = "MESSAGE";
    public const string EVENT_WAIT_GAME_EVENT = "WAIT_GAME_EVENT";
    public const string EVENT_WAIT = "WAIT";
    public const string EVENT_GRID_BUTTON = "GRID_BUTTON"; // 按下Grid的其中一個Button
    public const string EVENT_GRID_BUTTON_CHILD = "GRID_BUTTON_CHILD"; // hint手指在grid button指著其中一顆子button(第0顆)
    public const string EVENT_GENERAL_ICON = "GENERAL_ICON"; // 按下通用整數icon
    public const string EVENT_CHARACTER_ICON = "CHARACTER_ICON"; // 按下角色icon
    public const string EVENT_BATTLE_START = "BATTLE_START";
    public const string EVENT_BATTLE_PAUSE = "BATTLE_PAUSE";
    public const string EVENT_BATTLE_RESUME = "BATTLE_RESUME";
    public const string EVENT_BATTLE_FULL_AP = "BATTLE_FULL_AP";
    public const string EVENT_FIGHTER = "FIGHTER";
    public const string EVENT_RIGHT_ROOM = "RIGHT_ROOM";
    public const string EVENT_TIP = "TIP";
    public const string EVENT_FINISH = "FINISH";

    /// <summary>
    /// A step id at or above this counts as finished on the client; SaveFinsihed stores exactly
    /// this value.
    /// </summary>
    public const int TutorialFinishedId = 999;

    public const string AllTutorialByPassKey = "AllTutorialByPass";
    /// <summary>
    /// Prefix for the per-flag PlayerPrefs keys; GetTutorialKey appends the enum value's name to
    /// it.
    /// </summary>
    public const string TutorialIdKey = "TutorialId_";

    /// <summary>
    /// Maps a table row's Event string to the processor type that CreateProcessor instantiates;
    /// several button-style events share one type.
    /// </summary>
    private Dictionary<string, Type> _processorMap;
    private Dictionary<E_TutorialFlag, TutorialState> _states = new Dictionary<E_TutorialFlag, TutorialState>();
    private Dictionary<E_TutorialFlag, TutorialEvent> _tutorialEvents = new Dictionary<E_TutorialFlag, TutorialEvent>();
    private E_TutorialFlag[] _tutorialFlags;

    public static string GetTutorialKey(E_TutorialFlag inFlag) {
        return TutorialIdKey + inFlag;
    }

    public bool AllTutorialByPass { get; protected set; }

    void Awake() {
        Init();
    }

    /// <summary>
    /// Runs every frame over every flag, and Init gave _states an entry for each enum value. A
    /// started track with no processor gets its next step, so each flag advances by at most one
    /// step per frame.
    /// </summary>
    void Update() {
        foreach (E_TutorialFlag flag in _tutorialFlags) {
            TutorialState state = _states[flag];
            if (state.Start && state.Processor == null) {
                ProcessTutorial(flag);
            }
        }
    }

    protected virtual void Init() {
        _processorMap = new Dictionary<string, Type>() {
            { EVENT_BUTTON, typeof(Tutorial.ButtonTutorialProcessor) },
            { EVENT_GRID_BUTTON, typeof(Tutorial.ButtonTutorialProcessor) },
            { EVENT_GRID_BUTTON_CHILD, typeof(Tutorial.ButtonTutorialProcessor) },
            { EVENT_GENERAL_ICON, typeof(Tutorial.ButtonTutorialProcessor) },
            { EVENT_CHARACTER_ICON, typeof(Tutorial.ButtonTutorialProcessor) },
            { EVENT_TALK, typeof(Tutorial.TalkTutorialProcessor) },
            { EVENT_UI, typeof(Tutorial.UiTutorialProcessor) },
            { EVENT_MESSAGE, typeof(Tutorial.MessageTutorialProcessor) },
            { EVENT_WAIT_GAME_EVENT, typeof(Tutorial.WaitGameEventTutorialProcessor) },
            { EVENT_WAIT, typeof(Tutorial.WaitTutorialProcessor) },
            { EVENT_BATTLE_START, typeof(Tutorial.BattleStartTutorialProcessor) },
            { EVENT_BATTLE_PAUSE, typeof(Tutorial.BattlePauseTutorialProcessor) },
            { EVENT_BATTLE_RESUME, typeof(Tutorial.BattleResumeTutorialProcessor) },
            { EVENT_BATTLE_FULL_AP, typeof(Tutorial.BattleFullApTutorialProcessor) },
            { EVENT_FIGHTER, typeof(Tutorial.FighterTutorialProcessor) },
            { EVENT_RIGHT_ROOM, typeof(Tutorial.RightRoomTutorialProcessor) },
            { EVENT_TIP, typeof(Tutorial.TipTutorialProcessor) },
            { EVENT_FINISH, typeof(Tutorial.FinishTutorialProcessor) }
        };

        // Creates one state per enum value, each with Id -1, so the first GetTutorialId call reads
        // the saved value.
        _tutorialFlags = EnumHelper.GetValues<E_TutorialFlag>();
        foreach (var e in _tutorialFlags) {
            TutorialState state = new TutorialState();
            state.Flag = e;
            _states[e] = state;
        }

        // A stored 1 under this key skips every tutorial; any other value, or no key at all,
        // leaves them active.
        AllTutorialByPass = PlayerPrefs.GetInt(AllTutorialByPassKey, 0) == 1;
    }

    protected virtual Tutorial.BaseTutorialProcessor CreateProcessor(E_TutorialFlag inFlag, TutorialTableData inData) {
        Type type;
        if (_processorMap.TryGetValue(inData.Event, out type)) {
            // Processor types need a constructor that takes the flag and the row; an Event string
            // missing from the map yields null.
            var obj = Activator.CreateInstance(type, inFlag, inData);
            return obj as Tutorial.BaseTutorialProcessor;
        }
        return null;
    }

    public TutorialState GetState(E_TutorialFlag inFlag) {
        return _states[inFlag];
    }

    public int GetTutorialId(E_TutorialFlag inFlag) {
        TutorialState state = GetState(inFlag);
        // Id is cached. A value of -1 triggers a PlayerPrefs read, which defaults to 0 when
        // nothing was saved, and later calls return the cached value.
        if (state.Id >= 0) {
            return state.Id;
        }
        state.Id = PlayerPrefs.GetInt(GetTutorialKey(inFlag), 0);
        return state.Id;
    }

    public void SetTutorialId(E_TutorialFlag inFlag, int inId) {
        Debug.Log("Set tutorial(" + inFlag + ") Id:" + inId);
        TutorialState state = GetState(inFlag);
        // Changes only the in-memory id; SaveTutorialId is the call that persists it.
        state.Id = inId;
    }

    public virtual void SaveFinsihed(E_TutorialFlag inFlag) {
        SetTutorialId(inFlag, TutorialFinishedId);
        SaveTutorialId(inFlag, TutorialFinishedId);
    }

    public virtual void SaveTutorialId(E_TutorialFlag inFlag, int inId) {
        Debug.Log("Save(PlayerPrefs) tutorial(" + inFlag + ") Id:" + inId);
        PlayerPrefs.SetInt(GetTutorialKey(inFlag), inId);
    }

    public void ResetAllTutorialId() {
        foreach (var kv in _states) {
            // Setting -1 makes the next GetTutorialId call reload from PlayerPrefs.
            kv.Value.Id = -1;
        }
    }

    public void ResetTutorialId(E_TutorialFlag inFlag) {
        TutorialState state = GetState(inFlag);
        state.Id = -1;
    }

    public bool IsClientTutorialFinished(E_TutorialFlag inFlag) {
        return GetTutorialId(inFlag) >= TutorialFinishedId;
    }

    public bool IsTutorialFinished(E_TutorialFlag inFlag) {
        if (AllTutorialByPass) {
            return true;
        }

        TutorialInfo tutorialInfo = ManagerSave.Player.TutorialData;

        // Combines client progress with the server flag held in ManagerSave. When the client id
        // has reached TutorialFinishedId but the server flag is still false, the flag is set
        // locally and a save request is sent without a callback, so both sides agree from then on.
        if (IsClientTutorialFinished(inFlag) == true) {
            if (tutorialInfo.GetFlag(inFlag) == false) {
                // Client tutorial is done but server tutorial not done, so plus it
                ManagerSave.Player.TutorialData.SetFlag(inFlag, true);
                Debug.Log("Request Save Tutorial(Server):" + ManagerSave.Player.TutorialData.TutorialFlags);
                RequestSaveTutorial(null);
            }
            return true;
        }
        else {
            return tutorialInfo.GetFlag(inFlag);
        }
    }

    public bool IsTuroialDataRunOut(E_TutorialFlag inFlag) {
        // Example: if the table's last id for the flag is 10, an id of 11 means every row has been
        // run.
        bool ret = GetTutorialId(inFlag) > TutorialTableData.GetLastId(inFlag);
        if (ret) {
            Debug.Log("Tutorial " + inFlag + " Data run out.");
        }
        return ret;
    }

    public virtual void ShowPanel(string inTagName) {
        var panel = UGui.CanvasControl.Instance.ShowPanel<TutorialPanel>("UGuiPrefabs/TutorialPanel");
        if (panel == null) {
            return;
        }
        panel.ShowPanel(false);
    }

    public virtual void HidePanel() {
        UGui.CanvasControl.Instance.HidePanel<TutorialPanel>();
    }

    public void StartTutorial(E_TutorialFlag inFlag) {
        // This check also loads the cached Id from PlayerPrefs through GetTutorialId, unless the
        // bypass returns first.
        if (IsTutorialFinished(inFlag)) {
            return;
        }

        TutorialState state = GetState(inFlag);
        // A track that is already started is not restarted, so its Id and running step stay
        // untouched.
        if (state.Start) {
            return;
        }

        Debug.Log("Start Tutorial : " + inFlag);
        state.Processor = null;
        state.Data = null;
        // With Processor cleared and Start set, Update picks the track up on the next frame.
        state.Start = true;
    }

    protected TutorialTableData GetTableData(E_TutorialFlag inFlag, int inId) {
        return TutorialTableData.GetTableData(inFlag, inId);
    }

    protected virtual void LogProgressEvent(E_TutorialFlag inFlag, string inAction, string inEvent, int inId) {
        if (inFlag == E_TutorialFlag.Main) {
            Singleton<Obrivel.GoogleAnalyticsSingleton>.Instance.LogEvent(
                eTrackerEvent.TutorialMain.ToString(),
                inAction,
                "Step_" + inId.ToString(),
                inId);
        }
        else if (inFlag == E_TutorialFlag.Recipe) {
            Singleton<Obrivel.GoogleAnalyticsSingleton>.Instance.LogEvent(
                eTrackerEvent.TutorialRecipe.ToString(),
                inAction,
                "Step_" + inId.ToString(),
                inId);
        }
    }

    protected void ProcessTutorial(E_TutorialFlag inFlag) {
        var state = GetState(inFlag);
        // The cached Id is the last completed step, so the increment selects the next row. For
        // example, with a saved value of 3, this call runs row 4.
        ++state.Id;
        Debug.Log("Tutorial[" + inFlag + "] (" + state.Id + ") start.");

        state.Data = GetTableData(inFlag, state.Id);
        // A missing row is treated as a finished step, so the end checks in OnTutorialStepFinished
        // can stop the track.
        if (state.Data == null) {
            Debug.Log("Tutorial[" + inFlag + "] (" + state.Id + ") data is null.");
            OnTutorialStepFinished(inFlag);
            return;
        }
        state.Processor = CreateProcessor(inFlag, state.Data);

        if (state.Processor == null) {
            Debug.LogWarning("Create TutorialProcess [" + state.Data.Event + "] failed.");
            return;
        }

        // The processor calls OnTutorialStepFinished with its flag when its step completes.
        state.Processor.Execute(OnTutorialStepFinished);
    }

    public void OnTutorialStepFinished(E_TutorialFlag inFlag) {
        var state = GetState(inFlag);

        Debug.Log("Tutorial[" + inFlag + "] (" + state.Id + ") finished.");
        if (state.Data != null) {
            LogProgressEvent(inFlag, "Finished", state.Data.Event, state.Id);
        }

        // Only rows with a positive SaveProgress write to PlayerPrefs. That value, not the current
        // id, becomes the resume point after a restart.
        if (state.Data != null && state.Data.SaveProgress > 0) {
            SaveTutorialId(inFlag, state.Data.SaveProgress);
        }
        // Clearing the processor while Start stays true makes Update run the next step on the
        // following frame.
        state.Processor = null;

        if (IsClientTutorialFinished(inFlag) || IsTuroialDataRunOut(inFlag)) {
            Debug.Log("Tutorial " + inFlag + " end.");
            state.Start = false;
        }
    }

    private TutorialEvent GetTutorialEvent(E_TutorialFlag inFlag) {
        TutorialEvent e;
        if (_tutorialEvents.TryGetValue(inFlag, out e) == false) {
            e = new TutorialEvent();
            _tutorialEvents[inFlag] = e;
        }
        return e;
    }

    public virtual void RegisterGameEvent(E_TutorialFlag inFlag, string inEventName, Action inCallback) {
        // Each flag has a single slot, so a second registration for the same flag replaces the
        // earlier name and callback.
        var e = GetTutorialEvent(inFlag);
        e.Callback = inCallback;
        e.Name = inEventName;
        FrameworkManager.Instance.RegisterEvent(inEventName, this, OnGameManagerEventReceived);
    }

    public virtual void UnRegisterGameEvent(string inEvnetName) {
        foreach (var kv in _tutorialEvents) {
            if (kv.Value.Name == inEvnetName) {
                kv.Value.Callback = null;
                kv.Value.Name = string.Empty;
            }
        }
        FrameworkManager.Instance.UnRegisterEvent(inEvnetName, this);
    }

    protected virtual void OnGameManagerEventReceived(string inEvent, object inObject) {
        // The unregister is deferred: the coroutine is queued here but only checks the slots after
        // the callbacks below have run.
        StartCoroutine(ProcessUnRegister(inEvent));
        foreach (var kv in _tutorialEvents) {
            if (kv.Value.Name == inEvent && kv.Value.Callback != null) {
                Action callback = kv.Value.Callback;
                // The slot is cleared before the callback runs, so a callback that registers again
                // leaves its new name in place for the end-of-frame check.
                kv.Value.Callback = null;
                kv.Value.Name = string.Empty;
                callback();
            }
        }
    }

    protected virtual IEnumerator ProcessUnRegister(string inEvent) {
        yield return new WaitForEndOfFrame();

        // A slot registered again under this name during the frame keeps its registration.
        foreach (var kv in _tutorialEvents) {
            if (kv.Value.Name == inEvent) {
                yield break;
            }
        }
        UnRegisterGameEvent(inEvent);
    }

    public void RequestSaveTutorial(Action<bool> inCallback) {
        // Does nothing when ManagerConnect.Info is null, and in that case the callback is never
        // invoked.
        if (ManagerConnect.Info != null) {
            ManagerConnect.Info.RequestSaveTutorial(inCallback);
        }
    }

    public void WaitTime(float inSec, Action inCallback) {
        StartCoroutine(ProcessWaitTime(inSec, inCallback));
    }

    protected IEnumerator ProcessWaitTime(float inSec, Action inCallback) {
        yield return new WaitForSeconds(inSec);
        // A null callback just means a delay with nothing run afterwards.
        if (inCallback != null) {
            inCallback();
        }
    }

    public static bool CanShowCharacterInfo() {
        // Returns true once the EditTeam tutorial is finished or the player owns the character
        // with id 12002.
        if (FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.EditTeam)) {
            return true;
        }

        if (ManagerSave.Player.FindCharacter(12002) != null) {
            return true;
        }

        return false;
    }
}
