/*
 * Displays one chapter button from a Hashtable and opens the stage board for it when used.
 * SetChapter fills the labels, picture and completion percentage. For battle chapters after the
 * first, it enables the button only once the last event battle of the previous chapter is flagged
 * in the save data. Event lookups build a chapter id from the kind and number and read the battle
 * flags of its events, which give both the progress and whether the chapter title panel should
 * play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Util;
using System;

public class Button_Chapter : MonoBehaviour
{
    public int ChapterNo;
    public E_EventKind ChapterKind = E_EventKind.Battle;

    private UIButton Self;
    private UILabel Title;
    private UILabel Chapter;
    private UILabel DebutyInfo;
    private UI2DSprite ChapterPic;

    DateTime TimeLast;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        Self = GetComponent<UIButton>();
        Title = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Title");
        Chapter = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Chapter");
        DebutyInfo = GeneralUtility.GetTypeInChildren<UILabel>(transform, "DebutyInfo");
        ChapterPic = GeneralUtility.GetTypeInChildren<UI2DSprite>(transform, "2D Sprite");
    }

    public void SetChapter(Hashtable _hash)
    {
        // SetChapter can run before Awake, for example on an inactive object, so the widgets are
        // fetched here when still missing.
        if (Self == null) Init();
        if (!gameObject.activeSelf) SetActive(true);
        ChapterKind = (E_EventKind)(int)_hash["ChapterKind"];
        ChapterNo = (int)_hash["ChapterNo"];
        Title.text = (string)_hash["Title"];
        Chapter.text = (string)_hash["Chapter"];
        // For non-battle chapters with a Time entry the title becomes a remaining-time label using
        // only one field: 02:45 shows 2 hours, 00:40 shows 40 minutes, and 00:00:00 leaves only
        // the prefix.
        if (ChapterKind != E_EventKind.Battle && _hash.Contains("Time"))
        {
            TimeLast = (DateTime)_hash["Time"];
            string _msg = "剩餘";//剩餘X時X分
            if (TimeLast.Hour > 0)
            {
                _msg += string.Format("{0}小時", TimeLast.Hour);
            }
            else if (TimeLast.Minute > 0 || TimeLast.Second > 0)
            {
                _msg += string.Format("{0}分鐘", TimeLast.Minute);
            }
            Title.text = _msg;
        }
        if (DebutyInfo != null)
        {
            DebutyInfo.text = string.Format("完成度：{0}％", GeneralUtility.LimitFloat(ChapterProgress(), 2) * 100);
        }
        string _path = (string)_hash["ChapterPic"];
        if (!string.IsNullOrEmpty(_path))
        {
            ManagerBundle.GameBundle.GetSpriteAsync(_path, E_BundleKind.Icon_Chapters, ChapterPic);
        }
        // Only battle chapters numbered above 1 are gated here; the others keep their current
        // enabled state.
        if (ChapterKind != E_EventKind.Battle) return;
        // 去獲取最終Battle id
        // 有設置冷卻或特定條件開放章節
        if (ChapterNo <= 1) return;
        // The previous chapter's id is "1" plus two digits, e.g. ChapterNo 5 gives 104; the battle
        // of the last event in that chapter decides the enabled state.
        string _lastEventID = String.Format("1{0:D2}", ChapterNo-1);
        List<baseEvent> _allEventID = ManagerData.GameData.GetAllChapterEvents(_lastEventID, 6);


        SetEnabled(ManagerSave.Flags.HasBattleFlag(_allEventID[_allEventID.Count-1].BattleID));
    }

    public void SetEnabled(bool _enabled)
    {
        if (Self != null)
            Self.isEnabled = _enabled;
    }

    public void SetActive(bool _active)
    {
        if (Self != null)
        {
            Self.gameObject.SetActive(_active);
        }
    }

    public void Show_Stage()
    {
        // 構成傳入資訊
        ManagerUI.GameUI.UI_Stage.SetKind(ChapterKind);
        ManagerUI.GameUI.UI_Stage.SetChapter(ChapterNo);
        // Event chapters open on the page for the current server day, battle chapters on their
        // cached page.
        if (ChapterKind != E_EventKind.Battle)
        {
            ManagerUI.GameUI.UI_Stage.SetCurPage((int)ManagerMain.GameMain.ServerDay);
        }
        else
        {
            ManagerUI.GameUI.UI_Stage.SetCurPage(ManagerTempInfo.Temp.NewBattleCache.GetStagePage(ChapterNo));
        }
        // 嘗試換面板
        ManagerUI.GameUI.UI_Boad.Show_Stage();

        // 檢查是否有該進度情報
        if (IsChapterStart()) return;
        // 更新進度標題資訊並播放
        ManagerUI.GameUI.ChapterTitlePanel.SetTitle(PickTitleData());
        // Reached only while the first event's battle is not yet flagged, so the title panel plays
        // before a chapter is first started.
        ManagerUI.GameUI.ChapterTitlePanel.BoardOpen();
    }


    Hashtable PickTitleData()
    {
        // Event chapters use a fixed label instead of Title.text, because SetChapter may have
        // replaced it with the remaining time.
        return new Hashtable()
        {
            {"ChapterNo",ChapterKind != E_EventKind.Battle ? "活動任務" : Title.text },
            {"ChapterName",Chapter.text}
        };

    }

    // 該章節的進度被開始過才會是true
    private bool IsChapterStart()
    {
        bool _isCache = false;
        baseEvent[] _allEvent = GetAllEvents();

        // True once the battle of the chapter's first event is flagged.
        _isCache = ManagerSave.Flags.HasBattleFlag(_allEvent[0].BattleID);

        return _isCache;
	}

	private float ChapterProgress()
	{
		float _progress = 0f;
		baseEvent[] _allEvent = GetAllEvents();
		// Progress is the index of the first unflagged event over the total: 6 events with the
		// first 2 flagged give 2/6, about 0.33, and with all flagged the index becomes the count,
		// giving 1.
		int _curIndex = 0;
        int _total = _allEvent.Length;
        for (int i = 0; i < _allEvent.Length; i++)
		{
			if (!ManagerSave.Flags.HasBattleFlag(_allEvent[i].BattleID))
			{
				_curIndex = i;
				break;
			}
            if (i == _allEvent.Length - 1)
            {
                _curIndex = i+1;
            }
		}
        _progress = (float)_curIndex/(float)_total;

		return _progress;
	}

	private baseEvent[] GetAllEvents()
	{
		// The id is the numeric kind followed by a two-digit chapter number, e.g. kind value 1
		// with chapter 7 gives 107 and with chapter 12 gives 112.
		string _chapter = ((int)ChapterKind).ToString();
		string _stage = ChapterNo > 9 ? ChapterNo.ToString() : "0" + ChapterNo.ToString();
		_chapter += _stage;
		List<baseEvent> _allEvent = ManagerData.GameData.GetAllChapterEvents(_chapter, 6);
		return _allEvent.ToArray();
	}

}
