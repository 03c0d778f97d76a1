/*
 * A tutorial step that shows the default tutorial panel and then finishes immediately inside
 * Execute.
 */
using UnityEngine;
using UGui;
using Util;

namespace Tutorial
{
    public class WaitTutorialProcessor : BaseTutorialProcessor
    {
        public WaitTutorialProcessor(E_TutorialFlag inFlag,TutorialTableData inData)
            :base(inFlag,inData)
        {

        }

        public override void Execute(System.Action<E_TutorialFlag> inFinishedCallback)
        {
            base.Execute(inFinishedCallback);
            DefaultTutorialPanel();
            Finished();
        }
    }
}
