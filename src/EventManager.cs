/*
 * Builds an exploration scene and decides which of its event objects are shown. Awake registers
 * the instance as the static Manager and copies the values a battle left in the shared cache
 * (camera, character and NPC transforms, follow-up talk and reward IDs) before clearing that
 * cache. Start then runs a coroutine that loads the backdrop, builds the event group, shows the
 * loading transition and plays the post-battle talk, the failed-battle talk or the street-name
 * board. CheckPrerequisites picks one event ID per event object and tests that event's two
 * prerequisites against saved flags, items and time to set the object's visibility.
 */
using UnityEngine;
using Util;
using UGui;
using System.Collections.Generic;
using System;
using Obrivel;

public class EventManager : MonoBehaviour
{

    // Singleton
    public static EventManager Manager = null;

    [SerializeField]
    public string _SceneryName = string.Empty;
    private string _EventGroupName = string.Empty;

    /// <summary>
    /// Conversation and event IDs carried back from a battle; 0 means none is pending.
    /// </summary>
    [HideInInspector]
    private int _endTalk = 0;
    [HideInInspector]
    private int _endRewardEvent = 0;
    [HideInInspector]
    private int _endfailedTalk = 0;

    private EventCharacter _EventCharacter = null;
    private EventObj[] _eventChildren = new EventObj[0];

    /// <summary>
    /// Set in InitScenery when the player's lottery scenes include this scenery, and read by
    /// InitEventGroup to pick _LotteryObj.
    /// </summary>
    private bool _hasLottery = false;
    public EventObj _LotteryObj = null;
    
    [HideInInspector]
    private bool _isEditor = false;

    private string _tempeventnpcname = string.Empty;

    /// <summary>
    /// Scale restored on the battle NPC; it stays zero unless the battle cache named an NPC.
    /// </summary>
    private Vector3 _localscale = Vector3.zero;
    private EventObj _BattleEventNpc = null;

    /// <summary>
    /// An event object in this list has its lottery event hidden by CheckPrerequisites.
    /// </summary>
    public List<EventObj> LotteryEventObjList = new List<EventObj>();

    private GameObject EventGroup;
    public int ExpoleEventCount;
    public int ExpoleEventTotalCount;
    /// <summary>
    /// Bounds of the area where InitExpoleEventObjs scatters objects: x from -35 to 35, y from 2 to
    /// 7.
    /// </summary>
    private float RandomMinX = -35f;
    private float RandomMaxX = 35f;
    private float RandomMinY = 2f;
    private float RandomMaxY = 7f;

    private EventObj _CancelEventNpc = null;


    void Awake()
    {
        // SetInfo runs before the group name is built because outside the editor it replaces
        // _SceneryName with the cached scenery.
        Manager = this;
        _localscale = Vector3.zero;
        SetInfo();
        _EventGroupName = string.Format("{0}{1}", "Event_", _SceneryName);

    }

