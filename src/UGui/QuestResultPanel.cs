/*
 * Fills and animates a panel that reports the result of an event looked up by quest ID. Refresh
 * finds the event, picks the mission whose icon and name are shown, and chooses what the reward
 * area displays from resulttype and the event's gift kind. It then writes the completion text and
 * restarts the panel tween. AfterOpen replays the animations on the mission-complete object each
 * time the panel opens. Closing hides the panel first and then runs the callback passed to the
 * most recent Refresh.
 */
namespace UGui
{
    using System;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;
    using Util;

    public class QuestResultPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/QuestResultPanel";
        public Text QuestCompleteInfo;
        public Image QuestIconImage;
        public Image RewardIconImage;
        public StarUI RewardIconStarUi;
        public Text RewardNameText;
        public EnumIcon RewardAttrIcon;
        public Text RewardInfoText;
        public Image RewardCommonIconImage;
        /// <summary>
        /// Restarted at the end of every Refresh that finds its event.
        /// </summary>
        public DOTweenAnimation tweencontrol;
        public GameObject RewardIconGamobject;
        /// <summary>
        /// Set by Refresh and invoked on each close; when it is null, nothing extra runs on close.
        /// </summary>
        public Action _callback;
        public Text RewardDataInfoText;
        public Image LockQuestIconImage;
        public Image MissionCompeleteImage;
        public GameObject MissionCompeleteGameObject;

        public override void AfterOpen()
        {
            // Every DOTweenAnimation component on the object is restarted from its start, so the
            // effect plays again on each opening and not only the first.
            foreach (DOTweenAnimation animation in MissionCompeleteGameObject.GetComponents<DOTweenAnimation>())
            {
                animation.DORestart(false);
            }
        }

