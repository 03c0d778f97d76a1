using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Holds the frameworks and a named event hub between them. Created on first use and kept
    /// across scene loads; Destroy drops it with every framework, and the next use starts afresh.
    /// </summary>
    public class FrameworkManager : MonoBehaviour
    {
        private static FrameworkManager _instance;

        /// <summary>
        /// Event name -> (owner -> callback). One callback per owner and name; registering again
        /// replaces it.
        /// </summary>
        private Dictionary<string, Dictionary<object, Action<string, object>>> _events =
            new Dictionary<string, Dictionary<object, Action<string, object>>>();

        public static FrameworkManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("FrameworkManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<FrameworkManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Each framework lives on a child object, so on Destroy the frameworks get their OnDestroy
        /// while this manager is still alive to unregister from.
        /// </summary>
        public static T GetFramework<T>() where T : Framework
        {
            T framework = Instance.GetComponentInChildren<T>();
            if (framework == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                go.transform.SetParent(Instance.transform, false);
                framework = go.AddComponent<T>();
            }
            return framework;
        }

        /// <summary>
        /// Removes the manager and every framework (at the end of the frame); tutorial state, event
        /// watchers and registrations start again from scratch on next use.
        /// </summary>
        public static void Destroy()
        {
            if (_instance != null)
            {
                Destroy(_instance.gameObject);
            }
        }

        public void RegisterEvent(string inName, object inOwner, Action<string, object> inCallback)
        {
            Dictionary<object, Action<string, object>> owners;
            if (!_events.TryGetValue(inName, out owners))
            {
                _events[inName] = owners = new Dictionary<object, Action<string, object>>();
            }
            owners[inOwner] = inCallback;
        }

        public void UnRegisterEvent(string inName, object inOwner)
        {
            Dictionary<object, Action<string, object>> owners;
            if (_events.TryGetValue(inName, out owners))
            {
                owners.Remove(inOwner);
            }
        }

        /// <summary>
        /// Calls every callback registered under inName with (inName, null); a name nobody listens
        /// to is ignored.
        /// </summary>
        public new void SendMessage(string inName)
        {
            Dictionary<object, Action<string, object>> owners;
            if (_events.TryGetValue(inName, out owners))
            {
                foreach (Action<string, object> callback in owners.Values.ToList())
                {
                    callback(inName, null);
                }
            }
        }
    }
}
