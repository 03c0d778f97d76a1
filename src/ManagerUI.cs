/*
 * Gathers references to the current scene's UI components into fields behind a static instance.
 * After a return from battle to the main game scene, it plays the battle's pending ending: a
 * closing conversation, then a reward event, then the battle menu. Awake and OnLevelWasLoaded both
 * call Init, which finds each scene object again by name and starts LateCheckEventEnd. That
 * coroutine waits for ManagerMain.GameMain, starts CloseLoading, copies and clears the battle
 * cache through ProcessEventEnd, and then picks StartEndTalk, EndRewardEvent or OpenMainBattleUI.
 * The two coroutines share _formReady, which CloseLoading polls before it shows the dock and
 * inspect panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GameUtil;
using ZalviMex;

public class ManagerUI : MonoBehaviour
{
    /// <summary>
    /// Static access point for other code, assigned in Awake; each new instance that wakes replaces
    /// the previous reference.
    /// </summary>
    public static ManagerUI GameUI;
    /// <summary>
    /// Found in Init as the first MainBoad under the object named Panel_Bian, and exposed read-only
    /// through UI_Boad.
    /// </summary>
    MainBoad Boad;
    JumpWindow JumpForm;
    /// <summary>
    /// Although public, Init reassigns it to the UIProgressBar on the child named "bar" under
    /// Panel_Down, or to null when Panel_Down is absent, so a value set in the inspector does not
    /// last past Init.
    /// </summary>
    public UIProgressBar UI_ScrollBar;

    Tips MessageForm;
    GetTips GetMessageForm;
    SimpleGetTip SimpleGetmessage;
    TipsScrollbar ScrollbarMessage;
    TipsMix MixMessage;
    TipMessage MessageTip;

    Panel_Inspect Inspect;
    Panel_ChapterTitle ChapterTitle; //章節標題淡出

    /// <summary>
    /// Init reassigns both shadow sprites from children named "Shadow", one under
    /// Panel_BoardBackground and one under Panel_JumpWindow; the same child name under two
    /// different parents is what tells them apart.
    /// </summary>
    public UISprite ShadowTran;
    public UISprite ShadowTranJump;

    Containt_Characters Characters; //角色一覽
    Containt_TeamNew Teams; //編成畫面 
    Containt_EquipFitOut EquipFitOut; //裝備功能主介面
    Container_Readiness EquipReadiness; //裝備功能分化
    Container_Reinforce EquipReinforce; //裝備功能強化
    Container_Evolution EquipEvolution; //装备功能进化
    Panel_EvoDone EvolutionDone; //进化完成页面
    Containt_Stage StageEvent; //活動活動
    Containt_Chapter Chapter; //劇情活動
    Containt_Skilltree SkillTree; //技能樹
    Containt_Mails Mail; //信件
    Containt_Achievement Achievement; //紀錄
    Container_Daily AllDaily; //Daily
    Container_OptionSet OptionSet; //設定
    Containt_Map Map; //地圖
    Containt_MissionAbout MissionAbout; //關於任務 
    Containt_ChooseFriend ChooseFriend;
    Containt_UseItem UseItem;

    Panel_BattleResult BattleResult; // 戦闘結果
    ZalviMex.NewPanel_BattleResult NewBattleResult; // 戦闘結果
    Container_Mix Mix; //mix function
    Container_DayMission DayMission; //每日任務
    Container_Bag AllBag; //背包
    Container_Album AllAlbum;
    Container_Shop CoinBuy; //商店購買
    Container_Shop ShopItem; //商店道具
    Container_Shop CrystalBuy; //商店水晶

    JumpShow_Character CharacterInfo; //轉跳人物資訊
    JumpShow_Item EquipInfo; //轉跳裝備資訊
    JumpShow_Item ItemInfo; //轉跳道具資訊
    JumpShow_Item MaterialInfo;

    Instead_Team insTeam;
    Instead_Readiness insReadiness; //背包分化
    Instead_Reinforce insReinforce; //背包裝備
    Instead_Evolution insEvolution; //背包进化
    Instead_DayMission insDayMission; //每日任務
    Instead_Bag insBag; //背包道具
    Instead_Album insAlbum;

    TeamMembers nowTeamMember; //一覽中的子身分

    ManagerLoading LoadingPage; //Loading Page


    /// <summary>
    /// Init replaces any inspector value with the first UniWebView under Container_News, or with
    /// null when that object is not in the scene.
    /// </summary>
    public UniWebView NewWebView;

    Button_Fine Button_Done;
    Button_Fine Button_MainBack;
    Button_Fine Button_InfoBack;
    Button_Fine Button_Sort;

    GameObject TeamsSpine;
    GameObject CharacterInfoSpine;

    /// <summary>
    /// Set only by ProcessEventEnd through its out parameter, and read by LateCheckEventEnd and
    /// OpenMainBattleUI; when there is no battle cache it keeps whatever value it had from an
    /// earlier run.
    /// </summary>
    baseEvent LastEvent;
    Panel_EventUI MyEventUI;

    /// <summary>
    /// The static reference is set first, and then the references for the first scene are bound.
    /// </summary>
    void Awake()
    {
        GameUI = this;
        Init();
    }

    //被呼叫位置 Game Load 之後 或者 localization.Language = NewLanguage; //引發 Localize Component 重讀
    void OnLevelWasLoaded(int Level)
    {
        Init();

        if (Level.Equals(3)) //battle scene
        {
            return;
        }

        // Scenes whose names contain "Battle" or "Empty", and the sign-in scene, stop here before
        // the main-game call and the inspect panel refresh below.
        if (Util.SceneHelper.CheckSceneContains("Battle") || Util.SceneHelper.CheckSceneContains("Empty") || Util.SceneHelper.CheckScene(E_Scene.SignIn))
        {
            //非必要，避免MISSING
            return;
        }

        ManagerMain.GameMain.CheckBicket();

        //強制刷新
        var inspect = UGui.CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
        if (inspect != null)
        {
            inspect.Refresh(true);
        }
    }

    /// <summary>
    /// Each lookup is guarded: when a parent object is not found, every field that depends on it
    /// becomes null instead of throwing. GameObject.Find only returns active objects, so a panel
    /// that is inactive when Init runs leaves its fields null. Each call also starts a new
    /// LateCheckEventEnd coroutine.
    /// </summary>
    public void Init()
    {
        Transform _botUI = null;

        Transform _panel_Down = GameObject.Find("Panel_Down") ? GameObject.Find("Panel_Down").transform : null;
        Transform _Panel_BoardBackground = GameObject.Find("Panel_BoardBackground") ? GameObject.Find("Panel_BoardBackground").transform : null;
        Transform _Panel_Inspect = GameObject.Find("Panel_Inspect") ? GameObject.Find("Panel_Inspect").transform : null;
        Transform _Panel_Containt = GameObject.Find("PageContainer") ? GameObject.Find("PageContainer").transform : null;
        Transform _Panel_Board = GameObject.Find("Panel_Bian") ? GameObject.Find("Panel_Bian").transform : null;
        Transform _Panel_JumpWindow = GameObject.Find("Panel_JumpWindow") ? GameObject.Find("Panel_JumpWindow").transform : null;
        Transform _Panel_JumpWindow_3 = GameObject.Find("Panel_JumpWindow_3") ? GameObject.Find("Panel_JumpWindow_3").transform : null;
        Transform _Panel_TipsWindow = GameObject.Find("Panel_TipsWindow") ? GameObject.Find("Panel_TipsWindow").transform : null;
        Transform _Panel_BattleResult = GameObject.Find("Panel_BattleResult") ? GameObject.Find("Panel_BattleResult").transform : null;
        Transform _Panel_ChapterTitle = GameObject.Find("Panel_ChapterTitle") ? GameObject.Find("Panel_ChapterTitle").transform : null;
        Transform _Panel_NewBattleResult = GameObject.Find("NewPanel_BattleResult") ? GameObject.Find("NewPanel_BattleResult").transform : null;

        UI_ScrollBar = _panel_Down ? _panel_Down.GetTypeInChildren<UIProgressBar>("bar") : null;
        Boad = _Panel_Board ? _Panel_Board.GetComponentInChildren<MainBoad>() : null;
        JumpForm = _Panel_JumpWindow ? _Panel_JumpWindow.GetTypeInChildren<JumpWindow>("JumpWindow") : null;

        // This is whichever Button_Fine GetComponentInChildren reaches first under Panel_Bian, so
        // adding another Button_Fine earlier in that hierarchy changes which button this field
        // refers to; Button_Done and Button_InfoBack are chosen the same way under their own
        // panels.
        Button_MainBack = _Panel_Board ? _Panel_Board.GetComponentInChildren<Button_Fine>() : null;

        Inspect = _Panel_Inspect ? _Panel_Inspect.GetComponent<Panel_Inspect>() : null;

        Characters = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_Characters>() : null;
        Teams = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_TeamNew>() : null;
        EquipFitOut = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_EquipFitOut>() : null;
        EquipReadiness = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Container_Readiness>() : null;
        EquipReinforce = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Container_Reinforce>() : null;
        EquipEvolution = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Container_Evolution>() : null;
        // Unlike the other equipment containers, this one is found by its own global name and not
        // under PageContainer.
        EvolutionDone = GameObject.Find("Panel_EvolutionsDone") ? GameObject.Find("Panel_EvolutionsDone").GetComponent<Panel_EvoDone>() : null;

        MissionAbout = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_MissionAbout>() : null;
        ChooseFriend = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_ChooseFriend>() : null;
        UseItem = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_UseItem>() : null;

        BattleResult = _Panel_BattleResult ? _Panel_BattleResult.GetComponent<Panel_BattleResult>() : null;
        NewBattleResult = _Panel_NewBattleResult ? _Panel_NewBattleResult.GetComponent<ZalviMex.NewPanel_BattleResult>() : null;

        Mix = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Container_Mix>() : null;
        DayMission = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Container_DayMission>() : null;
        AllBag = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Container_Bag>() : null;
        AllAlbum = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Container_Album>() : null;
        // The three shop containers share the type Container_Shop, so each one is picked by its
        // child name; GetComponentInChildren would return the same component for all three.
        CoinBuy = _Panel_Containt ? _Panel_Containt.GetTypeInChildren<Container_Shop>("Containt_CoinBuy") : null;
        ShopItem = _Panel_Containt ? _Panel_Containt.GetTypeInChildren<Container_Shop>("Containt_ShopItem") : null;
        CrystalBuy = _Panel_Containt ? _Panel_Containt.GetTypeInChildren<Container_Shop>("Containt_CrystalBuy") : null;

        AllDaily = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Container_Daily>() : null;
        OptionSet = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Container_OptionSet>() : null;
        StageEvent = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_Stage>() : null;
        Chapter = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_Chapter>() : null;
        SkillTree = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_Skilltree>() : null;
        Mail = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_Mails>() : null;
        Achievement = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_Achievement>() : null;
        Map = _Panel_Containt ? _Panel_Containt.GetComponentInChildren<Containt_Map>() : null;

        CharacterInfo = _Panel_JumpWindow_3 ? _Panel_JumpWindow_3.GetComponentInChildren<JumpShow_Character>() : null;
        // The equipment, item and material info windows share the type JumpShow_Item, so each is
        // picked by its child name under Panel_JumpWindow_3.
        EquipInfo = _Panel_JumpWindow_3 ? _Panel_JumpWindow_3.GetTypeInChildren<JumpShow_Item>("JumpShow_Equip") : null;
        ItemInfo = _Panel_JumpWindow_3 ? _Panel_JumpWindow_3.GetTypeInChildren<JumpShow_Item>("JumpShow_Item") : null;
        MaterialInfo = _Panel_JumpWindow_3 ? _Panel_JumpWindow_3.GetTypeInChildren<JumpShow_Item>("JumpShow_Material") : null;

        insTeam = _Panel_Board ? _Panel_Board.GetTypeInChildren<Instead_Team>("InsteadBoard_Team") : null;
        insReadiness = _Panel_Board ? _Panel_Board.GetTypeInChildren<Instead_Readiness>("InsteadBoard_EquipReadiness") : null;
        insReinforce = _Panel_Board ? _Panel_Board.GetTypeInChildren<Instead_Reinforce>("InsteadBoard_EquipReinforce") : null;
        insEvolution = _Panel_Board ? _Panel_Board.GetTypeInChildren<Instead_Evolution>("InsteadBoard_EquipEvolutions") : null;
        insDayMission = _Panel_Board ? _Panel_Board.GetTypeInChildren<Instead_DayMission>("InsteadBoard_DayMission") : null;
        insBag = _Panel_Board ? _Panel_Board.GetTypeInChildren<Instead_Bag>("InsteadBoard_Bag") : null;
        insAlbum = _Panel_Board ? _Panel_Board.GetTypeInChildren<Instead_Album>("InsteadBoard_Album") : null;
        Button_Done = _panel_Down ? _panel_Down.GetComponentInChildren<Button_Fine>() : null;
        Button_Sort = _Panel_Board ? _Panel_Board.GetTypeInChildren<Button_Fine>("Button_Sort") : null;

        // Each tip window is the first component of its type under Panel_TipsWindow, so there
        // should be only one of each type under that panel.
        MessageForm = _Panel_TipsWindow ? _Panel_TipsWindow.GetComponentInChildren<Tips>() : null;
        GetMessageForm = _Panel_TipsWindow ? _Panel_TipsWindow.GetComponentInChildren<GetTips>() : null;
        SimpleGetmessage = _Panel_TipsWindow ? _Panel_TipsWindow.GetComponentInChildren<SimpleGetTip>() : null;
        ScrollbarMessage = _Panel_TipsWindow ? _Panel_TipsWindow.GetComponentInChildren<TipsScrollbar>() : null;
        MixMessage = _Panel_TipsWindow ? _Panel_TipsWindow.GetComponentInChildren<TipsMix>() : null;
        MessageTip = _Panel_TipsWindow ? _Panel_TipsWindow.GetComponentInChildren<TipMessage>() : null;

        ChapterTitle = _Panel_ChapterTitle ? _Panel_ChapterTitle.GetComponent<Panel_ChapterTitle>() : null;

        Button_InfoBack = _Panel_JumpWindow ? _Panel_JumpWindow.GetComponentInChildren<Button_Fine>() : null;

        TeamsSpine = _botUI ? _botUI.FindChild("Teams").gameObject : null;
        CharacterInfoSpine = _botUI ? _botUI.FindChild("CharacterInfo").gameObject : null;

        nowTeamMember = GameObject.Find("Characters") ? GameObject.Find("Characters").GetComponent<TeamMembers>() : null;

        LoadingPage = GameObject.Find("Panel_Loading") ? GameObject.Find("Panel_Loading").GetComponent<ManagerLoading>() : null;

        // Unlike the other fields, MyEventUI is assigned only when Panel_EventUI is found, so
        // after a scene without that object it keeps its previous reference and is not set to
        // null.
        GameObject _MyEventUI = GameObject.Find("Panel_EventUI");
        if (_MyEventUI != null)
        {
            MyEventUI = _MyEventUI.GetComponent<Panel_EventUI>();
        }

        if (TeamsSpine)
        {
            TeamsSpine.SetActive(false);
        }
        if (CharacterInfoSpine)
        {
            CharacterInfoSpine.SetActive(false);
        }


        ShadowTran = _Panel_BoardBackground ? _Panel_BoardBackground.GetTypeInChildren<UISprite>("Shadow") : null;
        ShadowTranJump = _Panel_JumpWindow ? _Panel_JumpWindow.GetTypeInChildren<UISprite>("Shadow") : null;

        NewWebView = GameObject.Find("Container_News") ? GameObject.Find("Container_News").GetComponentInChildren<UniWebView>() : null;

        // Runs on every Init; the coroutine itself does nothing more outside the main game scene.
        StartCoroutine(LateCheckEventEnd());
    }

    /// <summary>
    /// Shows the dock and inspect panels once the loading stage is over. With a battle cache it
    /// polls every 0.2 s until LateCheckEventEnd has processed the cache and set _formReady;
    /// without one it waits a fixed 0.5 s. In both cases it then waits frame by frame while a
    /// dialogue plays, so the panels appear only after any end-of-battle conversation has finished.
    /// </summary>
    IEnumerator CloseLoading()
    {
        bool _hasCache = ManagerTempInfo.Temp.NewBattleCache.IsCacheExist();

        if (_hasCache)
        {
            // 有 Cache 的話才要等 Loading 頁面
            while (!_formReady)
            {
                yield return new WaitForSeconds(0.2f);
            }
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }

        while (UGui.TalkPanel.IsPlayDialogue)
        {
            yield return new WaitForEndOfFrame();
        }

        var dockpanel = UGui.CanvasControl.Instance.ShowPanel<UGui.DockPanel>("UGuiPrefabs/DockPanel");
        if (dockpanel != null)
        {
            // SetAsFirstSibling moves the panel to the start of its parent's child list, which in
            // Unity UI draws it behind its siblings. The inspect panel below is moved the same way
            // afterwards, so it ends up ahead of the dock panel in the list.
            dockpanel.transform.SetAsFirstSibling();
        }

        var inspect = UGui.CanvasControl.Instance.ShowPanel<UGui.InspectPanel>("UGuiPrefabs/InspectPanel");
        if (inspect != null)
        {
            inspect.Refresh(false);
            inspect.Show = true;
            inspect.transform.SetAsFirstSibling();
        }

        // The panel order is recomputed after both panels have been shown and moved.
        UGui.CanvasControl.Instance.ResortingPanel();
    }

    /// <summary>
    /// Decides what follows a return from battle. It clears _formReady first, so the CloseLoading
    /// started from this run waits for the cache to be processed. Outside the main game scene it
    /// exits and leaves _formReady false. Without a battle cache it marks the form ready and stops.
    /// Otherwise it copies and clears the cache, and then runs the end conversation, the reward
    /// event or the battle menu.
    /// </summary>
    IEnumerator LateCheckEventEnd()
    {
        _formReady = false;

        // Polls every 0.2 s, because the scene checks below and the later steps use
        // ManagerMain.GameMain.
        while (ManagerMain.GameMain == null)
        {
            yield return new WaitForSeconds(0.2f);
        }

        if (!Util.SceneHelper.CheckScene(E_Scene.MainGame))
        {
            yield break;
        }

        // CloseLoading starts before the cache is checked, and in the cached case it blocks until
        // _formReady is set below.
        StartCoroutine(CloseLoading());

        if (!ManagerTempInfo.Temp.NewBattleCache.IsCacheExist())
        {
            _formReady = true;
            yield break;
        }

        int _endTalk = 0;
        int _endREvent = 0;
        int _chapterNo = 0;
        bool _isMain = true;

        // This call also sets the LastEvent field, which OpenMainBattleUI reads later.
        ProcessEventEnd(out _endTalk, out _endREvent, out _isMain, out _chapterNo, out LastEvent);

        // A one-tenth-second pause comes before the form is marked ready and the chosen ending
        // starts.
        yield return new WaitForSeconds(0.1f);
        _formReady = true;

        // When the IsFirstBattle key is positive, the end conversation goes first, and its
        // callback then runs the reward event. In the other branch any end conversation is
        // ignored, and only the reward event or the menu is chosen.
        if (PlayerPrefs.GetInt("IsFirstBattle") > 0)
        {
            //第一場戰鬥
            if (!_endTalk.Equals(0))
            {
                StartEndTalk(_endTalk, _endREvent);
            }
            else if (!_endREvent.Equals(0))
            {
                EndRewardEvent(_endREvent);
            }
            else
            {
                OpenMainBattleUI();
            }
        }
        else
        {
            if (!_endREvent.Equals(0))
            {
                EndRewardEvent(_endREvent);
            }
            else
            {
                // The condition reduces to LastEvent.ID != 101011: an ID of 0 still calls
                // OpenMainBattleUI, which then does nothing for ID 0.
                if (!(LastEvent.ID != 0 && LastEvent.ID == 101011)) //101011是示範的撿資源
                {
                    OpenMainBattleUI();
                }
            }
        }

        // The key is removed after each processed cache, so the first-battle branch applies only
        // once per time the key is set.
        PlayerPrefs.DeleteKey("IsFirstBattle");
    }

    /// <summary>
    /// Copies the end conversation ID and the reward event ID out of the battle cache, where 0
    /// means none. It then looks up the event by the cached EventID, and after that resets the
    /// battle cache and clears any event cache. The reads have to come before the reset, because
    /// they take their values from that cache.
    /// </summary>
    void ProcessEventEnd(out int _endTalk, out int _endREvent, out bool _isMain, out int _chapterNo, out baseEvent _lastEvent)
    {
        _endTalk = 0;
        _endREvent = 0;

        //處理對話
        if (!ManagerTempInfo.Temp.NewBattleCache.LocalData.EndTalk.Equals(0)) //有結束對話的話
        {
            _endTalk = ManagerTempInfo.Temp.NewBattleCache.LocalData.EndTalk;
        }

        if (!ManagerTempInfo.Temp.NewBattleCache.LocalData.EndRewardEvent.Equals(0))
        {
            _endREvent = ManagerTempInfo.Temp.NewBattleCache.LocalData.EndRewardEvent;
        }

        baseEvent _curEvent = ManagerData.GameData.GetEvent(ManagerTempInfo.Temp.NewBattleCache.EventID);
        _lastEvent = _curEvent;

        //判斷是哪場戰鬥
        _isMain = true;
        _chapterNo = ManagerTempInfo.Temp.NewBattleCache.PickCurChapter;

        // An event ID of 0 means no event, so the main-battle defaults stay as they are.
        if (_curEvent.ID != 0)
        {
            if (!_curEvent.Kind.Equals(E_EventKind.Battle))
            {
                _isMain = false;
                // CharterIndex is a string, and int.Parse throws when it is not numeric; the index
                // is zero-based here, so "2" gives chapter 3.
                _chapterNo = int.Parse(_curEvent.CharterIndex) + 1;
            }
        }

        // By this point every value the caller needs has been copied into the out parameters.
        ManagerTempInfo.Temp.NewBattleCache.Init();
        ManagerTempInfo.Temp.NewBattleCache.Clear();

        if (ManagerTempInfo.Temp.EventCache.CacheExist())
        {
            ManagerTempInfo.Temp.EventCache.ClearCache();
        }

    }

    /// <summary>
    /// Plays the conversation in the talk panel. The reward event, and through it the battle menu,
    /// runs only from the completion callback, after the conversation ends.
    /// </summary>
    void StartEndTalk(int _talkID, int _eventID)
    {
        baseConversation _targetConversation = ManagerData.GameData.GetConversation(_talkID);

        var talkpanel = UGui.CanvasControl.Instance.ShowPanel<UGui.TalkPanel>("UGuiPrefabs/TalkPanel");
        if (talkpanel != null)
        {
            talkpanel.Play(_targetConversation, () =>
            {
                EndRewardEvent(_eventID);
            });
        }
    }

    /// <summary>
    /// An event ID of 0 goes straight to the battle menu. Otherwise, if the save flags do not yet
    /// mark the event, it runs once as a dynamic event through an EventObj on this object, reusing
    /// an existing one or adding a new one. The menu is opened in both cases, right after
    /// DynamicAction has been called.
    /// </summary>
    void EndRewardEvent(int _eventID) //玩家撿東西動畫 //先劇情對話後 才動畫 因為動畫不是封包而是直接播放
    {
        if (_eventID.Equals(0))
        {
            OpenMainBattleUI();
            return;
        }

        if (!ManagerSave.Flags.ChcekEvent(_eventID))
        {
            var eventObj = GetComponent<EventObj>();
            if (eventObj == null)
            {
                eventObj = gameObject.AddComponent<EventObj>();
            }
            eventObj.DynamicEvent = true;
            eventObj.EventSceneSystem = false;
            eventObj.SetEventID(_eventID);
            eventObj.DynamicAction();
        }

        OpenMainBattleUI();
    }

    /// <summary>
    /// An event ID of 0 opens nothing. A main battle opens the main-battle page; when the last
    /// stage of the reached chapters has been passed, it shows the next chapter's first stage and
    /// returns, which skips the map-open check. For example, with a highest chapter index of 4 it
    /// looks up chapter 5, stage 1, and shows LastEvent if that lookup has ID 0. Events of any
    /// other kind open nothing.
    /// </summary>
    void OpenMainBattleUI()
    {
        if (LastEvent.ID != 0)
        {
            if (LastEvent.Kind.Equals(E_EventKind.Battle)) //如果上一場戰鬥是主戰鬥
            {

                var menuPanel = UGui.CanvasControl.Instance.ShowPanel<UGui.BattleMenuPanel>("UGuiPrefabs/BattleMenuPanel");
                menuPanel.SetDefaultPage((int)UGui.BattleMenuPanel.eBattleMenuPage.MainBattle);
                if (ManagerSave.Flags.IsPassMainBattleEventLastStage())
                {
                    // 最後一關已完成 顯示下一章 第一關
                    int NextChapterIndex = ManagerSave.Flags.GetMainBattleEventMaxChapterIndex() + 1;
                    baseEvent Chapter_event = ManagerData.GameData.GetMainBattleEventsByChapterAndStage(NextChapterIndex, 1);
                    if (Chapter_event.ID != 0)
                    {
                        menuPanel.SetMainBattleStagePage(Chapter_event);
                        return;
                    }
                }
                menuPanel.SetMainBattleStagePage(LastEvent);
                //判斷地圖開啟
                foreach (baseParaMap _map in ManagerData.GameData.ParaMap)
                {
                    //是主線的戰鬥
                    //指定地圖
                    //玩家還不知道Map 是開啟 且 播放過開啟特效
                    if (LastEvent.BattleID != 0 && _map.BattleID == LastEvent.BattleID && ManagerSave.Flags.HasBattleFlag(LastEvent.BattleID) && CheckAndSaveMainBattleMapOpen(LastEvent.BattleID))
                    {
                        var mapOpenPanel = UGui.CanvasControl.Instance.ShowPanel<UGui.MapOpenResultPanel>("UGuiPrefabs/MapOpenResultPanel");
                        mapOpenPanel.Refresh(_map.MapName, 3);
                    }
                }
            }
            else if (LastEvent.Kind.Equals(E_EventKind.Activity) && LastEvent.bActivityBattle) //如果是活動戰鬥
            {
                // For activity battles the default page index 1 is set directly, and the stage
                // page is always LastEvent.
                var menuPanel = UGui.CanvasControl.Instance.ShowPanel<UGui.BattleMenuPanel>("UGuiPrefabs/BattleMenuPanel");
                menuPanel.SetDefaultPage(1);
                menuPanel.SetMainBattleStagePage(LastEvent);
            }
        }
    }


    /// <summary>
    /// Keeps a JSON array of battle IDs, stored as strings, under the PlayerPrefs key "MapOpen". It
    /// returns false when BattleID is already in the array. Otherwise it appends the ID, writes the
    /// array back, saves, and returns true. For example, with ["1001"] stored, BattleID 1002 writes
    /// ["1001","1002"] and returns true, and a second call with 1002 returns false.
    /// </summary>
    bool CheckAndSaveMainBattleMapOpen(int BattleID)
    {
        List<string> passedMainBattleIDs = new List<string>();
        if (PlayerPrefs.HasKey("MapOpen"))
        {
            string passedMainBattle = PlayerPrefs.GetString("MapOpen");
            JSONObject mainBattle = new JSONObject(passedMainBattle);

            for (int i = 0; i < mainBattle.Count; i++)
            {
                passedMainBattleIDs.Add(mainBattle[i].str);
            }

            foreach (var item in passedMainBattleIDs)
            {
                // The check compares strings, so BattleID is converted with ToString to match the
                // stored form.
                if (item.Equals(BattleID.ToString()))
                {
                    return false;
                }
            }
        }

        passedMainBattleIDs.Add(BattleID.ToString());
        JSONObject obj = new JSONObject(JSONObject.Type.ARRAY);
        foreach (string _BattleID in passedMainBattleIDs)
        {
            obj.Add(_BattleID);
        }

        PlayerPrefs.SetString("MapOpen", obj.ToString());
        // Saving right away keeps the record of an open map even if the game ends before
        // PlayerPrefs would otherwise be written.
        PlayerPrefs.Save();

        return true;
    }

    /// <summary>
    /// The properties below just pass the fields through. Where a setter exists, another script can
    /// replace the reference, but the next Init, after a scene load, overwrites it again.
    /// </summary>
    public MainBoad UI_Boad { get { return Boad; } }
    public JumpWindow UI_Jump { get { return JumpForm; } }

    public Panel_Inspect UI_Inspect { get { return Inspect; } set { Inspect = value; } }

    public Button_Fine UI_Button_Done { get { return Button_Done; } set { Button_Done = value; } }
    public Button_Fine UI_Button_Sort { get { return Button_Sort; } set { Button_Sort = value; } }
    public Button_Fine UI_Main_Back { get { return Button_MainBack; } set { Button_MainBack = value; } }
    public Button_Fine UI_Info_Back { get { return Button_InfoBack; } set { Button_InfoBack = value; } }

    public Containt_Characters UI_Characters { get { return Characters; } set { Characters = value; } }

    public JumpShow_Character UI_CharacterInfo { get { return CharacterInfo; } set { CharacterInfo = value; } }
    public JumpShow_Item UI_EquipInfo { get { return EquipInfo; } set { EquipInfo = value; } }
    public JumpShow_Item UI_ItemInfo { get { return ItemInfo; } set { ItemInfo = value; } }
    public JumpShow_Item UI_MaterialInfo { get { return MaterialInfo; } set { MaterialInfo = value; } }

    /// <summary>
    /// Found by Init on the object named "Characters"; it is null when that object is not active in
    /// the scene.
    /// </summary>
    public TeamMembers UI_TeamMember { get { return nowTeamMember; } }

    public Containt_TeamNew UI_TeamsForm { get { return Teams; } }
    public Instead_Team Ins_Team { get { return insTeam; } }

    public Containt_EquipFitOut UI_EquipFitOut { get { return EquipFitOut; } }
    public Container_Readiness UI_EquipReadiness { get { return EquipReadiness; } }
    public Container_Reinforce UI_EquipReinforce { get { return EquipReinforce; } }
    public Container_Evolution UI_EquipEvolution { get { return EquipEvolution; } }
    public Panel_EvoDone UI_EvolutionDone { get { return EvolutionDone; } }

    public Containt_Stage UI_Stage { get { return StageEvent; } }
    public Containt_Chapter UI_Chapter { get { return Chapter; } }

    public Containt_MissionAbout UI_MissionAbout { get { return MissionAbout; } }
    public Containt_ChooseFriend UI_ChooseFriend { get { return ChooseFriend; } }
    public Containt_UseItem UI_UseItem { get { return UseItem; } }

    public Panel_BattleResult UI_BattleResult { get { return BattleResult; } }
    public ZalviMex.NewPanel_BattleResult UI_NewBattleResult { get { return NewBattleResult; } }

    public Container_Mix UI_Mix { get { return Mix; } }
    public Container_DayMission UI_DayMission { get { return DayMission; } }
    public Container_Bag UI_Bag { get { return AllBag; } }
    public Container_Album UI_Album { get { return AllAlbum; } }

    public Container_Daily UI_Daily { get { return AllDaily; } }
    public Container_OptionSet UI_OptionSet { get { return OptionSet; } }


    public Container_Shop UI_CoinBuy { get { return CoinBuy; } }
    public Container_Shop UI_ShopItem { get { return ShopItem; } }
    public Container_Shop UI_CrystalBuy { get { return CrystalBuy; } }

    public Containt_Map UI_Map { get { return Map; } }

    public Instead_Readiness Ins_Readiness { get { return insReadiness; } }
    public Instead_Reinforce Ins_Reinforce { get { return insReinforce; } }
    public Instead_Evolution Ins_Evolution { get { return insEvolution; } }
    public Instead_DayMission Ins_DayMission { get { return insDayMission; } }
    public Instead_Bag Ins_Bag { get { return insBag; } }
    public Instead_Album Ins_Album { get { return insAlbum; } }

    public Containt_Skilltree UI_SkillTree { get { return SkillTree; } }
    public Containt_Mails UI_Mail { get { return Mail; } }
    public Containt_Achievement UI_Achievement { get { return Achievement; } }

    public Tips UI_Message { get { return MessageForm; } set { MessageForm = value; } }
    public GetTips UI_GetMessage { get { return GetMessageForm; } set { GetMessageForm = value; } }
    public SimpleGetTip UI_SimpleGetMessage { get { return SimpleGetmessage; } set { SimpleGetmessage = value; } }
    public TipsScrollbar UI_ScrollbarMessage { get { return ScrollbarMessage; } set { ScrollbarMessage = value; } }
    public TipsMix UI_MixMessage { get { return MixMessage; } set { MixMessage = value; } }
    public TipMessage UI_TipMessage { get { return MessageTip; } set { MessageTip = value; } }
    /// <summary>
    /// These two stay null in the current Init, since the lookup parent used for them is never
    /// assigned.
    /// </summary>
    public GameObject UI_TeamsSpine { get { return TeamsSpine; } }
    public GameObject UI_CharacterInfoSpine { get { return CharacterInfoSpine; } }


    public Panel_ChapterTitle ChapterTitlePanel { get { return ChapterTitle; } set { ChapterTitle = value; } }
    public ManagerLoading UI_Load { get { return LoadingPage; } set { LoadingPage = value; } }


    /// <summary>
    /// Unlike most properties here, this one can keep a reference from an earlier scene, because
    /// Init only assigns it when Panel_EventUI is found.
    /// </summary>
    public Panel_EventUI UI_EventPanel { get { return MyEventUI; } set { MyEventUI = value; } }

    /// <summary>
    /// Shared by the two coroutines: LateCheckEventEnd sets it false at its start and true once the
    /// battle cache has been handled or is absent, and CloseLoading polls it only when a cache
    /// exists.
    /// </summary>
    bool _formReady;
}