        public void Refresh(int questid, int resulttype, string _info, Action inCallback = null)
        {
            // The callback is stored before the event check, so it still runs on close even when
            // the event is not found and nothing else is drawn.
            this._callback = inCallback;
            baseEvent _event = ManagerData.GameData.GetEvent(questid);
            // An event with ID 0 counts as not found: the panel keeps what it showed before, and
            // the tween is not restarted.
            if (_event.ID != 0)
            {
                // The mission supplies the quest icon and the name used in the completion text.
                // resulttype 2 switches it from the event's finished-mission ID to its mix-mission
                // ID.
                baseMission mission = ManagerData.GameData.GetMission(_event.MarkFinishedMissionID);
                if (resulttype == 2)
                {
                    mission = ManagerData.GameData.GetMission(_event.MixMissionID);
                }
                // Lock status "2" shows the lock icon instead of the quest icon, and further down
                // it selects the lock-complete message. Any other status loads the mission's icon
                // into QuestIconImage asynchronously.
                if (_event.LockEventStatus.Equals("2"))
                {
                    UIHelper.SetActive(LockQuestIconImage, true);
                    UIHelper.SetActive(QuestIconImage, false);
                }
                else
                {
                    UIHelper.SetActive(LockQuestIconImage, false);
                    UIHelper.SetActive(QuestIconImage, true);
                    ManagerBundle.GameBundle.GetSpriteAsync(mission.IconID, E_BundleKind.Icon_Characters, QuestIconImage, true);
                }
                // Types 0 and 2 show the gift, and type 1 shows the caller's _info text instead.
                // Any other value leaves the reward widgets as they were before this call.
                switch (resulttype)
                {
                    case 0:
                    case 2:
                        UIHelper.SetActive(RewardDataInfoText, false);
                        UIHelper.SetActive(RewardInfoText, true);
                        if (_event.GiftKind == E_OwnerKind.None)
                        {
                            UIHelper.SetActive(RewardIconGamobject, false);
                            UIHelper.SetActive(RewardCommonIconImage, false);
                        }
                        else
                        {
                            UIHelper.SetActive(RewardIconStarUi, true);
                            UIHelper.SetActive(RewardAttrIcon, true);
                            // Item, material, equip, mix and character gifts fill RewardIconImage
                            // with name and, except for characters, stars and attribute. Coin,
                            // crystal, creative point and biscuit gifts show only a fixed sprite
                            // in RewardCommonIconImage and a count. Each kind loads its sprite
                            // from its own bundle kind.
                            switch (_event.GiftKind)
                            {
                                case E_OwnerKind.Item:
                                {
                                    UIHelper.SetActive(RewardIconGamobject, true);
                                    UIHelper.SetActive(RewardCommonIconImage, false);
                                    baseItem item = ManagerData.GameData.GetItem(_event.GiftID);
                                    // Sprite loads are asynchronous, so the icon can appear after
                                    // the texts on the panel are already set.
                                    ManagerBundle.GameBundle.GetSpriteAsync(item.IconID, E_BundleKind.Icon_Items, RewardIconImage, true);
                                    this.RewardIconStarUi.SetStar(item.Star);
                                    UIHelper.SetText(RewardNameText, item.Name);
                                    UIHelper.SetEnum(RewardAttrIcon, (int) item.Property);
                                    // The count is shown only when it is above one: GiftCount 3
                                    // gives "X3", while a single item hides the text. Materials
                                    // follow the same rule.
                                    if (_event.GiftCount > 1)
                                    {
                                        UIHelper.SetText(RewardInfoText, "X" + _event.GiftCount.ToString());
                                    }
                                    else
                                    {
                                        UIHelper.SetActive(RewardInfoText, false);
                                    }
                                    break;
                                }
                                case E_OwnerKind.Material:
                                {
                                    UIHelper.SetActive(RewardIconGamobject, true);
                                    UIHelper.SetActive(RewardCommonIconImage, false);
                                    baseMaterial material = ManagerData.GameData.GetMaterial(_event.GiftID);
                                    ManagerBundle.GameBundle.GetSpriteAsync(material.IconID, E_BundleKind.Icon_Materials, RewardIconImage, true);
                                    this.RewardIconStarUi.SetStar(material.Star);
                                    UIHelper.SetText(RewardNameText, material.Name);
                                    UIHelper.SetEnum(RewardAttrIcon, (int) material.Property);
                                    if (_event.GiftCount > 1)
                                    {
                                        UIHelper.SetText(RewardInfoText, "X" + _event.GiftCount.ToString());
                                    }
                                    else
                                    {
                                        UIHelper.SetActive(RewardInfoText, false);
                                    }
                                    break;
                                }
                                // Equipment never shows a count, so RewardInfoText is cleared and
                                // hidden.
                                case E_OwnerKind.Equip:
                                {
                                    UIHelper.SetActive(RewardIconGamobject, true);
                                    UIHelper.SetActive(RewardCommonIconImage, false);
                                    baseEquip equip = ManagerData.GameData.GetEquip(_event.GiftID);
                                    ManagerBundle.GameBundle.GetSpriteAsync(equip.IconID, E_BundleKind.Icon_Equips, RewardIconImage, true);
                                    this.RewardIconStarUi.SetStar(equip.Star);
                                    UIHelper.SetText(RewardNameText, equip.Name);
                                    UIHelper.SetEnum(RewardAttrIcon, (int) equip.Property);
                                    UIHelper.SetText(RewardInfoText, string.Empty);
                                    UIHelper.SetActive(RewardInfoText, false);
                                    break;
                                }
                                // Currency-like gifts always show the count, including "X1", next
                                // to a fixed sprite named in the code.
                                case E_OwnerKind.Coin:
                                    UIHelper.SetActive(RewardIconGamobject, false);
                                    UIHelper.SetActive(RewardCommonIconImage, true);
                                    ManagerBundle.GameBundle.GetSpriteAsync("UI_Money_03", E_BundleKind.Shops, RewardCommonIconImage, true);
                                    UIHelper.SetText(RewardInfoText, "X" + _event.GiftCount.ToString());
                                    break;

                                case E_OwnerKind.Crystal:
                                    UIHelper.SetActive(RewardIconGamobject, false);
                                    UIHelper.SetActive(RewardCommonIconImage, true);
                                    ManagerBundle.GameBundle.GetSpriteAsync("UI_Diamond_04", E_BundleKind.Shops, RewardCommonIconImage, true);
                                    UIHelper.SetText(RewardInfoText, "X" + _event.GiftCount.ToString());
                                    break;

                                case E_OwnerKind.CreativePoint:
                                    UIHelper.SetActive(RewardIconGamobject, false);
                                    UIHelper.SetActive(RewardCommonIconImage, true);
                                    ManagerBundle.GameBundle.GetSpriteAsync("UI_Point", E_BundleKind.Icon_Others, RewardCommonIconImage, true);
                                    UIHelper.SetText(RewardInfoText, "X" + _event.GiftCount.ToString());
                                    break;

                                case E_OwnerKind.Biscuit:
                                    UIHelper.SetActive(RewardIconGamobject, false);
                                    UIHelper.SetActive(RewardCommonIconImage, true);
                                    ManagerBundle.GameBundle.GetSpriteAsync("UI_Power_L", E_BundleKind.Icon_Others, RewardCommonIconImage, true);
                                    UIHelper.SetText(RewardInfoText, "X" + _event.GiftCount.ToString());
                                    break;

                                case E_OwnerKind.MixList:
                                {
                                    UIHelper.SetActive(RewardIconGamobject, true);
                                    UIHelper.SetActive(RewardCommonIconImage, false);
                                    baseMix mix = ManagerData.GameData.GetMix(_event.GiftID);
                                    // A mix gift is shown as the item made by the mix's first
                                    // finished entry, so the mix must list at least one finished
                                    // entry.
                                    baseItem mixItem = ManagerData.GameData.GetItem(mix.Finisheds[0].DataID);
                                    ManagerBundle.GameBundle.GetSpriteAsync(mixItem.IconID, E_BundleKind.Icon_Items, RewardIconImage, true);
                                    this.RewardIconStarUi.SetStar(mixItem.Star);
                                    UIHelper.SetText(RewardNameText, mixItem.Name);
                                    UIHelper.SetEnum(RewardAttrIcon, (int) mixItem.Property);
                                    // Instead of a count, the info text becomes the localized
                                    // mix-list message wrapped in a rich-text color tag.
                                    UIHelper.SetText(RewardInfoText, "<color=#00ff00>" + ManagerData.GameData.GetMessage("QuestResultPanel_GetRewardMixList") + "</color>");
                                    break;
                                }
                                case E_OwnerKind.Character:
                                {
                                    UIHelper.SetActive(RewardIconGamobject, true);
                                    UIHelper.SetActive(RewardCommonIconImage, false);
                                    baseCharacter character = ManagerData.GameData.GetCharacter(_event.GiftID);
                                    ManagerBundle.GameBundle.GetSpriteAsync(character.IconID, E_BundleKind.Icon_Characters, RewardIconImage, true);
                                    // Characters have no star or attribute; these widgets are
                                    // hidden here and shown again before the switch for other rewards.
                                    UIHelper.SetActive(RewardIconStarUi, false);
                                    UIHelper.SetActive(RewardAttrIcon, false);
                                    UIHelper.SetText(RewardNameText, character.Name);
                                    UIHelper.SetActive(RewardInfoText, false);
                                    break;
                                }
                            }
                        }
                        break;

                    // Type 1 hides both reward icon holders and RewardInfoText, and puts the
                    // caller's _info string into RewardDataInfoText.
                    case 1:
                        UIHelper.SetActive(RewardDataInfoText, true);
                        UIHelper.SetActive(RewardIconGamobject, false);
                        UIHelper.SetActive(RewardCommonIconImage, false);
                        UIHelper.SetActive(RewardInfoText, false);
                        UIHelper.SetText(RewardDataInfoText, _info);
                        break;
                }
                // This runs after the switch, so the visibility it sets for RewardInfoText and
                // RewardDataInfoText replaces what the gift case chose. With no gift, the mission
                // line goes into RewardDataInfoText and QuestCompleteInfo is hidden. With a gift,
                // the line goes into QuestCompleteInfo and the reward text stays visible. The
                // mission-complete image is hidden only for type 2.
                if (resulttype == 2)
                {
                    UIHelper.SetActive(MissionCompeleteImage, false);
                    if (_event.GiftKind == E_OwnerKind.None)
                    {
                        UIHelper.SetActive(RewardInfoText, false);
                        UIHelper.SetActive(RewardDataInfoText, true);
                        UIHelper.SetActive(QuestCompleteInfo, false);
                        UIHelper.SetText(RewardDataInfoText, "<color=#ff0000><b>" + mission.Name + "</b> </color>" + ManagerData.GameData.GetMessage("QuestResultPanel_UpdateMissionInfo"));
                    }
                    else
                    {
                        UIHelper.SetActive(RewardInfoText, true);
                        UIHelper.SetActive(RewardDataInfoText, false);
                        UIHelper.SetActive(QuestCompleteInfo, true);
                        UIHelper.SetText(QuestCompleteInfo, "<color=#ff0000><b>" + mission.Name + "</b> </color>" + ManagerData.GameData.GetMessage("QuestResultPanel_UpdateMissionInfo"));
                    }
                }
                else if (_event.LockEventStatus.Equals("2"))
                {
                    // For types other than 2, the lock status picks between the lock-complete and
                    // quest-complete messages. Both put the mission name in bold, colored rich
                    // text before a localized string, and both show the mission-complete image.
                    UIHelper.SetActive(QuestCompleteInfo, true);
                    UIHelper.SetActive(MissionCompeleteImage, true);
                    UIHelper.SetText(QuestCompleteInfo, "<color=#ff0000><b>" + mission.Name + "</b> </color>" + ManagerData.GameData.GetMessage("QuestResultPanel_LockQuestComplete"));
                }
                else
                {
                    UIHelper.SetActive(QuestCompleteInfo, true);
                    UIHelper.SetActive(MissionCompeleteImage, true);
                    UIHelper.SetText(QuestCompleteInfo, "<color=#ff0000><b>" + mission.Name + "</b> </color>" + ManagerData.GameData.GetMessage("QuestResultPanel_QuestCompleteInfo"));
                }
                // Restarted on every Refresh that finds its event, so the tween replays even if
                // the panel is already open.
                this.tweencontrol.DORestart(false);
            }
        }

        public void OnButtonCloseClicked()
        {
            this.OnClosePanel();
        }

        private void OnClosePanel()
        {
            // The panel is closed before the callback runs, so anything the callback opens comes
            // after ClosePanel has returned.
            base.ClosePanel(null);
            if (this._callback != null)
            {
                this._callback();
            }
        }
    }
}
