/*
 * A single page tab whose "plug" animator shows it selected (In) or not (Out). Initial applies a
 * PageButtonData. SetPlug switches state at once. DoPlug switches it with animation and hands the
 * data to a callback when the animation ends, which is how MainBoardUI chains a page change.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
    public class PageButton : MonoBehaviour
    {
        public PageButtonData Data { get; private set; }

        public Image ImageBase;
        public Image ImageOutline;
        public Image ImagePage;
        public Text TextPage;
        public Animator AnimatorPlug;
        public Button Button;
        public Image HintImage;

        /// <summary>
        /// Starts false, which makes the first SetPlug(false) a no-op.
        /// </summary>
        public bool IsOn { get; protected set; }

        public Color BaseColor
        {
            get { return null == ImageBase ? Color.white : ImageBase.color; }
            set
            {
                if (null == ImageBase)
                    return;

                ImageBase.color = value;
            }
        }

        public Color OutlineColor
        {
            get { return null == ImageOutline ? Color.white : ImageOutline.color; }
            set
            {
                if (null == ImageOutline)
                    return;

                ImageOutline.color = value;
            }
        }

        /// <summary>
        /// Assumes all the images are assigned. The tab starts unplugged and with no hint.
        /// </summary>
        public void Initial(PageButtonData inData)
        {
            Data = inData;
            ImageBase.color = Data.BaseColor;
            ImageOutline.color = Data.OutlineColor;
            ImagePage.sprite = Data.SprtePage;
            SetTitle(Data.Title);
            // Does nothing when IsOn is already false.
            SetPlug(false, false);
            UIHelper.SetActive(HintImage, false);
        }

        public void SetTitle(string inTitleKey)
        {
            if (null == TextPage)
                return;

            TextPage.text = (ManagerData.GameData == null) ? inTitleKey : ManagerData.GameData.GetMessage(inTitleKey);
        }

        /// <summary>
        /// inShowAni picks the animated clip ("ToIn"/"ToOut") over the still state ("In"/"Out").
        /// </summary>
        public void SetPlug(bool inOnOff, bool inShowAni = false)
        {
            // Asking for the current state plays nothing.
            if (IsOn == inOnOff)
                return;

            string ani;

            if (inOnOff)
            {
                ani = inShowAni ? "ToIn" : "In";
            }
            else
            {
                ani = inShowAni ? "ToOut" : "Out";
            }

            AnimatorPlug.Play(ani);
            IsOn = inOnOff;
            // The selected tab cannot be clicked, so only other tabs raise clicks.
            Button.interactable = !IsOn;
        }

        /// <summary>
        /// Cancels an earlier DoPlug, so only the latest callback fires.
        /// </summary>
        public void DoPlug(bool inOnOff, Action<PageButtonData> inCallback)
        {
            // Only one plug change runs at a time.
            StopAllCoroutines();
            StartCoroutine(ProcessDoPlug(inOnOff, inCallback));
        }

        public void SetPageButtonHintActive(bool bActive)
        {
            UIHelper.SetActive(HintImage, bActive);
        }

        private IEnumerator ProcessDoPlug(bool inOnOff, Action<PageButtonData> inCallback)
        {
            SetPlug(inOnOff, true);
            // Yielding the enumerator makes Unity run it as a nested coroutine, so the callback
            // waits for the animation.
            yield return AnimatorHelper.WaitAnimationEnd(AnimatorPlug);

            if (inCallback != null)
            {
                // Passes this button's data, so the caller gets the page's title and color.
                inCallback(Data);
            }
        }
    }
}
