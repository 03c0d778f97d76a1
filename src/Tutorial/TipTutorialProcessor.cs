/*
 * Shows a tutorial tip on the shared TutorialPanel and ends the step only after hiding it. Execute
 * blocks the panel button for 1.5 seconds, and Finished hides the tip and waits 0.5 seconds before
 * calling the base Finished.
 */
using UnityEngine;
using UGui;
using Util;

namespace Tutorial
{
    public class TipTutorialProcessor : BaseTutorialProcessor
    {
        public TipTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData)
            : base(inFlag, inData)
        {

        }

        public override void Execute(System.Action<E_TutorialFlag> inFinishedCallback)
        {
            base.Execute(inFinishedCallback);
            TutorialPanel panel = CanvasControl.Instance.ShowPanel<TutorialPanel>("UGuiPrefabs/TutorialPanel");
            if (panel != null)
            {
                panel.Refresh(_data, Finished, false);
                panel.ShowTip(_data.IntParam, 0.5f);
                // The button stays disabled until the 1.5-second wait below ends, so the step
                // cannot be advanced through it before then.
                panel.PanelButton.interactable = false;
                FrameworkManager.GetFramework<TutorialManager>().WaitTime(1.50f, () =>
                {
                    panel.PanelButton.interactable = true;
                });
            }
        }

        protected override void Finished()
        {
            TutorialPanel panel = CanvasControl.Instance.FindPanel<TutorialPanel>();
            if (panel != null)
            {
                panel.HideTip(0.5f);
            }
            // This wait runs even when no panel is found, and it uses the same 0.5 length that was
            // given to HideTip.
            FrameworkManager.GetFramework<TutorialManager>().WaitTime(0.5f, () =>
            {
                base.Finished();
            });
        }
    }
}
