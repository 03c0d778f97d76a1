/*
 * Shows one achievement row and claims its reward. RefreshGeneralAchievementInfo combines the
 * static achievement record with the saved flag to draw progress, gift and claim state. It also
 * stores the achievement ID that GetAchiGift later sends to the server. GetAchiGift applies the
 * returned reward to the save, shows a summary message, marks the flag as rewarded and runs the
 * caller's callback. It then checks notify tips, which can in turn reload achievement flags and
 * the dock panel's achievement tips.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
	public class GeneralAchievementInfo : BaseChildComponent
	{
		public Text AchievementDesc;
		public Text AchievementTitle;
		public Text ProcessStepText;
		public Text ProcessStepTitle;
		public Button GotAchievementButton;
		/// <summary>
		/// Set by RefreshGeneralAchievementInfo and read by GetAchiGift, so the row must be
		/// refreshed before a claim.
		/// </summary>
		public int AchievementID;
		public int MaxValue;
		public int CurrentValue;
		public Image GiftImage;
		public Text GiftName;
		public Text GiftCount;
		public EnumIcon GiftKindIcon;
		public EnumText GiftNameText;

		public void RefreshGeneralAchievementInfo(int tmpAchievementID)
		{
			AchievementID = tmpAchievementID;
			baseAchievement achidata = ManagerData.GameData.GetAchievement (AchievementID);
			// The saved flag is matched by DataID and may be null when the player has no record
			// yet.
			unitAchievement achiflag = ManagerSave.Flags.AchievementFlags.Find(x => x.DataID == AchievementID);
			AchievementDesc.text = achidata.Description;
			AchievementTitle.text = achidata.Name;
			MaxValue = achidata.MaxValue;

			if(achiflag != null)
			{
				CurrentValue = achiflag.CurrentValue;
			}
			else
			{
				// With no flag, progress counts as 0, so a 10-step achievement reads "0 / 10".
				CurrentValue = 0;
			}

			ProcessStepText.text = CurrentValue.ToString ()+" / "+MaxValue.ToString ();

			// Currency gifts pick enum index 0 to 3 on both the kind icon and the name text;
			// equip, item and material gifts load the gift's sprite and name instead.
			switch (achidata.GiftKind) {
			case E_OwnerKind.Biscuit:
				UIHelper.SetEnum(GiftKindIcon, 0);
				UIHelper.SetEnum(GiftNameText, 0);
				break;
			case E_OwnerKind.Coin:
				UIHelper.SetEnum(GiftKindIcon, 1);
				UIHelper.SetEnum(GiftNameText, 1);
				break;
			case E_OwnerKind.Crystal:
				UIHelper.SetEnum(GiftKindIcon, 2);
				UIHelper.SetEnum(GiftNameText, 2);
				break;
			case E_OwnerKind.CreativePoint:
				UIHelper.SetEnum(GiftKindIcon, 3);
				UIHelper.SetEnum(GiftNameText, 3);
				break;
			case E_OwnerKind.Equip:
				baseEquip TmpEquip = ManagerData.GameData.GetEquip (achidata.GiftID);
				ManagerBundle.GameBundle.GetSpriteAsync (TmpEquip.IconID, E_BundleKind.Icon_Equips, GiftImage,true);
				UIHelper.SetText(GiftName, TmpEquip.Name);
				break;
			case E_OwnerKind.Item:
				baseItem TmpItem = ManagerData.GameData.GetItem (achidata.GiftID);
				ManagerBundle.GameBundle.GetSpriteAsync (TmpItem.IconID, E_BundleKind.Icon_Items, GiftImage,true);
				UIHelper.SetText(GiftName, TmpItem.Name);
				break;
			case E_OwnerKind.Material:
				baseMaterial TmpMaterial = ManagerData.GameData.GetMaterial (achidata.GiftID);
				ManagerBundle.GameBundle.GetSpriteAsync (TmpMaterial.IconID, E_BundleKind.Icon_Materials, GiftImage,true);
				UIHelper.SetText(GiftName, TmpMaterial.Name);
				break;
			default:
				break;
			}	

			UIHelper.SetText(GiftCount, achidata.GiftValue.ToString ());

			// Claiming is enabled only when a flag exists with a Status above 0.
			if (achiflag != null && achiflag.Status > 0) {
				GotAchievementButton.interactable = true;
			} else {
				GotAchievementButton.interactable = false;
			}

			// Data mirrors the saved flag, or is null without one.
			if (achiflag != null) {
				Data = achiflag;
			} else {
				Data = null;
			}
		}

		/// <summary>
		/// Sends the achievement ID and kind to the server and handles the reply in a callback;
		/// _onFinished runs on both the error path and the success path.
		/// </summary>
		public void GetAchiGift(System.Action _onFinished = null)
		{
			baseAchievement achidata = ManagerData.GameData.GetAchievement (AchievementID);

            JSONObject getGiftForm = new JSONObject();
            getGiftForm.AddField("achiid", AchievementID);
            getGiftForm.AddField("kind", (int)achidata.AchievementKind);

            ManagerConnect.Revision.DoGetAchiGift(getGiftForm, delegate (JSONObject _callback)
            {
                string question = "GetAchiGift";

                JSONObject cbResult = ManagerInfo.CallbackCheck(question, _callback);
                // On error the server message is shown and no reward is applied; flags are
                // reloaded before _onFinished runs, so the caller sees fresh flag state.
                if (cbResult["hasError"].b)
                {
                    MessageBox.ShowMessage(string.Empty, cbResult["message"].str, null);

                    ManagerSave.Flags.RefreshAchiFlags(() =>
                    {
                        if (_onFinished != null)
                            _onFinished();
                    });
                    return;
                }

                // From here on, _callback refers to the reward object only.
                _callback = _callback["reward"];

                // Each matching check overwrites the kind, so the last match wins in this order:
                // equips, items, materials, shopitems, coin, crystal, biscuit, points. For
                // example, a reward with both items and coin is reported as Coin.
                E_OwnerKind getFirstGiftKind = E_OwnerKind.None;

                string completedMessage = "獲得";

                if (_callback.HasField("equips") && _callback["equips"].Count > 0)
                {
                    getFirstGiftKind = E_OwnerKind.Equip;
                }

                if (_callback.HasField("items") && _callback["items"].Count > 0)
                {
                    getFirstGiftKind = E_OwnerKind.Item;
                }

                if (_callback.HasField("materials") && _callback["materials"].Count > 0)
                {
                    getFirstGiftKind = E_OwnerKind.Material;
                }

                if (_callback.HasField("shopitems") && _callback["shopitems"].Count > 0)
                {
                    getFirstGiftKind = E_OwnerKind.ShopItem;
                }

                if (_callback.HasField("coin"))
                {
                    getFirstGiftKind = E_OwnerKind.Coin;
                }

                if (_callback.HasField("crystal"))
                {
                    getFirstGiftKind = E_OwnerKind.Crystal;
                }

                if (_callback.HasField("biscuit"))
                {
                    getFirstGiftKind = E_OwnerKind.Biscuit;
                }

                if (_callback.HasField("points"))
                {
                    getFirstGiftKind = E_OwnerKind.CreativePoint;
                }

                // ShopItem and None have no case, so nothing is saved here and the message stays
                // the bare prefix.
                switch (getFirstGiftKind)
                {
                    case E_OwnerKind.Equip:
                        // All equips are saved, but the message names only the first one and
                        // counts the array length; for example, three equips give "X 3".
                        ManagerSave.GameSave.AddEquips(_callback);
                        var getEquipData = ManagerData.GameData.GetEquip(_callback["equips"][0]["equip_id"].IntNum);
                        completedMessage += "裝備：<b><color=#d6462d>";
                        completedMessage += getEquipData.Name;
                        completedMessage += "</color></b> X " + _callback["equips"].Count + ManagerInfo.BColor_Done;
                        break;
                    case E_OwnerKind.Item:
                        ManagerSave.GameSave.AddItems(_callback);
                        var getItemData = ManagerData.GameData.GetItem(_callback["items"][0]["item_id"].IntNum);
                        completedMessage += "道具：<b><color=#d6462d>";
                        completedMessage += getItemData.Name;
                        // Item and material amounts come from info[0][2], not from the array
                        // length.
                        completedMessage += "</color></b> X " + _callback["info"][0][2].IntNum + ManagerInfo.BColor_Done;
                        break;
                    case E_OwnerKind.Material:
                        ManagerSave.GameSave.AddMaterials(_callback);
                        var getMaterialData = ManagerData.GameData.GetMaterial(_callback["materials"][0]["material_id"].IntNum);
                        completedMessage += "素材：<b><color=#d6462d>";
                        completedMessage += getMaterialData.Name;
                        completedMessage += "</color></b> X " + _callback["info"][0][2].IntNum + ManagerInfo.BColor_Done;
                        break;
                    case E_OwnerKind.Coin:
                        // The currency field overwrites the player's stored value outright, while
                        // info[0][2] gives the amount shown in the message.
                        ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;
                        var coin = _callback["info"][0][2].IntNum;
                        completedMessage += "遊戲幣:";
                        completedMessage += coin.ToString();
                        // An open InspectPanel is refreshed so it shows the new value; creative
                        // points skip this step.
                        var tempcoin= CanvasControl.Instance.FindPanel<InspectPanel>();
                        if (tempcoin != null)
                        {
                            tempcoin.Refresh(true);
                        }
                        break;
                    case E_OwnerKind.Crystal:
                        ManagerSave.Player.PlayerCrystal = _callback["crystal"].IntNum;
                        var crystal = _callback["info"][0][2].IntNum;
                        completedMessage += "水晶:";
                        completedMessage += crystal.ToString();
                        var tempcrystal = CanvasControl.Instance.FindPanel<InspectPanel>();
                        if (tempcrystal != null)
                        {
                            tempcrystal.Refresh(true);
                        }
                        break;
                    case E_OwnerKind.Biscuit:
                        ManagerSave.Player.PlayerBiscuit = _callback["biscuit"].IntNum;
                        var biscuit = _callback["info"][0][2].IntNum;
                        completedMessage += "體力:";
                        completedMessage += biscuit.ToString();
                        var tempbiscuit = CanvasControl.Instance.FindPanel<InspectPanel>();
                        if (tempbiscuit != null)
                        {
                            tempbiscuit.Refresh(true);
                        }
                        break;
                    case E_OwnerKind.CreativePoint:
                        ManagerSave.Player.PlayerCreative = _callback["points"].IntNum;
                        var creative = _callback["info"][0][2].IntNum;
                        completedMessage += "創意點數:";
                        completedMessage += creative.ToString();
                        break;
                }

                MessageBox.ShowMessage(string.Empty, completedMessage, null);

                // The local flag is marked as rewarded without reloading flags from the server.
                var achi = ManagerSave.Flags.GetAchievement(AchievementID);
                if (achi != null)
                {
                    achi.Status = (byte)baseAchievement.eAchiStatus.Reward;
                }

                if (_onFinished != null)
                    _onFinished();

                // Notify tips are checked only after _onFinished, and only then may achievement
                // flags reload.
                ManagerMain.GameMain.CheckNotifyTips(() =>
                {
                    RefreshAchiData();
                });
            });
        }

        /// <summary>
        /// Reloads achievement flags, then the dock panel's achievement tips, once for each notify
        /// tip whose FunctionName is "achievement"; with no such tip, nothing is reloaded.
        /// </summary>
        private void RefreshAchiData()
        {
            //RefreshAchievementTips
            var notifies = ManagerSave.Player.NotifyTips;
            var count = notifies.Count;
            for (var i = 0; i < count; i++)
            {
                if (notifies[i].FunctionName.Equals("achievement"))
                {
                    ManagerSave.Flags.RefreshAchiFlags(() =>
                    {
                        var panel = CanvasControl.Instance.FindPanel<DockPanel>();
                        // The dock panel is updated only if it is currently found.
                        if (panel != null)
                        {
                            panel.RefreshAchievementTips();
                        }
                    });
                }
            }
        }
	}
}
