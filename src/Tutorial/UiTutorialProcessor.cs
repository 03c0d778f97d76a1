/*
 * Shows the shared TutorialPanel for a step and lets the panel end the step through the Finished
 * callback it is given.
 */
using UnityEngine;
using UGui;
using Util;

namespace Tutorial
{
    public class UiTutorialProcessor : BaseTutorialProcessor
    {
        public UiTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData)
            : base(inFlag, inData)
        {

        }

        public override void Execute(System.Action<E_TutorialFlag> inFinishedCallback)
        {
            base.Execute(inFinishedCallback);
            TutorialPanel panel = CanvasControl.Instance.ShowPanel<TutorialPanel>("UGuiPrefabs/TutorialPanel");
            // When ShowPanel returns null, nothing in this class calls Finished.
            if (panel != null)
            {
                panel.Refresh(_data, Finished, false);
            }
        }
    }
}
