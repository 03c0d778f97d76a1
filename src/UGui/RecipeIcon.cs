/*
 * Shows one recipe in the tree: item sprite, property and attack icons, stars, event lock, learn
 * state and focus. Refresh binds the data and stores this icon as the data's Icon, which
 * RecipeChildLinks reads to find where each child sits. RefreshLearn recomputes learn state and
 * colors. RefreshLink draws the child connectors and is called later by RecipeTree. CanLearn and
 * Focus have no backing fields; they are the active state of their images.
 */
namespace UGui
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class RecipeIcon : MonoBehaviour
    {
        public Image EmptyPrefab;
        public GameObject EmptyRoot;
        public Image ImageIcon;
        public Button ButtonIcon;
        public Image ImageFocus;
        public Image ImageCanLearn;
        public EnumIcon PropertyIcon;
        public EnumIcon AttackIcon;
        public Image ImageParentLink;
        public RecipeChildLinks ChildLinks;
        public ImageMaterialSwapRecursive BlackWhiteSwap;
        public StarUI StarUi;
        public EnumIcon LockImage;

        public void Refresh(RecipeData inData)
        {
            this.Data = inData;
            if (this.Data != null)
            {
                this.Data.Icon = this;
                // One spacer image under EmptyRoot for each unit of the recipe's HierarchyWdith.
                this.EmptyRoot.gameObject.GetComponentsInChildren<Image>(this.EmptyPrefab, this.Data.HierarchyWdith);
                this.RefreshLearn();
                ManagerBundle.GameBundle.GetSpriteAsync(this.Data.ItemData.IconID, E_BundleKind.Icon_Items, this.ImageIcon, true);
                UIHelper.SetEnum(this.PropertyIcon, (int) this.Data.Property);
                UIHelper.SetEnum(this.AttackIcon, (int) this.Data.Property);
                UIHelper.SetActive(this.AttackIcon, this.Data.ItemData.IsAttackType);
                this.StarUi.SetStar(this.Data.ItemData.Star);
                this.Focus = false;
                bool hasRequestEvent = this.Data.Info.RequestEventID != 0;
                UIHelper.SetActive(this.LockImage, hasRequestEvent);
                if (hasRequestEvent)
                {
                    // The lock image shows enum value 1 once the required event is done and 0
                    // before that; recipes without a required event hide it.
                    UIHelper.SetEnum(this.LockImage, Util.EventHelper.CheckEventHasDone(this.Data.Info.RequestEventID) ? 1 : 0);
                }
            }
        }

        public void RefreshLearn()
        {
            this.Learned = this.Data.Learned;
            this.CanLearn = this.Data.CheckCanLearn();
            // The grayscale swap is on only when the recipe is neither learned nor learnable.
            this.BlackWhiteSwap.Active = !this.Learned && !this.CanLearn;
            UIHelper.SetActive(this.ImageParentLink, !this.Data.IsRoot);
            // The parent link is hidden for roots. It uses the property color when the recipe is
            // learned or learnable, and the None color otherwise. Child link colors are refreshed
            // along with it.
            UIHelper.SetColor(this.ImageParentLink, ZalviMex.ColorSetting.Instance.GetPropertyColor((this.Learned || this.CanLearn) ? this.Data.Property : E_Property.None));
            this.ChildLinks.RefreshLearnColor();
        }

        public void RefreshLink()
        {
            this.ChildLinks.Refresh(this.Data.Childs);
        }

        public RecipeData Data { get; protected set; }

        public List<RecipeIcon> ChildIcons { get; protected set; }

        public bool Learned { get; protected set; }

        public bool CanLearn
        {
            get
            {
                return UIHelper.GetActive(this.ImageCanLearn);
            }
            set
            {
                UIHelper.SetActive(this.ImageCanLearn, value);
            }
        }

        public bool Focus
        {
            get
            {
                return UIHelper.GetActive(this.ImageFocus);
            }
            set
            {
                UIHelper.SetActive(this.ImageFocus, value);
            }
        }
    }
}
