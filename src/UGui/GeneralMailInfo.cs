/*
 * Fills one mail row from a mail record and lets the player claim its gifts.
 * RefreshGeneralMailInfo sets the title from the mail's event code, turns the gift slots into one
 * summary line, starts the icon loads and keeps the mail's UUID in a field. OnButtonGotMailClicked
 * later sends that UUID to the server. Its callback writes the returned equips, items, materials
 * and currency totals into the save data, removes the claimed mails, shows what was gained and
 * refreshes the InspectPanel and the owning MailBoxPanel. Refresh must run before the claim button
 * is used, because the request is built from the stored UUID.
 */
using com.tinymanager;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class GeneralMailInfo : BaseChildComponent
    {
        public Text MailDescText;        //說明內容
        public Text MailTitleText;       //說明標題
        public Image MailIconImage;      //類別icon
        public Button GotMailButton;     //領取button
        public Text MailExpireDayCountText;   //剩幾天
        public EnumIcon GiftKindIcon;         //禮物類型
        /// <summary>
        /// Hidden from the Inspector, so the owning panel has to set it from code. The claim
        /// callback calls Panel.Refresh() and needs it assigned by then.
        /// </summary>
        [HideInInspector]
        public MailBoxPanel Panel;
        /// <summary>
        /// UUID of the mail last shown by RefreshGeneralMailInfo. It is the only mail the claim
        /// button sends.
        /// </summary>
        string mailuuid;
        public void RefreshGeneralMailInfo(baseMail MailData)
        {
            // Only the listed event codes set a title. Any other code leaves the text the label
            // already had, which matters when a row is reused for another mail.
            switch (MailData.maillEvent)
            {
                case 1:
                    MailTitleText.text = "新手禮";
                    break;
                case 2:
                    MailTitleText.text = "登入獎勵";
                    break;
                case 3:
                    MailTitleText.text = "戰鬥獎勵";
                    break;
                case 4:
                    MailTitleText.text = "活動獎勵";
                    break;
                case 5:
                    MailTitleText.text = "營運派送";
                    break;
                case 6:
                    MailTitleText.text = "探索獎勵";
                    break;
                case 98:
                    MailTitleText.text = "物品已滿";
                    break;
				case 100:
					MailTitleText.text = "水晶回收裝置";
					break;
			}
            
            // Builds the summary as "Namexcount" entries joined by "、". For example, an equip
            // named Sword with count 2 followed by 50 crystal gives "Swordx2、", then the crystal
            // label and "x50". The IsNullOrEmpty checks decide whether a separator is needed.
            string Giftstr = string.Empty;
            // Reads the first five gift slots by index, so mailGift is expected to hold at least
            // five entries. Empty slots are marked by kind Null or count 0 and are skipped.
            for (int i = 0; i < 5; i++)
            {
                if (MailData.mailGift[i].GiftKind == E_OwnerKind.Null)
                {
                    continue;
                }
                if (MailData.mailGift[i].GiftCount == 0)
                {
                    continue;
                }
                switch (MailData.mailGift[i].GiftKind)
                {
                    // Equip, item, material and shop-item gifts look up their game data for the
                    // name and start a sprite load into the single MailIconImage. With several
                    // such gifts, each one issues a load into the same image.
                    case E_OwnerKind.Equip:
                        // An ID of 0 skips the entry entirely, adding neither text nor icon.
                        if (MailData.mailGift[i].GiftID == 0)
                        {
                            break;
                        }
                        baseEquip tmpEquipData = ManagerData.GameData.GetEquip(MailData.mailGift[i].GiftID);
                        ManagerBundle.GameBundle.GetSpriteAsync(tmpEquipData.IconID, E_BundleKind.Icon_Equips, MailIconImage);
                        if (string.IsNullOrEmpty(Giftstr))
                        {
                            Giftstr = string.Format("{0}x{1}", tmpEquipData.Name, MailData.mailGift[i].GiftCount);
                        }
                        else
                        {
                            Giftstr = string.Format("{0}、{1}x{2}", Giftstr, tmpEquipData.Name, MailData.mailGift[i].GiftCount);
                        }
                        break;
                    case E_OwnerKind.Item:
                        if (MailData.mailGift[i].GiftID == 0)
                        {
                            break;
                        }
                        baseItem tmpItemData = ManagerData.GameData.GetItem(MailData.mailGift[i].GiftID);
                        ManagerBundle.GameBundle.GetSpriteAsync(tmpItemData.IconID, E_BundleKind.Icon_Items, MailIconImage);
                        if (string.IsNullOrEmpty(Giftstr))
                        {
                            Giftstr = string.Format("{0}x{1}", tmpItemData.Name, MailData.mailGift[i].GiftCount);
                        }
                        else
                        {
                            Giftstr = string.Format("{0}、{1}x{2}", Giftstr, tmpItemData.Name, MailData.mailGift[i].GiftCount);
                        }
                        break;
                    case E_OwnerKind.Material:
                        if (MailData.mailGift[i].GiftID == 0)
                        {
                            break;
                        }
                        baseMaterial materialData = ManagerData.GameData.GetMaterial(MailData.mailGift[i].GiftID);
                        ManagerBundle.GameBundle.GetSpriteAsync(materialData.IconID, E_BundleKind.Icon_Materials, MailIconImage);
                        if (string.IsNullOrEmpty(Giftstr))
                        {
                            Giftstr = string.Format("{0}x{1}", materialData.Name, MailData.mailGift[i].GiftCount);
                        }
                        else
                        {
                            Giftstr = string.Format("{0}、{1}x{2}", Giftstr, materialData.Name, MailData.mailGift[i].GiftCount);
                        }                        
                        break;
                    // Coin, crystal, creative-point and biscuit gifts need no data lookup. They
                    // only pick an index on GiftKindIcon and use a fixed label.
                    case E_OwnerKind.Coin:
                        UIHelper.SetEnum(GiftKindIcon, 1);
                        if (string.IsNullOrEmpty(Giftstr))
                        {
                            Giftstr = string.Format("{0}x{1}", "金幣", MailData.mailGift[i].GiftCount);
                        }
                        else
                        {
                            Giftstr = string.Format("{0}、{1}x{2}", Giftstr, "金幣", MailData.mailGift[i].GiftCount);
                        }
                        break;
                    case E_OwnerKind.Crystal:
                        UIHelper.SetEnum(GiftKindIcon, 2);
                        if (string.IsNullOrEmpty(Giftstr))
                        {
                            Giftstr = string.Format("{0}x{1}", "水晶", MailData.mailGift[i].GiftCount);
                        }
                        else
                        {
                            Giftstr = string.Format("{0}、{1}x{2}", Giftstr, "水晶", MailData.mailGift[i].GiftCount);
                        }
                        break;
                    case E_OwnerKind.CreativePoint:
                        UIHelper.SetEnum(GiftKindIcon, 3);
                        if (string.IsNullOrEmpty(Giftstr))
                        {
                            Giftstr = string.Format("{0}x{1}", "創意點數", MailData.mailGift[i].GiftCount);
                        }
                        else
                        {
                            Giftstr = string.Format("{0}、{1}x{2}", Giftstr, "創意點數", MailData.mailGift[i].GiftCount);
                        }
                        break;
                    // Shop items are looked up straight from GiftID and drawn from the shop-item
                    // icon bundle.
                    case E_OwnerKind.ShopItem:
                        baseShopItem tmpShopData = ManagerData.GameData.GetShopItem(MailData.mailGift[i].GiftID);
                        ManagerBundle.GameBundle.GetSpriteAsync(tmpShopData.IconID, E_BundleKind.Icon_ShopItem, MailIconImage);
                        if (string.IsNullOrEmpty(Giftstr))
                        {
                            Giftstr = string.Format("{0}x{1}", tmpShopData.Name, MailData.mailGift[i].GiftCount);
                        }
                        else
                        {
                            Giftstr = string.Format("{0}、{1}x{2}", Giftstr, tmpShopData.Name, MailData.mailGift[i].GiftCount);
                        }
                        break;
					case E_OwnerKind.Biscuit:
						UIHelper.SetEnum(GiftKindIcon, 0);
						if (string.IsNullOrEmpty(Giftstr))
						{
							Giftstr = string.Format("{0}x{1}", "體力", MailData.mailGift[i].GiftCount);
						}
						else
						{
							Giftstr = string.Format("{0}、{1}x{2}", Giftstr, "體力", MailData.mailGift[i].GiftCount);
						}
						break;
				}
            }
            // An empty summary is written when no slot passed the checks.
            MailDescText.text = Giftstr;
            mailuuid = MailData.UUID;
        }

        public void OnButtonGotMailClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            // A full backpack stops the claim with a notice before any request is sent.
            if (ManagerInfo.CheckBackpackFull)
            {
                MessageBox.ShowMessage(ManagerData.GameData.GetMessage("MessageBox_Title_Notice"), ManagerData.GameData.GetMessage("Connect_BagFull"));
                return;
            }
            string title = ManagerData.GameData.GetMessage("MailPanel_MessageTitle");
            // _info starts with a fixed prefix, and each received entry is appended directly after
            // it. Equip, item and material names are wrapped in Unity rich-text bold and colour
            // tags, while currency entries start with a space.
            string _info = "獲得 ";
            // The request body carries a "mail_uuid" array holding only this row's UUID.
            JSONObject postRetrieveMailGift = new JSONObject(new JSONObject(JSONObject.Type.ARRAY));
            postRetrieveMailGift.AddField("mail_uuid", new JSONObject(JSONObject.Type.ARRAY));
            postRetrieveMailGift["mail_uuid"].Add(mailuuid);
            // Everything below runs in the server callback. If ServerCallbackCheck rejects the
            // response, the callback returns without touching save data.
            ManagerConnect.Mail.DoGetGift(postRetrieveMailGift, (_callback) =>
            {
                if (!ManagerInfo.ServerCallbackCheck(title, _callback))
                {
                    return;
                }
                if (_callback["equips"].Count > 0)
                {
                    // Equips and items are added to the save data before their names are read.
                    // Materials are read first and added after their loop.
                    ManagerSave.GameSave.AddEquips(_callback);
                    for (int j = 0; j < _callback["equips"].Count; j++)
                    {
                        baseEquip equip = ManagerData.GameData.GetEquip(_callback["equips"][j]["equip_id"].IntNum);
                        _info += "裝備：<b><color=#d6462d>";
                        _info += equip.Name;
                        _info += "</color></b>";
                    }
                }
                if (_callback["items"].Count > 0)
                {
                    ManagerSave.GameSave.AddItems(_callback);
                    for (int j = 0; j < _callback["items"].Count; j++)
                    {
                        baseItem item = ManagerData.GameData.GetItem(_callback["items"][j]["item_id"].IntNum);
                        _info += "道具：<b><color=#d6462d>";
                        _info += item.Name;
                        _info += "</color></b>";
                    }
                }
                if (_callback["materials"].Count > 0)
                {
                    for (int h = 0; h < _callback["materials"].Count; h++)
                    {
                        baseMaterial material = ManagerData.GameData.GetMaterial(_callback["materials"][h]["material_id"].IntNum);
                        _info += "素材：<b><color=#d6462d>";
                        _info += material.Name;
                        _info += "</color></b>";
                    }
                    ManagerSave.GameSave.AddMaterials(_callback);
                }
                // The server sends new totals, not amounts. The gain is the new total minus the
                // saved one: 500 saved and 800 returned gives 300. The total is stored either way,
                // but the text mentions only a positive gain.
                if (_callback.HasField("coin"))
                {
                    int num = ManagerSave.Player.PlayerCoin;
                    num = _callback["coin"].IntNum - num;
                    ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;
                    if (num > 0)
                    {
                        _info += " 遊戲幣:";
                        _info += num.ToString();
                    }
                }
                if (_callback.HasField("crystal"))
                {
                    int num = ManagerSave.Player.PlayerCrystal;
                    num = _callback["crystal"].IntNum - num;
                    ManagerSave.Player.PlayerCrystal = _callback["crystal"].IntNum;
                    if (num > 0)
                    {
                        _info += " 水晶:";
                        _info += num.ToString();
                    }
                }
                if (_callback.HasField("points"))
                {
                    int num = ManagerSave.Player.PlayerCreative;
                    num = _callback["points"].IntNum - num;
                    ManagerSave.Player.PlayerCreative = _callback["points"].IntNum;
                    if (num > 0)
                    {
                        _info += " 創意點數:";
                        _info += num.ToString();
                    }
                }
				if (_callback.HasField("biscuit"))
				{
					int num = ManagerSave.Player.PlayerBiscuit;
					num = _callback["biscuit"].IntNum - num;
					ManagerSave.Player.PlayerBiscuit = _callback["biscuit"].IntNum;
					if (num > 0)
					{
						_info += " 體力:";
						_info += num.ToString();
					}
				}
				// Removes from the saved list each mail UUID the server lists in its response.
				for (int j = 0; j < _callback["mail_uuid"].Count; j++)
                {
                    ManagerSave.GameSave.DecMail(_callback["mail_uuid"][j].str);
                }
                // The InspectPanel is refreshed only if it is found. Passing true sends its coin
                // and crystal counters through UpdateCount.
                InspectPanel inspectPanel = CanvasControl.Instance.FindPanel<InspectPanel>();
                if (inspectPanel != null)
                {
                    inspectPanel.Refresh(true);
                }

                MessageBox.ShowMessage(title, _info);
                // Rebuilds the mail list after the message so the claimed mail drops out of it.
                Panel.Refresh();
            });
        }
    }
}
