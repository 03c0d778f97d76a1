/*
 * Hosts a panel's content inside a MainBoardUI page board and passes the board's page, title and
 * close events to overridable hooks. Awake finds or builds the board, moves PanelRoot under it,
 * wires the callbacks and then runs OnAwake. Start shows the stored PageIndex once and runs
 * OnStart. SetDefaultPage only records the index until Start has run, and applies it at once after
 * that.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalviMex;
using UGui;

// to lookup "MainBoardUI"
public class BaseZalviMexPanel : BaseUiPanel
{
    /// <summary>
    /// Instantiated only when no MainBoardUI exists among this object's children.
    /// </summary>
    public MainBoardUI MainBoardUiPrefab;
    public GameObject PanelRoot;
    public MainBoardInitialData InitialData;

    public MainBoardUI MainBoardUi { get; protected set; }

    public int PageIndex { get; protected set; }
    public bool Initialized { get; protected set; }
    /// <summary>
    /// Lets Start show PageIndex once. It is cleared after that first show.
    /// </summary>
    private bool _needShowPage = true;
    public Color PanelColor
    {
        get
        {
            // White is the fallback when no board was found or built.
            if (MainBoardUi != null)
            {
                return MainBoardUi.BaseColor;
            }

            return Color.white;
        }
    }

    void Awake()
    {
        Initialized = false;
        LookupMainBoard();
    }

    // to lookup the MainBoardUI
    void LookupMainBoard()
    {
        MainBoardUi = GetComponentInChildren<MainBoardUI>();
        if (MainBoardUi == null)
        {
            if (MainBoardUiPrefab != null)
            {
                MainBoardUi = GameObject.Instantiate(MainBoardUiPrefab);
            }

            // If there is neither a child board nor a prefab, the method stops here. The callbacks
            // are then never wired and OnAwake never runs.
            if (MainBoardUi == null)
            {
                Debug.LogError("MainBoardUI not found. Please set MainboardUiPrefab");
                return;
            }

            MainBoardUi.transform.SetParent(transform, false);

            // The tutorial listener is added only to a board built from the prefab, not to one
            // found among the children.
            MainBoardUi.ButtonTutorial.onClick.AddListener(OnButtonTutorialClicked);

            UIHelper.SetActive(MainBoardUi, true);
        }

        if (PanelRoot != null)
        {
            // Passing false keeps the content's local layout when it moves under the board.
            PanelRoot.transform.SetParent(MainBoardUi.transform, false);
        }

        // MainBoardUi
        MainBoardUi.OnPageChangedCallback = OnPageShow;
        MainBoardUi.OnPanelCloseCallback = OnPanelClose;
        MainBoardUi.OnTitleChangedCallback = OnTitleChanged;

        // Callbacks are assigned before Initial. OnAwake then lets subclasses finish setup once
        // the board is ready.
        MainBoardUi.Initial(InitialData);

        OnAwake();
    }

    // Use this for initialization
    void Start()
    {
        Initialized = true;
        // Applies whatever SetDefaultPage stored before Start. With no such call, page 0 is shown.
        if (_needShowPage)
        {
            if (MainBoardUi != null)
            {
                MainBoardUi.SetPage(PageIndex);
            }
            OnPageShow(PageIndex);
            _needShowPage = false;
        }
        OnStart();
    }

    public void Close()
    {
        // Goes through the same hook as the board's close callback, so one override covers both
        // paths.
        OnPanelClose();
    }

    protected virtual void OnAwake()
    {

    }

    protected virtual void OnStart()
    {

    }

    protected virtual void DoPageInitial()
    {

    }

    protected virtual void OnTitleChanged(string inTitle)
    {

    }

    protected virtual void OnPageShow(int inPageIndex)
    {
    }

    protected virtual void OnButtonTutorialClicked()
    {
        UIAudioHelper.Play(eAudioType.Enter);

        // Shows a tutorial only for the board's current page, and only if that page's entry has an
        // image. CurrentPageIndex must be a valid index into PageButtonData.
        if (InitialData != null && InitialData.PageButtonData[MainBoardUi.CurrentPageIndex].TutorialImage != null)
        {
            var panel = CanvasControl.Instance.ShowPanel<TutorialImagePanel>("UGuiPrefabs/TutorialImagePanel");
            panel.Refresh(InitialData.PageButtonData[MainBoardUi.CurrentPageIndex].TutorialImage);
        }

        Debug.Log("BaseZalviMexPanel.OnButtonTutorialClicked");
    }

    protected virtual void OnPanelClose()
    {
        this.ClosePanel();
    }

    public void SetDefaultPage(int inPageIndex)
    {
        // Before Start this only records the index, and Start shows it later.
        PageIndex = inPageIndex;
        if (!Initialized)
        {
            return;
        }

        _needShowPage = false;

        if (MainBoardUi != null)
        {
            MainBoardUi.SetPage(PageIndex);
        }

        OnPageShow(inPageIndex);
    }

    protected void SetPageButtons(List<bool> inEnables = null)
    {
        // Null or empty enables every page button. Otherwise flags map by index. With flags [true,
        // false] and three buttons, button 0 is shown, button 1 is hidden and button 2 is left as
        // it was. Flags past the last button are ignored. MainBoardUi must already be set.
        if (inEnables == null || inEnables.Count == 0)
        {
            foreach (var btn in MainBoardUi.PageButtons)
            {
                btn.gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < inEnables.Count; i++)
            {
                if (i < MainBoardUi.PageButtons.Count)
                {
                    MainBoardUi.PageButtons[i].gameObject.SetActive(inEnables[i]);
                }
            }
        }
    }

}
