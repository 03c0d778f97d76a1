/*
 * Shows the post-battle gift boxes and runs crystal-priced lottery draws against the server. Show
 * builds one GiftBox per cached lottery entry and registers OnGiftBoxClick on each. A click checks
 * the price, asks for confirmation on repeat draws and sends one request at a time. Each
 * successful reply is opened in the clicked box, saved to the player's inventory or currencies,
 * and merged into the JSON exposed as LotteryResult. BattleVictoryPanel uses that result to decide
 * whether to show its reward page. The OK button, once enabled, hands control back through the
 * callback given to Show.
 */
using ZalviMex;
using System.Collections.Generic;
using UGui;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class DrawingGiftPage : MonoBehaviour
    {
        /// <summary>
        /// Loaded as a character sprite in Awake.
        /// </summary>
        public int AvatarID = 11011;

        public Image AvatarImage;
        public Button OkButton;
        public GameObject GiftContainer;
        public GiftBox GiftBoxObject;
        public List<GiftBox> GiftList;
        public RectTransform MiddleBoxTran;
        public Animator MyAnimator;

        /// <summary>
        /// Grows with each successful draw. Equipment, items and materials are stored as arrays;
        /// coin, crystal and points are running totals under the L_ keys.
        /// </summary>
        public JSONObject LotteryResult
        {
            get { return OptainLotteryJson; }
        }

        private System.Action Callback;
        private JSONObject OptainLotteryJson;
        /// <summary>
        /// Set by the first server reply. From then on, each draw asks for confirmation first.
        /// </summary>
        private bool bHaveOpend = false;
        /// <summary>
        /// Blocks a second request while one is pending.
        /// </summary>
        private bool IsSendingToServer;
        /// <summary>
        /// Counts draws. It is decremented again when the server reply fails the check.
        /// </summary>
        private int iDrawingCount;
        /// <summary>
        /// Price of the next draw. It starts at 0, so the first draw costs nothing.
        /// </summary>
        private int iNextCrystal;
        private string giftBoxName;
        /// <summary>
        /// Cleared when a draw starts and set again when it ends or is cancelled, so clicks made
        /// during a draw are ignored.
        /// </summary>
        private bool bCanOpen = true;

        #region MonoBehaviour

        void OnDestroy()
        {
            Callback = null;
            OptainLotteryJson = null;
        }

        void Awake()
        {
            OptainLotteryJson = new JSONObject();
            ManagerBundle.GameBundle.GetSpriteAsync(AvatarID.ToString(), E_BundleKind.Characters, AvatarImage, true);
            // Base name used to number the boxes created in SetGiftReward.
            giftBoxName = GiftBoxObject.name;
        }

        #endregion

        #region Function

        public void Show(System.Action inCallback = null)
        {
            Callback = inCallback;
            // Within this class, OK is re-enabled only when a draw reply arrives or a repeat draw
            // is cancelled.
            SetButtonInteractive(false);
            SetGiftReward();

            if(MyAnimator != null)
            {
                MyAnimator.Play("ShowDrawingOpen");
            }
        }

        void SetGiftReward()
        {
            var lotteries = ManagerTempInfo.Temp.NewBattleCache.LotteryCache;

            // Requests one box per cached lottery entry, and box i is paired with entry i below.
            GiftList = GameObjectExtensions.GetComponentsInChildren<GiftBox>(GiftContainer, GiftBoxObject, lotteries.Count);

            // Forces a layout pass first so the middle box position read below is current.
            Canvas.ForceUpdateCanvases();
            for (int i = 0; i < GiftList.Count; i++)
            {
                GiftList[i].name = giftBoxName + "_" + i;
                GiftList[i].Reset();
                GiftList[i].SetBoxPosition(MiddleBoxTran.position);
                GiftList[i].SetGift(lotteries[i]);
                GiftList[i].SetCallback(OnGiftBoxClick);
                GiftList[i].PlayIntoBox();
            }
        }

        public void OnOkClick()
        {
            UIAudioHelper.Play(eAudioType.Enter);

            if (Callback != null)
            {
                Callback();
            }
        }

        void OnGiftBoxClick(GiftBox inBox)
        {
            UIAudioHelper.Play(eAudioType.Enter);

            if (!bCanOpen)
            {
                return;
            }

            // Because iNextCrystal is 0 for the first draw, this check only stops later draws.
            if (ManagerSave.Player.PlayerCrystal < iNextCrystal)
            {
                MessageBoxHelper.CrystalNotEnougth();

                return;
            }

            SetButtonInteractive(false);

            bCanOpen = false;

            // bCanOpen was just cleared, so this depends only on bHaveOpend. After the first
            // reply, every draw shows its price and the current crystals for confirmation.
            if (bHaveOpend && !bCanOpen)
            {
                string msg = string.Format(ManagerData.GameData.GetMessage("VictoryPanel_DrawAgain"), iNextCrystal, ManagerSave.Player.PlayerCrystal);

                MessageBox.Instance.ShowConfirm(ManagerData.GameData.GetMessage("MessageBox_Title_Question"), msg, (ret) =>
                {
                    if (ret)
                    {
                        ActualProcessLottery(inBox);
                    }
                    else
                    {
                        // Cancel
                        SetButtonInteractive(true);

                        // Cancelling restores both the OK button and box clicks.
                        bCanOpen = true;
                    }
                });
            }
            else
            {
                ActualProcessLottery(inBox);
            }        
        }

        void ActualProcessLottery(GiftBox inBox)
        {        
            if (IsSendingToServer)
            {
                return;
            }

            IsSendingToServer = true;
            
            iDrawingCount++;    // 扭蛋次數        

            ManagerConnect.Battle.BattleLottery(_callback =>
            {
                bHaveOpend = true;
                bCanOpen = true;
                IsSendingToServer = false;
                SetButtonInteractive(true);

                string altMessage = ManagerData.GameData.GetMessage("VictoryPanel_LotteryFail");
                // On a failed reply the draw count is rolled back and nothing is charged. The
                // boxes and OK button were already re-enabled above.
                if (!ManagerInfo.ServerCallbackCheck(altMessage, _callback))
                {
                    iDrawingCount--;
                    return;
                }

                var reward = RewardTransferToLotteryData(_callback["reward"]);
                inBox.SetGift(reward);
                inBox.ShowOpen();

                // The price charged is the one shown before this draw. The next price is looked up
                // afterwards.
                ManagerSave.Player.PlayerCrystal -= iNextCrystal;

                // Draws after the first are logged with their draw number and price.
                if (iDrawingCount > 1)
                {
                    // 付費扭蛋
                    Obrivel.GoogleAnalyticsSingleton.Instance.LogEvent(eTrackerEvent.Battle.ToString(), eBattleAction.CostLottery.ToString(), "No." + iDrawingCount.ToString(),
                        iNextCrystal);
                }

                // exchange next crystal
                if (iDrawingCount < 4)
                {
                    // After draws 1, 2 and 3 the price comes from parameters BattleLotteryCrystal1
                    // to BattleLotteryCrystal3. From the fourth draw on, the price stays at the
                    // third value.
                    iNextCrystal = Mathf.FloorToInt(ManagerData.GameData.Parameter["BattleLotteryCrystal" + iDrawingCount]);
                }

                // Every box is updated to show the new price.
                for (int i = 0; i < GiftList.Count; i++)
                {
                    GiftList[i].SetCrystal(iNextCrystal);
                }      
            });
        }

        void SetButtonInteractive(bool bActive)
        {
            if (OkButton != null)
            {
                OkButton.interactable = bActive;
            }
        }

        NewBattleCache.LotteryCacheData RewardTransferToLotteryData(JSONObject inJson)
        {
            // Only the first element of the first non-empty category is used, checked in the order
            // equipment, items, materials, coin, crystal, points. If none matches, a default entry
            // is returned. A matched reward is written to the save and added to the collected
            // result.
            NewBattleCache.LotteryCacheData result = new NewBattleCache.LotteryCacheData();

            // equip
            if (inJson.HasField("equips") && inJson["equips"].Count > 0)
            {
                result.ID = inJson["equips"][0]["equip_id"].IntNum;
                result.Kind = (int)E_OwnerKind.Equipment;

                // Saved at once; BattleVictoryPanel's AddReward saves only the battle result's own
                // reward.
                ManagerSave.GameSave.AddEquips(inJson);

                if(!OptainLotteryJson.HasField("equips"))
                {
                    OptainLotteryJson.AddField("equips", new JSONObject(JSONObject.Type.ARRAY));
                }
                OptainLotteryJson["equips"].Add(inJson["equips"][0]);
            }
            else if (inJson["items"].Count > 0)
            {
                result.ID = inJson["items"][0]["item_id"].IntNum;
                result.Kind = (int)E_OwnerKind.Item;
                result.Count = inJson["items"][0].GetIntValue("addcount");

                ManagerSave.GameSave.AddItems(inJson);

                if (!OptainLotteryJson.HasField("items"))
                {
                    OptainLotteryJson.AddField("items", new JSONObject(JSONObject.Type.ARRAY));
                }
                OptainLotteryJson["items"].Add(inJson["items"][0]);
            }
            else if (inJson["materials"].Count > 0)
            {
                result.ID = inJson["materials"][0].GetIntValue("material_id");
                result.Kind = (int)E_OwnerKind.Material;
                result.Count = inJson["materials"][0].GetIntValue("addcount");

                ManagerSave.GameSave.AddMaterials(inJson);

                if (!OptainLotteryJson.HasField("materials"))
                {
                    OptainLotteryJson.AddField("materials", new JSONObject(JSONObject.Type.ARRAY));
                }
                OptainLotteryJson["materials"].Add(inJson["materials"][0]);
            }
            else if (inJson["coin"].IntNum > 0)
            {
                result.Kind = (int)E_OwnerKind.Coin;
                result.Count = inJson.GetIntValue("coin");

                ManagerSave.Player.PlayerCoin += result.Count;

                if (!OptainLotteryJson.HasField("L_coin"))
                {
                    // Currency totals start at 0 and accumulate across draws. Coin replies of 20
                    // and then 30 leave L_coin at 50.
                    OptainLotteryJson.AddField("L_coin", 0);
                }
                OptainLotteryJson.SetField("L_coin", OptainLotteryJson["L_coin"].IntNum + result.Count);


            }
            else if (inJson["crystal"].IntNum > 0)
            {
                result.Kind = (int)E_OwnerKind.Crystal;
                result.Count = inJson.GetIntValue("crystal");

                // Crystals won are added to the same balance the draw price is taken from.
                ManagerSave.Player.PlayerCrystal += result.Count;

                if (!OptainLotteryJson.HasField("L_crystal"))
                {
                    OptainLotteryJson.AddField("L_crystal", 0);
                }
                OptainLotteryJson.SetField("L_crystal", OptainLotteryJson["L_crystal"].IntNum + result.Count);
            }
            else if (inJson["points"].IntNum > 0)
            {
                result.Kind = (int)E_OwnerKind.Point;
                result.Count = inJson.GetIntValue("points");

                ManagerSave.Player.PlayerCreative += result.Count;

                if (!OptainLotteryJson.HasField("L_points"))
                {
                    OptainLotteryJson.AddField("L_points", 0);
                }
                OptainLotteryJson.SetField("L_points", OptainLotteryJson["L_points"].IntNum + result.Count);
            }

            return result;
        }

        #endregion
    }
}
