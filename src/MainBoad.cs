/*
 * Drives a tween-animated board that opens, swaps and closes content forms, and keeps a stack of
 * E_UIForm values as its back-navigation history. BoardOpen either hands a form to a separate UGui
 * panel and returns, or sets the title, layout widths and button handlers for the chosen form. It
 * then starts FormInit, which waits for any asynchronous form setup before BoardOpenPart plays the
 * staged opening animation and ContaintChoice shows the content container. While the board is
 * open, BoxContent and ContaintClose swap the content through ChangeMainContaint. Once the history
 * is down to a single entry, or IsHome is set, ContaintClose reverses the whole board through
 * BoardClosePart. BoadType works as a busy flag: while it is Running, new open, swap and close
 * requests are dropped until a coroutine sets it back to Done.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Util;
using UGui;
using static ManagerUI;
using Obrivel;

public class MainBoad : MonoBehaviour
{
    /// <summary>
    /// Set to Running when an open, swap or close sequence starts, and to Done by ContaintChoice,
    /// ChangeMainContaint or BoardClosePart when that sequence ends. BoardOpen's board path,
    /// ContaintClose and BoxContent all return early while it is Running.
    /// </summary>
    public E_BoardType BoadType;
    public UITweener Down;
    /// <summary>
    /// The target x of these side tweens is rewritten on every BoardOpen: 419 and -423 by default,
    /// or 374 and -374 for Score and ScoreGet, which pull the side panels closer together.
    /// </summary>
    public TweenPosition Right, Left;

    /// <summary>
    /// Awake replaces the serialized array with one slot per IfInstead value. Slot 0 (Normal) is
    /// never filled, which is why every loop over this array starts at index 1.
    /// </summary>
    public TweenAlpha [] Instead;
    public UITweener LContainer, RContainer;
    public UITweener LC_Up, LC_Down;
    public UITweener Ray;
    public UITweener RC_Up, RC_Down;
    public UITweener Back;
    public UITweener Ray_Up, Ray_Down;
    public UITweener RC_Light, LC_Light;
    
    public UIPlayTween Ray_UpShow;
    public UIPlayTween Ray_DownShow;

    /// <summary>
    /// Awake rebuilds this as four background tweens found under Panel_BoardBackground, in the
    /// order MainBoadBG, SetBoadBG, ScoreBoadBG, SynthesisBoadBG. BoardOpen and ChangeMainContaint
    /// pick backgrounds by these fixed indices.
    /// </summary>
    public UITweener []MainBG;
    /// <summary>
    /// Awake writes three title-bar extras into indices 0 to 2, so the serialized array must have
    /// at least three slots. Index 2 is the sort button, shown for forms that wire UI_Button_Sort.
    /// </summary>
    public UISprite [] TitleAddBox;
    public UIPlayTween TitleBox;
    public UILabel TitleBoxLab;
    public UITweener Btn_OK;
    public UIProgressBar Bar;
    public UITweener ItemBox;
    public UIButton Btn_Back;
    public UI2DSprite SkilltreeInfo;

    /// <summary>
    /// Invoked at the end of ContaintChoice, after the board has fully opened and BoadType is Done.
    /// </summary>
    public Action OpenCallback;
    /// <summary>
    /// Invoked at the end of BoardClosePart, after BoadType returns to Done and before _extraInfo
    /// is cleared.
    /// </summary>
    public Action CloseCallback;
    
    /// <summary>
    /// Stored by BoxContent, read when Bag becomes the incoming form to choose its init path, and
    /// cleared at the end of each full close.
    /// </summary>
    private MainBoadExtraInfo _extraInfo = null;
    
    //-----Content-----//
    public bool NowSwitch;
    /// <summary>
    /// When true, ContaintClose skips the one-step-back path and closes the whole board, even if
    /// the history holds several forms. A full close resets it to false.
    /// </summary>
    public bool IsHome;
    /// <summary>
    /// Tracks whether Btn_OK has been played forward. Every PlayForward and PlayReverse of the
    /// button is guarded by it, so the tween is never played twice in the same direction.
    /// </summary>
    bool NeedOKBtn;
    [SerializeField]
    E_UIForm NowContaint;   //紀錄現在的內容
    /// <summary>
    /// Index into Instead for the side board of the current form. Normal (0) means no side board is
    /// shown or reset.
    /// </summary>
    int InsteadNum;
    /// <summary>
    /// Consumed by the second switch of ChangeMainContaint to decide what to set up.
    /// </summary>
    E_UIForm ReadyToGo;      //預備要更換上去的內容
    //非公用物件
    E_UIForm LastContent = E_UIForm.None;
    /// <summary>
    /// Each content container below is looked up by GameObject name in Awake and stays null when
    /// the scene has no object of that name.
    /// </summary>
    UITweener C_FriendList;
    UITweener C_TeamList, C_ChooseFriend, C_MissionAbout, C_ChooseItem, C_UseItem, C_Map;
    UITweener C_DayMission;
    UITweener C_Score;
    UITweener C_ScoreGet;
    UITweener C_Synthesis, C_Material, C_News, C_BGMSet, C_GiftBox, C_WeekGift, C_CoinBuy, C_CrystalBuy;
    UITweener C_Stage, C_Achievement, C_Chapter;
    UITweener C_Skilltree, C_SetPage, UseBG;
    UITweener C_EquipReadiness;
    UITweener C_EquipReinforce;
    UITweener C_EquipEvolutions;
    UITweener C_Mix, C_Bag, C_Album, C_OptionSet, C_Gashapon, C_Leaderboards, C_Shop;
    public UILabel Creative;
    public UILabel SkilltreeTitle;
    public UILabel SkilltreeMain;
    public UILabel SkilltreeCost;

    TweenWidth TitleBox_W;

    /// <summary>
    /// The container currently shown. ChangeMainContaint reverses it and waits for its duration
    /// before setting up the next form, then plays the new one forward.
    /// </summary>
    UITweener NowToLeave;

    /// <summary>
    /// The side board currently shown. It is reset whenever the content changes or the board closes
    /// while InsteadNum is not Normal.
    /// </summary>
    TweenAlpha NowInstead;

    /// <summary>
    /// Cleared by BoardOpen. When ChangeMainContaint finds it true, it hides the TeamBoadBG child
    /// of the current background.
    /// </summary>
    bool IsTeamPic;

    /// <summary>
    /// Each value is an index into Instead, and IfInsteadTotal (14) is the array length.
    /// ChangeMainContaint uses literal indices that match this order (3 Friend, 4 Mission, 7
    /// EquipReadiness, 8 EquipReinforce, 9 EquipEvolutions, 11 Bag, 13 Leaderboards, 1 Little), so
    /// inserting or reordering values changes which board those lines pick.
    /// </summary>
    public enum IfInstead
    {
        Normal,
        Little,
        Large,
        Friend,
        Mission,
        Item,
        Material,
        EquipReadiness,
        EquipReinforce,
        EquipEvolutions,
        DayMission,
        Bag,
        Album,
        Leaderboards,
        IfInsteadTotal
    }

    /// <summary>
    /// Navigation history with the current form on top. BoardOpen pushes the opened form,
    /// BoxContent pushes unless told not to, the step-back path pops one entry and a full close
    /// pops and then clears everything.
    /// </summary>
    [SerializeField]
    Stack<E_UIForm> UIFormStack = new Stack<E_UIForm>();

    /// <summary>
    /// Rebinds most scene references by name, overriding serialized values, so every UI object it
    /// looks for must already exist when this component wakes.
    /// </summary>
    void Awake()
    {
        // Fourteen slots are allocated; slot 0 is left null on purpose because Normal has no side
        // board.
        Instead = new TweenAlpha[(int)IfInstead.IfInsteadTotal];
        Instead[(int)IfInstead.Little] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_Friend");
        Instead[(int)IfInstead.Large] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_Reinforce");
        Instead[(int)IfInstead.Friend] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_Team");
        Instead[(int)IfInstead.Mission] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_Mission");
        Instead[(int)IfInstead.Item] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_Item");
        Instead[(int)IfInstead.Material] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_Material");
        Instead[(int)IfInstead.EquipReadiness] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_EquipReadiness");
        Instead[(int)IfInstead.EquipReinforce] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_EquipReinforce");
        Instead[(int)IfInstead.EquipEvolutions] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_EquipEvolutions");
        Instead[(int)IfInstead.DayMission] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_DayMission");
        Instead[(int)IfInstead.Bag] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_Bag");
        Instead[(int)IfInstead.Album] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_Album");
        Instead[(int)IfInstead.Leaderboards] = transform.GetTypeInChildren<TweenAlpha>("InsteadBoard_Leaderboards");
        // The board starts with no side board selected.
        InsteadNum = (int)IfInstead.Normal;

        Transform Panel_Background = GameObject.Find("Panel_BoardBackground") ? GameObject.Find("Panel_BoardBackground").transform : null;
        // Fixed at four entries because only indices 0 to 3 are ever used as UseBG.
        MainBG = new UITweener[4];
        MainBG[0] = Panel_Background.GetTypeInChildren<UITweener>("MainBoadBG");
        MainBG[1] = Panel_Background.GetTypeInChildren<UITweener>("SetBoadBG");
        MainBG[2] = Panel_Background.GetTypeInChildren<UITweener>("ScoreBoadBG");
        MainBG[3] = Panel_Background.GetTypeInChildren<UITweener>("SynthesisBoadBG");

        // Unlike the lookups below, this one only assigns when the object is found; otherwise
        // C_ChooseItem keeps its default value.
        if (GameObject.Find("Containt_EquipFitOut") != null)
        {
            C_ChooseItem =GameObject.Find("Containt_EquipFitOut").GetComponent<UITweener>();
        }
        
        // Each lookup calls GameObject.Find twice, once to test and once to read, and stores null
        // when the object is missing.
        C_EquipReadiness = GameObject.Find("Container_EquipReadiness") ? GameObject.Find("Container_EquipReadiness").GetComponent<UITweener>() : null;
        C_EquipReinforce = GameObject.Find("Container_EquipReinforce") ? GameObject.Find("Container_EquipReinforce").GetComponent<UITweener>() : null;
        C_EquipEvolutions = GameObject.Find("Container_EquipEvolutions") ? GameObject.Find("Container_EquipEvolutions").GetComponent<UITweener>() : null;
        C_TeamList = GameObject.Find("Containt_TeamNew") ? GameObject.Find("Containt_TeamNew").GetComponent<UITweener>() : null;
        C_Chapter = GameObject.Find("Containt_Chapter") ? GameObject.Find("Containt_Chapter").GetComponent<UITweener>() : null;
        C_Stage = GameObject.Find("Containt_Stage") ? GameObject.Find("Containt_Stage").GetComponent<UITweener>() : null;
        C_Leaderboards = GameObject.Find("Containt_Leaderboards") ? GameObject.Find("Containt_Leaderboards").GetComponent<UITweener>() : null;
        C_MissionAbout = GameObject.Find("Containt_MissionAbout") ? GameObject.Find("Containt_MissionAbout").GetComponent<UITweener>() : null;
        C_ChooseFriend = GameObject.Find("Containt_ChooseFriend") ? GameObject.Find("Containt_ChooseFriend").GetComponent<UITweener>() : null;
        C_UseItem = GameObject.Find("Container_UseItem") ? GameObject.Find("Container_UseItem").GetComponent<UITweener>() : null;
        C_Mix = GameObject.Find("Container_Mix") ? GameObject.Find("Container_Mix").GetComponent<UITweener>() : null;
        // Found by the same child name as MainBG[1]. Opening Set therefore plays this tween both
        // as the Set background (UseBG) and as its content container.
        C_SetPage = Panel_Background ? Panel_Background.GetTypeInChildren<UITweener>("SetBoadBG") : null;
        C_News = GameObject.Find("Container_News") ? GameObject.Find("Container_News").GetComponent<UITweener>() : null;
        C_WeekGift = GameObject.Find("Container_Daily") ? GameObject.Find("Container_Daily").GetComponent<UITweener>() : null;
        C_Achievement = GameObject.Find("Containt_Achievement") ? GameObject.Find("Containt_Achievement").GetComponent<UITweener>() : null;
        C_GiftBox = GameObject.Find("Containt_GiftBox") ? GameObject.Find("Containt_GiftBox").GetComponent<UITweener>() : null;
        C_Bag = GameObject.Find("Container_Bag") ? GameObject.Find("Container_Bag").GetComponent<UITweener>() : null;
        C_OptionSet = GameObject.Find("Container_OptionSet") ? GameObject.Find("Container_OptionSet").GetComponent<UITweener>() : null;
        C_Skilltree = GameObject.Find("Containt_Skilltree") ? GameObject.Find("Containt_Skilltree").GetComponent<UITweener>() : null;
        // The three skill-tree labels are children of the serialized SkilltreeInfo sprite and are
        // left null when it is not assigned.
        SkilltreeTitle = SkilltreeInfo ? SkilltreeInfo.transform.FindChild("Label_Title").GetComponent<UILabel>() : null;
        SkilltreeMain = SkilltreeInfo ? SkilltreeInfo.transform.FindChild("Label_Info").GetComponent<UILabel>() : null;
        SkilltreeCost = SkilltreeInfo ? SkilltreeInfo.transform.FindChild("Label_Cost").GetComponent<UILabel>() : null;
        C_CoinBuy = GameObject.Find("Containt_CoinBuy") ? GameObject.Find("Containt_CoinBuy").GetComponent<UITweener>() : null;
        C_CrystalBuy = GameObject.Find("Containt_CrystalBuy") ? GameObject.Find("Containt_CrystalBuy").GetComponent<UITweener>() : null;
        C_Shop = GameObject.Find("Containt_ShopItem") ? GameObject.Find("Containt_ShopItem").GetComponent<UITweener>() : null;
        C_Album = GameObject.Find("Container_Album") ? GameObject.Find("Container_Album").GetComponent<UITweener>() : null;
        C_DayMission = GameObject.Find("Container_DayMission") ? GameObject.Find("Container_DayMission").GetComponent<UITweener>() : null;
        C_Map = GameObject.Find("Containt_Map") ? GameObject.Find("Containt_Map").GetComponent<UITweener>() : null;
        C_Gashapon = GameObject.Find("Container_Gashapon") ? GameObject.Find("Container_Gashapon").GetComponent<UITweener>() : null;
        C_FriendList = GameObject.Find("Containt_Friend") ? GameObject.Find("Containt_Friend").GetComponent<UITweener>() : null;
        C_Score = GameObject.Find("Containt_Score") ? GameObject.Find("Containt_Score").GetComponent<UITweener>() : null;
        C_ScoreGet = GameObject.Find("Containt_ScoreGet") ? GameObject.Find("Containt_ScoreGet").GetComponent<UITweener>() : null;
        C_BGMSet = GameObject.Find("Containt_BGMSet") ? GameObject.Find("Containt_BGMSet").GetComponent<UITweener>() : null;
        TitleBox_W = GameObject.Find("TitleBox") ? GameObject.Find("TitleBox").GetComponent<TweenWidth>() : null;
        // Btn_OK, Bar and Down all come from the Panel_Down hierarchy and replace whatever was
        // serialized.
        Btn_OK = GameObject.Find("Panel_Down") ? GameObject.Find("Panel_Down").transform.FindChild("HeadMachine_Down/Btn_OK_Con").GetComponent<UITweener>() : null;
        Btn_Back = transform.FindChild("Boad_Right") ? transform.FindChild("Boad_Right/RightContainer/Back").GetComponent<UIButton>() : null;
        Bar = GameObject.Find("Panel_Down") ? GameObject.Find("Panel_Down").transform.FindChild("bar").GetComponent<UIProgressBar>() : null;
        Down = GameObject.Find("Panel_Down") ? GameObject.Find("Panel_Down").transform.FindChild("HeadMachine_Down").GetComponent<UITweener>() : null;

        // Each title-bar extra is resolved under TitleBox/Label; when TitleBox is absent the slot
        // is set to null.
        TitleAddBox[0] = GameObject.Find("TitleBox") ? GameObject.Find("TitleBox").transform.FindChild("Label/Get_Btn").GetComponent<UISprite>() : null;
        TitleAddBox[1] = GameObject.Find("TitleBox") ? GameObject.Find("TitleBox").transform.FindChild("Label/TwoPage_Btn").GetComponent<UISprite>() : null;
        TitleAddBox[2] = GameObject.Find("TitleBox") ? GameObject.Find("TitleBox").transform.FindChild("Label/Button_Sort").GetComponent<UISprite>() : null;
        Creative = GameObject.Find("TitleBox") ? GameObject.Find("TitleBox").transform.FindChild("Label/Creative").GetComponent<UILabel>() : null;
    }

    void Start()
    {
    }

    /// <summary>
    /// Plays the enter sound first, then either shows a separate UGui panel and returns, or runs
    /// the board path. The board path sets per-form layout and title, pushes the form and starts
    /// the asynchronous open.
    /// </summary>
    public void BoardOpen(E_UIForm WhichBoard)
    {
        UIAudioHelper.Play(eAudioType.Enter);

        // These cases bypass the board completely: they neither touch the history nor change
        // BoadType.
        switch (WhichBoard)
        {
            case E_UIForm.CharacterInfo_Pet:
                return;
            case E_UIForm.CharacterInfo_Team:
                return;
            case E_UIForm.PrepareBattle_Mission:
                BattlePreparePanel installPanel = CanvasControl.Instance.ShowPanel<BattlePreparePanel>(
                                                  "UGuiPrefabs/BattlePreparePanel");
                installPanel.ShowPage();
                return;
            case E_UIForm.EquipReadiness:
                EquipReformPanel equipReformPanel = CanvasControl.Instance.ShowPanel<EquipReformPanel>(
                                                    "UGuiPrefabs/EquipReformPanel");
                equipReformPanel.Refresh(null);
                return;
            case E_UIForm.PrepareBattle_Item:
                return;
            case E_UIForm.PrepareBattle_Friend:
                return;
            case E_UIForm.Skilltree:
                CanvasControl.Instance.ShowPanel<RecipesPanel>("UGuiPrefabs/RecipesPanel");
                return;
            case E_UIForm.Map:
                MapPanel m = CanvasControl.Instance.ShowPanel<MapPanel>("UGuiPrefabs/MapPanel");
                m.Refresh();
                UIAudioHelper.Play(eAudioType.Enter);
                return;
            default:
                // A transition is already running, so the request is dropped.
                if (BoadType == E_BoardType.Running) return;
                // With no history there is nothing to reopen when None is requested.
                if (UIFormStack.Count < 1 && WhichBoard == E_UIForm.None) return;

                // The back button stays disabled until BoardOpenPart finishes its animation and
                // enables it again.
                Btn_Back.isEnabled = false;

                // NowSwitch is already true, meaning the board is open, so a second open is
                // ignored.
                if (NowSwitch) return;

                NowSwitch = true;

                UIButton Btn_TeamOK = ManagerUI.GameUI.UI_Button_Done.GetComponent<UIButton>();
                Btn_TeamOK.isEnabled = true;
                // Set to Running before the form is pushed, so that overlapping BoardOpen,
                // BoxContent and ContaintClose calls bail out until ContaintChoice sets Done.
                BoadType = E_BoardType.Running;
                
                // On a fresh open the history is expected to be empty, so this becomes its bottom
                // entry.
                PushUIForm(WhichBoard);

                //設定好部分繼續更換跟初步設定
                NowContaint     = WhichBoard;
                // The per-open defaults are reset here so that a form which does not override them
                // never inherits the previous form's layout. For example, after a Score open, a
                // later TeamList open goes back to widths 419, -423 and 688.
                UseBG = MainBG[0];
                IsTeamPic = false;
                MainBG[0].transform.FindChild("TeamBoadBG").gameObject.SetActive(false);
                Right.to.x = 419;
                Left.to.x = -423;
                TitleBox_W.to = 688;

                TitleAddBox[0].alpha = 0;
                TitleAddBox[1].alpha = 0;
                TitleAddBox[2].alpha = 0;
                Creative.alpha = 0;
                
                // The OK label is reset to its default text, wrapped in the NGUI colour tag
                // [333333] and the closing [-]. Skilltree and Bag replace this text with their
                // own.
                Btn_OK.GetComponentInChildren<UILabel>().text = string.Format("{0}{1}{2}", "[333333]", "確定", "[-]");

                // Per form this chooses the side board index, the title text, any special
                // background and width, and the sort-button wiring.
                switch (NowContaint)
                {
                    case E_UIForm.Map:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "城鎮探索";
                        MapPanel mapPanel = CanvasControl.Instance.ShowPanel<MapPanel>("UGuiPrefabs/MapPanel");
                        mapPanel.Refresh();
                        UIAudioHelper.Play(eAudioType.Enter);
                        break;
                    case E_UIForm.TeamList:
                        InsteadNum = (int)IfInstead.Friend;
                        TitleBoxLab.text = "編輯隊伍";
                        TitleAddBox[2].alpha = 1;
                        // Setting Pressed to null before adding the handler drops any handler left
                        // by a previous form, so one tap calls exactly one sort method.
                        GameUI.UI_Button_Sort.Pressed = null;
                        GameUI.UI_Button_Sort.Pressed += GameUI.UI_TeamsForm.ChangeSort;
                        GameUI.UI_TeamsForm.InitSort();
                        break;
                    case E_UIForm.DayMission:
                        InsteadNum = (int)IfInstead.DayMission;
                        TitleBoxLab.text = "任務線索";
                        break;
                    case E_UIForm.Activity:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "活動任務";
                        GameUI.UI_Chapter.SetChapters(E_EventKind.Activity);
                        break;
                    case E_UIForm.Chapter:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "主線任務";
                        GameUI.UI_Chapter.SetChapters(E_EventKind.Battle);
                        break;
                    case E_UIForm.EquipReadiness:
                        InsteadNum = (int)IfInstead.EquipReadiness;
                        TitleBoxLab.text = "裝備改造";
                        TitleAddBox[2].alpha = 1;
                        GameUI.UI_Button_Sort.Pressed = null;
                        GameUI.UI_Button_Sort.Pressed += GameUI.UI_EquipReadiness.ChangeSort;
                        GameUI.UI_EquipReadiness.InitSort();
                        break;
                    case E_UIForm.Album:
                        InsteadNum = (int)IfInstead.Album;
                        TitleBoxLab.text = "圖鑑";
                        break;
                    case E_UIForm.MixList:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "合成製作";
                        TitleAddBox[2].alpha = 1;
                        break;
                    case E_UIForm.Skilltree:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "研發學習";
                        Creative.alpha = 1;
                        Btn_OK.GetComponentInChildren<UILabel>().text = string.Format("{0}{1}{2}", "[333333]", "學習", "[-]");
                        break;
                    case E_UIForm.Gashapon:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "轉蛋機";
                        break;
                    case E_UIForm.Bag:
                        TitleBoxLab.text = "背包";
                        break;
                    case E_UIForm.MissionAbout:
                        InsteadNum = (int)IfInstead.Mission;
                        TitleBoxLab.text = "任務簡介";
                        GameUI.UI_MissionAbout.SetBattle();
                        break;
                    case E_UIForm.Set:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "選項";
                        // Set uses the second background instead of the main one; BoardOpenPart
                        // plays whichever tween UseBG holds.
                        UseBG = MainBG[1];
                        break;
                    case E_UIForm.News:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "公告";
                        break;
                    case E_UIForm.WeekGift:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "每日登入獎勵";
                        break;
                    case E_UIForm.FriendList:
                        InsteadNum = (int)IfInstead.Little;
                        TitleBoxLab.text = "好友列表";
                        break;
                    case E_UIForm.Score:
                        InsteadNum = (int)IfInstead.Normal;
                        // Score and ScoreGet narrow the board: both side panels move to ±374 and
                        // the title box shrinks to 594.
                        Right.to.x = 374;
                        Left.to.x = -374;
                        TitleBox_W.to = 594;
                        TitleBoxLab.text = "成績結算";
                        UseBG = MainBG[2];
                        break;
                    case E_UIForm.ScoreGet:
                        InsteadNum = (int)IfInstead.Normal;
                        Right.to.x = 374;
                        Left.to.x = -374;
                        TitleBox_W.to = 594;
                        TitleBoxLab.text = "獎勵結算";
                        UseBG = MainBG[2];
                        break;
                    case E_UIForm.CoinBuy:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "金幣兌換";
                        break;
                    case E_UIForm.CrystalBuy:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "水晶商店";
                        break;
                    case E_UIForm.Shop:
                        InsteadNum = (int)IfInstead.Normal;
                        TitleBoxLab.text = "網路商店";
                        break;
                    default:
                        InsteadNum = (int)IfInstead.Normal;
                        break;
                }

                // In the MainEvent scene the event UI is pushed behind the board and its collider
                // turned off. BoardClosePart undoes this with _tempEventFixOn.
                if (Util.SceneHelper.CheckScene(E_Scene.MainEvent))
                {
                    _tempEventFixOff();
                }

                // The open continues asynchronously, and BoadType stays Running until
                // ContaintChoice runs at the end of the animation.
                StartCoroutine(FormInit(NowContaint));
                break;
        }
    }

    /// <summary>
    /// Logs an OpenUI analytics event, waits for forms that need their own asynchronous setup, then
    /// starts the staged open animation.
    /// </summary>
    IEnumerator FormInit(E_UIForm _form)
    {
        bool _isReady = false;

        // Category is the OpenUI tracker event name and action is the form's enum name.
        Obrivel.GoogleAnalyticsSingleton.Instance.LogEvent(
            new EventHitBuilder()
                .SetEventCategory(eTrackerEvent.OpenUI.ToString())
                .SetEventAction(_form.ToString()));

        switch (_form)
        {
            case E_UIForm.MixList:
                // Yielding on StartCoroutine waits for Mix's init coroutine to finish. The
                // _isReady flag set by its callback is then checked by the loop below.
                yield return StartCoroutine(GameUI.UI_Mix.FormInit(() => { _isReady = true; }));
                // Sort and Done handlers are wired only after Mix has finished initialising.
                GameUI.UI_Button_Sort.Pressed = null;
                GameUI.UI_Button_Sort.Pressed += GameUI.UI_Mix.ChangeSort;

                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.UI_Mix.SetMakerCount;
                break;
            case E_UIForm.Album:
                yield return StartCoroutine(GameUI.UI_Album.FormInit(() => { _isReady = true; }));
                break;
            default:
                _isReady = true;
                break;
        }

        while (!_isReady) yield return 0;

        StartCoroutine(BoardOpenPart());
    }

    /// <summary>
    /// Plays the board open in stages. Each wait equals the previous stage's duration plus delay,
    /// so the next stage starts only when the previous one has finished; for example, Right with
    /// duration 0.3 and delay 0.1 makes the containers start 0.4 s after the side panels.
    /// </summary>
    IEnumerator BoardOpenPart()
    {
        // The dim overlay alpha is set to 0.68 here and goes back to 0 in BoardClosePart.
        GameUI.ShadowTran.alpha = 0.68f;
        Bar.value = 0;
        // Map does not slide the bottom panel in, but the wait below still uses Down.duration, so
        // its timing stays the same.
        if (NowContaint != E_UIForm.Map)
            Down.PlayForward();

        yield return new WaitForSeconds(Down.duration);
        Right.PlayForward();
        Left.PlayForward();
        // The side board starts together with the left and right panels.
        InsteadBoardOpen();

        yield return new WaitForSeconds(Right.duration + Right.delay);
        LContainer.PlayForward();
        RContainer.PlayForward();

        yield return new WaitForSeconds(LContainer.duration + LContainer.delay);
        LC_Up.PlayForward();
        LC_Down.PlayForward();
        RC_Up.PlayForward();
        RC_Down.PlayForward();
        Back.PlayForward();

        // Set skips the ray tweens; BoardClosePart checks the same condition, so open and close
        // stay mirrored.
        if (NowContaint != E_UIForm.Set)
        {
            Ray.PlayForward();

            yield return new WaitForSeconds(Ray.duration + Ray.delay);
            Ray_Up.PlayForward();
            Ray_Down.PlayForward();

            yield return new WaitForSeconds(Ray_Up.duration + Ray_Up.delay);
            Ray_UpShow.Play(true);
            Ray_DownShow.Play(true);
        }
        RC_Light.PlayForward();
        LC_Light.PlayForward();
        UseBG.PlayForward();
        TitleBox.Play(true);

        yield return new WaitForSeconds(UseBG.duration + UseBG.delay);
        // Content appears only after the background tween has finished, and the back button is
        // enabled only after that.
        ContaintChoice();
        Btn_Back.isEnabled = true;
    }

    /// <summary>
    /// Rewinds every side board from index 1, since index 0 is null, then plays the one chosen by
    /// InsteadNum. Leaderboards has no case here, so nothing plays for it on open.
    /// </summary>
    void InsteadBoardOpen()
    {
        for (int i = 1; i < Instead.Length; i++)
            Instead[i].ResetToBeginning();

        switch (InsteadNum)
        {
            case (int)IfInstead.Normal:
                break;
            case (int)IfInstead.Little:
            case (int)IfInstead.Large:
            case (int)IfInstead.Friend:
            case (int)IfInstead.Mission:
            case (int)IfInstead.Item:
            case (int)IfInstead.Material:
            case (int)IfInstead.EquipReadiness:
            case (int)IfInstead.EquipReinforce:
            case (int)IfInstead.EquipEvolutions:
            case (int)IfInstead.DayMission:
            case (int)IfInstead.Bag:
            case (int)IfInstead.Album:
                NowInstead = Instead[InsteadNum];
                NowInstead.PlayForward();
                break;
        }
    }
    
    /// <summary>
    /// Plays the container for NowContaint and stores it in NowToLeave so the next swap or close
    /// can reverse it. It also wires the Done button and shows the OK button for forms that need
    /// one, then finishes the open.
    /// </summary>
    void ContaintChoice()
    {
        switch (NowContaint)
        {
            case E_UIForm.Map:
                C_Map.PlayForward();
                NowToLeave = C_Map;
                break;
            case E_UIForm.TeamList:
                C_TeamList.PlayForward();
                NowToLeave = C_TeamList;
                // The NeedOKBtn guard keeps the OK button tween from being replayed when it is
                // already showing.
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                // The Done button gets exactly one handler, the team form's member change.
                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.UI_TeamsForm.ChangTeamMember;
                break;
            case E_UIForm.DayMission:
                C_DayMission.PlayForward();
                NowToLeave = C_DayMission;
                GameUI.Ins_DayMission.InsteadInit();
                break;
            case E_UIForm.Activity:
                C_Chapter.PlayForward();
                NowToLeave = C_Chapter;
                break;
            case E_UIForm.Chapter:
                C_Chapter.PlayForward();
                NowToLeave = C_Chapter;
                break;
            case E_UIForm.EquipReadiness:
                C_EquipReadiness.PlayForward();
                NowToLeave = C_EquipReadiness;
                break;
            case E_UIForm.Album:
                C_Album.PlayForward();
                NowToLeave = C_Album;
                break;
            case E_UIForm.MixList:
                C_Mix.PlayForward();
                NowToLeave = C_Mix;
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                break;
            case E_UIForm.Skilltree:
                C_Skilltree.PlayForward();
                NowToLeave = C_Skilltree;
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                // The skill-tree info panel is made visible here and hidden again on full close.
                SkilltreeInfo.gameObject.SetActive(true);
                GameUI.UI_SkillTree.SetSkillTree();
                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.UI_SkillTree.UpGradeSkillTree;
                break;
            case E_UIForm.Gashapon:
                C_Gashapon.PlayForward();
                NowToLeave = C_Gashapon;
                break;            
            case E_UIForm.MissionAbout:
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                C_MissionAbout.PlayForward();
                NowToLeave = C_MissionAbout;
                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.UI_MissionAbout.NextForm;
                break;
            case E_UIForm.Set:
                C_SetPage.PlayForward();
                NowToLeave = C_SetPage;
                break;
            case E_UIForm.News:
                C_News.PlayForward();
                NowToLeave = C_News;
                // The news web view is shown only once the container is in place; closing or
                // swapping away hides it.
                GameUI.NewWebView.Show();
                break;
            case E_UIForm.WeekGift:
                C_WeekGift.PlayForward();
                NowToLeave = C_WeekGift;
                GameUI.UI_Daily.ReSetForm();
                break;
            case E_UIForm.CoinBuy:
                C_CoinBuy.PlayForward();
                NowToLeave = C_CoinBuy;
                GameUI.UI_CoinBuy.InitShop();
                break;
            case E_UIForm.CrystalBuy:
                C_CrystalBuy.PlayForward();
                NowToLeave = C_CrystalBuy;
                GameUI.UI_CrystalBuy.InitShop();
                break;
            case E_UIForm.Shop:
                C_Shop.PlayForward();
                NowToLeave = C_Shop;
                GameUI.UI_ShopItem.InitShop();
                break;
            case E_UIForm.FriendList:
                C_FriendList.PlayForward();
                NowToLeave = C_FriendList;
                break;
            case E_UIForm.Score:
                C_Score.PlayForward();
                NowToLeave = C_Score;
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                break;
            case E_UIForm.ScoreGet:
                C_ScoreGet.PlayForward();
                NowToLeave = C_ScoreGet;
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                break;
            // A form with no case here plays no container, and NowToLeave keeps whatever value it
            // had before.
            default:
                break;
        }

        // Done is set before OpenCallback, so the callback is free to request a swap or a close.
        BoadType = E_BoardType.Done;

        if (OpenCallback != null)
            OpenCallback();
    }

    /// <summary>
    /// The cancel sound plays even when ContaintClose then ignores the request because a transition
    /// is running.
    /// </summary>
    public void BoardClose(Action _event = null)
    {
        UIAudioHelper.Play(eAudioType.Cancel);
        ContaintClose(_event);
    }

    /// <summary>
    /// Steps back one level in the history, or closes the whole board when only one entry is left
    /// or IsHome is set. Example of a step back: after BoardOpen(Chapter) then BoxContent(Stage),
    /// the history top is Stage, so NowContaint becomes Stage (the outgoing form), PreUIForm gives
    /// Chapter, Stage is popped, and ChangeMainContaint reverses the stage container and shows
    /// Chapter.
    /// </summary>
    void ContaintClose(Action _event = null)
    {
        if (BoadType == E_BoardType.Running) return;
        UIButton Btn_TeamOK = ManagerUI.GameUI.UI_Button_Done.GetComponent<UIButton>();
        Btn_TeamOK.isEnabled = true;

        // More than one entry means there is an earlier form to return to; IsHome forces the full
        // close instead.
        if (UIFormStack.Count > 1 && !IsHome)
        {
            NowContaint = LastUIForm;
            LastContent = PreUIForm;

            ReadyToGo = LastContent;
            // The pop happens before the swap starts, so the history top is already the form being
            // returned to.
            PopUIForm();
            BoadType = E_BoardType.Running;

            StartCoroutine(ChangeMainContaint(_event));
        }
        else
        {
            // The history is emptied before any animation runs, so a full close always starts the
            // next open from an empty stack.
            PopUIForm();
            Btn_Back.isEnabled = false;
            IsHome = false;
            UIFormStack.Clear();

            // The board was never opened through BoardOpen, so only the history and the back
            // button are reset.
            if (!NowSwitch) return;

            NowSwitch = false;
            // Stays Running until BoardClosePart sets Done.
            BoadType = E_BoardType.Running;

            TitleAddBox[0].alpha = 0;
            TitleAddBox[1].alpha = 0;
            TitleAddBox[2].alpha = 0;

            // Reverses the current form's container, hides the OK button where it was shown, and
            // drops the Done handlers that the form installed.
            switch (NowContaint)
            {
                case E_UIForm.Map:
                    C_Map.PlayReverse();
                    GameUI.UI_Map.IsOpen = false;
                    // Closing the map switches the BGM back to AudioSingleton.DefaultSymbol.
                    AudioSingleton.Instance.PlayBGM(AudioSingleton.DefaultSymbol, false, true, 2f);
                    break;
                case E_UIForm.TeamList:
                    C_TeamList.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    GameUI.UI_Button_Done.Pressed = null;
                    break;
                case E_UIForm.DayMission:
                    C_DayMission.PlayReverse();
                    break;
                case E_UIForm.Activity:
                    C_Chapter.PlayReverse();
                    break;
                case E_UIForm.Chapter:
                    C_Chapter.PlayReverse();
                    break;
                case E_UIForm.EquipReadiness:
                    C_EquipReadiness.PlayReverse();
                    break;
                case E_UIForm.Album:
                    C_Album.PlayReverse();
                    break;
                case E_UIForm.MixList:
                    C_Mix.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    GameUI.UI_Button_Done.Pressed = null;
                    break;
                case E_UIForm.Skilltree:
                    C_Skilltree.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    SkilltreeInfo.gameObject.SetActive(false);
                    Creative.alpha = 0;
                    break;
                case E_UIForm.Gashapon:
                    C_Gashapon.PlayReverse();
                    break;
                case E_UIForm.Set:
                    C_SetPage.PlayReverse();
                    break;
                case E_UIForm.EquipFitOut:
                    C_ChooseItem.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    break;
                case E_UIForm.Stage:
                    C_Stage.PlayReverse();
                    TitleAddBox[1].alpha = 0;
                    break;
                case E_UIForm.LeaderBoards:
                    C_Leaderboards.PlayReverse();
                    break;
                case E_UIForm.EquipReinforce:
                    C_EquipReinforce.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    break;
                case E_UIForm.EquipEvolutions:
                    C_EquipEvolutions.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    break;
                case E_UIForm.MissionAbout:
                    C_MissionAbout.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    GameUI.UI_Button_Done.Pressed = null;
                    break;
                case E_UIForm.ChooseFriend:
                    C_ChooseFriend.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    GameUI.UI_Button_Done.Pressed = null;
                    break;
                case E_UIForm.UseItem:
                    C_UseItem.PlayReverse();
                    ItemBox.ResetToBeginning();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    GameUI.UI_Button_Done.Pressed = null;
                    break;
                case E_UIForm.News:
                    C_News.PlayReverse();
                    GameUI.NewWebView.Hide();
                    break;
                case E_UIForm.WeekGift:
                    C_WeekGift.PlayReverse();
                    break;
                case E_UIForm.Achievement:
                    C_Achievement.PlayReverse();
                    break;
                case E_UIForm.GiftBox:
                    TitleAddBox[0].alpha = 0;
                    C_GiftBox.PlayReverse();
                    break;
                case E_UIForm.Bag:
                    C_Bag.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    break;
                case E_UIForm.FriendList:
                    C_FriendList.PlayReverse();
                    break;
                case E_UIForm.OptionSet:
                    C_OptionSet.PlayReverse();
                    break;
                case E_UIForm.CoinBuy:
                    C_CoinBuy.PlayReverse();
                    break;
                case E_UIForm.CrystalBuy:
                    C_CrystalBuy.PlayReverse();
                    break;
                case E_UIForm.Shop:
                    C_Shop.PlayReverse();
                    break;
                case E_UIForm.Score:
                    C_Score.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    break;
                case E_UIForm.ScoreGet:
                    C_ScoreGet.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    break;
                case E_UIForm.BGMSet:
                    C_BGMSet.PlayReverse();
                    if (NeedOKBtn)
                    {
                        Btn_OK.PlayReverse();
                        NeedOKBtn = false;
                    }
                    break;
            }

            // Rewinds the side board right away, while the rest of the board animates out in
            // BoardClosePart.
            if (InsteadNum != (int)IfInstead.Normal)
                NowInstead.ResetToBeginning();

            // Started by name rather than by enumerator.
            StartCoroutine("BoardClosePart");
        }
    }

    /// <summary>
    /// Runs the open animation in reverse order: lights, background and title first, then the rays
    /// unless Set is shown, then the arms, containers, side panels and finally the bottom panel.
    /// After that it restores the scene UI and reports completion.
    /// </summary>
    IEnumerator BoardClosePart()
    {
        RC_Light.PlayReverse();
        LC_Light.PlayReverse();
        UseBG.PlayReverse();
        TitleBox.Play(false);
        {
            if (NowContaint != E_UIForm.Set)
            {
                Ray_UpShow.Play(false);
                Ray_DownShow.Play(false);

                // The ray-show tweens are given a fixed 0.4 s before the ray arms retract.
                yield return new WaitForSeconds(0.4f);
                Ray_Up.PlayReverse();
                Ray_Down.PlayReverse();

                yield return new WaitForSeconds(Ray_Up.duration + Ray_Up.delay);
                Ray.PlayReverse();
            }
            LC_Up.PlayReverse();
            LC_Down.PlayReverse();
            RC_Up.PlayReverse();
            RC_Down.PlayReverse();
            Back.PlayReverse();

            // This wait uses Ray's timing even when Set skipped the ray chain, so the close takes
            // the same time either way.
            yield return new WaitForSeconds(Ray.duration + Ray.delay);
            LContainer.PlayReverse();
            RContainer.PlayReverse();

            yield return new WaitForSeconds(LContainer.duration + LContainer.delay);
            Right.PlayReverse();
            Left.PlayReverse();

            yield return new WaitForSeconds(Right.duration);
            if (InsteadNum != (int)IfInstead.Normal)
            {
                for (int i = 1; i < Instead.Length; i++)
                    Instead[i].ResetToBeginning();
            }
            // Map never played Down forward, so it is not reversed here.
            if (NowContaint != E_UIForm.Map)
                Down.PlayReverse();
        }

        Btn_Back.isEnabled = true;
        GameUI.ShadowTran.alpha = 0;

        // Dragging of the background is re-enabled only when the history is empty. ContaintClose
        // clears the history before starting this coroutine, and no push can happen while BoadType
        // is Running.
        if (UIFormStack.Count == 0) BGController.CanDrag = true;
        
        // In MainEvent the event UI is brought back in front; in other scenes the dock and the
        // inspect panel are shown again when they exist.
        if (Util.SceneHelper.CheckScene(E_Scene.MainEvent))
        {
            _tempEventFixOn();
        }
        else
        {
            DockPanel dp = CanvasControl.Instance.FindPanel<DockPanel>();
            if (dp != null)
            {
                dp.ShowDock(MainGameBasePanel.EBaseRoom.Left);
            }

            InspectPanel inspect = CanvasControl.Instance.FindPanel<InspectPanel>();
            if (inspect != null)
            {
                inspect.Show = true;
            }
        }
        
        // Done is set before CloseCallback runs, so the callback can open the board again.
        BoadType = E_BoardType.Done;
        if (CloseCallback != null)
            CloseCallback();

        _extraInfo = null;
    }

    /// <summary>
    /// Swaps content inside an already open board. The extra info is stored before the busy check,
    /// so it is kept even when the request itself is dropped.
    /// </summary>
    public void BoxContent(E_UIForm ContentIs, MainBoadExtraInfo inExtraInfo = null)
    {
        _extraInfo = inExtraInfo;
        
        if (BoadType == E_BoardType.Running) return;

        UIButton Btn_TeamOK = ManagerUI.GameUI.UI_Button_Done.GetComponent<UIButton>();
        Btn_TeamOK.isEnabled = true;
        BoadType = E_BoardType.Running;

        ReadyToGo = ContentIs;

        // A PushForm of false lets a caller swap content without adding a history entry, so Back
        // will not return to that form.
        if (inExtraInfo == null || inExtraInfo.PushForm)
        {
            PushUIForm(ReadyToGo);
        }
        
        // NowContaint still names the outgoing form at this point, and ChangeMainContaint relies
        // on that.
        StartCoroutine(ChangeMainContaint());
    }

    /// <summary>
    /// Tears down the outgoing form (NowContaint), sets up the incoming one (ReadyToGo), then plays
    /// the new container and side board. An optional _event runs 0.2 s after the swap completes.
    /// </summary>
    IEnumerator ChangeMainContaint(System.Action _event = null)
    {
        bool _needWait = false;

        // The team picture on the background is hidden before any content changes.
        if (IsTeamPic)
        {
            IsTeamPic = false;
            UseBG.transform.FindChild("TeamBoadBG").gameObject.SetActive(false);
        }

        TitleAddBox[0].alpha = 0;
        TitleAddBox[1].alpha = 0;
        TitleAddBox[2].alpha = 0;

        // These outgoing forms had their own background played forward, so it is reversed here;
        // the incoming case plays its background again where needed.
        switch (NowContaint)
        {
            case E_UIForm.UseItem:
                ItemBox.ResetToBeginning();
                break;
            case E_UIForm.News:
            case E_UIForm.GiftBox:
            case E_UIForm.WeekGift:
            case E_UIForm.Achievement:
            case E_UIForm.FriendList:
            case E_UIForm.Set:
            case E_UIForm.Bag:
            case E_UIForm.OptionSet:
                UseBG.PlayReverse();
                break;
        }

        if (InsteadNum != (int)IfInstead.Normal)
            NowInstead.ResetToBeginning();

        // Waits only for the outgoing tween's duration, not its delay, before the new form is set
        // up.
        if (NowToLeave != null)
        {
            NowToLeave.PlayReverse();
            yield return new WaitForSeconds(NowToLeave.duration);
        }

        switch (ReadyToGo)
        {
            case E_UIForm.TeamList:
                NowContaint = E_UIForm.TeamList;
                TitleBoxLab.text = "編輯隊伍";
                NowToLeave = C_TeamList;
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                InsteadNum = (int)IfInstead.Friend;
                // Instead[3] is the Friend side board, by the IfInstead enum order.
                NowInstead = Instead[3];
                TitleAddBox[2].alpha = 1;

                GameUI.UI_TeamsForm.InitMember();
                GameUI.UI_TeamsForm.InitCharacters();
                GameUI.Ins_Team.InitTeam();
                GameUI.UI_TeamsForm.ReSetCharacters();

                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.UI_TeamsForm.ChangTeamMember;
                break;
            case E_UIForm.Activity:
                // Activity is stored as Chapter because both share C_Chapter, so later closes and
                // swaps treat it as the Chapter form.
                NowContaint = E_UIForm.Chapter;
                TitleBoxLab.text = "活動任務";
                NowToLeave = C_Chapter;
                InsteadNum = (int)IfInstead.Normal;
                TitleAddBox[1].alpha = 0;
                GameUI.UI_Stage.SetCurPage(1);
                break;
            case E_UIForm.Chapter:
                NowContaint = E_UIForm.Chapter;
                TitleBoxLab.text = "主線任務";
                NowToLeave = C_Chapter;
                InsteadNum = (int)IfInstead.Normal;
                TitleAddBox[1].alpha = 0;
                GameUI.UI_Stage.SetCurPage(1);
                break;
            case E_UIForm.EquipReadiness:
                NowContaint = E_UIForm.EquipReadiness;
                TitleBoxLab.text = "武器整備";
                NowToLeave = C_EquipReadiness;
                InsteadNum = (int)IfInstead.EquipReadiness;
                NowInstead = Instead[7];
                TitleAddBox[2].alpha = 1;
                // Equipment readiness hides the OK button and clears the Done handler, leaving
                // sort as its only title action.
                if (NeedOKBtn)
                {
                    Btn_OK.PlayReverse();
                    NeedOKBtn = false;
                }

                GameUI.UI_Button_Sort.Pressed = null;
                GameUI.UI_Button_Sort.Pressed += GameUI.UI_EquipReadiness.ChangeSort;
                GameUI.UI_EquipReadiness.InitSort();

                GameUI.UI_Button_Done.Pressed = null;
                break;
            case E_UIForm.MissionAbout:
                NowContaint = E_UIForm.MissionAbout;
                TitleBoxLab.text = "任務簡介";
                NowToLeave = C_MissionAbout;
                InsteadNum = (int)IfInstead.Mission;
                NowInstead = Instead[4];

                GameUI.UI_MissionAbout.SetBattle();

                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.UI_MissionAbout.NextForm;
                break;
            case E_UIForm.ChooseFriend:
                NowContaint = E_UIForm.ChooseFriend;
                TitleBoxLab.text = "選擇好友";
                NowToLeave = C_ChooseFriend;
                InsteadNum = (int)IfInstead.Friend;
                NowInstead = Instead[3];

                // Waits for the friend list fetch, polling every 0.2 s. The callback's argument is
                // not inspected, so any completion continues; if the callback never runs, the swap
                // never finishes and BoadType stays Running.
                bool _done = false;
                GameUI.UI_ChooseFriend.GetReinforcementFriends(_isDone =>
                {
                    _done = true;
                });

                while (!_done)
                {
                    yield return new WaitForSeconds(0.2f);
                }

                // The friend list and team state are rebuilt only after the fetch has reported
                // back.
                GameUI.UI_ChooseFriend.SetChooseFriendList();
                GameUI.Ins_Team.InitTeam();
                GameUI.UI_ChooseFriend.InitFriendToggle();
                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.Ins_Team.SetBattleTeam;
                GameUI.UI_Button_Done.enabled = true;
                break;
            case E_UIForm.UseItem:
                NowContaint = E_UIForm.UseItem;
                TitleBoxLab.text = "選擇道具";
                NowToLeave = C_UseItem;
                InsteadNum = (int)IfInstead.Normal;
                ItemBox.PlayForward();
                TitleAddBox[2].alpha = 1;

                GameUI.UI_UseItem.InitSort();
                GameUI.UI_Button_Sort.Pressed = null;
                GameUI.UI_Button_Sort.Pressed += GameUI.UI_UseItem.ChangeSort;
                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.UI_UseItem.DoUseItem;
                break;
            case E_UIForm.Set:
                NowContaint = E_UIForm.Set;
                TitleBoxLab.text = "選項";
                NowToLeave = C_SetPage;
                // Reaching Set by a swap uses the fourth background, whereas BoardOpen gives Set
                // the second one.
                UseBG = MainBG[3];
                UseBG.PlayForward();
                InsteadNum = (int)IfInstead.Normal;
                if (NeedOKBtn)
                {
                    Btn_OK.PlayReverse();
                    NeedOKBtn = false;
                }
                GameUI.NewWebView.Hide();
                break;
            case E_UIForm.EquipFitOut:
                NowContaint = E_UIForm.EquipFitOut;
                TitleBoxLab.text = "更換裝備";
                NowToLeave = C_ChooseItem;
                InsteadNum = (int)IfInstead.Normal;
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                TitleAddBox[2].alpha = 1;

                GameUI.UI_EquipFitOut.InitSort();
                GameUI.UI_Button_Sort.Pressed = null;
                GameUI.UI_Button_Sort.Pressed += GameUI.UI_EquipFitOut.ChangeSort;

                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.UI_EquipFitOut.EquipFit;
                break;
            case E_UIForm.Stage:
                NowContaint = E_UIForm.Stage;
                // The title is blanked, then passed by reference so the stage form can write its
                // own title into the label.
                TitleBoxLab.text = string.Empty;
                NowToLeave = C_Stage;
                InsteadNum = (int)IfInstead.Normal;
                GameUI.UI_Stage.SetStages(ref TitleBoxLab);
                break;
            case E_UIForm.LeaderBoards:
                NowContaint = E_UIForm.LeaderBoards;
                TitleBoxLab.text = "活動排行榜";
                NowToLeave = C_Leaderboards;
                InsteadNum = (int)IfInstead.Leaderboards;
                NowInstead = Instead[13];
                break;
            case E_UIForm.EquipReinforce:
                NowContaint = E_UIForm.EquipReinforce;
                TitleBoxLab.text = "裝備強化";
                NowToLeave = C_EquipReinforce;
                InsteadNum = (int)IfInstead.EquipReinforce;
                NowInstead = Instead[8];
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                TitleAddBox[2].alpha = 1;

                GameUI.UI_EquipReinforce.InitSort();
                GameUI.UI_Button_Sort.Pressed = null;
                GameUI.UI_Button_Sort.Pressed += GameUI.UI_EquipReinforce.ChangeSort;

                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.UI_EquipReinforce.DoReinforce;
                break;
            case E_UIForm.EquipEvolutions:
                NowContaint = E_UIForm.EquipEvolutions;
                TitleBoxLab.text = "裝備進化";
                NowToLeave = C_EquipEvolutions;
                InsteadNum = (int)IfInstead.EquipEvolutions;
                NowInstead = Instead[9];
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }

                GameUI.UI_EquipEvolution.ReSetEvolution();
                GameUI.UI_Button_Done.Pressed = null;
                GameUI.UI_Button_Done.Pressed += GameUI.UI_EquipEvolution.DoEvolution;
                break;
            case E_UIForm.News:
                NowContaint = E_UIForm.News;
                TitleBoxLab.text = "公告";
                NowToLeave = C_News;
                InsteadNum = (int)IfInstead.Normal;
                UseBG = MainBG[0];
                UseBG.PlayForward();
                GameUI.NewWebView.Show();
                break;
            case E_UIForm.WeekGift:
                NowContaint = E_UIForm.WeekGift;
                TitleBoxLab.text = "每日登入獎勵";
                NowToLeave = C_WeekGift;
                InsteadNum = (int)IfInstead.Normal;
                UseBG = MainBG[0];
                UseBG.PlayForward();

                // The flag is raised before the nested coroutine starts, and the callback lowers
                // it after resetting the daily form. The loop after the switch waits on this flag.
                _needWait = true;
                yield return StartCoroutine(GameUI.UI_Daily.FormInit(() => 
                {
                    _needWait = false;
                    GameUI.UI_Daily.ReSetForm();
                }));

                break;
            case E_UIForm.Achievement:
                NowContaint = E_UIForm.Achievement;
                TitleBoxLab.text = "成就";
                NowToLeave = C_Achievement;
                InsteadNum = (int)IfInstead.Normal;
                UseBG = MainBG[0];
                UseBG.PlayForward();
                GameUI.UI_Achievement.AchievementInit();
                break;
            case E_UIForm.GiftBox:
                NowContaint = E_UIForm.GiftBox;
                TitleBoxLab.text = "禮物箱";
                NowToLeave = C_GiftBox;
                InsteadNum = (int)IfInstead.Normal;
                UseBG = MainBG[0];
                UseBG.PlayForward();
                TitleAddBox[0].alpha = 1;
                GameUI.UI_Mail.MailInit(1);
                break;
            case E_UIForm.Bag:
                NowContaint = E_UIForm.Bag;
                TitleBoxLab.text = "背包";
                NowToLeave = C_Bag;
                InsteadNum = (int)IfInstead.Bag;
                NowInstead = Instead[11];
                UseBG = MainBG[0];
                UseBG.PlayForward();
                TitleAddBox[2].alpha = 1;
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    // The OK label is changed only when the button was not already showing, so a
                    // button that was already up keeps its earlier text.
                    Btn_OK.GetComponentInChildren<UILabel>().text = string.Format("{0}{1}{2}", "[333333]", "販賣", "[-]");
                    Btn_OK.PlayForward();
                }

                // A bag opened from the pet interactive award runs its own init path instead of
                // the default one.
                if (_extraInfo != null && _extraInfo.Caller == E_UGuiCall.PetInteractiveAward)
                {
                    GameUI.Ins_Bag.InitFromPetInteractive();
                }
                else
                {
                    GameUI.Ins_Bag.InsteadInit();
                }
                
                break;
            case E_UIForm.FriendList:
                NowContaint = E_UIForm.FriendList;
                TitleBoxLab.text = "好友列表";
                NowToLeave = C_FriendList;
                InsteadNum = (int)IfInstead.Little;
                NowInstead = Instead[1];
                UseBG = MainBG[0];
                UseBG.PlayForward();
                break;
            case E_UIForm.OptionSet:
                NowContaint = E_UIForm.OptionSet;
                TitleBoxLab.text = "設定";
                NowToLeave = C_OptionSet;
                InsteadNum = (int)IfInstead.Normal;
                UseBG = MainBG[0];
                UseBG.PlayForward();
                GameUI.UI_OptionSet.FormInit();
                break;
            case E_UIForm.CoinBuy:
                NowContaint = E_UIForm.CoinBuy;
                TitleBoxLab.text = "金幣兌換";
                NowToLeave = C_CoinBuy;
                InsteadNum = (int)IfInstead.Normal;
                break;
            case E_UIForm.CrystalBuy:
                NowContaint = E_UIForm.CrystalBuy;
                TitleBoxLab.text = "水晶商店";
                NowToLeave = C_CrystalBuy;
                InsteadNum = (int)IfInstead.Normal;
                break;
            case E_UIForm.Score:
                NowContaint = E_UIForm.Score;
                TitleBoxLab.text = "成績結算";
                NowToLeave = C_Score;
                InsteadNum = (int)IfInstead.Normal;
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                break;
            case E_UIForm.ScoreGet:
                NowContaint = E_UIForm.ScoreGet;
                TitleBoxLab.text = "獎勵結算";
                NowToLeave = C_ScoreGet;
                InsteadNum = (int)IfInstead.Normal;
                if (!NeedOKBtn)
                {
                    NeedOKBtn = true;
                    Btn_OK.PlayForward();
                }
                break;
            case E_UIForm.BGMSet:
                NowContaint = E_UIForm.BGMSet;
                TitleBoxLab.text = "設定";
                NowToLeave = C_BGMSet;
                InsteadNum = (int)IfInstead.Normal;
                break;
        }

        while (_needWait) yield return 0;

        if (NowToLeave != null)
        {
            NowToLeave.PlayForward();
        }
        // Every case that sets a non-Normal InsteadNum also sets NowInstead, so the side board
        // played here belongs to the incoming form.
        if (InsteadNum != (int)IfInstead.Normal)
        {
            NowInstead.PlayForward();
        }

        // Done is set before _event runs, so the callback can start another swap or close.
        BoadType = E_BoardType.Done;

        if (_event == null)
        {
            yield return 0;
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
            _event();
        }

    }

    /// <summary>
    /// Pushes the event UI panels behind the board (depths -1 and -5) and disables the event
    /// controller's collider so that touches reach the board. _tempEventFixOn restores depths 5 and
    /// 3 and re-enables the collider.
    /// </summary>
    private void _tempEventFixOff()
    {
        GameObject.Find("Panel_EventUI").GetComponent<UIPanel>().depth = -1;
        GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("EventInput").GetComponent<UIPanel>().depth = -5;
    }
    
    private void _tempEventFixOn()
    {
        GameObject.Find("Panel_EventUI").GetComponent<UIPanel>().depth = 5;
        GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("EventInput").GetComponent<UIPanel>().depth = 3;
    }

    /// <summary>
    /// Number of entries in the navigation history.
    /// </summary>
    public int FormCount
    {
        get { return UIFormStack.Count; }
    }
    
    void PushUIForm(E_UIForm _form)
    {
        UIFormStack.Push(_form);
    }
    
    /// <summary>
    /// Returns None on an empty history instead of letting Stack.Pop throw
    /// InvalidOperationException.
    /// </summary>
    E_UIForm PopUIForm()
    {
        if (UIFormStack.Count <= 0)
        {
            return E_UIForm.None;
        }

        var _form = UIFormStack.Pop();

        return _form;
    }
    
    /// <summary>
    /// Most recently pushed form, or None when the history is empty.
    /// </summary>
    public E_UIForm LastUIForm
    {
        get
        {
            if (UIFormStack.Count <= 0)
            {
                return E_UIForm.None;
            }

            return UIFormStack.Peek();
        }
    }
    
    /// <summary>
    /// Oldest entry in the history. Stack.ToArray lists the top first, so the last array element is
    /// the first form pushed; after pushing Chapter then Stage this returns Chapter.
    /// </summary>
    E_UIForm FirstUIForm
    {
        get
        {
            if (UIFormStack.Count <= 0)
            {
                return E_UIForm.None;
            }

            return UIFormStack.ToArray()[UIFormStack.ToArray().Length - 1];
        }
    }
    
    /// <summary>
    /// The entry just below the top (index 1 of ToArray, which lists the top first). With a single
    /// entry it returns that entry itself, and with none it returns None.
    /// </summary>
    E_UIForm PreUIForm
    {
        get
        {
            switch (UIFormStack.Count)
            {
                case 0:
                    return E_UIForm.None;
                case 1:
                    return UIFormStack.Peek();
                default:
                    return UIFormStack.ToArray()[1];
            }
        }
    }
    
    /// <summary>
    /// Changes to the MainEvent scene through the game's main manager.
    /// </summary>
    public void Button_Scene()
    {
        ManagerMain.GameMain.ChangeScene(E_Scene.MainEvent);
    }

    /// <summary>
    /// Changes to MainGame only when the active scene name differs from GameMain.SceneName[2], so
    /// pressing Home there does nothing.
    /// </summary>
    public void Button_Home()
    {
        if (Util.SceneHelper.GetActiveSceneName() != ManagerMain.GameMain.SceneName[2])
        {
            ManagerMain.GameMain.ChangeScene(E_Scene.MainGame);
        }
    }

    /// <summary>
    /// Each Show_ handler below forwards one fixed form to BoxContent, so it pushes that form onto
    /// the history and is ignored while a transition is running.
    /// </summary>
    public void Show_Stage()
    {
        BoxContent(E_UIForm.Stage);
    }

    public void Show_Leaderboards()
    {
        BoxContent(E_UIForm.LeaderBoards);
    }

    public void Show_MissionSecond()
    {
        BoxContent(E_UIForm.MissionList_2);
    }

    public void Show_MissionThird()
    {
        BoxContent(E_UIForm.MissionList_3);
    }

    public void Show_MissionAbout()
    {
        BoxContent(E_UIForm.MissionAbout);
    }

    public void Show_Characters()
    {
        BoxContent(E_UIForm.CharacterList);
    }

    public void Show_EquipFitOut()
    {
        BoxContent(E_UIForm.EquipFitOut);
    }

    public void Show_EquipReinforce()
    {
        BoxContent(E_UIForm.EquipReinforce);
    }

    public void Show_EquipEvolutions()
    {
        BoxContent(E_UIForm.EquipEvolutions);
    }

    public void Show_MaterialList()
    {
        BoxContent(E_UIForm.MaterialList);
    }

    public void Show_News()
    {
        BoxContent(E_UIForm.News);
    }

    public void Show_Daily()
    {
        BoxContent(E_UIForm.WeekGift);
    }

    public void Show_Achievement()
    {
        BoxContent(E_UIForm.Achievement);
    }

    public void Show_Gift()
    {
        BoxContent(E_UIForm.GiftBox);
    }

    /// <summary>
    /// Opens the UGui backpack panel on its Equip page instead of using the board, leaving the
    /// history untouched.
    /// </summary>
    public void Show_Pag()
    {
        BackpackPanel _panel = CanvasControl.Instance.ShowPanel<BackpackPanel>("UGuiPrefabs/BackpackPanel");

        _panel.ShowPage(BackpackPanel.eBackpackPage.Equip);
    }

    public void Show_Friendly()
    {
        BoxContent(E_UIForm.FriendList);
    }

    /// <summary>
    /// Intentionally empty handlers that do nothing when pressed.
    /// </summary>
    public void Show_Account()
    { }

    public void Show_Exchange()
    { }

    public void Show_Setting()
    {
        BoxContent(E_UIForm.OptionSet);
    }

    /// <summary>
    /// Score content is reached by a swap here, so the narrower widths that BoardOpen applies for
    /// Score are not set on this path.
    /// </summary>
    public void Show_Score()
    {
        BoxContent(E_UIForm.Score);
    }

    public void Show_ScoreGet()
    {
        BoxContent(E_UIForm.ScoreGet);
    }

}
