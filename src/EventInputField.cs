/*
 * Makes a sprite act as a button while passing drags on to the shared scroll controller. Init must
 * be called first: it attaches the trigger, stores the callback and scales the sprite. A drag
 * opens a press on the controller once, and the release after a drag closes it.
 */
using UnityEngine;
using System;

public class EventInputField : MonoBehaviour
{
    [AdvancedInspector.ReadOnlyAttribute]
    public UIEventTrigger _trigger;

    public Action Do;

    private bool _isDragging = false;

    private bool _pressSent = false;

    public void Init(Action _todo,Vector2 _scale)
    {
        _trigger = gameObject.AddComponent<UIEventTrigger>();
        Do = _todo;
        // The delegate finds the method by the string "Action", so renaming Action stops clicks
        // from reaching Do.
        _trigger.onClick.Add(new EventDelegate(this, "Action"));

        UISprite temp = GetComponent<UISprite>();
        // The cast truncates, so a width of 101 scaled by 0.5 becomes 50.
        temp.width = (int)(temp.width * _scale.x);
        temp.height = (int)(temp.height * _scale.y);

    }

    public void Action()
    {

        if (Do == null)
            return;

     

        Do();

    }


    private void OnDrag(Vector2 _delta)
    {
        if (_delta == Vector2.zero)
            return;

        // Only the first non-zero delta of a drag sends DoPress(true); later deltas only move the
        // scroll.
        if (!_pressSent)
        {
            EventScrollController.Controller.DoPress(true);
            _pressSent = true;
        }

        EventScrollController.Controller.DoDrag(_delta);
        _isDragging = true;
    }

    private void OnPress(bool _isDown)
    {
        // A press and release without any drag never reached the controller, so there is nothing
        // to close.
        if (!_isDragging)
            return;

        if (!_isDown)
        {
            EventScrollController.Controller.DoPress(false);
            _pressSent = false;
            _isDragging = false;
        }
    }


}
