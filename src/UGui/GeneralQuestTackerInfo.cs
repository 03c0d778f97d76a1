/*
 * Shows one quest row: mission name, description, progress count, a character icon and a button
 * whose state follows the player's progress step. RefreshGeneralQuestTackerInfo combines the
 * static mission definition with the player's saved progress for the same mission ID.
 */
using UnityEngine;
using UnityEngine.UI;


namespace UGui
{
    public class GeneralQuestTackerInfo : BaseChildComponent
    {   
        public Text QuestDesc;  //說明
        public Text QuestTitle; //標題

        public Text ProcessStepText;
        public Text ProcessStepTitle;
        public Button QuestStatusButton;
        public int MissionID;

        public Image CharacterIcon;
        public Image FinishedImage;
        public EnumText TrackerButtonEnumText;
        public Text TrackerButtonText;
        public EnumColor ButtonEnumColor;
        public void RefreshGeneralQuestTackerInfo(int tmpMissionID)
        {
            MissionID = tmpMissionID;
            baseMission tmpMission = ManagerData.GameData.GetMission(MissionID);
            // Expects a progress entry for this ID to exist in MissionFlags, because its count and
            // step are read directly below.
            unitMission pMission = ManagerSave.Flags.MissionFlags.Find(x => x.ID == MissionID);

            QuestDesc.text = tmpMission.Description;
            QuestTitle.text = tmpMission.Name;
            // Progress is shown as current over required, e.g. "3 / 10".
            ProcessStepText.text = pMission.MissionCount + " / " + tmpMission.MissionRequestCount;

            this.Data = pMission;
            UIHelper.SetEnum(TrackerButtonEnumText, pMission.Step);
            // Specialty is shifted down by one, so specialty 1 selects colour index 0.
            UIHelper.SetEnum(ButtonEnumColor, (int)tmpMission.Specialty - 1);

			ManagerBundle.GameBundle.GetSpriteAsync(tmpMission.IconID, E_BundleKind.Icon_Characters, this.CharacterIcon);

			// Step 1 shows the finished look: the button is disabled, the finished image is on,
			// and three texts fade to alpha 0.3 with their RGB kept. Every other step restores
			// alpha 1 and re-enables the button, so a reused row never keeps the faded state.
			if (pMission.Step == 1)
            {
                QuestStatusButton.interactable = false;
                FinishedImage.gameObject.SetActive(true);
                ProcessStepTitle.color = new Color(ProcessStepTitle.color.r, ProcessStepTitle.color.g, ProcessStepTitle.color.b, 0.3f);
                ProcessStepText.color = new Color(ProcessStepText.color.r, ProcessStepText.color.g, ProcessStepText.color.b, 0.3f);
                TrackerButtonText.color = new Color(TrackerButtonText.color.r, TrackerButtonText.color.g, TrackerButtonText.color.b, 0.3f);
            }
            else
            {
                ProcessStepTitle.color = new Color(ProcessStepTitle.color.r, ProcessStepTitle.color.g, ProcessStepTitle.color.b, 1.0f);
                ProcessStepText.color = new Color(ProcessStepText.color.r, ProcessStepText.color.g, ProcessStepText.color.b, 1.0f);
                TrackerButtonText.color = new Color(TrackerButtonText.color.r, TrackerButtonText.color.g, TrackerButtonText.color.b, 1.0f);
                QuestStatusButton.interactable = true;
                FinishedImage.gameObject.SetActive(false);
            }
        }      
    }
}
