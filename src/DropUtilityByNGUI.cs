/*
 * Lets an NGUI item be dragged inside a fixed local area while a linked world object, DropItemObj,
 * follows by the same movement scaled into world units. OnPress resets the drag flag and starts a
 * press timer. OnDragDropStart records the item's start position and, when DropItemObj is set, the
 * object's position. OnDragDropRelease tweens the item back to that start position over 0.2
 * seconds. The linked object is sent back to its recorded position only when all three switch
 * values exceed _switchRange.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The drop utility by NGUI.
/// </summary>
public class DropUtilityByNGUI : UIDragDropItem {

    [SerializeField]
    private GameObject DropItemObj;
    private Transform UIRoot;
    private Camera Cam;

    /// <summary>
    /// Zero means not yet computed; GetChange fills it on first use and then reuses it.
    /// </summary>
    private float DragScale;

    [SerializeField]
    private int DropItemIndex;

    /// <summary>
    /// The _press time.
    /// </summary>
    private float _pressTime = 0.0f;
    private bool _IsDragging = false;
    private Vector3 _startPoint = Vector3.zero;
    private Vector3 _objPoint = Vector3.zero;

    /// <summary>
    /// Threshold that each of the three release values must exceed before the linked object is sent
    /// back.
    /// </summary>
    private float _switchRange = 0.8f;

    private void Awake()
    {
        UIRoot = GameObject.Find("UI Root").GetComponent<Transform>();
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        if (isPressed)
        {
            _IsDragging = false;
            _pressTime = 0.0f;
            // Try to record the time.
            InvokeRepeating("SumPressTime", 0.0f, 0.1f);
        }
        else {
            CancelInvoke("SumPressTime");
            if (_IsDragging) {
                // Reset this obj position by default drag. Do nothing..
                return;
            }
        }
        
    }

    private void SumPressTime() {
        // Adds the current frame's delta on each repeat, not the 0.1 second interval, and cancels
        // the repeat once the total passes 1.0.
        _pressTime += Time.deltaTime;
        if (_pressTime > 1.0f)
        {
            CancelInvoke("SumPressTime");
        }
    }

    protected override void OnDragDropStart()
    {
        _IsDragging = true;
        if (DropItemObj != null)
        {
            
            // The base drag start runs only when a linked object exists; the start point below is
            // recorded in either case.
            base.OnDragDropStart();

            _objPoint = DropItemObj.transform.position;
            // Not a clean way to fix the problem " When it starts click a item ,but never enter the distance between on/off is not enough..
            // Will cause an default drag - A bug for this tool.
            CancelInvoke("SumPressTime");
        }
        _startPoint = transform.position;
        
    }

    protected override void OnDragDropMove(Vector2 delta)
    {   
        // Temp solution
        Vector3 localPoint = this.mTrans.localPosition + (Vector3)delta;
        // The would-be position is checked before moving, and a step that leaves the box x in
        // [-219, 223], y in [-184, 8] is dropped whole. For example, y 5 plus a delta of 4 gives
        // 9, which is above 8, so neither object moves.
        if (localPoint.y > 8)
        {
            return;
        }
        if (localPoint.y < -184)
        {
            return;
        }
        if (localPoint.x > 223)
        {
            return;
        }
        if (localPoint.x < -219)
        {
            return;
        }
        this.mTrans.localPosition = this.mTrans.localPosition + (Vector3)delta;
        DropItemObj.transform.localPosition = DropItemObj.transform.localPosition + GetChange((Vector3)delta);
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        float num1 = 0, num2 = 0, num3 = 0;
        switch (DropItemIndex)
        {
            case 0:
                break;
            case 1:

                break;
            case 2:

                break;
            case 3:

                break;
            default:
                break;
        }
        transform.DOMove(_startPoint, 0.2f);
        if (num1 > _switchRange && num2 > _switchRange && num3 > _switchRange)
        {
            ItemObjBack();
        }
    }

    private void ItemObjBack() {
        DropItemObj.transform.DOMove(_objPoint, 0.2f);
    }

    private Vector3 GetChange(Vector3 aPoint) {
        if (Cam == null)
        {
            Cam = Camera.main;
        }
        if (DragScale == 0)
        {
            // Computed once from the UI root's x scale and the main camera's orthographic size.
            // For example, a scale of 0.0025 and a size of 4 give 0.01, so a delta of (10, -20)
            // becomes (0.1, -0.2).
            DragScale = UIRoot.transform.localScale.x * Cam.orthographicSize;
        }
        return new Vector3(aPoint.x * DragScale, aPoint.y * DragScale);
    }
}
