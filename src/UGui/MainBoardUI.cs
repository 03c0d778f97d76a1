/*
 * Controls a tabbed board with a row of page buttons. Initial builds the buttons from
 * MainBoardInitialData. A click starts a chain: the clicked button plays its plug-in animation,
 * then ProcessChangePage plays the "ChangePage" animation. Animation events from that clip apply
 * the new title (OnChagnePageTitleFadeEvent) and then the new color and page
 * (OnChangePageShakeFinished). _toPageIndex carries the target page between the click and that
 * last event. SetPage is the instant path with no animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalviMex;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UGui
{
    /// <summary>
    /// Makes Awake run in the editor too, which is why SetTitle allows for a missing GameData.
    /// </summary>
    [ExecuteInEditMode]
    public class MainBoardUI : MonoBehaviour
    {
        public Image ImageBase;
        public Image ImageOutline;
        public Image ImagePageChange;
        public Text TextTitle;
        public Animator AniamtorChanagePage;

        public PageButton PageButtonPrefab;
        public GridLayoutGroup PageButtonRoot;
        public Button ButtonTutorial;

        public List<PageButton> PageButtons { get; protected set; }

        public System.Action<int> OnPageChangedCallback;

        public System.Action OnPanelCloseCallback;

        public System.Action<string> OnTitleChangedCallback;

        public int PageButtonCount { get { return null == PageButtons ? 0 : PageButtons.Count; } }

        public bool PageUseable { get { return PageButtonCount > 0; } }

        /// <summary>
        /// Updated only by ShowPage and SetPage, so during an animated change it still holds the
        /// old page.
        /// </summary>
        public int CurrentPageIndex;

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
        /// Target page for a pending animated change. -1 means none is pending.
        /// </summary>
        private int _toPageIndex;

        private string _newTitle;
        private Color _newColor;

        private string _pageButtonName = string.Empty;

        private void Awake()
        {
            // Caches the prefab's name so the buttons it creates can be named after it.
            _pageButtonName = PageButtonPrefab != null ? PageButtonPrefab.name : string.Empty;

            // Keeps the page-change animator off until a change plays, so it cannot move the board
            // at rest.
            if(AniamtorChanagePage != null)
                AniamtorChanagePage.enabled = false;
        }

        /// <summary>
        /// Assumes ImageBase is assigned, unlike the null-checked BaseColor property.
        /// </summary>
        public void Initial(MainBoardInitialData inInitialData)
        {
            ImageBase.color = inInitialData.BaseColor;
            InitalPageButtons(inInitialData);
            UIHelper.SetText(TextTitle, ManagerData.GameData.GetMessage(inInitialData.TitleKey));
        }

        public void InitalPageButtons(MainBoardInitialData inInitialData)
        {
            // Cleans the data first, so the count below excludes null entries.
            inInitialData.CheckData();

            int pageButtonCount = inInitialData.PageButtonData.Count; ;

            // The loop below indexes PageButtons up to pageButtonCount, so it relies on getting at
            // least that many.
            PageButtons = PageButtonRoot.gameObject.GetComponentsInChildren(PageButtonPrefab, pageButtonCount);

            for (int i = 0; i < pageButtonCount; ++i)
            {
                PageButton button = PageButtons[i];
                PageButtonData data = inInitialData.PageButtonData[i];
                // Names the buttons by position, for example "Prefab_0", "Prefab_1".
                button.name = _pageButtonName + "_" + i;
                button.Initial(data);
                // PageButton.Initial's SetPlug(false) returns early while IsOn is already false,
                // so the Out state is played directly here.
                button.AnimatorPlug.Play("Out");
            }

            // Hidden until a page that asks for the tutorial button is clicked.
            UIHelper.SetActive(ButtonTutorial, false);
        }

        public void DoChangePage(string inNewTitle, Color inNewColor)
        {
            StartCoroutine(ProcessChangePage(inNewTitle, inNewColor));
        }

        /// <summary>
        /// The title and color are stored here and applied later by the clip's animation events,
        /// not by this coroutine.
        /// </summary>
        private IEnumerator ProcessChangePage(string inNewTitle, Color inNewColor)
        {
            AniamtorChanagePage.enabled = true;
            // The overlay takes the new page color at once, while the board's own color waits for
            // the shake event.
            ImagePageChange.color = inNewColor;
            _newTitle = inNewTitle;
            _newColor = inNewColor;
            AniamtorChanagePage.Play("ChangePage");
            yield return StartCoroutine(AnimatorHelper.WaitAnimationEnd(AniamtorChanagePage));
            // Turns the animator off again after the clip, as in Awake.
            AniamtorChanagePage.enabled = false;
        }

        /// <summary>
        /// Page Change Title Fade Animation Event
        /// </summary>
        public void OnChagnePageTitleFadeEvent()
        {
            // Shows the stored title at the moment the fade event fires, then passes the localized
            // text to listeners.
            SetTitle(_newTitle);

            if (OnTitleChangedCallback != null)
            {
                OnTitleChangedCallback(UIHelper.GetText(TextTitle));
            }
        }

        /// <summary>
        /// Page Change Shake Animation Event
        /// </summary>
        public void OnChangePageShakeFinished()
        {
            // The board color changes only once the shake event fires.
            BaseColor = _newColor;

            // Skips the page switch when no click is pending, for example if the clip's events
            // fire after SetPage.
            if (_toPageIndex >= 0)
            {
                ShowPage(_toPageIndex);
            }
        }

        /// <summary>
        /// Event target for the end of the clip. Nothing is done here.
        /// </summary>
        public void OnChangePageFinished()
        {

        }

        public void OnPageButtonClicked(PageButton inButton)
        {
            // Clicking the page that is already active does nothing.
            if (inButton.IsOn)
                return;
            UIAudioHelper.Play(eAudioType.Enter);
            // FindIndex gives -1 for a button not in the list, and OnChangePageShakeFinished then
            // skips ShowPage.
            _toPageIndex = PageButtonToIndex(inButton);

            UIHelper.SetActive(ButtonTutorial, inButton.Data.ShowTutorialButton);

            // Only the clicked button chains into the board animation. The others just animate
            // out.
            foreach (PageButton pagebutton in PageButtons)
            {
                if (pagebutton == inButton)
                {
                    pagebutton.DoPlug(true, (inData) =>
                    {
                        DoChangePage(inData.Title, inData.BaseColor);
                    });
                }
                else
                {
                    pagebutton.SetPlug(false, true);
                }
            }
        }

        private int PageButtonToIndex(PageButton inButton)
        {
            // Matches by reference, so the result is the button's position in the list.
            return PageButtons.FindIndex(x => x == inButton);
        }

        /// <summary>
        /// Clears the pending target before raising OnPageChangedCallback.
        /// </summary>
        public void ShowPage(int inPageIndex)
        {
            _toPageIndex = -1;
            CurrentPageIndex = inPageIndex;


            if (OnPageChangedCallback != null)
            {
                OnPageChangedCallback(inPageIndex);
            }
        }

        /// <summary>
        /// Jumps straight to a page: the selected button plugs in without animation, the title and
        /// color apply at once, and the others snap out.
        /// </summary>
        public void SetPage(int inPageIndex)
        {
            _toPageIndex = -1;
            CurrentPageIndex = inPageIndex;

            // An index out of range leaves every button out and the title unchanged.
            for (int i = 0; i < PageButtons.Count; ++i)
            {
                PageButton pagebutton = PageButtons[i];

                if (i == inPageIndex)
                {
                    pagebutton.SetPlug(true, false);
                    SetTitle(pagebutton.Data.Title);

                    if (OnTitleChangedCallback != null)
                    {
                        OnTitleChangedCallback(UIHelper.GetText(TextTitle));
                    }
                    BaseColor = pagebutton.Data.BaseColor;

                }
                else
                {
                    pagebutton.SetPlug(false, false);
                }
            }
        }

        public void SetTitle(string inTitleKey)
        {
            if (null == TextTitle)
                return;

            // Falls back to the raw key when no data manager exists, as in edit mode.
            UIHelper.SetText(TextTitle, (ManagerData.GameData == null) ? inTitleKey : ManagerData.GameData.GetMessage(inTitleKey));
        }

        /// <summary>
        /// Closing is left to the owner through OnPanelCloseCallback.
        /// </summary>
        public void OnButtonCloseClicked()
        {
            UIAudioHelper.Play(eAudioType.Cancel);
            if (OnPanelCloseCallback != null)
            {
                OnPanelCloseCallback();
            }
        }

    }
}
