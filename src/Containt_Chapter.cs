/*
 * Fills the chapter list for one event kind. SetChapters starts a coroutine that first resizes the
 * grid to the chapter count, using the first row as a template, then builds a Hashtable per row
 * and passes it to that row's Button_Chapter. Battle rows take their event from an ID assembled
 * from the kind and the row number. Activity rows take the event active now for that row index and
 * hide the row when there is none. ChapterObjs is re-read from the grid before and after each
 * resize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Containt_Chapter : MonoBehaviour {
    private UIGrid ChapterGrid;
    private Transform[] ChapterObjs = new Transform[0];
    private bool _gettingTime = false;

    void Awake() {
        Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init() {
        ChapterGrid = GetComponentInChildren<UIGrid>();
        ChapterObjs = ChapterGrid.GetChildList().ToArray();
    }

    /// <summary>
    /// 設置難度
    /// </summary>
    /// <param name="_kind"></param>
    public void SetChapters(E_EventKind _kind) {
        StartCoroutine(ProcessSetChapters(_kind));
    }

    /// <summary>
    /// 設置難度進程
    /// </summary>
    /// <param name="_kind"></param>
    private IEnumerator ProcessSetChapters(E_EventKind _kind) {
        PrepareChapterObjs(_kind);
        _gettingTime = false;
        while (_gettingTime) {
            yield return new WaitForSeconds(0.2f);
        }

        for (int i = 0; i < ChapterObjs.Length; i++) {
            Hashtable _hash = new Hashtable();
            // ChapterNo is 1-based, while ManagerInfo._tempZhNum and the activity lookup use the
            // 0-based i.
            int _index = i + 1;
            _hash.Add("ChapterKind", _kind);
            _hash.Add("ChapterNo", _index);

            string _finalTitle = string.Empty;
            string _numberTex = ManagerInfo._tempZhNum[i];
            // Pads to two digits: row 7 gives "07", row 12 gives "12".
            string _indexTex = _index > 9 ? _index.ToString() : "0" + _index.ToString();

            string _activityID = string.Empty;
            if (_kind == E_EventKind.Battle) {
                // The ID string is the kind number, the padded row number, then 0, 1 and 1: a kind
                // of 2 on row 3 gives "203011".
                _activityID = (string.Format("{0}{1}0{2}1", (int)_kind, _indexTex, 1));
            } else if (_kind == E_EventKind.Activity) {
                _activityID = GetActiveActivityEventID(i).ToString();
            }

            baseEvent _activity = ManagerData.GameData.GetEvent(int.Parse(_activityID));

            // Battle titles use the row's numeral; an Activity title is the event name, or empty
            // when no event was found.
            _finalTitle = _kind == E_EventKind.Battle ? string.Format("第{0}章", _numberTex) : (_activity.ID != 0) ? _activity.Name : string.Empty;
            _hash.Add("Title", _finalTitle);

            _hash.Add("Chapter", _kind == E_EventKind.Activity ? _activity.Name : _activity.ChapterName); // 章節名稱

            if(_kind == E_EventKind.Activity) {
                var _serverTime = Util.DateTimeHelper.DateTimeNow;
                // Next midnight minus the current time of day: at 15:00 this yields a DateTime
                // whose clock reads 09:00, the time left until the day ends.
                var _endTime = _serverTime.Date.AddDays(1);
                var _timeLast = _endTime - _serverTime.TimeOfDay;
                _hash.Add("Time", _timeLast);
            }

            _hash.Add("ChapterPic", _activity.ChapterIcon); // 活動圖片                       

            // A row with no active event is hidden and skipped, and later rows are still filled.
            if (_kind == E_EventKind.Activity && _activity.ID == 0) {
                ChapterObjs[i].gameObject.SetActive(false);
                continue;
            }

            ChapterObjs[i].gameObject.SetActive(true);
            Button_Chapter _btn = ChapterObjs[i].GetComponentInChildren<Button_Chapter>();
            _btn.SetChapter(_hash);
        }
    }

    private int GetActiveActivityEventID(int index) {
        int returnEvents = 0;

        // Start and end strings are parsed in the exact yyyyMMddHHmm form.
        CultureInfo culture = new CultureInfo("zh-TW", true);
        baseEvent[] activityEvent = ManagerData.GameData.GetAllActivityEvents().ToArray();

        int tempSortEvent = 9999;
        for (int i = 0; i < activityEvent.Length; i++) {
            // Only events whose first prerequisite is a DateTime and that are flagged as activity
            // battles are considered. An event counts when now is at or after its start and before
            // its end, and its CharterIndex equals the row index.
            if(activityEvent[i].PrerequisitesKind[0] == E_PrerequisitesKind.DateTime && activityEvent[i].bActivityBattle) {
                System.DateTime startTime = System.DateTime.ParseExact(activityEvent[i].Prerequisites[0].DateStart, "yyyyMMddHHmm", culture);
                System.DateTime endTime = System.DateTime.ParseExact(activityEvent[i].Prerequisites[0].DateEnd, "yyyyMMddHHmm", culture);
                double beginDate = (Util.DateTimeHelper.DateTimeNow - startTime).TotalSeconds;
                double finishDate = (Util.DateTimeHelper.DateTimeNow - endTime).TotalSeconds;
                if (beginDate >= 0 && finishDate < 0) {
                    if(int.Parse(activityEvent[i].CharterIndex) == index) {
                        int stageIndex = int.Parse(activityEvent[i].StageIndex);
                        // Among matches the lowest StageIndex wins. Because the search starts at
                        // 9999, an index of 9999 or more is never picked, and 0 is returned when
                        // nothing matches.
                        if (stageIndex < tempSortEvent) {
                            tempSortEvent = stageIndex;
                            returnEvents = activityEvent[i].ID;
                        } // if
                    } // if
                } // if
            } // if
        } // for
        return returnEvents;
    }

    private void PrepareChapterObjs(E_EventKind _kind) {
        ChapterObjs = ChapterGrid.GetChildList().ToArray();
        int _count = GetChapterCount(_kind);

        if (ChapterObjs.Length == _count)
            return;

        int delta = Mathf.Abs(ChapterObjs.Length - _count);

        if (ChapterObjs.Length > _count) {
            // Surplus rows are destroyed, but the first row is hidden instead so a template
            // remains.
            for (int i = _count; i < ChapterObjs.Length; i++) {
                if (i > 0)
                    NGUITools.Destroy(ChapterObjs[i]);
                else
                    ChapterObjs[i].gameObject.SetActive(false);
            }
        }
        else {
            // Row 0 is reactivated before cloning, since it may have been hidden as the template,
            // so the clones start active.
            for (int i = delta; i > 0; i--) {
                if (!ChapterObjs[0].gameObject.activeSelf) {
                    ChapterObjs[0].gameObject.SetActive(true);
                }
                NGUITools.AddChild(ChapterGrid.gameObject, ChapterObjs[0].gameObject);
            }
        }

        ChapterGrid.Reposition();
        ChapterObjs = ChapterGrid.GetChildList().ToArray();
        // With zero chapters the array is emptied so the fill loop skips the hidden template row.
        if (_count == 0)
            ChapterObjs = new Transform[0];
    }

    /// <summary>
    /// 取得難度總數
    /// </summary>
    /// <param name="_kind"></param>
    /// <returns></returns>
    public static int GetChapterCount(E_EventKind _kind) {
        string _kindTemp = ((int)_kind).ToString();
        baseEvent[] _events = ManagerData.GameData.GetAllChapterEvents(_kindTemp,6).ToArray();
        string _chapterTemp = string.Empty;
        int _count = 0;
        if (_events.Length > 0) {
            // The count is the single digit at index 2 of the last event's ID: for 203011 it is 3.
            _chapterTemp = _events[_events.Length - 1].ID.ToString().Substring(2, 1);
            _count = int.Parse(_chapterTemp);
        }
        return _count;
    }
			
	public static int GetEventChapterCount() {
        string _kindTemp = ((int)E_EventKind.Battle).ToString();
        baseEvent[] _events = ManagerData.GameData.GetAllChapterEvents(_kindTemp,6).ToArray();
        int _count = 0;
        for(int i = 0; i < _events.Length; i++) {
            // Counts the Battle events whose ID ends in the digit 1.
            if(_events[i].ID % 10 == 1)
                _count++;
        }
        return _count;
    }
}
