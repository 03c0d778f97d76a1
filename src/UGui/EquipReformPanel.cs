/*
 * Lists the player's equipment, keeps one item focused, and opens either the reinforce panel or
 * the evolution panel for it. Refresh rebuilds the list from the saved equipment and sorts it. It
 * then focuses FocusEquip, or the first icon if that item is not found. RefreshEquipInfo updates
 * the info view and the buttons: reinforce is enabled for items below max level, evolution for
 * items at max level. While a child panel is open, ButtonsRoot is hidden. The child's close
 * callback shows it again, then either rebuilds the list after reinforcing or plays the success
 * effects after a successful evolution. Closing runs OnCloseCallback once before the panel closes.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;




namespace UGui
{
    public class EquipReformPanel : BaseUiPanel
    {
        public new const string Name = "UGuiPrefabs/EquipReformPanel";
        public GeneralIcon IconPrefab;
        public GeneralIconListUI GeneralIconListUi;
        public SortUI SortUi;
        public EquipInfoUI EquipInfoUi;
        public GameObject ButtonsRoot;
        public Button ButtonReinforce;
        public Button ButtonEvolutions;
        public ParticleSystem IconSuccess;
        public ParticleSystem PropertySuccess;

        public Action OnCloseCallback { get; protected set; }
        public List<GeneralIcon> Icons { get { return GeneralIconListUi.Icons; } }

        public bool Result { get; protected set; }
        public GeneralIcon FocusIcon { get { return GeneralIconListUi.FocusIcon; } }

        public unitEquip OldEquip { get; protected set; }
        public unitEquip NewEquip { get; protected set; }
        public unitEquip FocusEquip { get; protected set; }

        /// <summary>
        /// Starts the EquipReform tutorial each time the panel opens. The reinforce and evolution
        /// panels check whether this tutorial has finished to decide whether coins are charged.
        /// </summary>
        public override void AfterOpen()
        {
            Util.FrameworkManager.GetFramework<TutorialManager>().StartTutorial(E_TutorialFlag.EquipReform);
        }

        public void Refresh(unitEquip inFocus, Action inCloseCallback = null)
        {
            OnCloseCallback = inCloseCallback;

            FocusEquip = inFocus;

            Refresh();

            // Scrolls to whichever icon Refresh focused, which is the first icon if inFocus was
            // not found in the list.
            GeneralIconListUi.ScrollToIcon(FocusIcon);

            if (IconSuccess != null) IconSuccess.gameObject.SetActive(false);
            UIHelper.SetActive(IconSuccess, false);
            UIHelper.SetActive(PropertySuccess, false);
        }

        public void Refresh()
        {
            List<unitEquip> equips = ManagerSave.Player.Equips;

            GeneralIconListUi.Refresh(equips);


            // SortUi is re-initialised on every rebuild, and the list is re-sorted with its
            // current option and direction.
            SortUi.Initial(ESortType.SortEquip, -1);
            SortUi.OnSortCallback = OnButtonSortClicked;
            GeneralIconListUi.Sort<unitEquip>(SortUi.CurrentOption, SortUi.SortDir);

            // Focusの設定
            if (Icons.Count > 0)
            {
                // GetIcon can return null when FocusEquip is not in the rebuilt list; the first
                // icon then takes the focus.
                var focus = GeneralIconListUi.GetIcon(FocusEquip);
                GeneralIconListUi.SetFocus(focus ?? Icons[0]);
            }

            RefreshEquipInfo();
        }

        protected void RefreshFocusIcon(unitEquip inEquip)
        {
            if (FocusIcon == null) return;
            FocusIcon.Refresh(inEquip);
            RefreshEquipInfo();
        }

        public void RefreshEquipInfo()
        {
            // When the focused icon has data, exactly one of the two buttons is enabled, chosen by
            // IsLevelMax. With no focus or no data, both are disabled.
            EquipInfoUi.Refresh(FocusIcon == null ? null : FocusIcon.EquipData);

            UIHelper.SetInteractable(ButtonReinforce, FocusIcon != null && FocusIcon.EquipData != null
                                                      && !FocusIcon.EquipData.IsLevelMax);
            UIHelper.SetInteractable(ButtonEvolutions, FocusIcon != null && FocusIcon.EquipData != null
                                                      && FocusIcon.EquipData.IsLevelMax);
        }

        public void OnIconClicked(GeneralIcon inIcon)
        {
            UIAudioHelper.Play(eAudioType.Select);

            // Selected && Already == Nothing to do
            if (FocusIcon == inIcon) return;

            GeneralIconListUi.SetFocus(inIcon);
            // Remembered so that the same item stays focused after the next full Refresh.
            FocusEquip = inIcon.EquipData;

            RefreshEquipInfo();
        }

        public void OnButtonReinforceClicked()
        {
			UIAudioHelper.Play(eAudioType.Enter);

			// Shows a notice instead of opening the panel when the focused item is already at max
			// level.
			if (FocusIcon.EquipData.IsLevelMax)
			{
				MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, ManagerData.GameData.GetMessage("Equip_Reinforce_Failed_Level"));
				return;
			}

			UIHelper.SetActive(ButtonsRoot, false);
			
			EquipReinforcePanel panel = CanvasControl.Instance.ShowPanel<EquipReinforcePanel>(EquipReinforcePanel.Name);
			// On close the list is rebuilt from the save data, because reinforcing changes the
			// item and can remove the items used as material.
			panel.Refresh(FocusIcon.EquipData.UUID, () =>
			{
				UIHelper.SetActive(ButtonsRoot, true);
				Refresh();
			});
        }

        public void OnButtonEvolutionsClicked()
        {
            UIAudioHelper.Play(eAudioType.Enter);

            // An item with no evolution targets gets a notice instead of the panel.
            if (FocusIcon.EquipData.Evolutions.Length <= 0)
            {
                MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, ManagerData.GameData.GetMessage("Equip_Evolutions_Failed_Length"));
                return;
            }

            UIHelper.SetActive(ButtonsRoot, false);

            EquipEvolutionsPanel panel = CanvasControl.Instance.ShowPanel<EquipEvolutionsPanel>(EquipEvolutionsPanel.Name);
            panel.Refresh(FocusIcon.EquipData.UUID,
                (bool inResult, unitEquip inEquip) =>
                    {
                        UIHelper.SetActive(ButtonsRoot, true);
                        // A cancel or a failed evolution only restores the buttons.
                        if (inResult == false) return;

                        // FocusIcon is read when the callback runs, not when the button was
                        // pressed.
                        StartCoroutine(ProcessEvolutaionChange(FocusIcon, inEquip));
                    }
            );
        }

        /// <summary>
        /// The focused icon and the info view are refreshed with the new item at the start, then
        /// both success effects play for two seconds while FrontMask is active.
        /// </summary>
        protected IEnumerator ProcessEvolutaionChange(GeneralIcon inIcon, unitEquip inEquip)
        {
            UIHelper.SetActive(FrontMask, true);

            // Open
            IconSuccess.transform.position = inIcon.transform.position;
            UIHelper.SetActive(IconSuccess, true);
            IconSuccess.Play();

            UIHelper.SetActive(PropertySuccess, true);
            PropertySuccess.Play();

            RefreshFocusIcon(inEquip);

            // Wait
            yield return new WaitForSeconds(2.0f);

            // Close
            IconSuccess.Stop();
            UIHelper.SetActive(IconSuccess, false);

            PropertySuccess.Stop();
            UIHelper.SetActive(PropertySuccess, false);

            UIHelper.SetActive(FrontMask, false);
        }

        public void OnButtonSortClicked(SortOption inOption, ESortDirection inDir)
        {
            GeneralIconListUi.Sort<unitEquip>(inOption, inDir);
        }

        public void OnButtonCloseClicked()
        {
            UIAudioHelper.Play(eAudioType.Cancel);

            OnClosePanel();
        }



        /// <summary>
        /// The callback runs before ClosePanel and is then cleared, so it fires only once.
        /// </summary>
        private void OnClosePanel()
        {
            if (OnCloseCallback != null)
            {
                OnCloseCallback();
            }
            OnCloseCallback = null;
            ClosePanel();
        }
     }
}
