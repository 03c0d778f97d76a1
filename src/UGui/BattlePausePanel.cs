/*
 * A pause panel shown during a battle. Refresh reads the current battle ID from the temp cache and
 * looks up the battle. It finds the scene's GameBattleMode and fills conditions, gifts, stars and
 * background, then stops time. Closing, by the close or fight button, leads to AfterClose, which
 * restores the battle mode's stored TimeScale and notifies its view system. AfterClose uses
 * MyBattleMode, which is set only by a successful Refresh, so Refresh must come first.
 */
using UnityEngine;
using ZalviMex;
using UnityEngine.UI;
using System;

namespace UGui
{
    public class BattlePausePanel : BaseUiPanel
    {
        public const string Name = @"UGuiPrefabs/BattlePausePanel";

        public BattleGiftGrid GiftUI;
        public BattleConditionText ConditionUI;
        public Image[] StarList;
        public Image BackgroundImage;
        public Sprite DefaultBgSprite;
        /// <summary>
        /// Found in Refresh and released in OnDestroy.
        /// </summary>
        GameBattleMode MyBattleMode;
        void OnDestroy()
        {
            MyBattleMode = null;
        }
        public void OnPanelClose()
        {
            ClosePanel();
        }
        public override void ClosePanel(Action inCallback = null)
        {
            base.ClosePanel(inCallback);
        }
        public override void AfterClose()
        {
            // This restores the scale saved on the mode; the pause in Refresh set the speed to 0.
            MyBattleMode.SetTimeScale(MyBattleMode.TimeScale);
            MyBattleMode.GetViewSysmte.OnSettingPauseClick();
            base.AfterClose();
        }
        public void Refresh()
        {
            int nBattleID = ManagerTempInfo.Temp.NewBattleCache.BattleID;
            baseBattle battle = ManagerData.GameData.GetBattle(nBattleID);
            // A disabled battle logs an error and returns before MyBattleMode is found and before
            // time is paused.
            if (!battle.Enable)
            {
                Debug.LogError("PrepareMissionPage refresh failed by given ID: " + nBattleID);
                return;
            }
            MyBattleMode = UnityEngine.Object.FindObjectOfType<GameBattleMode>();

            UpdateBattleCondition(battle.BattleEndCondition, battle.ConditionValue);
            UpdateGift(battle.Gift);
            UpdateStar();

            // Reloading is skipped when the shown sprite already has this name.
            if(false == IsSameBackground(battle.Background))
            {
                SetBackground(battle.Background);
            }

            //暫停演出 (the stored TimeScale is kept for AfterClose to restore)
            MyBattleMode.SetTimeScale(0, true, false);
        }

        /// <summary>
        /// Retreat asks the battle mode to leave the battle and then plays the cancel sound.
        /// </summary>
        public void OnRefreatClick()
        {
            MyBattleMode.Confirm_Leave();
            UIAudioHelper.Play(eAudioType.Cancel);
        }

        public void OnFightClick()
        {
            ClosePanel();
        }

        bool IsSameBackground(string inBg)
        {
            // A missing image counts as the same, so SetBackground is never reached without an
            // image.
            if(BackgroundImage == null)
            {
                return true;
            }
            if(BackgroundImage.sprite == null)
            {
                return false;
            }
            return BackgroundImage.sprite.name.Equals(inBg);    
        }
        void SetBackground(string inBg)
        {
            // An empty or null name falls back to DefaultBgSprite instead of loading from the
            // bundle.
            if(false == string.IsNullOrEmpty(inBg))
            {    
                ManagerBundle.GameBundle.GetSpriteAsync(inBg, E_BundleKind.Chapters, BackgroundImage, false);
            }
            else
            {
                BackgroundImage.sprite = DefaultBgSprite;
            }
        }
        void UpdateBattleCondition(E_BattleEndCondition[] inCondition, int[] inValue)
        {
            if(ConditionUI != null)
            {
                ConditionUI.Refresh(inCondition, inValue);
            }
        }
        void UpdateGift(baseGift[] giftList)
        {
            if(GiftUI != null)
            {
                GiftUI.Refresh(giftList);
            }
        }
        void UpdateStar()
        {
            // StarList needs at least as many images as there are entries in the returned array.
            bool[] StarListBool = MyBattleMode.GetScoreKeeper.GetBattleStar();
            for (int i = 0; i < StarListBool.Length; ++i)
            {
                UIHelper.SetActive(StarList[i],StarListBool[i]);
            }
        }
    }
}
