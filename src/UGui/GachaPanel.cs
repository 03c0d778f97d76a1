/*
 * Drives the lottery screen: lists each lottery open at the current server time, shows cost and
 * dates for the focused one, and sends one-shot or multi-shot draw requests. GachaPanel builds one
 * GachKindInfo row per open lottery and keeps FocusGacha; a row fills its detailed fields only
 * when it is the focus, so focus must be set before that row refreshes. The draw response drives
 * the coin or crystal deduction, an analytics event, the result panel and an optional mail fetch.
 * Until the gacha tutorial is finished, a coin one-shot skips both the balance check and the
 * confirmation dialog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
    public class GachKindInfo : MonoBehaviour
    {
        public EnumIcon GachaKindIcon;

        public EnumIcon GachaOneShotCostKindIcon;
        public EnumIcon GachaMutiShotCostKindIcon;
        public Image GachKindIconSelected;
        public bool bSelected = false;
        public int GachaID;
        public GachaPanel Panel;

        public Text GachaOneShotCostText;
        public EnumColor GachaOneShotCostTextColor;
        public Text GachaMutiShotCostText;
        public EnumColor GachaMutiShotCostTextColor;
        public Text GachaMutiShotCountText;
        public Text StartDateText;
        public Text EndDateText;

        public baseLottery Data;
        public Button OneShotButton;
        public Button MutiShotButton;
        public EnumColor GachaKindImageColor;
        public EnumIcon GachaKindBgImage;
        public Text GachaDescText;
        public Text GachaSlogan1Text;
        public Text GachaSlogan2Text;

        public void RefreshGachaData(baseLottery _data)
        {
            Data = _data;
            GachaID = _data.ID;
            UIHelper.SetEnum(GachaKindIcon, (int)_data.MainLotteryGiftKind);
            UIHelper.SetEnum(GachaKindImageColor, (int)_data.CostType);
            UIHelper.SetText(GachaDescText, _data.Description);
            // Non-focused rows only get icon, color and description, and hide the selection
            // marker.
            if (Panel != null && Panel.FocusGacha == this)
            {
                UIHelper.SetEnum(GachaOneShotCostKindIcon, (int)_data.CostType);
                UIHelper.SetEnum(GachaMutiShotCostKindIcon, (int)_data.CostType);
                // Background index: Equip gives 0 for coin cost and 1 otherwise, Item gives 2 and
                // 3; other gift kinds leave the background unchanged.
                if (_data.MainLotteryGiftKind == E_LotteryGiftKind.Equip)
                {
                    if (_data.CostType == E_LotteryCostKind.Coin)
                    {
                        UIHelper.SetEnum(GachaKindBgImage, 0);
                    }
                    else
                    {
                        UIHelper.SetEnum(GachaKindBgImage, 1);
                    }
                }
                else if (_data.MainLotteryGiftKind == E_LotteryGiftKind.Item)
                {
                    if (_data.CostType == E_LotteryCostKind.Coin)
                    {
                        UIHelper.SetEnum(GachaKindBgImage, 2);
                    }
                    else
                    {
                        UIHelper.SetEnum(GachaKindBgImage, 3);
                    }
                }

                UIHelper.SetText(GachaSlogan1Text, _data.GachaSlogan1);
                UIHelper.SetText(GachaSlogan2Text, _data.GachaSlogan2);
                GachaMutiShotCountText.text = _data.MutiShotCount.ToString()+ManagerData.GameData.GetMessage("GachaPanel_MutiShotButtonText");
                //判斷是否可以抽
                string result = string.Empty;
                // Both checks append to the same local string, which is not shown; only their
                // results are used, to enable the buttons and pick cost text color 0 when
                // affordable and 1 when not.
                bool oneShotResult = CheckDoOneShot(ref result);
                bool mutiShotResult = CheckDoMutiShot(ref result);
                UIHelper.SetInteractable(OneShotButton, oneShotResult);
                UIHelper.SetInteractable(MutiShotButton, mutiShotResult);
                UIHelper.SetEnum(GachaOneShotCostTextColor, oneShotResult ? 0 : 1);
                UIHelper.SetEnum(GachaMutiShotCostTextColor, mutiShotResult ? 0 : 1);
                if (_data.CostType == E_LotteryCostKind.Coin)
                {
                    // Shown as cost/balance; the coin line shows ShortCoin, while CheckDoOneShot
                    // compares against PlayerCoin.
                    GachaOneShotCostText.text = _data.OnShotCostValue.ToString() + "/" + ManagerSave.Player.ShortCoin;
                    GachaMutiShotCostText.text = _data.MutiShotCostVale.ToString() + "/" + ManagerSave.Player.ShortCoin;
                }
                else if (_data.CostType == E_LotteryCostKind.Crystal)
                {
                    GachaOneShotCostText.text = _data.OnShotCostValue.ToString() + "/" + ManagerSave.Player.PlayerCrystal;
                    GachaMutiShotCostText.text = _data.MutiShotCostVale.ToString() + "/" + ManagerSave.Player.PlayerCrystal;
                }
                GachKindIconSelected.gameObject.SetActive(true);
                IFormatProvider ifp = new CultureInfo("zh-TW", true);
                // Dates are 12-digit year-month-day-hour-minute strings; ParseExact throws
                // FormatException on anything else, ending the refresh before the dates are
                // written.
                DateTime OpenDateTime = DateTime.ParseExact(_data.DateStart, "yyyyMMddHHmm", ifp);
                StartDateText.text = OpenDateTime.ToString("yyyy/MM/dd HH:mm");
                DateTime CloseDateTime = DateTime.ParseExact(_data.DateEnd, "yyyyMMddHHmm", ifp);
                EndDateText.text = CloseDateTime.ToString("yyyy/MM/dd HH:mm");
            }
            else
            {
                GachKindIconSelected.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Appends a red cost phrase and the confirmation question to info and returns whether a
        /// one-shot is allowed. A lottery with ID 0, or a cost type other than coin or crystal,
        /// returns false without appending.
        /// </summary>
        public bool CheckDoOneShot(ref string info)
        {
            if (Data.ID != 0)
            {
                if (Data.CostType == E_LotteryCostKind.Coin)
                {
                    TutorialManager _tutorialmgr = Util.FrameworkManager.GetFramework<TutorialManager>();
                    var isTutorialFinished = _tutorialmgr.IsTutorialFinished(E_TutorialFlag.Gacha);
                    // Until the gacha tutorial is finished the text announces a free first draw
                    // and the check passes whatever the coin balance.
                    info += isTutorialFinished ? "<color=#FF0000>" + Data.OnShotCostValue.ToString() + "遊戲幣</color>" : "<color=#FF0000>第一次免費抽</color>";
                    info += ManagerData.GameData.GetMessage("GachaPanel_AskDoGachaOneShot");
                    return ManagerSave.Player.PlayerCoin >= Data.OnShotCostValue || !isTutorialFinished;
                }
                else if (Data.CostType == E_LotteryCostKind.Crystal)
                {
                    info += "<color=#FF0000>" + Data.OnShotCostValue.ToString() + "水晶</color>";
                    info += ManagerData.GameData.GetMessage("GachaPanel_AskDoGachaOneShot");
                    return ManagerSave.Player.PlayerCrystal >= Data.OnShotCostValue;
                }
            }
            return false;
        }

        /// <summary>
        /// Works like CheckDoOneShot against the multi-shot cost, appending the draw count, with no
        /// tutorial exception.
        /// </summary>
        public bool CheckDoMutiShot(ref string info)
        {
            if (Data.ID != 0)
            {
                if (Data.CostType == E_LotteryCostKind.Coin)
                {
                    info += "<color=#FF0000>" + Data.MutiShotCostVale.ToString() + "遊戲幣</color>";
                    info += "進行" + Data.MutiShotCount + " 次回收"; 
                    return ManagerSave.Player.PlayerCoin >= Data.MutiShotCostVale;
                }
                else if (Data.CostType == E_LotteryCostKind.Crystal)
                {
                    info += "<color=#FF0000>" + Data.MutiShotCostVale.ToString() + "水晶</color>";
                    info += "進行" + Data.MutiShotCount + " 次回收";
                    return ManagerSave.Player.PlayerCrystal >= Data.MutiShotCostVale;
                }
            }
            return false;
        }
    }

    public class GachaPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/GachaPanel";

        public GridLayoutGroup GachaKindContainer;
        public GachKindInfo GachaKindPrefab;
        public List<GachKindInfo> GachaKindInfos;
        public GachKindInfo FocusGacha;

		public override void AfterOpen()
		{
            Util.FrameworkManager.GetFramework<TutorialManager>().StartTutorial(E_TutorialFlag.Gacha);
		}

		public void Refresh(bool _isRePos = true)
        {
            // True scrolls the list to the top; false keeps the current Y, used when only the
            // focus changes.
            float OldPosY = _isRePos ? 0 : GachaKindContainer.transform.localPosition.y;

            List<baseLottery> actives = GetActiveGachaData();
            GachaKindInfos = GachaKindContainer.gameObject.GetComponentsInChildren(GachaKindPrefab, actives.Count);
            for (int i = 0; i < GachaKindInfos.Count; ++i)
            {
                // Focus is set before the first row refreshes because RefreshGachaData fills
                // detail fields only for the focused row; an existing focus is kept.
                if (FocusGacha == null && i == 0)
                {
                    FocusGacha = GachaKindInfos[i];
                }

                // Indexes actives by each returned row, so the helper must return no more rows
                // than requested.
                GachaKindInfos[i].RefreshGachaData(actives[i]);
            }

            GachaKindContainer.transform.localPosition = new Vector2(GachaKindContainer.transform.localPosition.x, OldPosY);
        }

        public void OnButtonCloseClicked()
        {
            UIAudioHelper.Play(eAudioType.Cancel);
            OnClosePanel();
        }

        private void OnClosePanel()
        {
            ClosePanel();
        }

        private List<baseLottery> GetActiveGachaData()
        {
            List<baseLottery> result = new List<baseLottery>();
            IFormatProvider ifp = new CultureInfo("zh-TW", true);
            List<baseLottery> tmp = ManagerData.GameData.DataGachas;
            for (int i = 0; i < tmp.Count; ++i)
            {
                DateTime OpenDateTime = DateTime.ParseExact(tmp[i].DateStart, "yyyyMMddHHmm", ifp);
                DateTime CloseDateTime = DateTime.ParseExact(tmp[i].DateEnd, "yyyyMMddHHmm", ifp);

                var passed = ManagerMain.GameMain.ServerTime - OpenDateTime;
                var waited = ManagerMain.GameMain.ServerTime - CloseDateTime;
                // Start is inclusive and end exclusive: a lottery from 10:00 to 12:00 is listed at
                // 10:00 and 11:59 but not at 12:00.
                var opened = passed.TotalSeconds >= 0 && waited.TotalSeconds < 0;

                if (opened)
                {
                    result.Add(tmp[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// 選取抽獎按鈕
        /// </summary>
        /// <param name="selected"></param>
        public void OnSelectGachaButtonClicked(GachKindInfo selected)
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // Clicking the already focused row does nothing beyond the sound.
            if (FocusGacha != selected)
            {
                FocusGacha = selected;
                Refresh(false);
            }
        }

        /// <summary>
        /// 抽一次按鈕按下
        /// </summary>
        public void OnOneShotGachaButtonClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            if (FocusGacha != null)
            {
                // Seeded with the start prompt, to which CheckDoOneShot appends the cost and
                // question.
                string result = ManagerData.GameData.GetMessage("GachaPanel_AskDoGachaStart");
                if (FocusGacha.CheckDoOneShot(ref result))
                {
                    TutorialManager _tutorialmgr = Util.FrameworkManager.GetFramework<TutorialManager>();

                    // Before the tutorial is finished the draw is sent without a confirmation
                    // dialog.
                    if (_tutorialmgr.IsTutorialFinished(E_TutorialFlag.Gacha))
                    {
                        MessageBox.ShowConfirmMessage(ManagerData.GameData.GetMessage("GachaPanel_Title"), result, (r) =>
                        {
                            if (r)
                            {
                                DoGacha(0, RefreshDoGacha);
                            }
                        });
                    }
                    else
                    {
                        DoGacha(0, RefreshDoGacha);
                    }
                }
            }
        }

        /// <summary>
        /// 多連抽按鈕按下
        /// </summary>
        public void OnMutiShotGachaButtonClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            if (FocusGacha != null)
            {
                string result = ManagerData.GameData.GetMessage("GachaPanel_AskDoGachaStart");
                if (FocusGacha.CheckDoMutiShot(ref result))
                {
                    MessageBox.ShowConfirmMessage(ManagerData.GameData.GetMessage("GachaPanel_Title"), result, (r) =>
                    {
                        if (r)
                        {
                            // Action 1 asks for a multi-shot; 0 is a one-shot.
                            DoGacha(1, RefreshDoGacha);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Refreshes InspectPanel if open and reloads the focused lottery from game data so its
        /// costs and buttons reflect the new balances.
        /// </summary>
        public void RefreshDoGacha()
        {
            InspectPanel inspect = CanvasControl.Instance.FindPanel<InspectPanel>();
            if (inspect != null)
            {
                inspect.Refresh();
            }
            baseLottery newData = ManagerData.GameData.GetGacha(FocusGacha.GachaID);
            FocusGacha.RefreshGachaData(newData);
        }

        /// <summary>
        /// 向Server要求抽獎
        /// </summary>
        public void DoGacha(int action = 0, System.Action _next = null)
        {
            // Sends the draw for the focused lottery, so FocusGacha must be set.
            ManagerConnect.Gacha.DoGacha(FocusGacha.GachaID, action, _callback =>
            {
                // The lottery sound plays before the error check, so it also plays on failures.
                UIAudioHelper.Play(eAudioType.Lottery);
                JSONObject _check = ManagerInfo.CallbackCheck("DoGacha", _callback);
                string title = ManagerData.GameData.GetMessage("GachaPanel_Title");
                if (_check["hasError"].b)
                {
                    // The message key is "Server_" plus the server error code, or "Server_404"
                    // when the response is null.
                    MessageBox.ShowMessage(title, ManagerData.GameData.GetMessage("Server_" + (_callback.IsNull ? "404" : _callback["error"]["code"].str)));
                    return;
                }

                E_LotteryCostKind type = (E_LotteryCostKind)_callback["cost_type"].IntNum;
                // "cost_coin" holds the amount for either cost type; cost_type decides whether
                // coins or crystals are reduced.
                int tmpCost = _callback.GetIntValue("cost_coin");
                if (type == E_LotteryCostKind.Coin)
                {
                    ManagerSave.Player.PlayerCoin -= tmpCost;
                }
                else if (type == E_LotteryCostKind.Crystal)
                {
                    ManagerSave.Player.PlayerCrystal -= tmpCost;
                }
                // The analytics label joins the cost type name and action, such as "Coin0" for a
                // coin one-shot, with the cost as value.
                Obrivel.GoogleAnalyticsSingleton.Instance.LogEvent(eTrackerEvent.Gacha.ToString(), FocusGacha.GachaID.ToString(), type.ToString()+action.ToString(), tmpCost);
                // The default Refresh scrolls the list to the top and drops any lottery no longer
                // open.
                Refresh();


				string _messageContent = string.Empty;
				Util.EventHelper.GetRewardInfo(_callback["reward"], ref _messageContent);

				GachaResultPanel results = CanvasControl.Instance.ShowPanel<GachaResultPanel>("UGuiPrefabs/GachaResultPanel");                
                results.Refresh(_callback["reward"]["info"]);

				InspectPanel _inspectpanel = CanvasControl.Instance.FindPanel<InspectPanel>();
                if (_inspectpanel != null)
                {
                    _inspectpanel.Refresh();
                }

                // A nonzero flag fetches mails and stores them in ManagerSave.GameSave; a mail
                // error is shown under the lottery title.
                if (_callback["flag"].IntNum != 0)
                {
                    JSONObject _obj = new JSONObject();
                    ManagerConnect.Info.DoGetMails(_obj, _value =>
                    {
                        string callbackName = "GetMail";
                        JSONObject _responseValue = ManagerInfo.CallbackCheck(callbackName, _value);
                        if (_responseValue["hasError"].b)
                        {
                            MessageBox.ShowMessage(title, _responseValue["message"].str);
                            return;
                        }
                        ManagerSave.GameSave.SetMail(_value);
                    });
                }
            });
        }

        public void OnFocusGachaDetailButtonClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            if (FocusGacha == null)
            {
                return;
            }

            // The detail panel is filled only if ShowPanel returned one.
            var gacha = CanvasControl.Instance.ShowPanel<GachaDetailPanel>(GachaDetailPanel.Name);
            if (gacha != null)
            {
                gacha.Refresh(FocusGacha.Data);
            }
        }
    }
}