    private void SetInfo()
    {
        // 取得物件參考
        _EventCharacter = GameObject.Find("EventCharacter").GetComponent<EventCharacter>();
        // 設定場景資訊
        if (!_isEditor)
        {
            _SceneryName = ManagerTempInfo.Temp.EventCache.SceneryName;
        }

        // A zero vector in the battle cache means nothing was stored, so the scene keeps its
        // default camera and character placement.
        if (!ManagerTempInfo.Temp.NewBattleCache.CamPos().Equals(Vector3.zero))
        {
            Camera.main.transform.position = ManagerTempInfo.Temp.NewBattleCache.CamPos();
        }

        if (!ManagerTempInfo.Temp.NewBattleCache.CharPos().Equals(Vector3.zero))
        {
            Vector3 pos = ManagerTempInfo.Temp.NewBattleCache.CharPos();
            _EventCharacter.transform.position = new Vector3(pos.x, pos.y, pos.z);
        }

        if (!ManagerTempInfo.Temp.NewBattleCache.CharScale().Equals(Vector3.zero))
        {
            Vector3 scale = ManagerTempInfo.Temp.NewBattleCache.CharScale();
            
            // The scale is only handed to the character with a flag to apply it on finish; it is
            // not set on the transform here.
            _EventCharacter.bResetScaleOnFinished = true;
            _EventCharacter._tranScale = new Vector3(scale.x, scale.y, scale.z);
        }

        if (!ManagerTempInfo.Temp.NewBattleCache.LocalData.EndTalk.Equals(0))
            _endTalk = ManagerTempInfo.Temp.NewBattleCache.LocalData.EndTalk;

        if (!ManagerTempInfo.Temp.NewBattleCache.LocalData.EndFailedTalk.Equals(0))
            _endfailedTalk = ManagerTempInfo.Temp.NewBattleCache.LocalData.EndFailedTalk;

        if (!ManagerTempInfo.Temp.NewBattleCache.LocalData.EndRewardEvent.Equals(0))
            _endRewardEvent = ManagerTempInfo.Temp.NewBattleCache.LocalData.EndRewardEvent;

        if (!ManagerTempInfo.Temp.NewBattleCache.LocalData.BattleEventObjName.Equals(string.Empty))
        {
            _tempeventnpcname = ManagerTempInfo.Temp.NewBattleCache.LocalData.BattleEventObjName;
            _localscale = ManagerTempInfo.Temp.NewBattleCache.NPCScale();
        }

        // The cache is read fully before Init and Clear wipe it, so reentering the scene later
        // does not replay the same talk or reward.
        ManagerTempInfo.Temp.NewBattleCache.Init();
        // 設定戰鬥相關資訊
        ManagerTempInfo.Temp.NewBattleCache.Clear();

        // 設定Event相關資訊
        if (ManagerTempInfo.Temp.EventCache.CacheExist())
        {
            ManagerTempInfo.Temp.EventCache.ClearCache();
        }
    }


    public void DoExecFailTalk()
    {

        string name = ManagerTempInfo.Temp.NewBattleCache.LocalData.BattleEventObjName;
        // The last child whose name matches the battle NPC name wins; if none matches, no talk is
        // played but the caches are still cleared.
        foreach (EventObj child in _eventChildren)
        {
            if (child.name.Equals(name))
            {
                _CancelEventNpc = child;
            }
        }

        if (_CancelEventNpc != null)
        {
            // The flag keeps CheckHasEventObjectActioning true until FinishTalk resets it when the
            // talk ends.
            _CancelEventNpc._processingAction = true;
            int id = ManagerTempInfo.Temp.NewBattleCache.LocalData.EndFailedTalk;
            baseConversation event_data = ManagerData.GameData.GetConversation(id);
            TalkPanel panel = CanvasControl.Instance.ShowPanel<TalkPanel>("UGuiPrefabs/TalkPanel");
            if (panel != null)
            {
                panel.Play(event_data, FinishTalk, _CancelEventNpc.transform);
            }
        }
        // 設定戰鬥相關資訊
        ManagerTempInfo.Temp.NewBattleCache.Init();
        // 設定戰鬥相關資訊
        ManagerTempInfo.Temp.NewBattleCache.Clear();
        if (ManagerTempInfo.Temp.EventCache.CacheExist())
        {
            ManagerTempInfo.Temp.EventCache.ClearCache();
        }

    }

    void Start()
    {
        // Init is a coroutine, so the analytics call and the music below run before the scenery
        // has loaded.
        StartCoroutine(Init());

        Singleton<GoogleAnalyticsSingleton>.Instance.LogScreen();

        string bgm = ManagerData.GameData.GetBgmFromMap(_SceneryName);
        // Maps with no music entry fall back to the general event track.
        if (string.IsNullOrEmpty(bgm))
        {
            Singleton<AudioSingleton>.Instance.PlayBGM(ZalviMex.InfoSP.MusicEvent,true,true,2);
        }
        else
        {
            Singleton<AudioSingleton>.Instance.PlayBGM(bgm, true, true, 2);
        }
    }

