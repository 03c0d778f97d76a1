/*
 * Draws one activity stage bar from an event and its battle, and enables or dims it by the event's
 * precondition. The row stores itself as Data, and bActive reflects the resulting button state.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
	public class GeneralActivityStageBar : BaseChildComponent
	{
		public Image StageBgImage;
		public Button StageButton;
		public Text StageName;
		public Text StageTitle;
		public baseEvent StageEvent;

		public bool bActive
		{
			get{ return UIHelper.GetInteractable (StageButton); }
		}

		public int EventID
		{
			// Valid only after RefreshStageBar has set StageEvent.
			get{ return StageEvent.ID; }
		}

		public void RefreshStageBar (baseEvent inEvent)
		{
			baseBattle BT = ManagerData.GameData.GetBattle (inEvent.BattleID);
			ManagerBundle.GameBundle.GetSpriteAsync (inEvent.ChapterBackGround, E_BundleKind.Chapters, StageBgImage, true);
			// The label reads the battle name, " - ", then the description.
			StageName.text = BT.Name + " - " + BT.Description;
			StageEvent = inEvent;
			CheckStageEventStatus (inEvent);
            this.Data = this;
        }

        void CheckStageEventStatus(baseEvent inEvent)
		{
			bool bActive = EventHelper.CheckEventPreCondition (inEvent);

			if (!bActive) {
				StageButton.interactable = false;
				StageName.color = new Color(1f, 1f, 1f, 0.3f);
			}
			else
			{
				StageButton.interactable = true;
				StageName.color = new Color(1f, 1f, 1f, 1f);
			}
		}
	}
}
