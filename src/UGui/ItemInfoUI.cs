/*
 * Displays one item's picture, name, description, property icon, stars and property label. Refresh
 * stores the item. For null it hides those widgets and stops; otherwise it shows and fills them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class ItemInfoUI : MonoBehaviour
    {
        //物品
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
        /// Only Refresh sets it, and it stays null after a Refresh with null.
        /// </summary>
        public unitItem Data { get; protected set; }  

        public void Refresh(unitItem inItem)
        {
            Data = inItem;
            bool onOff = Data != null;
            RefreshVisible(onOff);
            if (!onOff) { return; }

            ManagerBundle.GameBundle.GetSpriteAsync(Data.Picture, E_BundleKind.Items, ImageIcon);
            UIHelper.SetText(TextName, Data.Name);

            UIHelper.SetText(TextDesc, Data.Description);
            UIHelper.SetEnum(PropertyIcon, (int)Data.Property);
            // StarUi is optional and is skipped when not assigned.
            if (StarUi != null)
            {
                StarUi.SetStar(Data.Star);
            }
            // Attack-type items get the "SkillBaseKind_0" message and all others get
            // "SkillBaseKind_1".
            UIHelper.SetText(LabelProperty, Data.IsAttackTypeIcon ? ManagerData.GameData.GetMessage("SkillBaseKind_0") : ManagerData.GameData.GetMessage("SkillBaseKind_1"));
        }

        //ui vis
        private void RefreshVisible(bool inOnOff)
        {
            UIHelper.SetActive(ImageIcon, inOnOff);
            UIHelper.SetActive(PropertyIcon, inOnOff);
            UIHelper.SetActive(TextName, inOnOff);
            UIHelper.SetActive(TextDesc, inOnOff);
            UIHelper.SetActive(StarUi, inOnOff);
        }
    }
}
