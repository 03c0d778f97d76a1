/*
 * Popup of options for one placed toy slot. Refresh takes the slot, draws a non-interactive copy
 * of its toy and status above the panel while hiding the originals, and sets the buttons according
 * to whether the slot's toy buff is idle. Each button records a CloseType and closes the panel;
 * AfterClose then restores the originals and hands the slot and CloseType to ToyPlaceManager.
 */
using ZalviMex;
using ZalviMex.NetworkData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Util;

namespace UGui
{
	public class ToyOptionPanel : BaseUiPanel
	{
		public const string Name = "UGuiPrefabs/ToyOptionPanel";

		public enum ECloseType
		{
			None,

			Remove,

			Replace,

			Recharge,

			FinishNow,
		}

		public GameObject OptionRoot;

		public GameObject CloneRoot;

		public ToyInBase ToyClone;

		public ToyStatusUI ToyStatusClone;

		public Button ButtonRemove;

		public Button ButtonReplace;

		public Button ButtonOption;

		public Text TextRemove;

		public Text TextReplace;

		public Text TextOption;

		public Text TextCost;

		public EnumIcon EnumCost;

		public Image ImageRemoveCover;

		public Image ImageReplaceCover;


		public ToyPlaceHolder SourcePlaceHolder { get; protected set; }

		/// <summary>
		/// Reset to None on each Refresh; stays None if the panel is closed without a valid choice.
		/// </summary>
		public ECloseType CloseType { get; protected set; }


		/// <summary>
		/// Needs SourcePlaceHolder from a prior Refresh.
		/// </summary>
		public override void AfterClose()
		{
			if (ToyClone != null)
			{
				Destroy(ToyClone.gameObject);
			}
			ToyClone = null;
			ToyStatusClone = null;

			// Brings back the originals that CloneToy hid.
			SourcePlaceHolder.Toy.gameObject.SetActive(true);
			SourcePlaceHolder.ToyStatus.gameObject.SetActive(true);
			SourcePlaceHolder.Refresh();

			// ToyPlaceManager 으로 이양, 해당 슬롯 툴팁 표시할 수 있으니.
			MainGameBasePanel.Instance.ToyPlaceManager.OnToyOptionPanelClose(SourcePlaceHolder, CloseType);

			// Cleared only after the hand-off, so ToyPlaceManager still receives the slot.
			SourcePlaceHolder = null;
		}

		public void Refresh(ToyPlaceHolder inPlaceHolder)
		{
			SourcePlaceHolder = inPlaceHolder;

			// Moves the option buttons onto the slot's icon.
			OptionRoot.transform.position = SourcePlaceHolder.ImageIcon.transform.position;

			CloneToy(inPlaceHolder);

			CloseType = ECloseType.None;

			// Idle enables Remove and Replace, shows the Recharge label with the item's
			// RechargeCoin cost and icon 0; otherwise covers both buttons and shows FinishNow with
			// the slot's crystal cost and icon 1.
			bool idle = IsIdle();

			UIHelper.SetInteractable(ButtonRemove, idle);
			UIHelper.SetInteractable(ButtonReplace, idle);
			UIHelper.SetActive(ImageRemoveCover, !idle);
			UIHelper.SetActive(ImageReplaceCover, !idle);

			UIHelper.SetEnum(EnumCost, idle ? 0 : 1);
			UIHelper.SetText(TextOption, ManagerData.GameData.GetMessage(idle ? "Label_Recharge" : "Label_FinishNow"));
			UIHelper.SetText(TextCost, (idle ? SourcePlaceHolder.ShopItem.Info.RechargeCoin : ToyPlaceManager.CrystalCost(SourcePlaceHolder.Index)).ToString());
		}

		private void CloneToy(ToyPlaceHolder inPlaceHolder)
		{
			if (ToyClone != null)
			{
				Destroy(ToyClone.gameObject);
			}

			// Parenting with worldPositionStays false, then setting the world position, puts the
			// copy exactly over the original.
			ToyClone = Instantiate(inPlaceHolder.Toy.gameObject).GetComponent<ToyInBase>();
			ToyClone.gameObject.SetActive(true);
			ToyClone.transform.SetParent(CloneRoot.transform, false);
			ToyClone.transform.position = inPlaceHolder.Toy.transform.position;

			// Input is disabled on the copy so clicks reach the panel's buttons instead.
			ToyClone.ButtonToy.interactable = false;
			ToyClone.ImageToy.raycastTarget = false;
			// Copying the panel canvas's sorting layer and order makes the copy draw on the
			// panel's layer rather than the scene's.
			ToyClone.ToyCanvas.sortingLayerID = PanelCanvas.sortingLayerID;
			ToyClone.ToyCanvas.sortingOrder = PanelCanvas.sortingOrder;

			ToyStatusClone = ToyClone.GetComponentInChildren<ToyStatusUI>(true);
			ToyStatusClone.gameObject.SetActive(true);
			ToyStatusClone.ButtonStatus.interactable = false;
			// Pauses the copied collect tween so the copy stays still.
			ToyStatusClone.AniCollect.DOPause();
			Image[] images = ToyStatusClone.GetComponentsInChildren<Image>();
			foreach (Image img in images)
			{
				img.raycastTarget = false;
			}

			inPlaceHolder.Toy.gameObject.SetActive(false);
			inPlaceHolder.ToyStatus.gameObject.SetActive(false);
		}

		public bool IsIdle()
		{
			BuffData toyData = ManagerSave.Player.Buffs.GetToyBuff(SourcePlaceHolder.Index);
			// A slot with no buff data counts as idle.
			return (toyData == null || toyData.ToyStatus == E_ToyStatus.Idle);
		}

		public void OnButtonCloseClicked()
		{
			ClosePanel();
		}
		
		public void OnButtonRemoveClicked()
		{
			UIAudioHelper.Play(eAudioType.Select);
			// Idleness is checked again at click time; a busy slot closes with None.
			CloseType = IsIdle() ? ECloseType.Remove : ECloseType.None;

			OnButtonCloseClicked();
		}
		
		public void OnButtonReplaceClicked()
		{
			UIAudioHelper.Play(eAudioType.Select);
			CloseType = IsIdle() ? ECloseType.Replace : ECloseType.None;

			OnButtonCloseClicked();
		}

		public void OnButtonOptionClicked()
		{
			UIAudioHelper.Play(eAudioType.Select);
			BuffData toyData = ManagerSave.Player.Buffs.GetToyBuff(SourcePlaceHolder.Index);
			// Working takes precedence and means FinishNow; Idle means Recharge; any other status
			// closes with None.
			if (toyData != null && toyData.ToyStatus == E_ToyStatus.Working)
			{
				CloseType = ECloseType.FinishNow;
			}
			else if (IsIdle())
			{
				CloseType = ECloseType.Recharge;
			}
			else
			{
				CloseType = ECloseType.None;
			}

			OnButtonCloseClicked();
		}
	}
}
