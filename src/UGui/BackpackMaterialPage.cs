/*
 * Backpack page listing the player's materials. Refresh binds icons to the saved materials,
 * prepares the material sort options without sorting yet, and turns the action button into a
 * notice-only sell button. DoSell holds the full sale flow for the focused material: a confirm
 * dialog, then a server request. On success it updates the saved material count, coin total and
 * any open InspectPanel, and shows a message whose callback is Refresh.
 */
using System.Collections.Generic;
using Util;

namespace UGui
{
    public class BackpackMaterialPage : BaseBackpackPage
    {
        public List<unitMaterial> Materials;

        public override void Refresh()
        {
            Materials = ManagerSave.Player.Materials;
            Refresh(Materials);
            SortUi.Initial(ESortType.SortMaterial);
            SortUi.OnSortCallback = OnSortClicked;
            SortUi.gameObject.SetActive(true);
            ButtonFunc.onClick.RemoveAllListeners();
            ButtonFunc.onClick.AddListener(OnButtonSellClicked);
            TextButtonFun.text = ManagerData.GameData.GetMessage("Button_Sell");
        }

        public void OnSortClicked(SortOption inSortOption, ESortDirection inSortDir)
        {
            Icons = IconContainer.gameObject.SortChilds<GeneralIcon, unitMaterial>(inSortOption, inSortDir, false);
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
            // Returns silently when no icon is focused.
            if (FocusIcon == null)
            {
                return;
            }

            // The material is read here, before the dialog opens, so the request uses this
            // material even if focus moves while the dialog is open.
            var data = FocusIcon.MaterialData;
            MessageBox.ShowConfirmMessage(MessageBox.E_MessageBoxTitle.Question, string.Format(ManagerData.GameData.GetMessage("Sell_Item"), 
                                                                                              data.Name, inCount), (bool inResult) =>
            {
                if (inResult)
                {
                    // Body shape: {"materials":[{"uuid":<uuid>,"count":<inCount>}]}.
                    JSONObject materialInData = new JSONObject();
                    materialInData.AddField("materials", new JSONObject(JSONObject.Type.ARRAY));
                    materialInData["materials"].Add(new JSONObject(JSONObject.Type.OBJECT));
                    materialInData["materials"][0].AddField("uuid", data.UUID);
                    materialInData["materials"][0].AddField("count", inCount);
                    ManagerUI.GameUI.UI_ScrollbarMessage.BoardClose();
                    ManagerConnect.Item.SellMaterial(materialInData, (JSONObject _callback) =>
                    {
                        string itemName = ManagerData.GameData.GetMessage("BackpackPanel_SellTitle");
                        // On a failed server check the callback stops here and no saved data
                        // changes.
                        if (!ManagerInfo.ServerCallbackCheck(itemName, _callback)) { return; }
                        // Example: a reply with surplusNum 4 sets the saved material to 4 units; a
                        // value of 0 removes the entry through DecMaterial.
                        if (_callback["materials"][0]["surplusNum"].IntNum > 0)
                        {
                            ManagerSave.GameSave.UpdateMaterial(_callback["materials"][0]["uuid"].str, _callback["materials"][0]["surplusNum"].IntNum);
                        }
                        else
                        {
                            ManagerSave.GameSave.DecMaterial(_callback["materials"][0]["uuid"].str);
                        }
                        ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;
                        // An open InspectPanel is refreshed to show the new state; when none is
                        // open this step is skipped.
                        InspectPanel inspect = CanvasControl.Instance.FindPanel<InspectPanel>();
                        if (inspect != null)
                        {
                            inspect.Refresh(true);
                        }
                        MessageBox.ShowMessage(ManagerData.GameData.GetMessage("BackpackPanel_SellTitle"),
                                               ManagerData.GameData.GetMessage("BackpackPanel_AlreadySell"), Refresh);
                    });
                }
            });
        }
    }
}
