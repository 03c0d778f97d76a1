/*
 * Tracks UI elements that depend on finished game events. Each BaseEventListener registers with
 * the EventWatcher framework on Awake and refreshes itself on Start. When the framework raises
 * RefreshEventFlags, the watcher tells every registered listener to refresh again, passing true
 * when the event is done or the bypass is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ZalviMex
{
    public abstract class BaseEventListener : MonoBehaviour
    {
        public int EventId;

        void Awake()
        {
            // The subclass hook runs before registration.
            OnAwake();
            Util.FrameworkManager.GetFramework<EventWatcher>().Register(this);
        }

        protected virtual void OnAwake()
        {
        }

        void OnDestroy()
        {
            Util.FrameworkManager.GetFramework<EventWatcher>().Unregister(this);
        }

        void Start()
        {
            OnStart();
            OnEventRefreshed();
        }

        protected virtual void OnStart()
        {
        }

        public void OnEventRefreshed()
        {
            // Listeners without a positive EventId never refresh.
            if (EventId <= 0)
            {
                return;
            }

            EventRefresh(EventWatcher.EventLockBypass || Util.EventHelper.CheckEventHasDone(EventId));
        }

        public virtual void EventRefresh(bool inEventFinished)
        {
        }
    }

    public class EventWatcher : Util.Framework
    {
        public const string EventRefreshEventFlags = "RefreshEventFlags";
        public const string EventLockBypassKey = "EventLockBypass";

        private List<BaseEventListener> _listeners = new List<BaseEventListener>();

        /// <summary>
        /// -1 means PlayerPrefs has not been read yet. The value is cached after the first read, so
        /// later changes to the stored key are not seen.
        /// </summary>
        public static int _eventLockBypass = -1;
        public static bool EventLockBypass
        {
            get
            {
                if (_eventLockBypass < 0)
                {
                    _eventLockBypass = PlayerPrefs.GetInt(EventLockBypassKey, 0);
                }
                // Only a stored 1 enables the bypass.
                return _eventLockBypass == 1;
            }
        }

        void Awake()
        {
            Util.FrameworkManager.Instance.RegisterEvent(EventRefreshEventFlags, this,OnEventRefreshed);
        }

        void OnDestroy()
        {
            Util.FrameworkManager.Instance.UnRegisterEvent(EventRefreshEventFlags,this);
        }

        void OnEventRefreshed(string inEvent, object data)
        {
            // Iterates a copy, so listeners may register or unregister during the callbacks.
            foreach (var listener in _listeners.ToList())
            {
                listener.OnEventRefreshed();
            }
        }

        public void Register(BaseEventListener inListener)
        {
            if (inListener == null)
            {
                return;
            }
            // Duplicates and null are ignored.
            if (_listeners.Contains(inListener))
            {
                return;
            }
            _listeners.Add(inListener);
        }

        public void Unregister(BaseEventListener inListener)
        {
            if (inListener == null)
            {
                return;
            }
            _listeners.Remove(inListener);
        }
    }
}
