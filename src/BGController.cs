/*
 * Drags the main camera sideways across a background with two resting positions, Left and Right,
 * and shows the room button group and dock for the side where the camera settles. Other components
 * feed input through DoPress and DoDrag. A press kills any running snap, each drag step moves the
 * camera against the finger and hides the buttons, and a release snaps the camera to one end with
 * a tagged tween whose completion restores the buttons. The statics _controller, CanDrag, isDrag,
 * CurPos and DragDelta are shared with other scripts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UGui;
using Util;
using DG.Tweening;

public class BGController : MonoBehaviour
{
    public enum E_CurPos { Left, Right };

    /// <summary>
    /// Set in Init and cleared in OnDestroy; other components reach the scene's controller through
    /// it.
    /// </summary>
    public static BGController _controller;

    private static float fDelta = .25f;

    /// <summary> 鏡頭位置 </summary>
    [SerializeField]
    private Transform _cam;

    private RoomBtnGroup _leftBtnGroup;
    private RoomBtnGroup _rightBtnGroup;

    public DG.Tweening.Ease MyEase;

    public static bool isDrag { get; private set; }

    public static E_CurPos CurPos { get; private set; }
    /// <summary>
    /// With fDelta 0.25 this range is 0.25 to 11.15; ScrollBG lets the camera overshoot each end by
    /// another fDelta, reaching 0 and 11.4.
    /// </summary>
    private RangeAttribute _camRange = new RangeAttribute(0 + fDelta, 11.4f - fDelta);

    public static bool CanDrag = true;

    [Range(0, 2)]
    public float Damp = 1;
    [Range(2, 10)]
    public int MinSwitchPos = 3;
    public static Vector3 DragDelta { get; private set; }

    void OnDestroy()
    {
        _controller = null;
        _cam = null;
        _camRange = null;
        _leftBtnGroup = null;
        _rightBtnGroup = null;
    }

    void Awake()
    {
        // The body of Init up to its yield runs inside this call, so the camera and button groups
        // are assigned before Start uses them.
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        _controller = this;
        if (Util.SceneHelper.CheckScene(E_Scene.MainGame))
        {
            GetComponent<BoxCollider>().enabled = true;
            _cam = Camera.main.transform;
            Transform _btnParent = transform.parent.FindChild("RoomButtonGroup");
            _leftBtnGroup = GeneralUtility.GetTypeInChildren<RoomBtnGroup>(_btnParent, "Left");
            _rightBtnGroup = GeneralUtility.GetTypeInChildren<RoomBtnGroup>(_btnParent, "Right");
            CurPos = E_CurPos.Left;
        }
        else
        {
            GetComponent<BoxCollider>().enabled = false;
            transform.parent.gameObject.SetActive(false);
        }
        yield return 0;
    }

    void Start()
    {
        _rightBtnGroup.SetActive(false);
        _cam.position = new Vector3(fDelta, _cam.position.y, _cam.position.z);
    }

    string _excpetion = string.Empty;

    public void DoPress(bool _isDown, string _btnName = "")
    {
        // Kept so AllBtnOff can pass the pressed button's name to both groups; ReCenter clears it
        // again.
        _excpetion = _btnName;
        OnPress(_isDown);
    }

    void OnPress(bool _isDown)
    {
        if (!CanDrag) return;

        if (_isDown)
        {
            transform.parent.SendMessage("HideAll");
            OnTablePress();
        }
        else
        {
            StartCoroutine(ProcessRelease());
        }
    }

    void OnTablePress()
    {
        // Stops a snap in progress; only the ReCenter tween carries this id, so a CenterOn move is
        // not stopped.
        DG.Tweening.DOTween.Kill("BGTween");
    }

    // Process release
    IEnumerator ProcessRelease()
    {
        ReCenter();

        yield return 0;
    }

    // Process drag
    public void DoDrag(Vector2 _delta)
    {
        OnDrag(_delta);
    }

    void OnDrag(Vector2 _delta)
    {
        if (!CanDrag) return;

        Vector2 myDelta = _delta;

        if (_delta != Vector2.zero)
        {
            // The first non-zero step of a drag is reduced to a unit step in its direction, e.g.
            // (37, 5) becomes (1, 1), so the camera does not jump when the gesture starts; later
            // steps pass through unchanged.
            if (!isDrag)
            {
                if (_delta.x > 0) { myDelta = Vector2.one; }
                else { myDelta = Vector2.one * -1f; }
            }
            isDrag = true;
            AllBtnOff();
        }
        // Only the horizontal part is used; a zero delta still reaches ScrollBG, which then only
        // applies the clamp.
        Vector2 _velocity = new Vector2(myDelta.x, 0f);
        ScrollBG(_velocity);
    }

    void ScrollBG(Vector2 _velocity)
    {
        // Example: Damp 1 and a step of 20 give 0.3 world units, subtracted so the camera moves
        // opposite to the finger.
        DragDelta = _velocity * Damp * 0.015f;

        float _absRange = _camRange.max + fDelta;
        float _absRange2 = _camRange.min - fDelta;

        // At or past either soft bound the step shrinks to a tenth, giving resistance in the
        // overshoot area.
        if (_cam.position.x >= _camRange.max || _cam.position.x <= _camRange.min)
        {
            _cam.position -= DragDelta / 10;
        }
        else
        {
            _cam.position -= DragDelta;
        }

        // Hard limits are one fDelta beyond the soft range, 11.4 and 0 with the defaults.
        if (_cam.position.x > _absRange)
        {
            _cam.position = new Vector3(_absRange, _cam.position.y, _cam.position.z);
        }
        else if (_cam.position.x < _absRange2)
        {
            _cam.position = new Vector3(_absRange2, _cam.position.y, _cam.position.z);
        }
    }

    void ReCenter()
    {
        bool _isEnough;
        // The threshold is a fraction of the range: with max 11.15 and MinSwitchPos 3, leaving
        // Left needs x above about 3.72, and staying Right needs x at or above about 7.43.
        if (CurPos == E_CurPos.Left) _isEnough = (_cam.position.x > _camRange.max / MinSwitchPos) ? true : false;
        else _isEnough = (_cam.position.x < _camRange.max - _camRange.max / MinSwitchPos) ? false : true;

        // A press kills this tagged tween, and a killed tween skips OnComplete, so ResetState and
        // the clearing of isDrag then wait for the next release.
        Tween _tween = _cam.DOMoveX(_isEnough ? _camRange.max : _camRange.min, .3f);
        _tween.SetId("BGTween");
        _tween.SetEase(MyEase);
        _tween.OnComplete(ResetState);

        // CurPos changes at once, before the tween finishes.
        CurPos = _isEnough ? E_CurPos.Right : E_CurPos.Left;//以最後滑動後方向判斷curPos
        _excpetion = string.Empty;

    }

    void ResetState()
    {
        isDrag = false;
        DockPanel _dockPanel = UGui.CanvasControl.Instance.FindPanel<DockPanel>();
        switch (CurPos)
        {
            case E_CurPos.Left:
                _leftBtnGroup.SetActive(true);
                _rightBtnGroup.SetActive(false);
                if (_dockPanel != null) _dockPanel.ShowDock(MainGameBasePanel.EBaseRoom.Left);
                break;
            case E_CurPos.Right:
                _rightBtnGroup.SetActive(true);
                _leftBtnGroup.SetActive(false);
                if (_dockPanel != null) _dockPanel.ShowDock(MainGameBasePanel.EBaseRoom.Right);
                break;
        }
    }

    void AllBtnOff()
    {
        _rightBtnGroup.SetActive(false, _excpetion);
        _leftBtnGroup.SetActive(false, _excpetion);
        DockPanel _dockPanel = UGui.CanvasControl.Instance.FindPanel<DockPanel>();
        if (_dockPanel != null) _dockPanel.HideDock();
    }

    void DecidePillarAction(Vector2 _delta)
    {
    }

    void ScalePillar(bool _up)
    {
    }

    public void CenterOn(E_CurPos _pos)
    {
        // Targets the hard limits 0 and 11.4 rather than the soft range, and leaves the button
        // groups, dock and isDrag as they are.
        _cam.DOMoveX(_pos == E_CurPos.Right ? 11.4f : 0f, .3f);
        CurPos = _pos;
    }
}
