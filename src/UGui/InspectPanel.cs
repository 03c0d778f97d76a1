/*
 * Drives the player status header: avatar, name, biscuit count with a refill countdown, and coin
 * and crystal counters. Its buttons open the character screen or other flows. Refresh pulls
 * everything from ManagerSave.Player. The countdown runs as a coroutine that
 * RefreshBiscuitCountdown restarts, and OnEnable restarts it whenever the object becomes active.
 * Other code, such as the mail row's claim callback, calls Refresh after changing saved totals.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalviMex;
using Util;
using System.Collections;

namespace UGui
{
    public class InspectPanel : BaseUiPanel
    {
        //個人檢視
        public const string Name = "UGuiPrefabs/InspectPanel";
        //Controls
        public GameObject MainRoot;
        public Image ImageHeader;
        public Text TextName;
        public Text TextBiscuit;
        public Text TextCoin;
        public Text TextCrystal;
        public CountNumberUI CountCoinUi;
        public CountNumberUI CountCrystalUi;
        public FocusEffectUI FocusEffectCoin;
        public FocusEffectUI FocusEffectCrystal;
        public FocusEffectUI FocusEffectTest;
        public ParticleSystem NewCharacterEffect;
        public GameObject CountdownRoot;
        public Text TextCountdown;
		public Text TextLabel;
		public ImageMaterialSwapRecursive BWControl;
        /// <summary>
        /// Toggles MainRoot only. The panel's own GameObject, and so its coroutine, is left as it
        /// is.
        /// </summary>
        public bool Show
        {
            get { return UIHelper.GetActive(MainRoot); }
            set { UIHelper.SetActive(MainRoot, value); }
        }

		/// <summary>
		/// The countdown restarts only while this object is active, since Unity cannot start a
		/// coroutine on an inactive object; OnEnable covers it once the object is shown again.
		/// inUpdateCount chooses between UpdateNumber and SetNumber on the counters.
		/// </summary>
		public void Refresh(bool inUpdateCount = true)
        {
            RefreshNewCharacter();
            UIHelper.SetText(TextName, ManagerSave.Player.PlayerName);
            RefreshHeader(ManagerSave.Player.PlayerSupporter);
            if (gameObject.activeSelf) { RefreshBiscuitCountdown(); }
            if (inUpdateCount) UpdateCount();
            else SetCount();
        }

        public void UpdateCount()
        {
            CountCoinUi.UpdateNumber(ManagerSave.Player.PlayerCoin);
			CountCrystalUi.UpdateNumber(ManagerSave.Player.PlayerCrystal);
        }

        public void SetCount()
        {
            CountCoinUi.SetNumber(ManagerSave.Player.PlayerCoin);
            CountCrystalUi.SetNumber(ManagerSave.Player.PlayerCrystal);
        }

        private void OnEnable()
        {
            RefreshBiscuitCountdown();
        }

        public void RefreshBiscuit()
        {
            RefreshBiscuitCountdown();
        }

        public void RefreshHeader(int inCharacterId)
        {
            baseCharacter tmpCharacter = ManagerData.GameData.GetCharacter(inCharacterId);
            ManagerBundle.GameBundle.GetSpriteAsync(tmpCharacter.IconID, E_BundleKind.Icon_Characters, ImageHeader);
        }

        public void RefreshBiscuitCountdown()
        {
            // Stopping first means repeated calls never leave two ProcessCountdown loops running.
            // It stops every coroutine on this behaviour.
            StopAllCoroutines();
            RefreshCountdown();
            if (ManagerSave.Player.IsBiscuitCountdown)
            {
                StartCoroutine(ProcessCountdown());
            }
        }

        protected void RefreshCountdown()
        {
            // Shows current over maximum biscuits, e.g. "3/5".
            UIHelper.SetText(TextBiscuit, string.Format("{0}/{1}", ManagerSave.Player.PlayerBiscuit, ManagerSave.Player.MixBiscuit));
            UIHelper.SetActive(CountdownRoot, ManagerSave.Player.IsBiscuitCountdown);
            UIHelper.SetText(TextCountdown, ManagerSave.Player.BiscuitCountdownString);
        }

        protected IEnumerator ProcessCountdown()
        {
            // Redraws once a second while the countdown lasts. When it ends, CheckBicket runs only
            // if the main tutorial is finished, and a last redraw shows the ended state with the
            // countdown root hidden.
            while (ManagerSave.Player.IsBiscuitCountdown)
            {
                RefreshCountdown();
                yield return new WaitForSeconds(1.0f);
            }
            TutorialManager tutorial = FrameworkManager.GetFramework<TutorialManager>();
            if (tutorial.IsTutorialFinished(E_TutorialFlag.Main))
            {
                ManagerMain.GameMain.CheckBicket();
            }
            RefreshCountdown();
        }

        public void OnButtonHeadClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
			UnityEngine.Debug.Log("Inspect Head Clicked");
			// Character info is gated by the tutorial. When it is not allowed, the click does
			// nothing beyond the sound and the log.
			if (!TutorialManager.CanShowCharacterInfo())
			{
				return;
			}
			// Clearing the new characters before opening the panel turns off the new-character
			// effect.
			if (ManagerSave.Player.NewCharacters.Count > 0)
            {
                ManagerSave.Player.ClearNewCharacter();
                RefreshNewCharacter();
            }
            CharacterInfoPanel characterInfoPanel = CanvasControl.Instance.ShowPanel<CharacterInfoPanel>("UGuiPrefabs/CharacterInfoPanel");
            characterInfoPanel.SetDefaultPage((int)CharacterInfoPanel.ECharacterInfoPage.TeamUp);
        }

        public void OnButtionBiscuitClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            ZalviMex.CostCrystalHelper.BuyBattery();
        }

        public void OnButtonCoinClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            MessageBoxHelper.ShowWorking();
        }

        public void OnButtonCrystalClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);
            MessageBoxHelper.ShowWorking();
        }

        public void OnTestClicked()
        {
            // Converts the mouse position to world space through the canvas's world camera so the
            // effect plays at the pointer. This needs a canvas that has a world camera.
            Vector2 position = Input.mousePosition;
            Vector2 worldPosition = CanvasControl.Instance.Canvas.worldCamera.ScreenToWorldPoint(position);
            FocusEffectTest.Play(worldPosition);
        }

        public void RefreshNewCharacter()
        {
            // The effect shows while any new character is pending. BWControl is active while
            // character info is locked, and the label shows only once it is unlocked.
            UIHelper.SetActive(NewCharacterEffect, ManagerSave.Player.NewCharacters.Count > 0);

			bool isCharacterUnlocked = TutorialManager.CanShowCharacterInfo();
			BWControl.Active = !isCharacterUnlocked;
			UIHelper.SetActive(TextLabel, isCharacterUnlocked);
        }
    }
}
