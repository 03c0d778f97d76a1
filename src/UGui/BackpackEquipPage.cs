/*
 * Backpack page listing the player's equipment. Refresh binds icons to the saved equips, sets up
 * the equipment sort options and sorts the icons right away by the current option. It then wires
 * the action button as a sell button that only shows a notice.
 */
using System.Collections.Generic;
using Util;

namespace UGui
{
    public class BackpackEquipPage : BaseBackpackPage
    {
        public List<unitEquip> Equips;

        public override void Refresh()
        {
            Equips = ManagerSave.Player.Equips;
            Refresh(Equips);
            SortUi.Initial(ESortType.SortEquip);
			SortUi.OnSortCallback = OnSortClicked;
            SortUi.gameObject.SetActive(true);
            // Icons is reassigned from what SortChilds returns, here and in OnSortClicked, so
            // later code works with that returned list.
            Icons = IconContainer.gameObject.SortChilds<GeneralIcon, unitEquip>(SortUi.CurrentOption, SortUi.SortDir, false);
            // Clearing first keeps repeated refreshes from stacking handlers on ButtonFunc.
            ButtonFunc.onClick.RemoveAllListeners();
            ButtonFunc.onClick.AddListener(OnButtonSellClicked);
            TextButtonFun.text = ManagerData.GameData.GetMessage("Button_Sell");
        }

        public void OnSortClicked(SortOption inSortOption, ESortDirection inSortDir)
        {
            Icons = IconContainer.gameObject.SortChilds<GeneralIcon, unitEquip>(inSortOption, inSortDir, false);
        }

        protected override void OnIconFocused(GeneralIcon inIcon)
        {
            RefreshButton(inIcon);
        }

        protected void RefreshButton(GeneralIcon inIcon)
        {
            // The action button is usable only while some icon has focus.
            if (inIcon == null)
            {
                ButtonFunc.interactable = false;
            }
            else
            {
                ButtonFunc.interactable = true;
            }
        }

        protected void OnButtonSellClicked()
        {
            MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, "封測期間不開放物品販賣");
        }
    }
}
