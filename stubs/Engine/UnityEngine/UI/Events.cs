// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): listeners added at run time really run on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1 }

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() { calls.Clear(); }

        /// <summary>Listeners wired in the editor live in the prefabs, which are not here: there is none to switch.</summary>
        public void SetPersistentListenerState(int index, UnityEventCallState state) { }
    }

    /// <summary>Invoke runs the listeners present when it starts (as Unity does), so a listener may remove or add listeners.</summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (Delegate d in calls.ToArray()) ((UnityAction)d)(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}
