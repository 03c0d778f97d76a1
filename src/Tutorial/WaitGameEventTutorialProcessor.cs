/*
 * Holds a tutorial step open until a named game event arrives. It shows the default panel, then
 * registers Finished with the TutorialManager under this step's flag and event name. When no event
 * name is set, it finishes at once.
 */
using UnityEngine;
using Util;

namespace Tutorial
{
    public class WaitGameEventTutorialProcessor : BaseTutorialProcessor
    {
        public WaitGameEventTutorialProcessor(E_TutorialFlag inFlag, TutorialTableData inData)
            : base(inFlag, inData)
        {

        }

        public override void Execute(System.Action<E_TutorialFlag> inFinishedCallback)
        {
            base.Execute(inFinishedCallback);
            DefaultTutorialPanel();

            if (!string.IsNullOrEmpty(_data.GameEvent))
            {
                Debug.Log("Wait Game Event:[" + _data.GameEvent + "]");
                FrameworkManager.GetFramework<TutorialManager>().RegisterGameEvent(Flag, _data.GameEvent, Finished);
            }
            else
            {
                Debug.Log("Receive Event:[" + _data.GameEvent + "]");
                Finished();
            }
        }
    }
}
