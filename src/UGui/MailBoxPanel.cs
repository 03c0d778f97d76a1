/*
 * Shows the player's mailbox and claims every mail at once. Refresh lays out one GeneralMailInfo
 * per saved mail. The take-all button sends every mail UUID to the server. The callback merges the
 * returned rewards into the save, removes the claimed mails, shows a summary and rebuilds the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class MailBoxPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/MailboxPanel";

        public GridLayoutGroup MailBoxContainer;
        public GeneralMailInfo MailBoxPrefab;
        public List<GeneralMailInfo> MailInfos;
        public ScrollRect MailScrollRect;
        public Button TakeAllMailButton;
        public Image GirlImage;

        /// <summary>
        /// Can be called again at any time to rebuild the list from the current save. The claim
        /// callback does this after mails are removed.
        /// </summary>
        public void Refresh()
        {

            // Requests a fixed character sprite for GirlImage asynchronously, so the image may
            // fill in after Refresh returns.
            ManagerBundle.GameBundle.GetSpriteAsync("13003", E_BundleKind.Characters, GirlImage, true);

            // The saved mail list is read fresh on every refresh.
            List<baseMail> mails = ManagerSave.Player.Mails;
            int inNewCount = mails.Count;

            // Gets the entry components under the container, sized by the mail count and built
            // from MailBoxPrefab.
            MailInfos = MailBoxContainer.gameObject.GetComponentsInChildren<GeneralMailInfo>(MailBoxPrefab, inNewCount);

            // With no mail the loop is skipped. The loop indexes mails by MailInfos' positions, so
            // it relies on MailInfos having no more entries than mails.
            if (inNewCount > 0)
            {
                for (int i = 0; i < MailInfos.Count; ++i)
                {
                    MailInfos[i].Panel = this;
                    MailInfos[i].RefreshGeneralMailInfo(mails[i]);
                }
            }
        }

        /// <summary>
        /// Plays the cancel sound, then closes through OnClosePanel.
        /// </summary>
        public void OnButtonCloseClicked()
        {
            UIAudioHelper.Play(eAudioType.Cancel);

            OnClosePanel();
        }
        void OnClosePanel()
        {
            ClosePanel();
        }

        /// <summary>
        /// Runs the local checks (no mail, full backpack) before any server call, so a blocked
        /// claim never reaches the server.
        /// </summary>
        public void OnButtonTakeAllMailClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);

            string _title = ManagerData.GameData.GetMessage("MailPanel_MessageTitle");

            if(ManagerSave.Player.Mails.Count <= 0)
            {
                MessageBox.ShowMessage("信箱","已無信件",null);
                return;
            }

            // A full backpack blocks the whole claim, even when the mails would give only
            // currency.
            if(ManagerInfo.CheckBackpackFull)
            {
                MessageBox.ShowMessage(ManagerData.GameData.GetMessage("MessageBox_Title_Notice"), ManagerData.GameData.GetMessage("Connect_BagFull"), null);
                return;
            }

            string _tmpInfo = "獲得 ";
            // Builds a request of the form {"mail_uuid": [uuid, ...]} holding every mail currently
            // in the save.
            JSONObject _mail_uuid = new JSONObject(true);
            _mail_uuid.AddField("mail_uuid", new JSONObject(JSONObject.Type.ARRAY));
            for (int i = 0; i < ManagerSave.Player.Mails.Count; i++)
            {
                _mail_uuid["mail_uuid"].Add(ManagerSave.Player.Mails[i].UUID);
            }
            // The callback runs later. It builds on _tmpInfo, which the lambda captures.
            ManagerConnect.Mail.DoGetGift(_mail_uuid, (_callback) =>
            {
                // A failed server check stops here, so the save and the mail list stay as they
                // were.
                if (!ManagerInfo.ServerCallbackCheck(_title, _callback))
                    return;

                //add item to save
                if (_callback["equips"].Count > 0)
                {
                    // Equips, items and materials each add their count to the summary and are
                    // passed whole to the save manager.
                    _tmpInfo += " 裝備 X " + _callback["equips"].Count.ToString();
                    ManagerSave.GameSave.AddEquips(_callback);
                }
                if (_callback["items"].Count > 0)
                {
                    _tmpInfo += " 道具 X " + _callback["items"].Count.ToString();
                    ManagerSave.GameSave.AddItems(_callback);
                }
                if (_callback["materials"].Count > 0)
                {
                    _tmpInfo += " 素材 X " + _callback["materials"].Count.ToString();
                    ManagerSave.GameSave.AddMaterials(_callback);
                }
                // Currencies come back as new totals, so the gain is the server value minus the
                // local value. For example, local 100 and server 150 shows "50". A zero or
                // negative change is not shown, but the total is still overwritten.
                if (_callback.HasField("coin"))
                {
                    int count = ManagerSave.Player.PlayerCoin;
                    count = _callback["coin"].IntNum - count;
                    ManagerSave.Player.PlayerCoin = _callback["coin"].IntNum;

                    if(count > 0)
                    {
                        _tmpInfo += " 遊戲幣:";
                        _tmpInfo += count.ToString();
                    }
                }
                if (_callback.HasField("crystal"))
                {
                    int count = ManagerSave.Player.PlayerCrystal;
                    count = _callback["crystal"].IntNum - count;
                    ManagerSave.Player.PlayerCrystal = _callback["crystal"].IntNum;

                    if (count > 0)
                    {
                        _tmpInfo += " 水晶:";
                        _tmpInfo += count.ToString();
                    }
                }
                if (_callback.HasField("points"))
                {
                    int count = ManagerSave.Player.PlayerCreative;
                    count = _callback["points"].IntNum - count;
                    ManagerSave.Player.PlayerCreative = _callback["points"].IntNum;

                    if (count > 0)
                    {
                        _tmpInfo += " 創意點數:";
                        _tmpInfo += count.ToString();
                    }
                }
                if (_callback.HasField("biscuit"))
                {
                    int count = ManagerSave.Player.PlayerBiscuit;
                    count = _callback["biscuit"].IntNum - count;
                    ManagerSave.Player.PlayerBiscuit = _callback["biscuit"].IntNum;

                    if (count > 0)
                    {
                        _tmpInfo += "體力:";
                        _tmpInfo += count.ToString();
                    }
                }

                //remove mail from save
                for (int i = 0; i < _callback["mail_uuid"].Count; i++)
                {
                    // Removes the mails the server listed in its reply, not the list that was
                    // sent.
                    ManagerSave.GameSave.DecMail(_callback["mail_uuid"][i].str);
                }

                //refresh inspect panel
                InspectPanel tmpPanel = CanvasControl.Instance.FindPanel<InspectPanel>();
                // Updates the inspect panel if one is open, so it reflects the new inventory.
                if (tmpPanel != null)
                    tmpPanel.Refresh(true);

                MessageBox.ShowMessage("領取信件", _tmpInfo, null);

                // Rebuilds the mailbox list after the claimed mails are removed.
                Refresh();
            });
        }
    }
}
