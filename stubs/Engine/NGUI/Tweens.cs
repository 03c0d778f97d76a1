// Stand-in for NGUI's EventDelegate, UITweener family and UIPlayTween: tweens move their value over simulated time, then raise onFinished.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A callback entry: a delegate, or a method of a target behaviour called by name, handed the parameter the
/// inspector wires, if any. Serialized as in NGUI (the delegate is not), so a copied prefab keeps its wired entries.</summary>
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();
    readonly Callback mCallback;
    MonoBehaviour mTarget;
    string mMethodName;
    Object mParameter;
    internal bool oneShot;

    EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }
    public EventDelegate(MonoBehaviour target, string methodName, Object parameter) : this(target, methodName) { mParameter = parameter; }

    internal void Execute()
    {
        if (mCallback != null) mCallback();
        else if (mTarget) EngineHost.Message(mTarget, mMethodName, mParameter);
    }

    /// <summary>Runs a copy of the list (callbacks may change it); one-shot entries leave it.</summary>
    internal static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        EventDelegate[] copy = list.ToArray();
        list.RemoveAll(d => d.oneShot);
        foreach (EventDelegate d in copy) d.Execute();
    }

    internal static void Add(List<EventDelegate> list, EventDelegate del) { if (!list.Contains(del)) list.Add(del); }

    public override bool Equals(object obj)
    {
        var d = obj as EventDelegate;
        if (d == null) return false;
        if (mCallback != null) return mCallback.Equals(d.mCallback);
        return d.mCallback == null && ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
    }
    public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode(); }
}

/// <summary>Moves tweenFactor 0..1 over duration seconds of simulated unscaled time (NGUI ignores the time scale by
/// default) after delay; at the end it disables itself and raises onFinished. A tween found on a placeholder prefab
/// (GetComponent&lt;UITweener&gt;) is a plain one that only runs its time.</summary>
public class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    bool mStarted;
    float mStartTime, mFactor;
    int mDirection = 1;

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        if (!mStarted) { mStarted = true; mStartTime = now + delay; }
        if (now < mStartTime) return;
        mFactor += duration > 0f ? mDirection * Time.unscaledDeltaTime / duration : mDirection;
        if (duration > 0f && mFactor >= 0f && mFactor <= 1f) { Sample(); return; }
        mFactor = Mathf.Clamp01(mFactor);
        Sample();
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    void Sample() { OnUpdate(animationCurve != null ? animationCurve.Evaluate(mFactor) : mFactor); }
    protected virtual void OnUpdate(float factor) { }

    public void Play(bool forward = true)
    {
        mDirection = forward ? 1 : -1;
        if (!enabled) { enabled = true; mStarted = false; }
        Update();
    }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1f : 0f;
        Sample();
    }

    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

    /// <summary>The first component of that kind on this object, without adding one.</summary>
    protected T Own<T>() where T : Component { T[] all = GetComponents<T>(); return all.Length > 0 ? all[0] : null; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void OnUpdate(float f) { UIRect r = Own<UIRect>(); if (r) r.alpha = from + (to - from) * f; }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f) { transform.localScale = from * (1f - f) + to * f; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(from * (1f - f) + to * f); }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    protected override void OnUpdate(float f) { UIWidget w = Own<UIWidget>(); if (w) w.color = Color.Lerp(from, to, f); }
}

public class TweenWidth : UITweener
{
    public int from = 100, to = 100;
    protected override void OnUpdate(float f) { UIWidget w = Own<UIWidget>(); if (w) w.width = (int)System.MathF.Round(from * (1f - f) + to * f); }
}

public class TweenTransform : UITweener
{
    public Transform from, to;
    protected override void OnUpdate(float f)
    {
        if (!from || !to) return;
        transform.position = from.position * (1f - f) + to.position * f;
        transform.rotation = Quaternion.Slerp(from.rotation, to.rotation, f);
        transform.localScale = from.localScale * (1f - f) + to.localScale * f;
    }
}

/// <summary>Plays the tweens on its own object and raises onFinished when all of them have ended (at once when there
/// are none, as on a placeholder prefab).</summary>
public class UIPlayTween : MonoBehaviour
{
    public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;
    public bool resetOnPlay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    int mActive;

    public void Play(bool forward)
    {
        if (playDirection == AnimationOrTween.Direction.Reverse) forward = !forward;
        UITweener[] tweens = GetComponents<UITweener>();
        mActive = tweens.Length;
        if (mActive == 0) { EventDelegate.Execute(onFinished); return; }
        foreach (UITweener tw in tweens)
        {
            if (resetOnPlay) { tw.Play(forward); tw.ResetToBeginning(); }
            EventDelegate.Add(tw.onFinished, new EventDelegate(OnTweenFinished) { oneShot = true });
            tw.Play(forward);
        }
    }

    void OnTweenFinished() { if (--mActive == 0) EventDelegate.Execute(onFinished); }
}
