/*
 * Shows a timed chat bubble on the main screen that points the player at something to do, and
 * highlights the matching dock label while the bubble is visible. Start launches GetDockBtn, which
 * waits for the dock panel, collects and recolours the label tweens, then arms the timer. Update
 * counts that timer down and calls ShowRemind once the main tutorial is done. ShowRemind refills a
 * queue from SearchRemindList when it is empty, and each remind kind yields at most one entry that
 * passes CheckCondition against saved player data. The chosen entry's kind picks CurTween, and
 * ShowChat shows one of its messages before scheduling the next.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Util;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;
using UGui;
using ZalviMex.NetworkData;
using Obrivel;

public class MainGameRemind : MonoBehaviour
{

	/// <summary>
	/// Seconds the bubble stays visible; ShowChat also adds this to every wait it computes.
	/// </summary>
	public float ShowChatSeconds = 5.0F;

	/// <summary>
	/// Passed as the lower bound of Random.Range in ShowChat, so with the defaults the idle gap is
	/// drawn between 7 and 10 seconds.
	/// </summary>
	public float ShowTimeMax = 7.0F;

	/// <summary>
	/// Upper bound of that same draw.
	/// </summary>
	public float ShowTimeMin = 10.0F;

	public Text TextChat;

	public GameObject ChatObject;

	/// <summary>
	/// Partly filled in the inspector, then GetDockBtn appends the dock tweens named TextMailbox
	/// and TextLivingRoom. CheckCondition and SetCurButtonText index it from 0 to 7, so it needs at
	/// least eight entries once that has run.
	/// </summary>
	public List<DOTweenAnimation> TweenButtonName;

	/// <summary>
	/// Countdown in seconds to the next automatic remind. It starts at 10, but GetDockBtn sets it
	/// to 0 so the first remind comes right after setup.
	/// </summary>
	private float msgTimeStamp = 10;

	/// <summary>
	/// Pending reminds of the current round; it is refilled only once empty, so every shuffled
	/// round is shown in full before a new search.
	/// </summary>
	private Queue<baseChocoRemind> QueueRemind = new Queue<baseChocoRemind>();

	/// <summary>
	/// Moment Start ran; the NotExplored check measures the minutes since then.
	/// </summary>
	DateTime NowDateTime;

	/// <summary>
	/// Tween of the dock label tied to the remind being shown, driven by ChatShow. CheckCondition
	/// and SetCurButtonText both overwrite it.
	/// </summary>
	private DOTweenAnimation CurTween;

	/// <summary>
	/// Stays false until GetDockBtn has built the tween list, which keeps ShowRemind from running
	/// before then.
	/// </summary>
	private bool isInit = false;

	void Start()
	{
		isInit=false;
		StartCoroutine(GetDockBtn());

	    NowDateTime = DateTimeHelper.DateTimeNow;
	}

	void Update()
	{
		// No countdown and no reminds until the main tutorial is finished.
		if (!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Main))
			{ return; }
		msgTimeStamp -= Time.deltaTime;
		// If ShowRemind returns early the timer stays at or below zero, so a new attempt is made
		// every frame until a remind is actually shown.
		if (msgTimeStamp <= 0)
		{
			ShowRemind();
		}
	}

	IEnumerator GetDockBtn()
	{

	    // Yielding a value waits one frame, so this polls every frame until the dock panel exists.
	    while (CanvasControl.Instance.FindPanel<DockPanel>() == null)
	    {
	    	yield return false;
	    }
	    var tweenList = CanvasControl.Instance.FindPanel<DockPanel>().GetComponentsInChildren<DOTweenAnimation>();
	    foreach (var tween in tweenList)
	    {
	    	if (tween.name == "TextMailbox")
	    	{
				TweenButtonName.Add(tween);
			}
			else if (tween.name == "TextLivingRoom")
			{
				TweenButtonName.Add(tween);
			}
		}
		// The red text colour must be set before CreateTween so the built tweens fade to it; this
		// loop covers the inspector entries as well as the two just added.
		foreach (var tween in TweenButtonName)
		{
			tween.endValueColor = ZalviMex.ColorSetting.Instance.GetTextColor("TextRed");
			tween.CreateTween();
		}
		// Zero makes the next Update show the first remind at once.
		msgTimeStamp = 0;
		isInit= true;
		yield return true;
	}

	/// <summary>
	/// Showing restarts the current label tween from its start and hiding rewinds it, so the
	/// highlight and the bubble appear and vanish together.
	/// </summary>
	public bool ChatShow
	{
		get{ return ChatObject.activeSelf; }
		set
		{
			if(CurTween != null)
			{
				if(value)
					CurTween.DORestart();
				else
					CurTween.DORewind();
			}
			ChatObject.SetActive(value);
		}
	}

	/// <summary>
	/// Manual trigger that skips the waiting gap, shows the next queued remind and, through
	/// ShowChat, restarts the countdown.
	/// </summary>
	public void OnShowButtonClick()
	{
		UIAudioHelper.Play(eAudioType.Cat);
		ShowRemind();
	}

	private void ShowRemind()
	{
		if(!isInit)
		{
			return;
		}
		// Hides any open bubble and rewinds the previous remind's tween before CurTween can be
		// replaced.
		ChatShow = false;
		if (QueueRemind.Count == 0)
		{
			var remindList = SearchRemindList();
			foreach (var na in remindList)
			{
				QueueRemind.Enqueue(na);
			}
			// Nothing qualifies right now; the timer is left untouched, so Update tries again on
			// the next frame.
			if (QueueRemind.Count == 0)
			{
				return;
			}
		}
		var remind = QueueRemind.Dequeue();
		// SetCurButtonText runs here because CheckCondition sets CurTween for every candidate it
		// tests, not just the one kept. The message is picked at random from RemindMsg.
		if (remind.ID > 0)
		{
			SetCurButtonText(remind.Event);
			var msgItem = remind.RemindMsg[UnityEngine.Random.Range(0, remind.RemindMsg.Count)];
			ShowRemind (msgItem);
		}
	}

	private void ShowRemind(string msg)
	{
		// Stops a ShowChat still in progress so its pending hide cannot close the new bubble
		// early.
		StopAllCoroutines();
		TextChat.text = msg;
		StartCoroutine(ShowChat());
	}

	private IEnumerator ShowChat()
	{
		ChatShow = true;
		// The next remind is due after the bubble time plus a random gap; for example, a draw of
		// 8.2 plus 5 gives 13.2 seconds from now.
		msgTimeStamp = UnityEngine.Random.Range(ShowTimeMax, ShowTimeMin) + ShowChatSeconds;
		yield return new WaitForSeconds(ShowChatSeconds);
		ChatShow = false;
	}

	/// <summary>
	/// Builds one round: every index below the number of E_ChocoRemindKind names is used as a kind.
	/// SearchRemind gives at most one entry per kind, and only entries with an ID above zero are
	/// kept before the shuffle.
	/// </summary>
	private List<baseChocoRemind> SearchRemindList ()
	{
		List<baseChocoRemind> q = new List<baseChocoRemind>();
		var ChocoReminds = Enum.GetNames (typeof(E_ChocoRemindKind));
		int ChocoRemindsCount = ChocoReminds.Count();

		for (int i = 0; i < ChocoRemindsCount; i++)
		{
			baseChocoRemind remind = SearchRemind(i);
			if (remind.ID > 0)
			{
				q.Add(remind);
			}
		}
		// In-place shuffle: Random.Range with int bounds excludes the upper one, so position i
		// swaps with a random position from i to the end, and every order is equally likely.
		for (int i = 0; i < q.Count; i++)
		{
			var temp = q[i];
			int randomIndex = UnityEngine.Random.Range(i, q.Count);
			q[i] = q[randomIndex];
			q[randomIndex] = temp;
		}
		return q;
	}

	/// <summary>
	/// 搜尋現有可顯示的Remind
	/// </summary>
	/// <returns>The remind.</returns>
	/// <param name="eventID">Event I.</param>
	private baseChocoRemind SearchRemind(int eventID = -1)
	{
		// Starts as an empty remind, which callers treat as no match unless it is replaced; a
		// negative ID returns it directly.
		baseChocoRemind remind = new baseChocoRemind();
		if (eventID < 0)
			{ return remind; }
		// Shuffling this kind's entries first makes the first passing entry a random one among all
		// those that pass.
		var list = ManagerData.GameData.GetChocoReminds((E_ChocoRemindKind)eventID);
		if (list.Count > 1)
		{
			for (int i = 0; i < list.Count; i++)
			{
				baseChocoRemind temp = list[i];
				int randomIndex = UnityEngine.Random.Range(i, list.Count);
				list[i] = list[randomIndex];
				list[randomIndex] = temp;
			}
			foreach (var item in list)
			{
				if (CheckCondition(item))
				{
					remind = item;
					break;
				}
			}
		}
		else
		{
			// A single entry needs no shuffle, and an empty list leaves the empty remind.
			if (list.Count == 1)
			{
				if (CheckCondition(list[0]))
					{ remind = list[0]; }
			}
		}
		return remind;
	}

	/// <summary>
	/// 驗證條件
	/// </summary>
	/// <returns><c>true</c>, if condition is met, <c>false</c> otherwise.</returns>
	/// <param name="_chocoRemind">Choco remind.</param>
	private bool CheckCondition(baseChocoRemind _chocoRemind)
	{
		// Each case turns saved data into one number, which the final CheckEventCount compares
		// unless the case returns early. The value -1 means no value and makes the check fail, as
		// for ExploreOver, or PetMood with no matching character. Cases with a tutorial gate
		// return false until that tutorial is finished.
		int count = -1;
		switch(_chocoRemind.Event)
		{
			case E_ChocoRemindKind.NewMail:
				CurTween = TweenButtonName[6];
				count = ManagerSave.Player.Mails.Count;
				break;
			case E_ChocoRemindKind.BatteryLow:
				CurTween = TweenButtonName[5];
				count = ManagerSave.Player.PlayerBiscuit;
				break;
			case E_ChocoRemindKind.NotExplored:
				CurTween = TweenButtonName[5];
				// 最後一次日期時間
				DateTime nowDateTime = DateTimeHelper.DateTimeNow;
				var tPass = nowDateTime - NowDateTime;
				// Whole minutes since Start, truncated; for example, 12 minutes 50 seconds gives
				// 12.
				count = (int)tPass.TotalMinutes;
				break;
			case E_ChocoRemindKind.NotFeeding:
				if(!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Interactive))
					{ return false; }
				CurTween = TweenButtonName[7];
				count = ManagerSave.Player.InteractiveData.FeedCount;
				break;
			case E_ChocoRemindKind.NotWalking:
				if(!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Interactive))
					{ return false; }
				CurTween = TweenButtonName[7];
				count = ManagerSave.Player.InteractiveData.WalkCount;
				break;
			case E_ChocoRemindKind.ToyPlaceIdle:
				if(!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Interactive))
					{ return false; }
				CurTween = TweenButtonName[7];
				// Counting from -1 and then adding one back yields the number of free slots. With
				// 2 free, -1+2=1 becomes 2; with none free, count stays -1 and the remind fails.
				for(int i = 0 ; i < unitInteractiveData.PetToySlotCount ; i++)
				{
					count += ManagerSave.Player.InteractiveData.IsToSlotFree(i) ? 1 : 0;
				}
				if(count >= 0){
					count++;
				}
				break;
			case E_ChocoRemindKind.ToyPlaceHarvest:
				if(!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Interactive))
					{ return false; }
				CurTween = TweenButtonName[7];
				for(int i = 0 ; i < unitInteractiveData.PetToySlotCount ; i++)
				{
					if(ManagerSave.Player.Buffs.GetToyBuff(i) != null &&ManagerSave.Player.Buffs.GetToyBuff(i).ToyStatus==ZalviMex.NetworkData.E_ToyStatus.Collect)
					{
						count ++;
					}
				}
				if(count >= 0){
					count++;
				}
				break;
			case E_ChocoRemindKind.PetMood:
				if(!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Interactive))
					{ return false; }
				CurTween = TweenButtonName[7];
				var _playerChars =ManagerSave.Player.Characters;
				// Passes as soon as any character's mood, taken as an int, passes the comparison;
				// otherwise count is still -1 and the method returns false.
				foreach(var ch in _playerChars)
				{
					if (CheckEventCount(_chocoRemind.Chick, _chocoRemind.Count, (int)ch.Mood))
					{
						return true;
					}
				}
				break;
			case E_ChocoRemindKind.CrystalCount:
				count = ManagerSave.Player.PlayerCrystal;
				break;
			case E_ChocoRemindKind.CoinCount:
				count = ManagerSave.Player.PlayerCoin;
				break;
			case E_ChocoRemindKind.ExploreOver:
				break;
			case E_ChocoRemindKind.EquipMore:
				if(!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.EquipReform))
					{ return false; }
				CurTween = TweenButtonName[1];
				count = ManagerSave.Player.Equips.Count;
				break;
			case E_ChocoRemindKind.MaterialMore:
				if(!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.MixItem))
					{ return false; }
				CurTween = TweenButtonName[2];
				count = ManagerSave.Player.Materials.Count;
				break;
			case E_ChocoRemindKind.MaterialLow:
				CurTween = TweenButtonName[5];
				count = ManagerSave.Player.Materials.Count;
				break;
			case E_ChocoRemindKind.CompanionMisson:
			case E_ChocoRemindKind.RecruitOpen:
				if(!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Explore))
					{ return false; }
				CurTween = TweenButtonName[4];
				// Chick 0 or 1 compares the number of Machine missions in the flags against Count,
				// using the same -1 start, so zero missions fail. Chick 2 or more instead tests
				// each Machine mission's ID through CheckEventCount, which for 2 means an ID equal
				// to Count.
				if (_chocoRemind.Chick < 2)
				{
					var missionUnitList = ManagerSave.Flags.MissionFlags;
					foreach (var unitMission in missionUnitList)
					{
						var _mission = ManagerData.GameData.GetMission(unitMission.ID);
						if (_mission.Specialty == E_Specialty.Machine)
						{
							count++;
						}
					}
					if(count >= 0){
						count++;
					}
				}
				else if (_chocoRemind.Chick >= 2)
				{
					var missionList = ManagerSave.Flags.MissionFlags;
					foreach (var Mission in missionList)
					{
						var _mission = ManagerData.GameData.GetMission(Mission.ID);
						if (_mission.Specialty == E_Specialty.Machine && CheckEventCount(_chocoRemind.Chick, _chocoRemind.Count, Mission.ID))
						{
							return true;
						}
					}
				}
				break;
			case E_ChocoRemindKind.RecipesPoint:
				if(!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Recipe))
					{ return false; }
				CurTween = TweenButtonName[3];
				count = ManagerSave.Player.PlayerCreative;
				break;
			case E_ChocoRemindKind.EventOpen:
				if(!FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.BattlePrepare))
					{ return false; }
				CurTween = TweenButtonName[0];
				// Same split as the mission case, applied to activity events whose precondition
				// passes.
				if (_chocoRemind.Chick < 2)
				{
					var events = ManagerData.GameData.GetAllActivityEvents();
					foreach (var eventItem in events)
					{
						if (Util.EventHelper.CheckEventPreCondition(eventItem))
						{
							count++;
						}
					}
				if(count >= 0){
					count++;
					}
				}
				else if (_chocoRemind.Chick >= 2)
				{
					var events = ManagerData.GameData.GetAllActivityEvents();
					foreach (var ActivityEvents in events)
					{
						if (Util.EventHelper.CheckEventPreCondition(ActivityEvents) && Util.EventHelper.CheckEventPreCondition(ActivityEvents) && CheckEventCount(_chocoRemind.Chick, _chocoRemind.Count, ActivityEvents.ID))
						{
							return true;
						}
					}
				}
				break;
		}
		if (count < 0)
		{
			return false;
		}
		else
		{
			return CheckEventCount(_chocoRemind.Chick, _chocoRemind.Count, count);
		}
	}

	/// <summary>
	/// 驗證數值
	/// </summary>
	/// <returns><c>true</c>, if event count was checked, <c>false</c> otherwise.</returns>
	/// <param name="_chick">0.大於 1.小於 2.等於</param>
	/// <param name="_checkCount">Check count.</param>
	/// <param name="_count">Count.</param>
	private bool CheckEventCount (int _chick, int _checkCount, int _count)
	{
		// Any _chick other than 0, 1 or 2 leaves passed false. For example, chick 1 with a
		// threshold of 3 and a value of 2 gives true.
		bool passed = false;
		switch (_chick)
		{
			case 0 :
				passed = (_count > _checkCount);
				break;
			case 1 :
				passed = (_count < _checkCount);
				break;
			case 2 :
				passed = (_count == _checkCount);
				break;
		}
		return passed;
	}

	/// <summary>
	/// 設定UI
	/// </summary>
	/// <param name="type">Type.</param>
	private void SetCurButtonText(E_ChocoRemindKind type)
	{
		// Re-applies the same kind-to-index mapping as CheckCondition for the remind actually
		// shown. The currency kinds and ExploreOver leave CurTween at its last value.
		switch(type)
		{
			case E_ChocoRemindKind.EventOpen:
				CurTween = TweenButtonName[0];
				break;
			case E_ChocoRemindKind.EquipMore:
				CurTween = TweenButtonName[1];
				break;
			case E_ChocoRemindKind.MaterialMore:
				CurTween = TweenButtonName[2];
				break;
			case E_ChocoRemindKind.RecipesPoint:
				CurTween = TweenButtonName[3];
				break;
			case E_ChocoRemindKind.CompanionMisson:
			case E_ChocoRemindKind.RecruitOpen:
				CurTween = TweenButtonName[4];
				break;
			case E_ChocoRemindKind.BatteryLow:
			case E_ChocoRemindKind.NotExplored:
			case E_ChocoRemindKind.MaterialLow:
				CurTween = TweenButtonName[5];
				break;
			case E_ChocoRemindKind.NewMail:
				CurTween = TweenButtonName[6];
				break;
			case E_ChocoRemindKind.NotFeeding:
			case E_ChocoRemindKind.NotWalking:
			case E_ChocoRemindKind.ToyPlaceIdle:
			case E_ChocoRemindKind.ToyPlaceHarvest:
			case E_ChocoRemindKind.PetMood:
				CurTween = TweenButtonName[7];
				break;
			case E_ChocoRemindKind.CrystalCount:
			case E_ChocoRemindKind.CoinCount:
			case E_ChocoRemindKind.ExploreOver:

				break;
		}
	}
}