    /// <summary>
    /// The group is built only once the backdrop has loaded; the end talk or reward event takes
    /// priority over the failed talk, and the street name shows only when none is pending.
    /// </summary>
    private System.Collections.IEnumerator Init()
    {
        // 載入背景
        yield return StartCoroutine(InitScenery());

        // The group is created only after the scenery coroutine returns, and it relies on the
        // values SetInfo filled in Awake.
        InitEventGroup();

        yield return new WaitForSeconds(1f);

        // 播放進場轉場動畫
        PlayTransition(false);

        Debug.Log("Event Manager Init _endTalk:"+_endTalk + ",_endfailedTalk"+_endfailedTalk);
        // 如果是劇情結束回來，需進行劇情播放
        if (!_endTalk.Equals(0) || !_endRewardEvent.Equals(0))
        {
            yield return new WaitForSeconds(0.5f);
            _StartEndTalk();
        }
        else if (!_endfailedTalk.Equals(0))
        {
            yield return new WaitForSeconds(0.5f);
            _StartBattleFailedTalk();
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            _StartDisplayStreetName();
        }
    }

    private System.Collections.IEnumerator InitScenery()
    {
        _hasLottery = ManagerSave.Player.EventLotteryScenes.Contains(_SceneryName);

        bool bWait = true;
        // Loading is asynchronous; the callback clears bWait, and the loop below polls it once per
        // frame.
        ManagerBundle.GameBundle.InstantiatePrefabAsync(E_BundleKind.ScenePhotograph, _SceneryName, delegate(GameObject callback)
        {
            bWait = false;
            ManagerBundle.ReAssignShader(callback);
        });

        while (bWait)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return 0;
    }


    private void InitEventGroup()
    {

        // The prefab path is "event/Event_" plus the scenery name, such as "event/Event_Town" for
        // scenery "Town".
        EventGroup = Instantiate(Resources.Load<GameObject>("event/" + _EventGroupName));
        // Objects are added before the children are gathered, so any EventObj they carry is also
        // collected and checked.
        InitExpoleEventObjs();
        _eventChildren = EventGroup.transform.GetComponentsInChildren<EventObj>();

        if (_hasLottery)
        {
            List<EventObj> tempEO = new List<EventObj>();

            foreach (EventObj obj in _eventChildren)
            {
                if (obj.EventIDs.Count == 0)
                    continue;

                //小事件抽獎ID 700001
                if (obj.EventIDs[0].Equals("700001"))
                {
                    tempEO.Add(obj);
                }
            }

            // One candidate whose first event ID is "700001" is chosen uniformly: with three
            // candidates, Range(0, 3) yields 0, 1 or 2.
            int index = UnityEngine.Random.Range(0, tempEO.Count);

            _LotteryObj = tempEO[index];
        }


        // The NPC fought in the battle is found by name, given back the scale saved for it, and
        // kept for the failed talk and reward event.
        if (!_tempeventnpcname.Equals(string.Empty))
        {
            foreach (EventObj child in _eventChildren)
            {
                if (child.name.Equals(_tempeventnpcname))
                {
                    child.transform.localScale = _localscale;
                    _BattleEventNpc = child;
                }
            }
        }

        UpdateEventObjs();
    }



