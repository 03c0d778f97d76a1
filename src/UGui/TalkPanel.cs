/*
 * Plays one conversation at a time in either the normal view or the bubble view, picked by the
 * conversation's type, and hides the surrounding game UI while it runs. Play gives EndPlay to the
 * chosen view as its finish callback. EndPlay shows the other UI again, runs the caller's callback
 * once, clears the busy flag and hides this panel. IsPlayDialogue is static, so it is shared by
 * every instance. A Play call made while a conversation is running only invokes its own callback.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class TalkPanel : BaseUiPanel
    {
        // public //
        public const string Name = "UGuiPrefabs/TalkPanel";

        public TalkNormalUI NormalUI;
        public TalkBubbleUI BubbleUI;

        // private //
        private Action OnPlayComplete;

        /// <summary>
        /// Set in Play and cleared in EndPlay and OnDestroy, so a panel destroyed in mid-dialogue
        /// does not leave the flag stuck at true.
        /// </summary>
        public static bool IsPlayDialogue { get; protected set; }

        private void OnDestroy()
        {
            OnPlayComplete = null;
            IsPlayDialogue = false;
        }

        public void OnPanelClose()
        {
            ClosePanel();
        }

        public override void ClosePanel(Action inCallback = null)
        {
            base.ClosePanel(inCallback);
        }

        public void Play(int inTalkId, Action inCallback)
        {
            baseConversation _talk = ManagerData.GameData.GetConversation(inTalkId);
            Play(_talk, inCallback);
        }

        public void Play(baseConversation inTalk, Action inCallback = null, Transform inEventObj = null)
        {
            // Skipped talks still invoke the callback so a waiting caller moves on; inTalk itself
            // must not be null.
            if (IsPlayDialogue || inTalk.Enable == false || inTalk.ID <= 0)
            {
                if (inCallback != null) inCallback();
                return;
            }

            IsPlayDialogue = true;
            OnPlayComplete = inCallback;
            // A type that is neither MainTalk nor BubbleTalk hides both views but still goes to
            // NormalUI.Play.
            UIHelper.SetActive(NormalUI, inTalk.TType == E_TalkType.MainTalk);
            UIHelper.SetActive(BubbleUI, inTalk.TType == E_TalkType.BubbleTalk);
            if (inTalk.TType == E_TalkType.BubbleTalk)
            {
                BubbleUI.Play(inTalk, EndPlay, inEventObj);
            }
            else
            {
                NormalUI.Play(inTalk, EndPlay);
            }

            ShowOtherUI(false);
        }

        private void EndPlay()
        {
            ShowOtherUI(true);

            // The callback runs while IsPlayDialogue is still true, so a Play started from inside
            // it returns at once through the busy check.
            if (OnPlayComplete != null)
            {
                OnPlayComplete();
                OnPlayComplete = null;
            }

            IsPlayDialogue = false;
            CanvasControl.Instance.HidePanel<TalkPanel>();
        }

        private void ShowOtherUI(bool bShow)
        {
            if (ManagerUI.GameUI != null && ManagerUI.GameUI.UI_EventPanel != null)
            {
                ManagerUI.GameUI.UI_EventPanel.SetFade(!bShow); //隱藏遮罩圖
            }

            DockPanel _dock = CanvasControl.Instance.FindPanel<DockPanel>();

            if (_dock != null)
            {
                // Restoring always docks the left room, whatever was docked before.
                if (bShow)
                    _dock.ShowDock(MainGameBasePanel.EBaseRoom.Left);
                else
                    _dock.HideDock();
            }

            InspectPanel _inspect = CanvasControl.Instance.FindPanel<InspectPanel>();
            if (_inspect != null) _inspect.Show = bShow;

            GameObject Room_L = GameObject.Find("Room_L");

            if (Room_L != null)
            {
                // Each Text under Room_L, and the Image on its direct parent, is enabled or
                // disabled together with bShow.
                Text[] _items = Room_L.GetComponentsInChildren<Text>();

                foreach (Text _item in _items)
                {
                    UIHelper.SetEnable(_item, bShow);
                    UIHelper.SetEnable(_item.transform.parent.GetComponent<Image>(), bShow);
                }
            }
        }
    }
}
