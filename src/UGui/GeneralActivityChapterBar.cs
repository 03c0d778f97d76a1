/*
 * Draws one activity chapter bar. RefreshChapterBar enables or dims the chapter by its stages'
 * preconditions, loads the background, sets the title and the rank button, and keeps the event
 * that ShowActivityInfo later shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
	public class GeneralActivityChapterBar : MonoBehaviour
	{
		public Image ChapterBgImage;
		public Button ChapterButton;
		public Text ChapterName;
		public Text ChapterTitle;
		public baseEvent ChapterFirstStage;
		public Button RankButton;
		public Button ActivityInfoButton;

		public void RefreshChapterBar(baseEvent inEvent)
		{
			// CharterIndex is parsed with int.Parse, which throws on non-numeric text.
			CollectionStageEventInfo (int.Parse (inEvent.CharterIndex));
			ManagerBundle.GameBundle.GetSpriteAsync (inEvent.ChapterBackGround, E_BundleKind.Chapters, ChapterBgImage, true);
			ChapterName.text = inEvent.ChapterTitle + " " + inEvent.ChapterName;
			ChapterFirstStage = inEvent;
			if (inEvent.bActivityRank) {
				RankButton.gameObject.SetActive (true);
			} else {
				RankButton.gameObject.SetActive (false);
			}
		}

		void CollectionStageEventInfo(int ChapterIndex)
		{
			baseEvent[] Stages = ManagerData.GameData.GetActivityBattleEventsByChapterIndex (ChapterIndex).ToArray ();
			bool hasActiveStage = false;

			// One stage passing its precondition is enough to enable the chapter; with none, or
			// with an empty list, the button is disabled and the name faded to alpha 0.3.
			for (int i = 0; i<Stages.Length; i++) {
				if (EventHelper.CheckEventPreCondition (Stages [i])) {
					hasActiveStage = true;
				}
			}

			if (!hasActiveStage) {
				ChapterButton.interactable = false;
				ChapterName.color = new Color (1f, 1f, 1f, 0.3f);
			} else {
				ChapterButton.interactable = true;
				ChapterName.color = new Color (1f, 1f, 1f, 1f);
			}
		}
        
		public void ShowActivityInfo()
		{
			UIAudioHelper.Play(eAudioType.Enter);
			string title = ManagerData.GameData.GetMessage ("BattleMenuPanel_ActivityInfo");
			// Relies on ChapterFirstStage having been set by RefreshChapterBar first.
			MessageBox.ShowMessage (title, ChapterFirstStage.ActivityInfo, null);
		}
	}
}
