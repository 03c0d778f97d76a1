/*
 * Backpack panel that switches between four page components indexed by eBackpackPage and runs in
 * one of three modes. Normal mode shows every tab. The two choose modes show only the shop-item
 * tab and keep a callback that receives the chosen shop item, or null if the panel closes without
 * a choice. Pages read CurrentMode and PanelColor through the Panel reference this panel gives
 * them.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace UGui
{
    public class BackpackPanel : BaseZalviMexPanel
    {
        public const string Name = "UGuiPrefabs/BackpackPanel";
        /// <summary>
        /// Values must match the order of BackpackPages and of the bool list given to
        /// SetPageButtons: ShopItem 0, Material 1, Item 2, Equip 3.
        /// </summary>
        public enum eBackpackPage
        {
            ShopItem,
            Material,
            Item,
            Equip,
        }

        public enum eMode
        {
            Normal,
            AwardChoose,
            ToyChoose,
        }

        public List<BaseBackpackPage> BackpackPages;
        public SortUI SortUi;
        public string SelectedItemUuid { get; protected set; }
        public string SelectedEquipUuid { get; protected set; }
        public string SelectedMaterialUuid { get; protected set; }
        public Text TextButtonCaption;
        public string SelectedShopItemUuid { get; protected set; }
        public eBackpackPage CurrentPage { get; protected set; }
        public eMode CurrentMode { get; protected set; }
        public System.Action<unitShopItem> ShopItemCallback { get; protected set; }
        public BaseBackpackPage CurrentPageUi { get; protected set; }


        protected override void OnStart()
        {
        }

        public override void AfterOpen()
        {
        }

        protected override void OnPageShow(int inPageIndex)
        {
            CurrentPage = (eBackpackPage)inPageIndex;
            CurrentPageUi = BackpackPages[inPageIndex];
            for (int i = 0; i < BackpackPages.Count; i++)
            {
                // Panel is set on every page before the active page refreshes, because page
                // refreshes read Panel.CurrentMode and Panel.PanelColor.
                BackpackPages[i].Panel = this;
                if (i == inPageIndex)
                {
                    BackpackPages[i].gameObject.SetActive(true);
                    BackpackPages[i].Refresh();
                }
                else
                {
                    BackpackPages[i].gameObject.SetActive(false);
                }
            }
        }

        public void ShowAwardChoose(System.Action<unitShopItem> inShopItemCallback)
        {
            SetPageButtons(new List<bool> { true, false, false, false });
            // The mode is set before SetDefaultPage so any page refresh it causes already filters
            // shop items for award choosing.
            CurrentMode = eMode.AwardChoose;
            SetDefaultPage((int)eBackpackPage.ShopItem);
            ShopItemCallback = inShopItemCallback;
        }

        public void ShowToyChoose(System.Action<unitShopItem> inShopItemCallback)
        {
            SetPageButtons(new List<bool> { true, false, false, false });
            CurrentMode = eMode.ToyChoose;
            SetDefaultPage((int)eBackpackPage.ShopItem);
            ShopItemCallback = inShopItemCallback;
        }

        public void ShowPage(eBackpackPage inPage)
        {
            CurrentMode = eMode.Normal;
            // With no argument, all tab buttons are restored.
            SetPageButtons();
            SetDefaultPage((int)inPage);
            ShopItemCallback = null;
        }

        public void RefreshEquips()
        {
        }

        public void RefreshItems()
        {
        }

        protected override void OnPanelClose()
        {
            ClosePanel(null);
            if (ShopItemCallback != null)
            {
                // Passing null tells the caller that nothing was chosen; the callback is then
                // cleared so this close cannot call it a second time.
                ShopItemCallback(null);
            }
            ShopItemCallback = null;
        }

        public void OnButtonFavoriteClicked()
        {
            // Flips Favorite on the focused icon, then redraws the detail view and that icon.
            CurrentPageUi.FocusIcon.Favorite = !CurrentPageUi.FocusIcon.Favorite;
            CurrentPageUi.DetailIcon.Refresh();
            CurrentPageUi.FocusIcon.Refresh();
        }
    }
}
