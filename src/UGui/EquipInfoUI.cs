/*
 * Shows an equipment's details: icon, name, level, property, final HP, attack, defense,
 * description and stars. Given null, it hides all of them. Refresh sets visibility through
 * RefreshVisible first, then fills in values only for a non-null equipment.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class EquipInfoUI : MonoBehaviour
    {
        public Image ImageIcon;

        public EnumIcon PropertyIcon;

        public Text TextName;

        public Text LabelLevel;

        public Text LabelProperty;

        public Text LabelHP;

        public Text LabelAtk;

        public Text LabelDef;

        public Text TextLevel;

        public Text TextHP;

        public Text TextAtk;

        public Text TextDef;

        public Text TextDesc;

        public StarUI StarUi;

        /// <summary>
        /// Holds the last argument passed to Refresh, null included.
        /// </summary>
        public unitEquip Data { get; protected set; }

        public void Refresh(unitEquip inEquip)
        {
            Data = inEquip;

            var onOff = Data != null;

            RefreshVisible(onOff);

            if (!onOff) return;

            ManagerBundle.GameBundle.GetSpriteAsync(Data.Icon, E_BundleKind.Icon_Equips, ImageIcon);
            UIHelper.SetText(TextName, Data.Name);
            // Shown as current over maximum: Level 12 with MaxLevel 40 gives 12/40.
            UIHelper.SetText(TextLevel, Data.Level + "/" + Data.MaxLevel);
            UIHelper.SetText(TextHP, Data.FinalHP.ToString());
            UIHelper.SetText(TextAtk, Data.FinalAtk.ToString());
            UIHelper.SetText(TextDef, Data.FinalDef.ToString());
            UIHelper.SetText(TextDesc, Data.Description);
            // The Property value is used as the sprite index of PropertyIcon.
            UIHelper.SetEnum(PropertyIcon, (int)Data.Property);

            if (StarUi != null)
            {
                StarUi.SetStar(Data.Star);
            }
        }

        /// <summary>
        /// Toggles all 14 widgets together. The Label texts are only shown or hidden, never
        /// written.
        /// </summary>
        private void RefreshVisible(bool inOnOff)
        {
            UIHelper.SetActive(ImageIcon, inOnOff);
            UIHelper.SetActive(PropertyIcon, inOnOff);
            UIHelper.SetActive(TextName, inOnOff);
            UIHelper.SetActive(LabelLevel, inOnOff);
            UIHelper.SetActive(LabelProperty, inOnOff);
            UIHelper.SetActive(LabelHP, inOnOff);
            UIHelper.SetActive(LabelAtk, inOnOff);
            UIHelper.SetActive(LabelDef, inOnOff);
            UIHelper.SetActive(TextLevel, inOnOff);
            UIHelper.SetActive(TextHP, inOnOff);
            UIHelper.SetActive(TextAtk, inOnOff);
            UIHelper.SetActive(TextDef, inOnOff);
            UIHelper.SetActive(TextDesc, inOnOff);
            UIHelper.SetActive(StarUi, inOnOff);
        }
    }
}
