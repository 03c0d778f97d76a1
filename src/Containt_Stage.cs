/*
 * Shows one chapter's stages five at a time, either battle chapters or activity events that are
 * open right now. SetChapter, SetKind and SetCurPage set chapter, kind and page before SetStages
 * loads the stage list. OutPutIDRange turns kind, chapter and page into a range of five event IDs.
 * Paging fades the container, reloads Stages for the new range, redraws the five slots and fades
 * back in. RefreshStageList marks each slot as cleared, new or locked, and ManagePageBtns then
 * decides which arrows work and releases the click guard.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Caches the components of one of the five stage slots so paging does not look them up again.
/// </summary>
public struct StageObj
{
    /// <summary>Button script..</summary>
    public Stage unitStage { get; set; }

    /// <summary>EventObj script..</summary>
    public EventObj unitEvent { get; set; }

    public Collider unitCollider { get; set; }

    public UILabel unitLabel { get; set; }
}

public class Containt_Stage : MonoBehaviour
{
    [SerializeField]E_EventKind StageKind;
    [SerializeField]E_ZhNum ChapterNo;

    /// <summary>
    /// 1-based chapter number, kept one above the 0-based ChapterNo enum value.
    /// </summary>
    int ChapterNoIdx = 0;

    baseEvent[] Stages;
    Transform[] SObjs;
    StageObj[] SObjDetails = new StageObj[5];
    int CurPage = 1, TotalPage;

    UILabel Title, SceneryName;
    UIButton Left, Right, Btn_Leaderboadrs;
    TweenScale _LTween, _RTween;
    TweenAlpha StageContainer;
    /// <summary>
    /// Page number for non-battle kinds, which OutPutIDRange uses in place of CurPage.
    /// </summary>
    int _OtherValue = 0;
    /// <summary>
    /// Set while a page turn runs so that further clicks are ignored; ManagePageBtns clears it.
    /// </summary>
    bool _processBtn = false;
    UI2DSprite StageBackground;

    public E_ZhNum GetChapterNum
    {
        get
        {
            return ChapterNo;
        }
    }

    void Awake()
    {
        Init();
    }

    public void SetKind(E_EventKind _kind)
    {
        StageKind = _kind;
    }

    public void SetChapter(int _chapter)
    {
        ChapterNoIdx = _chapter;
        // Chapter 1 maps to the first enum value, so ChapterNo is one below _chapter.
        ChapterNo = (E_ZhNum)(_chapter - 1);
    }

    public void SetCurPage(int _pageNo)
    {
        // Battle pages come from CurPage and also load the page background. Other kinds keep
        // CurPage at 1 and carry the page in _OtherValue.
        if (StageKind == E_EventKind.Battle)
        {
            CurPage = _pageNo;
            _OtherValue = CurPage;
            int BeginID, EndID;
            OutPutIDRange(out BeginID, out EndID);
            SetStageBG(BeginID);
        }
        else
        {
            CurPage = 1;
            _OtherValue = _pageNo;
        }
    }

    /// <summary>初始化..</summary>
    void Init()
    {
        CurPage = 1;

        Title = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Title");
        StageContainer = transform.FindChild("Container").GetComponent<TweenAlpha>();
        SceneryName = GeneralUtility.GetTypeInChildren<UILabel>(StageContainer.transform.FindChild("NameBox"), "Label");

        UIGrid NGrid = StageContainer.transform.FindChild("Grid").GetComponent<UIGrid>();
        SObjs = NGrid.GetChildList().ToArray();

        for (int x = 0; x < 5; x++)
        {
            SObjDetails[x].unitStage = SObjs[x].GetComponent<Stage>();
            SObjDetails[x].unitEvent = SObjs[x].GetComponent<EventObj>();
            SObjDetails[x].unitCollider = SObjs[x].GetComponent<Collider>();
            SObjDetails[x].unitLabel = SObjs[x].GetComponentInChildren<UILabel>();
        }

        Left = GeneralUtility.GetTypeInChildren<UIButton>(transform, "left");
        Right = GeneralUtility.GetTypeInChildren<UIButton>(transform, "right");
        _LTween = Left.GetComponent<TweenScale>();
        _RTween = Right.GetComponent<TweenScale>();
        Btn_Leaderboadrs = GeneralUtility.GetTypeInChildren<UIButton>(transform, "Btn_LeaderBoards");
        StageBackground = GeneralUtility.GetTypeInChildren<UI2DSprite>(transform, "NowBg");
    }

    /// <summary>初始化關卡..</summary>
    public void SetStages(ref UILabel _mainTitle)
    {
        // A negative chapter falls back to the first one. ChapterNoIdx is then recomputed from
        // ChapterNo, replacing the value SetChapter stored.
        if ((int)ChapterNo < 0)
            ChapterNo = E_ZhNum.One;
        ChapterNoIdx = (int)ChapterNo + 1;

        // The chapter index is zero-padded to two digits, e.g. 3 becomes "03" and 12 stays "12".
        string TitleStr = string.Empty, IdxStr = ChapterNoIdx > 9 ? ChapterNoIdx.ToString() : "0" + ChapterNoIdx.ToString();
        string EventTitleStr = "活動關卡";
        if (StageKind == E_EventKind.Activity)
        {
            // Activity stages are the open events whose chapter index equals ChapterNoIdx - 1, the
            // 0-based ChapterNo value.
            Stages = GetActiveActivityEvent(ChapterNoIdx - 1).ToArray();
            TotalPage = Stages.Length / 5;
            if (Stages.Length > 0)
            {
                for (int i = 0; i < Stages.Length; i++)
                {
                    // If any stage has StageIndex "0", the title becomes the first stage's name;
                    // otherwise the default event title remains.
                    if (Stages[i].StageIndex.Equals("0"))
                    {
                        EventTitleStr = Stages[0].Name;
                    }

                }
            }

        }

        TitleStr = StageKind == E_EventKind.Battle ? "關卡列表" : EventTitleStr;
        _mainTitle.text = TitleStr;

        if (StageKind != E_EventKind.Battle)
            Btn_Leaderboadrs.gameObject.SetActive(true);
        else
            Btn_Leaderboadrs.gameObject.SetActive(false);

        if (StageKind == E_EventKind.Battle)
        {
            string _head = ((int)StageKind).ToString();
            _head += IdxStr;
            // Counts every event under the kind-and-chapter prefix, and the page count is rounded
            // up: 12 events give 12 / 5 = 2, and since 12 > 10 a third page is added.
            baseEvent[] ALL = ManagerData.GameData.GetAllChapterEvents(_head, 6).ToArray();
            TotalPage = ALL.Length / 5;
            if (StageKind == E_EventKind.Battle && ALL.Length > TotalPage * 5)
                TotalPage++;

            int BeginID, EndID;
            OutPutIDRange(out BeginID, out EndID);
            Stages = ManagerData.GameData.GetStageEvents(BeginID, EndID).ToArray();
        }
        RefreshStageList();
    }

    List<baseEvent> GetActiveActivityEvent(int ChapterNoIdx)
    {
        List<baseEvent> baseEvents = new List<baseEvent>();

        // Start and end strings must match yyyyMMddHHmm exactly, or ParseExact throws.
        IFormatProvider culture = new CultureInfo("zh-TW", true);
        baseEvent[] _events = ManagerData.GameData.GetAllActivityEvents().ToArray();
        for (int i = 0; i < _events.Length; i++)
        {
            // Only events whose first prerequisite is a date window and that are flagged as
            // activity battles are considered.
            if (_events[i].PrerequisitesKind[0] == E_PrerequisitesKind.DateTime && _events[i].bActivityBattle)
            {
                DateTime beginDate = DateTime.ParseExact(_events[i].Prerequisites[0].DateStart, "yyyyMMddHHmm", culture);
                DateTime endDate = DateTime.ParseExact(_events[i].Prerequisites[0].DateEnd, "yyyyMMddHHmm", culture);
                double beginSecond = (Util.DateTimeHelper.DateTimeNow - beginDate).TotalSeconds;
                double endSecound = (Util.DateTimeHelper.DateTimeNow - endDate).TotalSeconds;
                // An event counts as open from its start time up to, but not including, its end
                // time, and it must belong to the requested chapter.
                if(beginSecond >=0 && endSecound <0 && int.Parse(_events[i].CharterIndex) == ChapterNoIdx)
                {
                    baseEvents.Add(_events[i]);
                }
            }
        }

        return baseEvents;
    }


    /// <summary>內部翻頁按鈕..</summary>
    /// <param name="_btnName">Button decide to turn page forward or backword..</param>
    public void TurnPagePort(string _btnName)
    {
        if (_processBtn)
            return;
        // Paging runs in a coroutine so the fade can play before the content changes.
        StartCoroutine(_lateTurnPagePort(_btnName));
    }

    IEnumerator _lateTurnPagePort(string _btnName)
    {
        _processBtn = true;
        if (_btnName == "right")
        {
            StageContainer.PlayForward();
            // Both directions fade the container forward for 0.2 s before reloading; TurnPage
            // fades it back.
            yield return new WaitForSeconds(.2f);
            TurnPageForward();
        }
        else
        {
            StageContainer.PlayForward();
            yield return new WaitForSeconds(.2f);
            TurnPageBackward();
        }
    }

    /// <summary>外部呼叫 往後一頁..</summary>
    public void TurnPageForward()
    {
        TurnPage(true);
    }

    /// <summary>外部呼叫 往前一頁..</summary>
    public void TurnPageBackward()
    {
        TurnPage(false);
    }

    void TurnPage(bool _forward)
    {
        if (_forward)
            CurPage++;
        else
            CurPage--;
        // Activity kinds take the page of the ID range from _OtherValue, so it turns with CurPage.
        _OtherValue += _forward ? 1 : -1;
        int BeginID, EndID;
        OutPutIDRange(out BeginID, out EndID);
        // Every turn reloads the five stages and the background for the new range, then redraws
        // the slots before fading back in.
        Stages = ManagerData.GameData.GetStageEvents(BeginID, EndID).ToArray();
        SetStageBG(BeginID);
        RefreshStageList();
        StageContainer.PlayReverse();
    }

    void SetStageBG(int _id)
    {
        baseEvent _event = ManagerData.GameData.GetEvent(_id);
        // The background sprite is the ChapterBackGround of the range's first event, loaded
        // asynchronously from the chapter bundle into StageBackground.
        ManagerBundle.GameBundle.GetSpriteAsync(_event.ChapterBackGround, E_BundleKind.Chapters, StageBackground, true);
    }



    /// <summary>翻頁刷新關卡列表..</summary>
    void RefreshStageList()
    {
        try
        {
            // Title falls back to a logged exception when Stages is empty; the scenery name is
            // cleared in that case.
            Title.text = StageKind == E_EventKind.Battle ? string.Format("{0} - {1}", Stages[0].ChapterTitle, Stages[0].ChapterName) : Stages[0].Name;
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        SceneryName.text = Stages.Length > 0 ? Stages[0].SceneryName : string.Empty;

        // Becomes true at the first slot whose battle is not cleared, so only that slot is offered
        // as new and any later uncleared slots stay locked.
        bool PassThis = false;

        for (int a = 0; a < 5; a++)
        {
            // Each slot is re-enabled first, since a previous page may have disabled it.
            SObjDetails[a].unitCollider.enabled = true;
            // Slots past the end of Stages are shown locked, unclickable and unlabeled.
            if (a >= Stages.Length)
            {
                SObjDetails[a].unitStage.BtnType(Stage.StageType.LockStage);
                SObjDetails[a].unitCollider.enabled = false;
                SObjDetails[a].unitLabel.text = string.Empty;
            }
            else
            {

                string _WayPointStr = string.Empty;
                if (StageKind != E_EventKind.Battle)
                {
                    // Non-battle labels use the text after the last '-' in the stage name, so a
                    // name ending "-B" shows "B". A name without '-' gets the fixed fallback
                    // label.
                    bool _hasIntermediateLevel = Stages[a].Name.Contains("-");
                    if (_hasIntermediateLevel == false)
                    {
                        _WayPointStr = "初級";
                    }
                    else
                    {
                        int _start = Stages[a].Name.LastIndexOf('-');
                        _WayPointStr = Stages[a].Name.Substring(_start + 1);
                    }
                }
                else
                    _WayPointStr = string.Format("{0}-{1}", CurPage, a + 1);
                SObjDetails[a].unitLabel.text = _WayPointStr;
                SObjDetails[a].unitEvent.SetEventID(Stages[a].ID);
                SObjDetails[a].unitStage.EventID = Stages[a].ID;

                // BattleID is the event's BattleID when the lookup returns an event with a nonzero
                // ID and a nonzero BattleID; otherwise it is the stage ID itself, the same
                // fallback GetBattleID uses.
                baseEvent _event = ManagerData.GameData.GetEvent(Stages[a].ID);
                int BattleID = 0;
                if (_event.ID != 0)
                    BattleID = _event.BattleID;
                if (BattleID == 0)
                    BattleID = Stages[a].ID;

                // A battle flag means the battle was cleared, so the slot shows its history with
                // the flag's stars.
                if (ManagerSave.Flags.HasBattleFlag(BattleID))
                {
                    BattleFlag _flag = ManagerSave.Flags.GetBattleFlag(BattleID);
                    SObjDetails[a].unitStage.BtnType(Stage.StageType.History);
                    SObjDetails[a].unitStage.SetStar(_flag.BattleStarArray);
                }
                else
                {
                    if (!PassThis)
                    {
                        SObjDetails[a].unitStage.BtnType(Stage.StageType.NewStage);
                        PassThis = true;
                    }
                    else
                    {
                        SObjDetails[a].unitStage.BtnType(Stage.StageType.LockStage);
                        SObjDetails[a].unitCollider.enabled = false;
                    }
                }

            }
        }

        ManagePageBtns();
    }

    /// <summary>刷新翻頁鈕狀態..</summary>
    void ManagePageBtns()
    {
        // Right works only before the last page and once the fifth slot's battle is cleared, so
        // the next page opens after this one is finished. Left works from page 2 on.
        Right.isEnabled = CurPage >= TotalPage || !ManagerSave.Flags.HasBattleFlag(GetBattleID(Stages[4].ID)) ? false : true;
        Left.isEnabled = CurPage <= 1 ? false : true;

        // Disabled arrows have their scale tween turned off; enabled arrows play it forward.
        if (Right.isEnabled)
            _RTween.PlayForward();
        else
            _RTween.enabled = false;
        if (Left.isEnabled)
            _LTween.PlayForward();
        else
            _LTween.enabled = false;
        // Ends the click guard set in _lateTurnPagePort; SetStages also reaches this point through
        // RefreshStageList.
        _processBtn = false;
    }

    int GetBattleID(int _stageID)
    {
        baseEvent _event = ManagerData.GameData.GetEvent(_stageID);
        int BattleID = 0;
        if (_event.ID != 0)
            BattleID = _event.BattleID;
        if (BattleID == 0)
            BattleID = _stageID;
        return BattleID;
    }

    /// <summary>輸出ID範圍..</summary>
    /// <param name="_beginID"></param>
    /// <param name="_endID"></param>
    void OutPutIDRange(out int _beginID, out int _endID)
    {
        string _head = ((int)StageKind).ToString();
        string _mid = ChapterNoIdx > 9 ? ChapterNoIdx.ToString() : "0" + ChapterNoIdx.ToString();
        _head += _mid;
        // Battle uses CurPage and other kinds use _OtherValue, both zero-padded to two digits.
        string _pageStr = StageKind == E_EventKind.Battle ? CurPage < 10 ? "0" + CurPage.ToString() : CurPage.ToString()
            : _OtherValue < 10 ? "0" + _OtherValue.ToString() : _OtherValue.ToString();
        string _last, _end;
        _last = "1";
        _end = "5";
        // Each ID joins the kind, the two-digit chapter, the two-digit page and a final digit of 1
        // or 5. If the kind's value were 1, chapter 3 page 2 would give 103021 to 103025.
        _beginID = int.Parse(string.Format("{0}{1}{2}", _head, _pageStr, _last));
        _endID = int.Parse(string.Format("{0}{1}{2}", _head, _pageStr, _end));
    }
}
