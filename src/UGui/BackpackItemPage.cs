/*
 * Backpack page listing the player's items, with sort options and a notice-only sell button;
 * unlike the equipment page it does not sort on refresh. DoSell holds a confirm-then-sell flow for
 * the focused item. After a successful reply it updates the saved item count, the coin total and
 * any open inspect panel. It then shows a message that is given Refresh as its callback.
 */
using System.Collections.Generic;
using Util;

namespace UGui
{
    public class BackpackItemPage : BaseBackpackPage
    {
        public List<unitItem> Items;

        public override void Refresh()
        {
            Items = ManagerSave.Player.Items;
            Refresh(Items);
            SortUi.Initial(ESortType.SortItem);
            SortUi.OnSortCallback = OnSortClicked;
            SortUi.gameObject.SetActive(true);
            ButtonFunc.onClick.RemoveAllListeners();
            ButtonFunc.onClick.AddListener(OnButtonSellClicked);
            TextButtonFun.text = ManagerData.GameData.GetMessage("Button_Sell");
        }

        public void OnSortClicked(SortOption inSortOption, ESortDirection inSortDir)
        {
            Icons = IconContainer.gameObject.SortChilds<GeneralIcon, unitItem>(inSortOption, inSortDir, false);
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
                ButtonFunc.interactable = true;
            }
        }

        protected void OnButtonSellClicked()
        {
            MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, "封測期間不開放物品販賣");
        }

        private void DoSell(int inCount)
        {
            // Without a focused icon there is nothing to sell, so no dialog opens.
            if (FocusIcon == null)
            {
                return;
            }

            var data = FocusIcon.ItemData;
            MessageBox.ShowConfirmMessage(MessageBox.E_MessageBoxTitle.Question, string.Format(ManagerData.GameData.GetMessage("Sell_Item"), 
                                                                                              data.Name, inCount), (bool inResult) =>
            {
                if (inResult)
                {
                    // The request body has the shape
                    // {"items":[{"uuid":<uuid>,"count":<inCount>}]}, an array with a single entry.
                    JSONObject itemInData = new JSONObject();
                    itemInData.AddField("items", new JSONObject(JSONObject.Type.ARRAY));
                    itemInData["items"].Add(new JSONObject(JSONObject.Type.OBJECT));
                    itemInData["items"][0].AddField("uuid", data.UUID);
                    itemInData["items"][0].AddField("count", inCount);
                    ManagerUI.GameUI.UI_ScrollbarMessage.BoardClose();
                    ManagerConnect.Item.SellItem(itemInData, (JSONObject _callback) =>
                    {
                        string itemName = ManagerData.GameData.GetMessage("BackpackPanel_SellTitle");
                        // A failed check returns before anything local changes, so saved data and
                        // coin stay as they were.
                        if (!ManagerInfo.ServerCallbackCheck(itemName, _callback)) { return; }
                        // surplusNum is the count the reply reports as left: 2 sets the saved
                        // stack to 2, while 0 or less removes the item by uuid.
                        if (_callback["items"][0]["surplusNum"].IntNum > 0)
                        {
                            ManagerSave.GameSave.UpdateItem(_callback["items"][0]["uuid"].str, _callback["items"][0]["surplusNum"].IntNum);
                        }
                        else
                        {
                            ManagerSave.GameSave.DecItem(_callback["items"][0]["uuid"].str);
                        }
                        // The coin total is overwritten with the reply's value rather than
                        // adjusted locally.
                        ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;
                        InspectPanel inspect = CanvasControl.Instance.FindPanel<InspectPanel>();
                        if (inspect != null)
                        {
                            inspect.Refresh(true);
                        }
                        // Refresh is passed as the message callback, so the list can be rebuilt
                        // from the saved items once the message box calls it.
                        MessageBox.ShowMessage(ManagerData.GameData.GetMessage("BackpackPanel_SellTitle"),
                                               ManagerData.GameData.GetMessage("BackpackPanel_AlreadySell"), Refresh);
                    });
                }
            });
        }
    }
}
