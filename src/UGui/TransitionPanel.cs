/*
 * Plays an Enter or Leave animator state and waits for it to finish through a coroutine. After an
 * Enter the panel closes; after a Leave it hides MapPanel if one is open and stays up.
 */
using UnityEngine;
using System.Collections;

namespace UGui
{
	public class TransitionPanel : BaseUiPanel
	{
		public const string Name = "UGuiPrefabs/TransitionPanel";

		public Animator TransitionAnimator;

		public string EnterState = "Enter";

		public string LeaveState = "Leave";

		public override void AfterOtherPanelShow()
		{
			// Moving to the last sibling and resorting keeps this panel drawn above any panel
			// shown after it.
			transform.SetAsLastSibling();

			CanvasControl.Instance.ResortingPanel();
		}

		protected IEnumerator ProcessPlayAnimation(bool inLeave, System.Action<bool> inAction)
		{
			TransitionAnimator.Play((inLeave) ? LeaveState : EnterState);
			// The callback runs only after AnimatorHelper reports the animation has ended.
			yield return StartCoroutine(Util.AnimatorHelper.WaitAnimationEnd(TransitionAnimator));

			if (inAction != null)
			{
				inAction(inLeave);
			}
		}

		public IEnumerator ProcessPlayTransition(bool inLeave, System.Action inAction = null)
		{
			TransitionAnimator.Play((inLeave) ? LeaveState : EnterState);
			yield return StartCoroutine(Util.AnimatorHelper.WaitAnimationEnd(TransitionAnimator));

			if (inAction != null)
			{
				inAction();
			}

			// An optional caller action runs first, then the same close-or-hide step as
			// PlayTransition.
			if (inLeave == false)
			{
				ClosePanel();
			}
			else
			{
				MapPanel mapPanel = CanvasControl.Instance.FindPanel<MapPanel>();
				if (mapPanel != null)
				{
					mapPanel.gameObject.SetActive(false);
				}
			}
		}

		public void PlayTransition(bool inLeave)
		{
			// Fire-and-forget variant; callers cannot wait for it, unlike ProcessPlayTransition.
			StartCoroutine(ProcessPlayAnimation(inLeave, (bool isLeavel) =>
			{
				if (isLeavel == false)
				{
					ClosePanel();
				}
				else
				{
					MapPanel mapPanel = CanvasControl.Instance.FindPanel<MapPanel>();
					if (mapPanel != null)
					{
						mapPanel.gameObject.SetActive(false);
					}
				}
			}));
		}
	}
}
