/*
 * Draws one slot of the prepare grid: the item picture, background and button sprites chosen by
 * the item's element, the owned count against the maximum, and a selection mask. RefreshImage
 * stores the item whose ID GetDataID later reports, so it must run before the slot is asked for
 * its ID. RefreshPrepareCount takes its item separately and stores nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class PrepareItemUnit : MonoBehaviour
    {
        /// <summary>
        /// Prefix put before the maximum, giving text such as "Max:5".
        /// </summary>
        public static string MaxString = "Max:";


        public Image BackImage;
        public Image ButtonImage;
        public Image ItemImage;
        /// <summary>
        /// Show item count
        /// </summary>
        public Text CountText;
        /// <summary>
        /// Show Max Content
        /// </summary>
        public Text MaxCountText;
        /// <summary>
        /// Mask panel when select
        /// </summary>
        public Image MaskImage;
        public Button ButtonBtn;

        /// <summary>
        /// ItemNormal colors a count between zero and the maximum, ItemFull a count at the maximum
        /// and ItemEmpty a count of zero.
        /// </summary>
        public Color ItemNormal;
        public Color ItemFull;
        public Color ItemEmpty;

         
        public Sprite BackSpriteIce;
        public Sprite BackSpriteFire;
        public Sprite BackSpriteEarth;
        public Sprite BackSpriteThunder;
        public Sprite BackSpriteNormal;


        public Sprite ButtonSpriteIce;
        public Sprite ButtonSpriteFire;
        public Sprite ButtonSpriteEarth;
        public Sprite ButtonSpriteThunder;
        public Sprite ButtonSpriteNormal;



        /// <summary>
        /// Set only by RefreshImage; while it is null, GetDataID returns 0.
        /// </summary>
        unitItem tempData;


        public void RefreshImage(unitItem inData)
        {
            tempData = inData;
            // With no picture, both the item image and the background are hidden; otherwise the
            // background shows only for attack-type items.
            if (string.IsNullOrEmpty(inData.Picture))
            {
                UIHelper.SetEnable(ItemImage, false);
                UIHelper.SetEnable(BackImage, false);
            }
            else
            {
                UIHelper.SetEnable(BackImage, inData.IsAttackTypeIcon);
                UIHelper.SetEnable(ItemImage, true);
                // The icon is requested only when none is loaded or its name differs, so
                // refreshing the same item does not load it again.
                if (ItemImage == null ||ItemImage.sprite == null || ItemImage.sprite.name != inData.Icon)
                {
                    ManagerBundle.GameBundle.GetSpriteAsync(inData.Icon, E_BundleKind.Icon_Items, ItemImage);
                }
            }


            // Sprites are set by element even when the images are hidden; the mask uses the button
            // sprite, and any element not listed falls back to the Normal set.
            switch (inData.Property)
            {
                case E_Property.Earth:
                    BackImage.sprite = BackSpriteEarth;
                    MaskImage.sprite = ButtonSpriteEarth;
                    ButtonImage.sprite = ButtonSpriteEarth;
                    break;
                case E_Property.Fire:
                    BackImage.sprite = BackSpriteFire;
                    MaskImage.sprite = ButtonSpriteFire;
                    ButtonImage.sprite = ButtonSpriteFire;
                    break;
                case E_Property.Ice:
                    BackImage.sprite = BackSpriteIce;
                    MaskImage.sprite = ButtonSpriteIce;
                    ButtonImage.sprite = ButtonSpriteIce;
                    break;
                case E_Property.Thunder:
                    BackImage.sprite = BackSpriteThunder;
                    MaskImage.sprite = ButtonSpriteThunder;
                    ButtonImage.sprite = ButtonSpriteThunder;
                    break;
                default:
                    BackImage.sprite = BackSpriteNormal;
                    MaskImage.sprite = ButtonSpriteNormal;
                    ButtonImage.sprite = ButtonSpriteNormal;
                    break;
            }
        }
        public void RefreshPrepareCount(unitItem inData)
        {
            // Owning 7 of 5 is shown as 5 in the full color. A null item gives 0 of 0, which takes
            // the full branch because 0 >= 0.
            int currentCount = inData != null ? Mathf.Clamp(inData.OwnerCount, 0, inData.MaxCounts) : 0;
            int MaxCount = inData != null ? inData.MaxCounts : 0;

            // At the maximum only the number is shown, and the Max label is hidden.
            if (currentCount >= MaxCount)
            {
                UIHelper.SetText(CountText, MaxCount.ToString());
                UIHelper.SetColor(CountText, ItemFull);
                UIHelper.SetActive(MaxCountText, false);
            }
            else if (currentCount <= 0)
            {
                UIHelper.SetText(CountText, currentCount.ToString());
                UIHelper.SetColor(CountText, ItemEmpty);
                UIHelper.SetActive(MaxCountText, true);
                UIHelper.SetText(MaxCountText, (MaxString + MaxCount));
            }
            else
            {
                UIHelper.SetText(CountText, currentCount.ToString());
                UIHelper.SetColor(CountText, ItemNormal);
                UIHelper.SetActive(MaxCountText, true);
                UIHelper.SetText(MaxCountText, (MaxString + MaxCount));
            }
        }
        /// <summary>
        /// 選中道具會遮罩
        /// </summary>
        public void RefreshMask(bool bActive)
        {
            UIHelper.SetEnable(MaskImage, bActive);
        }
        public void SetCountActive(bool bActive)
        {
            UIHelper.SetActive(CountText, bActive);
        }
        /// <summary>
        /// 取得這個Icon的ID
        /// </summary>
        public int GetDataID()
        {
            // 0 stands for an empty slot, and the panel ignores clicks on slots that report it.
            if (tempData == null)
            {
                return 0;
            }
            return tempData.DataID;
        }
    }
}
