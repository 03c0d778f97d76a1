/*
 * Buys battery refills and item supply reloads with crystals through the server. BuyBattery asks
 * for confirmation only when the recovered battery count is below the maximum, and the private
 * sender re-checks the crystal balance before sending the request. A server reply updates the save
 * data, refreshes any open InspectPanel and shows a success box. Only then does it run the
 * caller's callback, so a reply that fails the check never reaches it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UGui;

namespace ZalviMex
{
    public static class CostCrystalHelper
    {

        public static void BuyBattery(Action inCallback=null)
        {
            // Uses the time-recovered count rather than the stored one, so points that have
            // regenerated count toward full.
            if (GetPlayerBatteryNow() >= ManagerSave.Player.MixBiscuit)
            {
                UGui.MessageBox.Instance.Show(ManagerData.GameData.GetMessage("MessageBox_Title_Infomation"),
                    ManagerData.GameData.GetMessage("Connect_BatteryFull"));
                return;
            }
            // 顯示確認訊息
            string confirmMessage = string.Format(ManagerData.GameData.GetMessage("Connect_BuyBattery"),
                ManagerData.GameData.GetParameterValue(InfoSP.CrystalToBiscuit, 0f),
                ManagerSave.Player.MixBiscuit.ToString(),
                ManagerSave.Player.PlayerCrystal.ToString());
            UGui.MessageBox.Instance.ShowConfirm(
                ManagerData.GameData.GetMessage("MessageBox_Title_Question"),
                confirmMessage, ret =>
                {
                    if (ret)
                    {
                        SendBuyBatteryToServer(inCallback);
                    }
                });
        }

        private static void SendBuyBatteryToServer(Action inCallback=null)
        {
            // 確認錢是否足夠
            if (ManagerSave.Player.PlayerCrystal < (int)ManagerData.GameData.GetParameterValue(InfoSP.CrystalToBiscuit, 0))
            {
                UGui.MessageBoxHelper.CrystalNotEnougth();
                return;
            }
            // 送出購買請求
            ManagerConnect.Shop.DoBuyBiscuit(new JSONObject(),
                _callback =>
                {
                    if (!ManagerInfo.ServerCallbackCheck("DoBuyBiscuit", _callback)) { return; }
                    Singleton<Obrivel.GoogleAnalyticsSingleton>.Instance.LogEvent(
                            eTrackerEvent.ShopCrystal.ToString(),
                            eShopAction.Biscuit.ToString(),
                            string.Empty,
                            (int)ManagerData.GameData.GetParameterValue(InfoSP.CrystalToBiscuit, 0));
                    ManagerSave.GameSave.SetBatteryInfo(_callback);

                    InspectPanel panel = CanvasControl.Instance.FindPanel<InspectPanel>();
                    if (panel != null) panel.Refresh(true);
                    UGui.MessageBox.Instance.Show(ManagerData.GameData.GetMessage("MessageBox_Title_Infomation"),
                        ManagerData.GameData.GetMessage("Connect_BuyBatterySuccess"));

                    if(inCallback!=null)
                    {
                        inCallback();
                    }
                    
                });
        }


        /// <summary>
        /// Adds one battery point for each full recovery interval elapsed since BiscuitTime,
        /// stopping at the maximum or at the first interval still in the future. Example with 600
        /// s, 3 of 5 stored and BiscuitTime 25 minutes ago: the steps end 15 and 5 minutes ago, so
        /// 2 are added and 5 is returned. If BiscuitTime was 12 minutes ago, only the first step
        /// has passed and 4 is returned. A stored count already at or above the maximum is returned
        /// unchanged.
        /// </summary>
        public static int GetPlayerBatteryNow()
        {
            int playerBatteryNow = 0;
            DateTime batteryTime = ManagerMain.GameMain.BiscuitTime;
            int playerBattery = ManagerSave.Player.PlayerBiscuit;
            int playerBatteryMix = ManagerSave.Player.MixBiscuit;
            int addBattery = 0;
            float batteryTimer = ManagerData.GameData.GetParameterValue("BiscuitRecoveryTimer", 600f);
            TimeSpan ts = new TimeSpan();

            // 如果時間已經到了,但是尚未回復的話把電力補上
            for (int i = 0; i < playerBatteryMix; i++)
            {
                if (playerBattery + addBattery >= playerBatteryMix)
                    break;

                batteryTime = batteryTime.AddSeconds(batteryTimer);
                ts = batteryTime - Util.DateTimeHelper.DateTimeNow;
                if (ts.TotalSeconds > 0) break;
                addBattery++;
            }

            playerBatteryNow = playerBattery + addBattery;
            Debug.Log("GetPlayerBatteryNow: " + playerBatteryNow.ToString() + "/" + playerBatteryMix.ToString());
            // Clamping to a range whose top is the value itself only lifts a negative total to
            // zero.
            return Mathf.Clamp(playerBatteryNow, 0, playerBatteryNow);
        }

        public static void BuyItemSupplyReload(List<int> inList,Action inCallback=null)
        {
            ManagerConnect.Item.SupplyReload(inList, _value =>
            {
                if (!ManagerInfo.ServerCallbackCheck("DoBuyBiscuit", _value)) { return; }
                // The price is logged as its absolute value and treated as 0 when absent.
                int cost = _value.HasField("price") ? Mathf.Abs(_value["price"].IntNum) : 0;
                Singleton<Obrivel.GoogleAnalyticsSingleton>.Instance.LogEvent(
                        eTrackerEvent.ShopCrystal.ToString(),
                        eShopAction.ItemSupplyReload.ToString(),
                        string.Empty,
                        cost);
                ManagerSave.GameSave.SetItemSupplyInfo(_value);
                // The crystal balance is replaced only when the reply carries it.
                if (_value.HasField("crystal"))
                {
                    ManagerSave.Player.PlayerCrystal = _value["crystal"].IntNum;
                    // Logs the cost computed above, which is 0 when "price" is missing.
                    Debug.Log("Cost: " + cost + "\tNow: " + ManagerSave.Player.PlayerCrystal);
                }


                if (_value.HasField("list"))
                {
                    ManagerSave.GameSave.SupplyReloadItem(_value["list"]);
                }

                // 刷新面板
                InspectPanel panel = CanvasControl.Instance.FindPanel<InspectPanel>();
                if (panel != null) panel.Refresh(true);
                string str = string.Format(ManagerData.GameData.GetMessage("PrepareItemPanel_BuySupplySuccess"), ManagerSave.Player.GetSupplyCount);
                UGui.MessageBox.Instance.Show(ManagerData.GameData.GetMessage("MessageBox_Title_Infomation"), str);

                if (inCallback != null)
                {
                    inCallback();
                }

            });
        }
    }
}
