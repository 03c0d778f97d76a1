/*
 * Shows one evolution result. It looks up the equipment definition for an id, then sets the
 * property background, property icon and color from its Property, plus the star count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class EquipEvolutionFormulaUI : MonoBehaviour
    {
        public EnumIcon PropertyBgIcon;

        public EnumIcon PropertyIcon;

        public EnumPropertyColor PropertyColor;

        public StarUI StarUi;

        public Image ImageFocus;

        public baseEquip EquipInfo { get; protected set; }

        /// <summary>
        /// Backed by the active state of ImageFocus, with no separate field.
        /// </summary>
        public bool Focus
        {
            get { return UIHelper.GetActive(ImageFocus); }
            set { UIHelper.SetActive(ImageFocus, value); }
        }

        public int EvolutionId { get; protected set; }

        public void Refresh(int inEvolutionId)
        {
            EvolutionId = inEvolutionId;
            EquipInfo = ManagerData.GameData.GetEquip(EvolutionId);

            // The Property value doubles as the sprite index in both EnumIcon lists, so their
            // Sprites must follow E_Property order.
            UIHelper.SetEnum(PropertyBgIcon, (int)EquipInfo.Property);
            UIHelper.SetEnum(PropertyIcon, (int)EquipInfo.Property);
            UIHelper.SetEnum(PropertyColor, EquipInfo.Property);

            if (StarUi != null)
            {
                StarUi.SetStar(EquipInfo.Star);
            }
        }
    }
}
