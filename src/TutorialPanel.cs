/*
 * Draws one tutorial step over the game UI: an optional dark background, a left or right role
 * message board, and a clone of a target object with a finger pointer on it. Refresh resets the
 * panel for a new row. When the row has a message, it plays the role animation in a coroutine
 * before ShowPanel; otherwise it calls ShowPanel directly. ShowPanel finds the target, clones it
 * under BlockPanel, and decides whether the clone's own button or the full-panel PanelButton
 * advances the step. OnTutorialButtonClicked ends the step. It restores the hidden source,
 * forwards the click to the real button, remembers the row as _lastData, and runs the finished
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public class TutorialPanel : UGui.BaseUiPanel {
    public const string Name = "UGuiPrefabs/TutorialPanel";

    /// <summary>
    /// Holds the clone made by ShowPanel, not the scene object; Refresh and ShowPanel each destroy
    /// and replace it.
    /// </summary>
    public GameObject TagObject                 = null;
    public GameObject LeftSmallRoleUI           = null;
    public Animator   LeftSmallRoleAnimator     = null;
    public GameObject RightSmallRoleUI          = null;
    public Animator   RightSmallRoleAnimator    = null;
    public Text       LeftMessage               = null;
    public Text       RightMessage              = null;
    public Button     PanelButton               = null;
    public Image      DarkBg                    = null;
    public Image      BlockPanel                = null;
    public GameObject FingerPointer             = null;
    public GameObject FingerSlider              = null;
    public GameObject LeftTapNextArrowUI        = null;
    public GameObject RightTapNextArrowUI       = null;
    public Image      ImageTip                  = null;

    /// <summary>
    /// Indexed by ShowTip and SwitchTip; an index past the end hides the tip image.
    /// </summary>
    public List<Sprite> ImageTips               = null;
    /// <summary>
    /// One-shot hook: ShowPanel runs it at its start and then clears it.
    /// </summary>
    public Action OnSamllUiShow                 = null; 

    TutorialTableData _data                     = null;
    /// <summary>
    /// Row of the last completed step, set at the end of OnTutorialButtonClicked. HideAll compares
    /// it with _data to decide whether the message board stays up.
    /// </summary>
    TutorialTableData _lastData                 = null;
    Action _finishedCallback                    = null;

    Button _tagButton                           = null;
    /// <summary>
    /// The real scene object the clone was made from. Its position drives the clone, and it may be
    /// hidden for the step.
    /// </summary>
    GameObject _sourceTagObject                 = null;
    /// <summary>
    /// Button on the source object, invoked in OnTutorialButtonClicked so the real game reacts to
    /// the tutorial click.
    /// </summary>
    Button _sourceButton                        = null;
    /// <summary>
    /// activeSelf of the source as saved before HideSourceButton hides it, restored when the step
    /// ends.
    /// </summary>
    bool   _sourceTagObjectActive               = false;
    /// <summary>
    /// Set from Refresh's third argument. When true, the tap arrows show in place of the finger
    /// pointer.
    /// </summary>
    bool   _forceHideFinger                     = false;

    #region Override Methods
    void Awake() {
        // Starts hidden so the finger, slider and tip appear only when a step turns them on.
        UGui.UIHelper.SetActive(FingerPointer, false);
        UGui.UIHelper.SetActive(FingerSlider, false);
        UGui.UIHelper.SetActive(ImageTip, false);
    }

    public override void AfterOtherPanelShow() {
        // Moves this panel to the last sibling, so it draws over panels shown after it, then
        // resorts the canvas.
        transform.SetAsLastSibling();
        UGui.CanvasControl.Instance.ResortingPanel();
    }

    /// <summary>
    /// Runs from Refresh before the new row is assigned, so _data here is still the row last
    /// refreshed.
    /// </summary>
    private void HideAll() {
        UGui.UIHelper.SetActive(FingerSlider, false);
        UGui.UIHelper.SetActive(ImageTip, false);
        // The role boards stay only when the last row had KeepMessageBoard, both rows have a
        // MessageKey and their MessageAlign values match. Any other case hides both sides.
        if(_lastData == null || !_lastData.KeepMessageBoard || String.IsNullOrEmpty(_lastData.MessageKey)
            || String.IsNullOrEmpty(_data.MessageKey) || _lastData.MessageAlign != _data.MessageAlign) {
            UGui.UIHelper.SetActive(LeftSmallRoleUI, false);
            UGui.UIHelper.SetActive(RightSmallRoleUI, false);
        }
    }

    #endregion

    public void Refresh(TutorialTableData inData, Action inFinishedCallback, bool inHideFinger = false) {
        HideAll();

        _tagButton = null;
        _sourceButton = null;
        _sourceTagObject = null;
        // The old clone is destroyed here before the reference is dropped.
        if (TagObject != null) {
            // The old clone is destroyed here before the reference is dropped.
            Destroy(TagObject);
        }
        TagObject = null;

        _data = inData;
        _finishedCallback = inFinishedCallback;
        _forceHideFinger = inHideFinger;

        // The arrows return after the role animation or when the finger hides.
        FingerPointer.SetActive(false);
        LeftTapNextArrowUI.SetActive(false);
        RightTapNextArrowUI.SetActive(false);

        UGui.UIHelper.SetActive(DarkBg, !_data.HideDark);
        // Stays off until the role animation ends or ShowPanel chooses panel control, so an early
        // tap cannot end the step.
        PanelButton.interactable = false;

        if(!String.IsNullOrEmpty(_data.MessageKey)) {
            StartCoroutine(ProcessSmallRoleAni());
        }
        else {
            ShowPanel(IsUsePanelControl());
        }
    }

    /// <summary>
    /// Puts the key in both message texts; only the side matching TutorialMessageAlign is shown.
    /// </summary>
    IEnumerator ProcessSmallRoleAni() {
        LeftMessage.text = _data.MessageKey;
        RightMessage.text = _data.MessageKey;

        TutorialTableData prevData = TutorialTableData.GetTableData(_data.Flag, _data.Id - 1);

        if (prevData == null) {
            LeftSmallRoleUI.gameObject.SetActive(false); 
            RightSmallRoleUI.gameObject.SetActive(false);
        }
        else if (String.IsNullOrEmpty(prevData.MessageKey)) {
            LeftSmallRoleUI.gameObject.SetActive(false);
            RightSmallRoleUI.gameObject.SetActive(false);
        }

        LeftSmallRoleUI.gameObject.SetActive(_data.TutorialMessageAlign == ETutorialAlign.Left);
        RightSmallRoleUI.gameObject.SetActive(_data.TutorialMessageAlign == ETutorialAlign.Right);

        // Waits for the visible role's animator to finish before enabling PanelButton. The tap
        // arrow shows only when no finger pointer is active. Any other alignment value skips the
        // wait.
        switch (_data.TutorialMessageAlign) {
            case ETutorialAlign.Left:
                PanelButton.interactable = false;
                yield return StartCoroutine(Util.AnimatorHelper.WaitAnimationEnd(LeftSmallRoleAnimator));
                PanelButton.interactable = true;
                LeftTapNextArrowUI.SetActive(!FingerPointer.activeSelf);
                RightTapNextArrowUI.SetActive(false);
                break;
            case ETutorialAlign.Right:
                PanelButton.interactable = false;
                yield return StartCoroutine(Util.AnimatorHelper.WaitAnimationEnd(RightSmallRoleAnimator));
                PanelButton.interactable = true;
                LeftTapNextArrowUI.SetActive(false);
                RightTapNextArrowUI.SetActive(!FingerPointer.activeSelf);
                break;
        }

        // Runs after the animation, so ShowPanel may turn PanelButton back off for button-driven
        // events.
        ShowPanel(IsUsePanelControl());

        yield break;
    }

    /// <summary>
    /// Loops once per frame until StopAllCoroutines in OnTutorialButtonClicked. Each pass copies
    /// the source's world position onto the clone, so the clone follows a moving source, and puts
    /// the finger on the button if one is given, else on the clone.
    /// </summary>
    IEnumerator ProcessTagObjectPosition(GameObject inSource, GameObject inTagObject, GameObject inTagButton) {
        FingerPointer.transform.localEulerAngles = _data.TutorialHighlightAlign == ETutorialAlign.Right
                                                    ? Vector3.zero
                                                    : new Vector3(0, 180, 0);
        while (true) {
            inTagObject.transform.position = inSource.transform.position;

            GameObject tagSource = inTagButton ?? inTagObject; // 優先找button, 有需要再指定棋子
            FingerPointer.transform.position = new Vector3(tagSource.transform.position.x
                                                            ,tagSource.transform.position.y
                                                            ,FingerPointer.transform.position.z);

            var rectTrans = tagSource.GetComponent<RectTransform>();
            if (rectTrans != null) {
                // Offsets by the rect centre relative to the pivot. For example, a 100×40 rect
                // with a bottom-left pivot has centre (50,20), so the finger lands mid-target
                // rather than on the pivot.
                FingerPointer.transform.localPosition = (Vector3)((Vector2)FingerPointer.transform.localPosition + rectTrans.rect.center);
            }

            yield return new WaitForEndOfFrame();
        }
    }

    public void SetFingerSlideActive(bool inActive) {
        UGui.UIHelper.SetActive(FingerSlider, inActive);
    }

    public void ShowFingerPointer(GameObject inTagObject) {
        // The arrows show exactly when the finger is forced hidden, so the step always has one
        // cue.
        FingerPointer.SetActive(!_forceHideFinger);
        LeftTapNextArrowUI.SetActive(_forceHideFinger);
        RightTapNextArrowUI.SetActive(_forceHideFinger);

        FingerPointer.transform.position = new Vector3(inTagObject.transform.position.x,
                                                       inTagObject.transform.position.y,
                                                       FingerPointer.transform.position.z);
        FingerPointer.transform.localEulerAngles = _data.TutorialHighlightAlign == ETutorialAlign.Right 
                                                    ? Vector3.zero 
                                                    : new Vector3(0, 180, 0);
        // Last sibling, so the finger draws above the clone under the same parent.
        FingerPointer.transform.SetAsLastSibling();

        var rectTrans = inTagObject.GetComponent<RectTransform>();
        if (rectTrans != null) {
            FingerPointer.transform.localPosition = (Vector3)((Vector2)FingerPointer.transform.localPosition + rectTrans.rect.center);
        }
    }

    public void HideFingerPointer() {
        FingerPointer.SetActive(false);
        LeftTapNextArrowUI.SetActive(true);
        RightTapNextArrowUI.SetActive(true);
    }

    Button GetTagButton(GameObject inObject) {
        // The object's own Button comes first. Only with FindChildButton is the first Button among
        // its children used. Null means no button.
        Button retButton = inObject.GetComponent<Button>();
        if (retButton == null && _data.FindChildButton) {
            var childButtonArray = inObject.GetComponentsInChildren<Button>();
            if (childButtonArray.Length > 0) {
                retButton = childButtonArray[0];
            }
        }

        return retButton;
    }

    GameObject GetTagObject() {
        if (_data != null && !String.IsNullOrEmpty(_data.TagName)) {
            // GRID_BUTTON with TagName "Slot" and IntParam 3 finds "Slot_3". GRID_BUTTON_CHILD
            // with "Slot/Icon" finds "Slot_3", then its child "Icon"; any other part count returns
            // null. The icon cases pick the first found icon whose id equals IntParam. Other
            // events search by TagName alone.
            switch (_data.Event) {
                case "GRID_BUTTON":
                    return GameObject.Find(_data.TagName + "_" + _data.IntParam);
                case "GRID_BUTTON_CHILD":
                    string[] pathArray = _data.TagName.Split('/');
                    if (pathArray.Length != 2) {
                        return null;
                    }

                    GameObject gridButton = GameObject.Find(pathArray[0] + "_" + _data.IntParam);
                    Transform gridChild = gridButton == null ? null : gridButton.transform.FindChild(pathArray[1]);
                    return gridChild == null ? null : gridChild.gameObject;
                case "GENERAL_ICON":
                    var generalIconArray = FindObjectsOfType<UGui.GeneralIcon>().ToList();
                    var generalIcon = generalIconArray.Find((x) => x.DataId == _data.IntParam);
                    return generalIcon != null ? generalIcon.gameObject : null;
                case "CHARACTER_ICON":
                    var playerCharIconArray = FindObjectsOfType<UGui.CharacterIcon>().ToList();
                    var playerCharIcon = playerCharIconArray.Find((x) => x.Character.DataID == _data.IntParam);
                    return playerCharIcon != null ? playerCharIcon.gameObject : null;
                default :
                    Debug.Log("Find gameobject by name:" + _data.TagName);
                    return GameObject.Find(_data.TagName);
            }
        }

        return null;
    }

    public bool IsUsePanelControl() {
        // The five target events advance by clicking the cloned button; every other event uses
        // PanelButton.
        return _data.Event != "BUTTON" &&
                _data.Event != "GRID_BUTTON" &&
                _data.Event != "GRID_BUTTON_CHILD" &&
                _data.Event != "GENERAL_ICON" &&
                _data.Event != "CHARACTER_ICON";
    }

    public void ShowPanel(bool inUsePanelControl = false) {
        Debug.Log("ShowTabObject :" + _data.TagName);

        if (OnSamllUiShow != null) {
            OnSamllUiShow();
        }
        OnSamllUiShow = null;

        // Clears any clone left from an earlier call, since ShowPanel can also be called without
        // Refresh.
        if (TagObject != null) {
            Destroy(TagObject);
        }
        TagObject = null;

        // Tag object
        TutorialNotify notify = null; 
        if (!String.IsNullOrEmpty(_data.TagName)) {
            _sourceTagObject = GetTagObject();
            TagObject = null;
            if (_sourceTagObject != null) {
                TagObject = Instantiate<GameObject>(_sourceTagObject);
                TagObject.name = _sourceTagObject.name + "_CLONE";
                // Re-sorts the clone's particle renderers for this panel's canvas.
                UGui.CanvasControl.ParticleRendererResort(TagObject, PanelCanvas);
            }


            // A missing target ends the step at once, without user input.
            if (_sourceTagObject == null || TagObject == null) {
                Debug.LogWarning(_data.TagName + " not found. Auto next.");
                OnTutorialButtonClicked();
                return;
            }

            // Hides the original so only the clone is seen, saving its state for the end of the
            // step.
            if (_data.HideSourceButton && _sourceTagObject != null) {
                _sourceTagObjectActive = _sourceTagObject.activeSelf;
                _sourceTagObject.SetActive(false);
            }

            // Parents the clone under BlockPanel without keeping world position. ResetCanvas then
            // moves its sprite renderers to the panel's layer and order.
            TagObject.transform.SetParent(BlockPanel.transform, false);
            ResetCanvas(TagObject);

            // Copies the source's size onto the clone so the two match on screen.
            var rectTransA = _sourceTagObject.GetComponent<RectTransform>();
            var rectTransB = TagObject.GetComponent<RectTransform>();
            if (rectTransA != null && rectTransB != null) {
                UGui.RectTransformExtensions.SetWidth(rectTransB, UGui.RectTransformExtensions.GetWidth(rectTransA));
                UGui.RectTransformExtensions.SetHeight(rectTransB, UGui.RectTransformExtensions.GetHeight(rectTransA));
            }

            _tagButton = null;
            // Only button-driven events get a TutorialNotify on the clone's button and remember
            // the source's button to invoke later.
            if (!inUsePanelControl) {
                _tagButton = GetTagButton(TagObject);
                if (_tagButton != null) {
                    notify = _tagButton.gameObject.AddComponent<TutorialNotify>();
                }

                _sourceButton = GetTagButton(_sourceTagObject);
            }

            // Started once _tagButton is resolved, so the finger tracks the button when there is
            // one and the clone root otherwise.
            StartCoroutine(ProcessTagObjectPosition(_sourceTagObject
                                                    , TagObject
                                                    , _tagButton == null ? null : _tagButton.gameObject));

            // With ByPassButtonDisable, a non-interactable target button skips the step instead of
            // waiting for a click that cannot happen.
            if (_tagButton != null && _tagButton.interactable == false && _data.ByPassButtonDisable) {
                OnTutorialButtonClicked();
                return;
            }

            if (_tagButton != null) {
                // Disables every other button under the target, including inactive ones, so only
                // the target can be clicked.
                Button[] buttonArray = _tagButton.gameObject.GetComponentsInChildren<Button>(true);
                foreach (var button in buttonArray) {
                    if (button != _tagButton) {
                        button.interactable = false;
                    }
                }
                _tagButton.interactable = true;
            }

            // A disabled Button component is turned back on and any UIEventTrigger on it is
            // disabled.
            if (_tagButton != null && _tagButton.enabled == false) {
                _tagButton.enabled = true;
                var trigger = _tagButton.GetComponent<UIEventTrigger>();
                if (trigger != null) {
                    trigger.enabled = false;
                }
            }
        }

        if (!inUsePanelControl) {
            PanelButton.interactable = false;

            if (notify != null) {
                // The handler unregisters itself before advancing, so one click advances the step
                // once.
                notify.RegisterButtonClickedEvent(() => {
                    Debug.Log(notify.name + " Clicked.");
                    notify.UnRegisterButtonClickedEvent();
                    OnTutorialButtonClicked();
                });
            }

            if (TagObject != null) {
                ShowFingerPointer(_tagButton == null ? TagObject : _tagButton.gameObject);
            }
        }
        else {
            // Under panel control, every button on the clone is disabled and PanelButton takes the
            // tap.
            if (TagObject != null) {
                // 使用tutiral panel 控制, 把其他的interactable 都給砍掉
                Button button = TagObject.GetComponent<Button>();
                if (button != null) {
                    button.enabled = false;
                }

                Button[] buttonArray = TagObject.gameObject.GetComponentsInChildren<Button>(true);
                foreach (var b in buttonArray) {
                    b.interactable = false;
                }
            }

            PanelButton.interactable = true;
        }
    }

    public void ShowTip(int inIndex, float inSec = 0) {
        // Shows the sprite at inIndex, then scales it from zero to full size over inSec with
        // DOTween.
        SwitchTip(inIndex);
        ImageTip.transform.localScale = Vector3.zero;
        ImageTip.transform.DOScale(new Vector3(1, 1, 1), inSec);
    }

    public void SwitchTip(int inIndex) {
        // A null list or an index at or past the end hides the tip image instead.
        if (ImageTips == null || inIndex >= ImageTips.Count) {
            UGui.UIHelper.SetActive(ImageTip, false);
            return;
        }


        UGui.UIHelper.SetSprite(ImageTip, ImageTips[inIndex]);
        UGui.UIHelper.SetActive(ImageTip, true);
    }

    public void HideTip(float inSec = 0) {
        // Shrinks the tip from full size to zero over inSec; the object itself stays active.
        ImageTip.transform.localScale = new Vector3(1, 1, 1);
        ImageTip.transform.DOScale(Vector3.zero, inSec);
    }

    public void OnTutorialButtonClicked() {
        Debug.Log("TutorialPanel clicked. Hide Panel");

        UGui.UIHelper.SetActive(FingerSlider, false);
        // TIP rows keep their tip image after the click.
        if (_data.Event != "TIP") {
            UGui.UIHelper.SetActive(ImageTip, false);
        }

        // Stops both the clone-follow loop and any role animation coroutine still waiting.
        StopAllCoroutines();

        if(_data.HideSourceButton && _sourceTagObject != null) {
            _sourceTagObject.SetActive(_sourceTagObjectActive);
        }

        if (_data.AutoHide) {
            gameObject.SetActive(false);//关闭自身，而不是关闭父GameObject
        }

        TutorialTableData nextData = TutorialTableData.GetTableData(_data.Flag, _data.Id + 1);
        // The board stays for the next row under the same rules HideAll uses: KeepMessageBoard,
        // messages on both rows, and matching MessageAlign.
        if(!_data.KeepMessageBoard || nextData == null 
            || String.IsNullOrEmpty(_data.MessageKey) || String.IsNullOrEmpty(nextData.MessageKey) 
            || nextData.MessageAlign != _data.MessageAlign) {
            LeftSmallRoleUI.gameObject.SetActive(false);
            RightSmallRoleUI.gameObject.SetActive(false);
        }

        PanelButton.interactable = false;
        if (_sourceButton != null) {
            Debug.Log(_sourceButton.name + " Invoked");
            // Forwards the click to the real button so the game logic behind the cloned target
            // runs.
            _sourceButton.onClick.Invoke();
        }

        if (TagObject != null) {
            HideFingerPointer();
            TagObject.gameObject.SetActive(false);
        }

        _lastData = _data;
        // Runs the step's callback, usually a processor's Finished, after the panel state above
        // has settled.
        if (_finishedCallback != null) {
            _finishedCallback();
        }
        _finishedCallback = null;
    }

    public void ResetCanvas(GameObject inObject) {
        // Takes every SpriteRenderer under the object, inactive ones included, and gives each the
        // panel canvas's layer, sorting layer and order, so they draw at the panel's depth.
        var renderArray = inObject.GetComponentsInChildren<SpriteRenderer>(true);
        var mainCanvas = PanelCanvas;
        foreach (var r in renderArray) {
            r.gameObject.layer = mainCanvas.gameObject.layer;
            r.sortingLayerName = mainCanvas.sortingLayerName;
            r.sortingOrder = mainCanvas.sortingOrder;
        }
    }

}
