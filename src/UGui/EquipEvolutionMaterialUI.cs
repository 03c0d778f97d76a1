/*
 * Draws one formula material: its icon, name, stars, and a count line comparing GiftCount with
 * OwnerCount. Only the Item and Material kinds are drawn; any other kind hides all four widgets.
 */
using UGui;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class EquipEvolutionMaterialUI : MonoBehaviour
    {
        public Image ImageIcon;

        public Text TextName;

        public Text TextCount;

        public StarUI StarUi;

        public baseGift Data;

        public void Refresh(baseGift inData)
        {
            Data = inData;
            
            int ownCount = Data.OwnerCount;
            int giftCount = Data.GiftCount;

            int star = 0;
            string name = string.Empty;

            // Everything is shown first, so a reused entry hidden by an earlier unknown kind
            // becomes visible again.
            UIHelper.SetActive(ImageIcon, true);
            UIHelper.SetActive(TextCount, true);
            UIHelper.SetActive(StarUi, true);
            UIHelper.SetActive(TextName, true);

            // Item and Material each read star, name and icon from their own table and icon
            // bundle. The icon loads asynchronously into ImageIcon.
            switch (Data.GiftKind)
            {
                case E_OwnerKind.Item:
                    var item = ManagerData.GameData.GetItem(Data.GiftID);
                    star = item.Star;
                    name = item.Name;
                    ManagerBundle.GameBundle.GetSpriteAsync(item.IconID, E_BundleKind.Icon_Items, ImageIcon);
                    break;
                case E_OwnerKind.Material:
                    var material = ManagerData.GameData.GetMaterial(Data.GiftID);
                    star = material.Star;
                    name = material.Name;
                    ManagerBundle.GameBundle.GetSpriteAsync(material.IconID, E_BundleKind.Icon_Materials, ImageIcon);
                    break;
                // Returns before any text or stars are set.
                default:
                    UIHelper.SetActive(ImageIcon, false);
                    UIHelper.SetActive(TextCount, false);
                    UIHelper.SetActive(StarUi, false);
                    UIHelper.SetActive(TextName, false);
                    return;
            }

            // Red when GiftCount is above OwnerCount, green otherwise. For example, GiftCount 5
            // with OwnerCount 3 gives a red 5 followed by /3.
            var color = ZalviMex.ColorSetting.Instance.GetTextColor(giftCount > ownCount ? "TextRed" : "TextGreen");
            var colorHex = ZalviMex.ColorSetting.ColorToHex(color);

            UIHelper.SetText(TextName, name);
            UIHelper.SetText(TextCount, "<color=#" + colorHex + ">" + giftCount + "</color>/" + ownCount);

            if (StarUi != null)
            {
                StarUi.SetStar(star);
            }
        }
    }
}
