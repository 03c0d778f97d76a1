// Stand-in for NGUI's controls (UIButton, UIToggle, UIProgressBar/UISlider, UIEventTrigger, UIDragDropItem, UICamera): hold their state and raise their events.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }
}

/// <summary>Each state shows its sprite name on the button's own UISprite.</summary>
public class UIButton : UIButtonColor
{
    public string hoverSprite, pressedSprite, disabledSprite;
    string mNormal;
    State mState;
    bool mEnabled = true;

    public string normalSprite { get { return mNormal; } set { mNormal = value; if (mState == State.Normal) Show(value); } }
    public bool isEnabled { get { return mEnabled; } set { mEnabled = value; SetState(value ? State.Normal : State.Disabled, true); } }

    public void SetState(State state, bool immediate)
    {
        mState = state;
        Show(state == State.Normal ? mNormal : state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : disabledSprite);
    }

    void Show(string sprite)
    {
        if (string.IsNullOrEmpty(sprite)) return;
        foreach (UISprite s in GetComponents<UISprite>()) s.spriteName = sprite;
    }
}

/// <summary>Setting the value raises onChange; switching one on switches the others of its group (group > 0) off.</summary>
public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> enabledToggles = new List<UIToggle>();
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mValue;

    public bool value { get { return mValue; } set { Set(value); } }

    public void Set(bool state)
    {
        if (mValue == state) return;
        if (state && group > 0)
            foreach (UIToggle other in enabledToggles.ToArray()) if (other != this && other.group == group) other.Set(false);
        mValue = state;
        EventDelegate.Execute(onChange);
    }

    void OnEnable() { enabledToggles.Add(this); }
    void OnDisable() { enabledToggles.Remove(this); }
}

/// <summary>The value stays within 0..1; a change raises onChange.</summary>
public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { value = Mathf.Clamp01(value); if (mValue == value) return; mValue = value; EventDelegate.Execute(onChange); }
    }
    public float alpha { get; set; } = 1f;
}

public class UISlider : UIProgressBar { }

/// <summary>The OnClick message (a tap, as NGUI's UICamera sends it) raises onClick.</summary>
public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    void OnClick() { EventDelegate.Execute(onClick); }
}

/// <summary>The drag-and-drop hooks that a game class overrides; a drag moves the item.</summary>
public class UIDragDropItem : MonoBehaviour
{
    protected Transform mTrans { get { return transform; } }
    protected virtual void OnPress(bool isPressed) { }
    protected virtual void OnDragDropStart() { }
    protected virtual void OnDragDropMove(Vector2 delta) { mTrans.localPosition += (Vector3)delta; }
    protected virtual void OnDragDropRelease(GameObject surface) { }
}

/// <summary>No touches happen here: the statics keep what the code sets (null and zero until then).</summary>
public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;
    public static Vector2 lastTouchPosition;
}
