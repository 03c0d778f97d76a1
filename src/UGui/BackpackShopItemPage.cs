/*
 * Backpack page for shop items whose contents and action button depend on the panel's mode.
 * Refresh copies the player's shop items, filters them by mode, hides the sort UI and turns the
 * action button into a use button. In the choose modes, pressing it closes the panel and hands the
 * focused item to the panel's callback. In other modes it only shows a notice.
 */
using Obrivel.Excel;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace UGui
{
    public class BackpackShopItemPage : BaseBackpackPage
    {
        public List<unitShopItem> ShopItems;

        public override void Refresh()
        {
            ManagerSave.Player.SortMaterial();
            // A copy is taken so the RemoveAll calls below filter only this page's list and leave
            // the player's saved list as it is.
            ShopItems = new List<unitShopItem>(ManagerSave.Player.ShopItems);
            switch (Panel.CurrentMode)
            {
                case BackpackPanel.eMode.AwardChoose: 
                    {
                        // Award choosing keeps only PetAward items.
                        ShopItems.RemoveAll(x=> { return x.ShopKind != E_ShopItem.PetAward; });   
                    }
                    break;
                case BackpackPanel.eMode.ToyChoose: 
                    {
                        // Toy choosing keeps only PetToy items that are not already in a toy slot.
                        ShopItems.RemoveAll(x => { return x.ShopKind != E_ShopItem.PetToy || x.IsInToySlot; });
                    }
                    break;
                default:
                    {
                        // Normal mode keeps every kind but hides items sitting in a toy slot.
                        ShopItems.RemoveAll(x => { return x.IsInToySlot; });
                    }
                    break;
            }

            Refresh(ShopItems);
            SortUi.gameObject.SetActive(false);
            TextButtonFun.text = ManagerData.GameData.GetMessage("Button_Use");
            ButtonFunc.onClick.RemoveAllListeners();
            ButtonFunc.onClick.AddListener(OnButtonChooseClicked);
        }

        protected override void OnIconFocused(GeneralIcon inIcon)
        {
            RefreshButton(inIcon);
        }

        protected void RefreshButton(GeneralIcon inIcon)
        {
            if (inIcon == null)
            {
                ButtonFunc.interactable = false;
            }
            else
            {
                switch (Panel.CurrentMode)
                {
                    case BackpackPanel.eMode.AwardChoose:
                    case BackpackPanel.eMode.ToyChoose:
                        {
                            ButtonFunc.interactable = true;
                        }
                        break;
                    default:
                        {
                            // In normal mode PetAward and PetToy items cannot be used from here,
                            // so the button is disabled for them.
                            if (inIcon.ShopItemData.ShopKind == E_ShopItem.PetAward ||
                                inIcon.ShopItemData.ShopKind == E_ShopItem.PetToy)
                            {
                                ButtonFunc.interactable = false;
                            }
                            else
                            {
                                ButtonFunc.interactable = true;
                            }
                        }
                        break;
                }
            }
        }

        protected void OnButtonChooseClicked()
        {
            switch (Panel.CurrentMode)
            {
                case BackpackPanel.eMode.AwardChoose:
                case BackpackPanel.eMode.ToyChoose:
                    {
                        // The panel is closed before the callback runs, and a null FocusIcon hands
                        // null to the callback.
                        Panel.ClosePanel(null);
                        if (Panel.ShopItemCallback != null)
                        {
                            Panel.ShopItemCallback(FocusIcon == null ? null : FocusIcon.ShopItemData);
                        }
                    }
                    break;
                default:
                    {
                        MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, "一般商城道具使用功能尚未開放請耐心等待");
                    }
                    break;
            }
        }
    }
}
