using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// The main (visual-novel) talk: one line at a time with the speaker's name and portrait on the
    /// line's seat; each tap goes to the next line, and the tap after the last line ends the talk.
    /// </summary>
    public class TalkNormalUI : MonoBehaviour
    {
        public Text NameText;
        public Text TalkText;
        public Image LeftImage;
        public Image RightImage;
        public Image MidImage;

        private baseConversation talk;
        private int lineIndex;
        private Action onEnd;

        void OnDestroy()
        {
            onEnd = null;
        }

        public void Play(baseConversation inTalk, Action inCallback)
        {
            talk = inTalk;
            onEnd = inCallback;
            lineIndex = 0;
            ShowLine();
        }

        /// <summary>
        /// The tap on the talk window. Taps when no talk is playing do nothing.
        /// </summary>
        public void OnNextClick()
        {
            if (onEnd == null)
                return;
            UIAudioHelper.Play(eAudioType.Enter);
            lineIndex++;
            ShowLine();
        }

        void ShowLine()
        {
            if (talk.Talks == null || lineIndex >= talk.Talks.Count)
            {
                Action callback = onEnd;
                onEnd = null;
                if (callback != null) callback();
                return;
            }

            baseTalk line = talk.Talks[lineIndex];
            UIHelper.SetText(NameText, line.CharacterName);
            UIHelper.SetText(TalkText, line.ShowText);

            // The portrait is the line's facial sprite, or the character's own when none is set.
            string face = string.IsNullOrEmpty(line.Facial) ? line.CharacterID.ToString() : line.Facial;
            bool left = line.Seat == E_Seat.Left || line.Seat == E_Seat.Both;
            bool right = line.Seat == E_Seat.Right || line.Seat == E_Seat.Both;
            SetPortrait(LeftImage, left, face);
            SetPortrait(RightImage, right, face);
            SetPortrait(MidImage, line.Seat == E_Seat.Mid, face);
        }

        static void SetPortrait(Image inImage, bool bShow, string inFace)
        {
            UIHelper.SetActive(inImage, bShow);
            if (bShow && inImage != null)
                ManagerBundle.GameBundle.GetSpriteAsync(inFace, E_BundleKind.Characters, inImage, true);
        }
    }
}