    public void InitExpoleEventObjs()
    {
       
        // The count is the scene's maximum lottery count minus the current count; zero or less
        // creates no objects.
        ExpoleEventTotalCount = ManagerSave.Player.GetMaxEventLotteryCount(_SceneryName) - ManagerSave.Player.GetCurrentEventLotteryCount(_SceneryName);

        for (int i = 0; i < ExpoleEventTotalCount; i++)
        {
            // The width is split into equal slots and object i lands inside slot i, which spreads
            // them out: with 5 objects each slot is 14 wide, so object 0 falls in -35..-21 and
            // object 1 in -21..-7.
            float num = Mathf.Abs(RandomMinX - RandomMaxX) / (float) ExpoleEventTotalCount;
            float posX = UnityEngine.Random.Range((RandomMinX + (float) i * num), (RandomMinX + (float) (i + 1) * num));
            float posY = UnityEngine.Random.Range(RandomMinY, RandomMaxY);

            GameObject obj = Util.ResourceHelper.Load<GameObject>("event/ExpoleEventObject");
            // Passing false keeps the local transform; the world position is then set explicitly,
            // keeping the loaded z.
            obj.transform.SetParent(EventGroup.transform, false);
            obj.transform.position = new Vector3(posX, posY, obj.transform.position.z);
        }
    }

    public void UpdateEventObjs()
    {

        // 檢查Event Childs Pre Condition
        for (int i = 0; i < _eventChildren.Length; i++)
        {
            EventObj obj = _eventChildren[i];

            // In the editor no prerequisite is checked, so every event object keeps its prefab
            // activity.
            if (!_isEditor)
            {
                CheckPrerequisites(obj);
            }

        }
    }

