/*
 * Locks a button until a game event is finished. On Awake it mutes the button's first
 * inspector-assigned listener and routes clicks to OnClicked. While locked, a click shows which
 * battle is needed; once unlocked, a click re-enables the original listener and fires it.
 * EventRefresh also greys out, pauses tweens and hides objects while locked, and shows a
 * first-time effect until the first unlocked click.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UGui;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Util;
using MessageBox = UGui.MessageBox;

namespace ZalviMex
{
    public class EventLockerUI : BaseEventListener
    {
        public string UniqueKey;
        public Image ImageLocker;
        public Button ButtonTarget;
        public ParticleSystem FirstTimeEffect;
        public ImageMaterialSwapRecursive ControlBlackWhite;
        public List<DOTweenAnimation> ControlDoTweens;
        public List<GameObject> ControlObjects;

        public bool Locked { get; protected set; }

        public string FirstTimeKey
        {
            get
            {
                // With UniqueKey "Shop", the key is EventLock_Shop_FirstTime.
                return string.Concat("EventLock_", UniqueKey, "_FirstTime");
            }
        }

        public bool FirstTime
        {
            get
            {
                // An unset key means first time; after the first unlocked click it is stored as 1.
                return (PlayerPrefs.GetInt(FirstTimeKey, 0) == 0);
            }

            set
            {
                PlayerPrefs.SetInt(FirstTimeKey, (value == false) ? 1 : 0);
            }
        }

        protected override void OnAwake()
        {
            Locked = true;
            if (ButtonTarget != null)
            {
                // Assumes the button has at least one persistent listener; the one at index 0 is
                // muted.
                ButtonTarget.onClick.SetPersistentListenerState(0, UnityEventCallState.Off);
                ButtonTarget.onClick.RemoveAllListeners();
                ButtonTarget.onClick.AddListener(OnClicked);
            }
        }

        protected override void OnStart()
        {
        }

        public override void EventRefresh(bool inEventFinished)
        {
            Locked = !inEventFinished;
            UIHelper.SetActive(ImageLocker, !inEventFinished);
            // The effect shows only when unlocked and not yet clicked.
            UIHelper.SetActive(FirstTimeEffect, FirstTime && !Locked);

            RefreshControl(inEventFinished);
        }

        void RefreshControl(bool inUnlocked)
        {
            if (ControlBlackWhite != null)
            {
                ControlBlackWhite.Active = !inUnlocked;
            }
            if (ControlDoTweens != null)
            {
                foreach (var tween in ControlDoTweens)
                {
                    if (inUnlocked)
                    {
                        tween.DOPlay();
                    }
                    else
                    {
                        tween.DOPause();
                    }
                }
            }
            if (ControlObjects != null)
            {
                foreach (var controlObject in ControlObjects)
                {
                    UIHelper.SetActive(controlObject, inUnlocked);
                }
            }
        }

        public void OnClicked()
        {
            if (Locked == true)
            {
                var baseevent = ManagerData.GameData.GetEvent(EventId);
                var battle = ManagerData.GameData.GetBattle(baseevent.BattleID);
                // The message template is filled with the name of the battle tied to this event.
                var msg = string.Format(ManagerData.GameData.GetMessage("MessageBox_Need_Event"), battle.Name);
                MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, msg);
                return;
            }

            FirstTime = false;
            UIHelper.SetActive(FirstTimeEffect, false);

            if (ButtonTarget != null)
            {
                // Removing all runtime listeners also removes OnClicked, so after this click the
                // button runs its persistent target directly.
                ButtonTarget.onClick.SetPersistentListenerState(0, UnityEventCallState.EditorAndRuntime);
                ButtonTarget.onClick.RemoveAllListeners();
                ButtonTarget.onClick.Invoke();
            }
        }
    }
}
