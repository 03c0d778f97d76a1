/*
 * Runs the gacha result reveal: Refresh plays a glow effect, hides the results and close button,
 * fills one cell per reward entry, then starts DoShow. DoShow reveals the results after 1.8
 * seconds, replays their tween, and after another 0.6 seconds enables closing and sends a tutorial
 * message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;
using DG.Tweening;

namespace UGui
{
	public class GachaResultPanel : BaseUiPanel
	{
		public const string Name = "UGuiPrefabs/GachaResultPanel";
		public GridLayoutGroup GachaResultContainer;
		public GachaResultInfo GachaResultPrefab;
		public List<GachaResultInfo> GachaResultInfos;
		public DOTweenAnimation tweenanim;
		public Button CloseButton;
		public GameObject ResultPage;
		public ParticleSystem GlowPar;

		public void Refresh(JSONObject rewardinfo)
		{
			UIHelper.SetActive(GlowPar, true);
			GlowPar.Play();
			UIHelper.SetActive(CloseButton, false);
			UIHelper.SetActive(ResultPage, false);
			int rewardcount = rewardinfo.Count;
			// Cell i receives reward entry i, so the order of the reward array sets the on-screen
			// order.
			this.GachaResultInfos = GameObjectExtensions.GetComponentsInChildren<GachaResultInfo>(GachaResultContainer.gameObject, this.GachaResultPrefab, rewardcount);
			for (int i = 0; i < this.GachaResultInfos.Count; ++i) {
				this.GachaResultInfos [i].RefreshGachaData (rewardinfo [i]);
			}

			StartCoroutine (DoShow());
		}

		IEnumerator DoShow()
		{
			yield return new WaitForSeconds (1.8f);
			UIHelper.SetActive(GlowPar, false);
			UIHelper.SetActive(ResultPage, true);
			tweenanim.DORestart (false);
			yield return new WaitForSeconds (0.6f);
			// The close button stays hidden for 2.4 seconds in all, so the panel cannot be closed
			// from it mid-reveal.
			UIHelper.SetActive(CloseButton, true);
            FrameworkManager.Instance.SendMessage("TutorialGachResultDone");
		}

		public void OnButtonCloseClicked()
		{
			this.OnClosePanel();
		}

		private void OnClosePanel()
		{
			base.ClosePanel(null);
		}
	}
}