    /// <summary>
    /// Chooses which event ID of the object applies, stores it in CurEventIndex, and then shows or
    /// hides the object. In the loop, a lottery event or the only ID being a conversation stops at
    /// once, as does a permanent general event. Any other passing general event is kept but the
    /// loop goes on, so a later passing one replaces it. Branching conversations only record
    /// candidates. If nothing is chosen, baseEvent keeps the event of the last ID read in the loop.
    /// </summary>
    public void CheckPrerequisites(EventObj _obj)
    {
        if (_obj.EventIDs.Count <= 0)
            return;

        baseEvent baseEvent = ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[0]));

        int conversationIdx = -1;
        int conversationIdx2 = -1;
        int Idxs = _obj.EventIDs.Count;
        bool succeed = false;

        for(int i = 0; i < Idxs; i=i+1)
        {
            baseEvent = ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[i]));

            // An ID that yields an event with ID 0 is treated as absent and skipped.
            if (baseEvent.ID == 0)
                continue;


            if (baseEvent.Kind == E_EventKind.EventLottery)
            {
                succeed = true;
                _obj.CurEventIndex = i;
                break;
            }

            // 找是否為有分岐的對話事件
            if (baseEvent.Kind == E_EventKind.Conversation)
            {
                //如果是對話類在兩層條件內
                if (_obj.EventIDs.Count > 1)
                {
                    //第一層=滿足第一個條件。  第二層=滿足兩個條件
                    int Layer1 = CheckPrerequisitesCondition(baseEvent, 0);
                    // Both conditions returning 0 means neither has a prerequisite, which marks
                    // the plain fallback conversation. Otherwise, if neither returns -1, at least
                    // one prerequisite is met, which marks the branch conversation. Later IDs
                    // overwrite earlier ones in both cases.
                    int Layer2 = CheckPrerequisitesCondition(baseEvent, 1);
                    if (Layer2 == 0 && Layer1 == 0)
                    {
                        conversationIdx = i;
                    }
                    else if (Layer1 == 1 || Layer1 == 0)//前置條件滿足
                    {
                        if (Layer2 == 1 || Layer2 == 0)
                        {
                            conversationIdx2 = i;
                        }
                    }
                    continue;
                }
                else
                {
                    succeed = true;
                    _obj.CurEventIndex = i;
                    break;
                }

            }
            else// 一般事件
            {
                int temp = CheckPrerequisitesCondition(baseEvent, 0);
                // Either prerequisite failing rules this event out for the object.
                if (temp == -1 || CheckPrerequisitesCondition(baseEvent, 1) == -1)
                    continue;

               
                // 如果為一次性且已經頒發過就跳過
                if (baseEvent.Kind != E_EventKind.Battle 
                    && baseEvent.Kind != E_EventKind.Activity
                    && ManagerSave.Flags.ChcekEvent(baseEvent.ID))
                {
                    continue;
                }
                // 如果是永久掛在場景上的
                if (baseEvent.Timing == E_EventTiming.IsPermanent)
                {
                    succeed = true;
                    _obj.CurEventIndex = i;
                    break;
                }

                //檢查是否完成流程類或是已經達成一次性過關達成旗標。
                // 如果為一次性且已經頒發過就跳過
                if (HasFlag(E_PrerequisitesKind.Event, baseEvent.ID))
                {
                    continue;
                }
                else if (IsMissiondone(baseEvent.MarkFinishedMissionID))
                {
                    continue;
                }

                succeed = true;
                _obj.CurEventIndex = i;

            }

        }

        // 如果第一成立
        if (succeed)
        {
            // Choice order after the loop: a chosen event, then a branch conversation, then the
            // plain conversation.
            baseEvent = ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[_obj.CurEventIndex]));
        }
        // 如果第二成立
        else if (conversationIdx2 != -1)
        {
            _obj.CurEventIndex = conversationIdx2;
            baseEvent = ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[_obj.CurEventIndex]));
        }
        else if (conversationIdx != -1)// 第一個對話
        {
            _obj.CurEventIndex = conversationIdx;
            baseEvent = ManagerData.GameData.GetEvent(int.Parse(_obj.EventIDs[_obj.CurEventIndex]));
        }


        bool value1 = false;
        bool value2 = false;

        //如果是抽獎
        var isLottery = baseEvent.Kind == E_EventKind.EventLottery;
        // A lottery event is shown only while the object is not in LotteryEventObjList; its
        // prerequisites are not checked.
        if (isLottery)
        {
            value1 = true;
            value2 = true;

            var eventObj = LotteryEventObjList.Find(x => x == _obj);
            if (eventObj != null)
            {
                value1 = false;
                value2 = false;
            }
        }
        else
        {
            // 如果有分岐
            if (baseEvent.Timing == E_EventTiming.NotPermanent)
            {
                // 如果這個事件有指派要檢查其他事件來觸發事件
                if (baseEvent.Kind == E_EventKind.MixMission)
                {
                    // A MixMission event hides the object once its linked mission is flagged and
                    // has reached step 1; other non-permanent events hide once their own event
                    // flag is saved.
                    if (HasFlag(E_PrerequisitesKind.Mission, baseEvent.MixMissionID) &&
                        CheckMissionFinished(baseEvent.MixMissionID))
                    {
                        _obj.SetActive(false);
                        return;
                    }
                }
                else if (HasFlag(E_PrerequisitesKind.Event, baseEvent.ID))
                {
                    _obj.SetActive(false);
                    return;
                }
            }

            value1 = CheckPrerequisitesCondition(baseEvent, 0) == -1 ? false : true;
            value2 = CheckPrerequisitesCondition(baseEvent, 1) == -1 ? false : true;
        }

        // The object is shown only when neither prerequisite returns -1, and SetActive(true) is
        // skipped if it is already active.
        bool result = (value1 && value2);
        if (result)
        {
            if (!_obj.gameObject.activeSelf)
                _obj.SetActive(true);
        }
        else
        {
            _obj.SetActive(false);
        }
    }

    /// <summary>
    /// Evaluates prerequisite slot conditionindex, 0 or 1, of the event. The result is 0 for an
    /// empty slot, 1 when the slot's condition holds, and -1 otherwise. Callers treat both 0 and 1
    /// as passing. The Achievement kind, and any kind not listed, always yields -1.
    /// </summary>
    private int CheckPrerequisitesCondition(baseEvent _event, int conditionindex)
    {
        // 備註： 0代表判斷可以事件通過 ，1代表擁有，-1代表不可以。
        System.IFormatProvider format = new System.Globalization.CultureInfo("zh-TW", true);

        int temp = -1;

        switch (_event.PrerequisitesKind[conditionindex])
        {
            case E_PrerequisitesKind.None:
                temp = 0;
                break;

            case E_PrerequisitesKind.Owner:
                if (HasItem(_event.Prerequisites[conditionindex].OwnerKind
                     , _event.Prerequisites[conditionindex].OwnerID
                     , _event.Prerequisites[conditionindex].OwnerValue))
                {
                    temp = 1;
                }
                break;

            case E_PrerequisitesKind.Event:
                if (HasFlag(_event.PrerequisitesKind[conditionindex]
                     , _event.Prerequisites[conditionindex].MissionID))
                {
                    temp = 1;
                }
                break;

            case E_PrerequisitesKind.Achievement:

                break;

            case E_PrerequisitesKind.DayOfWeek:
                // The server day, cast to int, indexes the event's Weeks array of allowed days.
                if (_event.Prerequisites[conditionindex].Weeks[(int)ManagerMain.GameMain.ServerDay])
                {
                    temp = 1;
                }
                break;

            case E_PrerequisitesKind.DateTime:
                // Both bounds use the twelve-digit year, month, day, hour and minute layout; text
                // in any other layout makes ParseExact throw.
                System.DateTime inputtimestart = System.DateTime.ParseExact(_event.Prerequisites[conditionindex].DateStart, "yyyyMMddHHmm", format);
                System.DateTime inputtimeend = System.DateTime.ParseExact(_event.Prerequisites[conditionindex].DateEnd, "yyyyMMddHHmm", format);

                double downcount = (Util.DateTimeHelper.DateTimeNow - inputtimestart).TotalSeconds;
                double downcount2 = (Util.DateTimeHelper.DateTimeNow - inputtimeend).TotalSeconds;

                // The window includes its start and excludes its end: the condition holds from the
                // start minute up to, but not at, the end minute.
                if (downcount >= 0 && downcount2 < 0)
                {
                    temp = 1;
                }

                break;

            case E_PrerequisitesKind.BetweenChapters:
                // HasFlag treats BetweenChapters as an event-flag lookup, so this holds once the
                // From event is flagged and until the To event is.
                if (HasFlag(_event.PrerequisitesKind[conditionindex]
                     , _event.Prerequisites[conditionindex].BetweenEventFrom)
                     && !HasFlag(_event.PrerequisitesKind[conditionindex]
                     , _event.Prerequisites[conditionindex].BetweenEventTo))
                {
                    temp = 1;
                }
                break;

            case E_PrerequisitesKind.Mission:
                // The mission must be flagged and sitting at exactly the required step.
                if (HasFlag(E_PrerequisitesKind.Mission
                        , _event.Prerequisites[conditionindex].FinishedMissionID)
                    && CheckMissionStep(_event.Prerequisites[conditionindex].FinishedMissionID, _event.Prerequisites[conditionindex].FinishedMissionStep))
                {
                    temp = 1;
                }
                break;
        }

        return temp;
    }


    /// <summary>
    /// Looks for a matching entry among the player's owned data. Characters need a level of at
    /// least _value, items an owner count of at least _value, and materials a count of at least
    /// _value. With _value 3, level 3 passes because !(3 &lt; 3) is true. Equipment matches on ID
    /// alone, and an unlisted kind returns false.
    /// </summary>
    private bool HasItem(E_OwnerKind _kind, int _id, int _value)
    {
        bool temp = false;
        int index = -1;

        switch (_kind)
        {
            case E_OwnerKind.Character:
                index = ManagerSave.Player.Characters.FindIndex(x => x.DataID.Equals(_id) && !(x.Level < _value));
                break;

            case E_OwnerKind.Equip:
                index = ManagerSave.Player.Equips.FindIndex(x => x.DataID.Equals(_id));
                break;

            case E_OwnerKind.Item:
                index = ManagerSave.Player.Items.FindIndex(x => x.DataID.Equals(_id) && !(x.OwnerCount < _value));
                break;

            case E_OwnerKind.Material:
                index = ManagerSave.Player.Materials.FindIndex(x => x.DataID.Equals(_id) && !(x.Count < _value));
                break;
        }

        temp = !index.Equals(-1);
        return temp;
    }

    public bool IsMissiondone(int _id)
    {
        // ID 0 means the event names no mission, so it never counts as done.
        if(_id == 0)
        {
            return false;
        }

        bool hasMission = HasFlag(E_PrerequisitesKind.Mission, _id);
        if (hasMission)
        {
           if( CheckMissionFinished(_id) )
           {
               return true;
           }
        }
        return false;
    }

    /// <summary>
    /// BetweenChapters reads the same event flags as Event; any kind not listed returns false.
    /// </summary>
    public bool HasFlag(E_PrerequisitesKind _kind, int _id)
    {
        bool temp = false;
        int index = -1;
        switch (_kind)
        {
            case E_PrerequisitesKind.Event:
                index = ManagerSave.Flags.EventFlags.FindIndex(x => x.EventID.Equals(_id));
                break;

            case E_PrerequisitesKind.Achievement:
                index = ManagerSave.Flags.AchievementFlags.FindIndex(x => x.DataID.Equals(_id));
                break;

            case E_PrerequisitesKind.BetweenChapters:
                index = ManagerSave.Flags.EventFlags.FindIndex(x => x.EventID.Equals(_id));
                break;

            case E_PrerequisitesKind.Mission:
                index = ManagerSave.Flags.MissionFlags.FindIndex(x => x.ID.Equals(_id));
                break;
        }

        temp = !index.Equals(-1);
        return temp;
    }




    /// <summary>
    /// False when the mission has no flag at all.
    /// </summary>
    public bool CheckMissionFinished(int _missionid)
    {
        int index = -1;
        index = ManagerSave.Flags.MissionFlags.FindIndex(x => x.ID.Equals(_missionid));
        if(!index.Equals(-1))
        {
            unitMission unitmission = ManagerSave.Flags.MissionFlags[index];
            if (unitmission.Step == 1)//once finished
            {
                return true;
            }
        }
        return false;
    }


    public bool CheckMissionStep(int _missionid, int _step)
    {
        int index = -1;
        index = ManagerSave.Flags.MissionFlags.FindIndex(x => x.ID.Equals(_missionid));
        if (!index.Equals(-1))
        {
            unitMission unitmission = ManagerSave.Flags.MissionFlags[index];
            if (unitmission.Step == _step)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Runs after a battle. With no talk pending, it hides the block panel and runs the reward
    /// event directly. Otherwise, the reward event becomes the talk's completion callback, so it
    /// runs only after the talk ends. _endTalk is reset so the talk does not play twice.
    /// </summary>
    void _StartEndTalk()
    {
        if (_endTalk == 0)
        {
           CanvasControl.Instance.HidePanel<BlockPanel>();
           if(!_endRewardEvent.Equals(0))
            {
                _EndRewardEvent();
            }
            return;
        }

        baseConversation event_data = ManagerData.GameData.GetConversation(_endTalk);
        Action action = null;

        if (!_endRewardEvent.Equals(0))
            action = _EndRewardEvent;

        CanvasControl.Instance.HidePanel<BlockPanel>();       

        TalkPanel panel = CanvasControl.Instance.ShowPanel<TalkPanel>("UGuiPrefabs/TalkPanel");
        if (panel != null)
        {
            panel.Play(event_data, action);
        }

        _endTalk = 0;
    }

    void _StartDisplayStreetName()
    {
        string mapname = ManagerData.GameData.GetMapNameFromMapData(_SceneryName);
        string locationname = ManagerData.GameData.GetLocationNameFromMapData(_SceneryName);
        ManagerUI.GameUI.ChapterTitlePanel.SetContentMessage(locationname, mapname);
        // The block panel stays up until the board has opened; the explore tutorial entry is sent
        // only if that tutorial is unfinished.
        ManagerUI.GameUI.ChapterTitlePanel.BoardOpen(() =>
        {
            CanvasControl.Instance.HidePanel<BlockPanel>();

            if (!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Explore))
            {
                FrameworkManager.Instance.SendMessage("EventEntry");
            }

        });
    }

    void _StartBattleFailedTalk()
    {

        Debug.Log("_StartBattleFailedTalk ID:" + _endfailedTalk);
        if (_endfailedTalk == 0)
        {
            return;
        }

        baseConversation event_data = ManagerData.GameData.GetConversation(_endfailedTalk);
        CanvasControl.Instance.HidePanel<BlockPanel>();
        TalkPanel panel = CanvasControl.Instance.ShowPanel<TalkPanel>("UGuiPrefabs/TalkPanel");

        // When the battle NPC was found, it is marked busy and FinishTalk frees it when the talk
        // ends; without it, the talk plays with no callback.
        if (_BattleEventNpc)
        {
            _BattleEventNpc._processingAction = true;

            if (panel != null)
            {
                panel.Play(event_data, FinishTalk, _BattleEventNpc.transform);
            }

        }
        else
        {
            if (panel != null)
            {
                panel.Play(event_data, null);
            }
        }


        _endfailedTalk = 0;
    }

    private void FinishTalk()
    {
        if (_BattleEventNpc)
            _BattleEventNpc._processingAction = false;
        if (_CancelEventNpc)
            _CancelEventNpc._processingAction = false;
    }

    /// <summary>
    /// Skipped when no reward is pending or its event is already recorded in the save flags.
    /// Without the battle NPC, a temporary EventObj on this object carries the ID for one
    /// DynamicAction call; Unity defers its destruction to the end of the frame.
    /// </summary>
    void _EndRewardEvent()
    {
        if (_endRewardEvent.Equals(0))
        {
            return;
        }

        if (ManagerSave.Flags.ChcekEvent(_endRewardEvent))
        {
            return;
        }

        if (_BattleEventNpc)
        {
            _BattleEventNpc.EventAction();
        }
        else
        {
            
            EventObj tempobj = gameObject.AddComponent<EventObj>();
            tempobj.EventSceneSystem = false;
            tempobj.SetEventID(_endRewardEvent);
            tempobj.DynamicAction(null);
            Destroy(tempobj);
        }

    }

    /// <summary>
    /// The argument has no effect on what is shown: the loading panel always uses the enter-scene
    /// parameters and the scene-change sound.
    /// </summary>
    public void PlayTransition(bool _isReverse)
    {
        var panel = CanvasControl.Instance.ShowPanel<LoadingPanel>("UGuiPrefabs/LoadingPanel");
        panel.Refresh(LoadingParam.EnterSceneParam);
        UIAudioHelper.Play(eAudioType.ChangeScene);
    }

    /// <summary>
    /// True while any event object is running an action, for example the battle NPC during a failed
    /// talk.
    /// </summary>
    public bool CheckHasEventObjectActioning()
    {
        foreach (EventObj obj in _eventChildren)
        {
            if (obj._processingAction)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Applies the same two-prerequisite rule that ends CheckPrerequisites, without its flag,
    /// mission or lottery checks.
    /// </summary>
    public bool CheckEventPreCondition(baseEvent inEvent)
    {
        bool value1 = CheckPrerequisitesCondition(inEvent, 0) == -1 ? false : true;
        bool value2 = CheckPrerequisitesCondition(inEvent, 1) == -1 ? false : true;
        return (value1 && value2);
    }
}
