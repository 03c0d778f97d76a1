/*
 * Shows one equipment item in a slot and exposes its selected and equipped markers. Refresh hides
 * the property icon, image, level, name, description and selection marker when there is no data or
 * DataID is 0. Otherwise it fills them in and loads the sprite from the icon bundle
 * asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;

using Util;


namespace UGui
{
    public class EquipmentIcon : MonoBehaviour
    {
        public EnumIcon PropertyIcon;
        public Image ImageEquip;
        public Text TextLevel;
        public Text TextName;
        public Text TextDesc;
        public Image ImageSelected;
        public GameObject EquipedObject;

        public unitEquip Data { get; protected set; }

        public void Refresh(unitEquip inData)
        {
            Data = inData;

            // A DataID of 0 is treated the same as no data.
            bool isEnable = (Data != null && Data.DataID != 0);

            UIHelper.SetActive(PropertyIcon, isEnable);
            UIHelper.SetActive(ImageEquip, isEnable);
            UIHelper.SetActive(TextLevel, isEnable);
            UIHelper.SetActive(TextName, isEnable);
            UIHelper.SetActive(TextDesc, isEnable);
            UIHelper.SetActive(ImageSelected, isEnable);

            // The equipped marker is not touched here; it is set only through Equiped.
            if (isEnable == false)
            {
                return;
            }

            UIHelper.SetEnum(PropertyIcon, (int)Data.Property); 
            UIHelper.SetText(TextLevel, "Lv." + Data.Level);
            UIHelper.SetText(TextName, Data.Name);
            UIHelper.SetText(TextDesc, Data.Description);

            ManagerBundle.GameBundle.GetSpriteAsync(Data.Icon, E_BundleKind.Icon_Equips, ImageEquip, true);
        }

        /// <summary>
        /// Backed by the selection image's active state, so there is no separate flag to keep in
        /// sync.
        /// </summary>
        public bool Selected 
        {
            get
            {
                return UIHelper.GetActive(ImageSelected);
            }
            set
            {
                UIHelper.SetActive(ImageSelected, value);
            }
        }

        /// <summary>
        /// Backed by EquipedObject's active state in the same way.
        /// </summary>
        public bool Equiped
        {
            get
            {
                return UIHelper.GetActive(EquipedObject);
            }
            set
            {
                UIHelper.SetActive(EquipedObject, value);
            }
        }
    }
}
