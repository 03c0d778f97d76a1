/*
 * Draws one main-story chapter bar with its background, combined title and first stage, and
 * enables or dims the chapter button from its stages.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
	public class GeneralChapterBar : MonoBehaviour
	{
		public Image ChapterBgImage;
		public Button ChapterButton;
		public Text ChapterName;
		public Text ChapterTitle;
		public baseEvent ChapterFirstStage;

        public MainBattlePage MBP;
		public void RefreshChapterBar(baseEvent inEvent)
		{

			CollectionStageEventList (int.Parse (inEvent.CharterIndex));
			ManagerBundle.GameBundle.GetSpriteAsync (inEvent.ChapterBackGround, E_BundleKind.Chapters, ChapterBgImage, true);
			ChapterName.text = inEvent.ChapterTitle + " " + inEvent.ChapterName;
			ChapterFirstStage = inEvent;
		}

		void CollectionStageEventList(int ChapterIndex)
		{
			baseEvent[] Stages = ManagerData.GameData.GetMainBattleEventsByChapterIndex (ChapterIndex).ToArray ();
			bool hasActiveStage = false;

			for (int i = 0; i<Stages.Length; i++) {
				// A stage counts as open when its battle already has a save flag or its
				// precondition passes, so chapters already played stay enabled; one such stage is
				// enough.
				if (ManagerSave.Flags.HasBattleFlag(Stages[i].BattleID) || EventHelper.CheckEventPreCondition (Stages [i])) {
					hasActiveStage = true;
				}
			}

			// With no open stage, including an empty chapter, the button is disabled and the name
			// faded to alpha 0.3.
			if (!hasActiveStage) {
				ChapterButton.interactable = false;
				ChapterName.color = new Color (1f, 1f, 1f, 0.3f);
			} else {
				ChapterButton.interactable = true;
				ChapterName.color = new Color (1f, 1f, 1f, 1f);
			}
		}
	}
}
