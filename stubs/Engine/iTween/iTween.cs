// Stand-in for the iTween plugin: a component on the target moves its transform over simulated time, then sends "oncomplete".
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutSine, easeOutCubic, easeInOutSine }

    static readonly List<iTween> running = new List<iTween>();
    static readonly Ease[] eases = { Ease.OutSine, Ease.OutCubic, Ease.InOutSine };

    string kind, id;
    Hashtable args;
    float time, delay, elapsed;
    bool local, started;
    Vector3 from, to;

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, "punch", args); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args); }

    public static void StopByName(string name)
    {
        running.RemoveAll(t => t == null);
        foreach (iTween t in running.ToArray()) if (t.id == name) t.Stop();
    }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        iTween t = target.AddComponent<iTween>();
        t.kind = kind; t.args = args; t.id = args["name"] as string;
        t.time = Num("time", args, 1f); t.delay = Num("delay", args, 0f);
        t.local = args["islocal"] is bool b && b;
        running.Add(t);
    }

    static float Num(string key, Hashtable args, float fallback) { return args[key] == null ? fallback : Convert.ToSingle(args[key]); }

    void Stop() { enabled = false; running.Remove(this); Destroy(this); }

    // Takes the start values once the delay is over; an older tween of the same kind on this object stops.
    void Begin()
    {
        started = true;
        foreach (iTween other in GetComponents<iTween>()) if (other != this && other.started && other.kind == kind && other.enabled) other.Stop();
        Transform tr = transform;
        switch (kind)
        {
            // Reads the target only from "position" as a Vector3; iTween's MoveTo also takes
            // separate "x", "y" and "z" values.
            case "move": from = local ? tr.localPosition : tr.position; to = (Vector3)args["position"]; break;
            case "rotate":
                from = local ? tr.localEulerAngles : tr.eulerAngles; to = (Vector3)args["rotation"];
                to = from + new Vector3(Delta(from.x, to.x), Delta(from.y, to.y), Delta(from.z, to.z));
                break;
            case "scale": from = tr.localScale; to = (Vector3)args["scale"]; break;
            default: from = tr.localPosition; to = new Vector3(Num("x", args, 0f), Num("y", args, 0f), Num("z", args, 0f)); break;
        }
    }

    static float Delta(float a, float b) { return ((b - a) % 360f + 540f) % 360f - 180f; }

    void Update()
    {
        if (!started)
        {
            if ((delay -= Time.deltaTime) > 0f) return;
            Begin();
        }
        elapsed += Time.deltaTime;
        float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        // Ease is linear when args holds no EaseType value, and an easetype given as a string is
        // ignored; iTween itself defaults to easeOutExpo and also takes easetype by name.
        float e = DOTween.Eval(args["easetype"] is EaseType et ? eases[(int)et] : Ease.Linear, p);
        Vector3 v = from + (to - from) * e;
        Transform tr = transform;
        switch (kind)
        {
            case "move": if (local) tr.localPosition = v; else tr.position = v; break;
            case "rotate": if (local) tr.localEulerAngles = v; else tr.eulerAngles = v; break;
            case "scale": tr.localScale = v; break;
            case "punch":
                // iTween's punch curve: a decaying spring that is back at the start when the time is up.
                tr.localPosition = from + (p >= 1f ? Vector3.zero : to * (MathF.Pow(2f, -10f * p) * MathF.Sin(p * 2f * MathF.PI / 0.3f)));
                break;
            default: tr.localPosition = from + DOTween.Shake(to, p, (int)(time * 30f)); break;
        }
        if (p < 1f) return;
        Stop();
        if (args["oncomplete"] is string method)
        {
            GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
            receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }
}
