/*
 * Shows the loading panel when the main scene starts, plays the scene change sound and starts the
 * main tutorial. It then sends a "MainGameEntry" message to the framework and, when the cached
 * battle's event ID is 0, checks the daily login reward. PlayerPrefs is used to remember what has
 * already been shown: "DailyRewardDisplayTime" keeps the last daily date shown, and "MapOpen"
 * keeps a JSON array of announced battle IDs.
 */
using System;
using UnityEngine;
using UGui;
using Util;
using System.Collections.Generic;

/// <summary>
/// 主场景Entry
/// </summary>
public class MainGameEntry : MonoBehaviour
{
	/// <summary>
	/// 场景开始
	/// </summary>
	void Start ()
	{
		LoadingPanel panel = CanvasControl.Instance.ShowPanel<LoadingPanel>("UGuiPrefabs/LoadingPanel", null);
		panel.Refresh(LoadingParam.EnterSceneParam);

		UIAudioHelper.Play (eAudioType.ChangeScene);

		FrameworkManager.GetFramework<TutorialManager>().StartTutorial(E_TutorialFlag.Main);

		// 发送消息
		FrameworkManager.Instance.SendMessage("MainGameEntry");

		if (ManagerTempInfo.Temp.NewBattleCache.EventID == 0) {
			CheckOpenDailyRewardPanel();
		}
	}
	//主线开箱章节解禁
	private void CheckMapOpen()
	{
		foreach(var item in ManagerData.GameData.ParaMap)
		{
			// The battle flag must be set, and the ID must not already be in the saved list; the
			// second check also records the ID.
			if(ManagerSave.Flags.HasBattleFlag(item.BattleID)&&CheckAndSaveMainBattleMapOpen(item.BattleID))
			{
				MapOpenResultPanel panel = CanvasControl.Instance.ShowPanel<MapOpenResultPanel>("UGuiPrefabs/MapOpenResultPanel", null);
				panel.Refresh(item.MapName,3);

			}
		}
	}

	/// <summary>
	/// Returns false when the ID is already stored. Otherwise it appends the ID, rewrites the whole
	/// array and saves it, so each battle ID returns true once per saved list.
	/// </summary>
	private bool CheckAndSaveMainBattleMapOpen(int BattleID)
	{
		List<string> MainBattleList = new List<string>();
		if(PlayerPrefs.HasKey("MapOpen"))
		{
			string mainbattle = PlayerPrefs.GetString("MapOpen");
			JSONObject obj = new JSONObject(mainbattle);
			for(int i = 0;i<obj.Count;i++)
			{
				MainBattleList.Add(obj[i].str);
			}
			foreach(var value in MainBattleList)
			{
				if(value.Equals(BattleID.ToString()))
				{
					return false;
				}
			}

		}
		MainBattleList.Add(BattleID.ToString());
		JSONObject json = new JSONObject(JSONObject.Type.ARRAY);
		foreach(var sstr in MainBattleList)
		{
			json.Add(sstr);
		}
		PlayerPrefs.SetString("MapOpen", json.ToString());
		PlayerPrefs.Save();
		return true;
	}
	/// <summary>
	/// 检查每日登录奖励
	/// </summary>
	public static void CheckOpenDailyRewardPanel()
	{
		// Nothing is shown or stored until the main tutorial is finished, so the first check after
		// the tutorial still shows the panel.
		if(FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Main) == false) {
			return;
		}

		if (PlayerPrefs.HasKey("DailyRewardDisplayTime")) {
			DateTime date = DateTimeHelper.TimeStringToDate (PlayerPrefs.GetString ("DailyRewardDisplayTime"));
			// The panel opens only when the player's daily date is later than the stored one. The
			// stored value is then moved forward, so it opens once per new date.
			if (DateTime.Compare (ManagerSave.Player.DailyDate, date) > 0) {
				PlayerPrefs.SetString("DailyRewardDisplayTime", ManagerSave.Player.DailyDate.ToString());
				PlayerPrefs.Save();
				var panel = CanvasControl.Instance.ShowPanel<DailyLoginRewardPanel>("UGuiPrefabs/DailyLoginRewardPanel", null);
				panel.Refresh();
			}
		} else {
			// With no stored date, the current date is saved and the panel is shown.
			PlayerPrefs.SetString("DailyRewardDisplayTime", ManagerSave.Player.DailyDate.ToString());
			PlayerPrefs.Save();
			var panel = CanvasControl.Instance.ShowPanel<DailyLoginRewardPanel>("UGuiPrefabs/DailyLoginRewardPanel", null);
			panel.Refresh();
		}
	}
}
