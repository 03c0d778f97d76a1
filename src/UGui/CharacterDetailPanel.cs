/*
 * Shows one character's details. Refresh stores the given character, starts asynchronous loads of
 * its portrait and name art from the bundle manager, and passes the same character to the info,
 * skill, equipment and leader-skill widgets. The close button handler calls ClosePanel from the
 * base panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class CharacterDetailPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/CharacterDetailPanel";

        public Image ImageCharacter;
        public Image ImageName;
        public CharacterInfoUI CharacterInfo;
        public SkillInfoUI SkillInfoUi;
        public EquipmentIcon EquipIcon;
        public LeaderSkillInfoUI LeaderUi;

        /// <summary>
        /// Set only through Refresh in this class, so it stays null until Refresh has run at least
        /// once.
        /// </summary>
        public unitCharacter Data
        {
            get;
            protected set;
        }

        public void Refresh(unitCharacter inData)
        {
            Data = inData;
            ManagerBundle.GameBundle.GetSpriteAsync(Data.Picture, E_BundleKind.Characters, ImageCharacter);
            ManagerBundle.GameBundle.GetSpriteAsync(Data.ArtName, E_BundleKind.ArtNickName, ImageName);

            CharacterInfo.Refresh(Data);
            SkillInfoUi.Refresh(Data);
            this.EquipIcon.Refresh(inData.Equip);
            LeaderUi.Refresh(Data);
        }

        public void OnButtonCloseClicked()
        {
            ClosePanel();
        }
    }
}
