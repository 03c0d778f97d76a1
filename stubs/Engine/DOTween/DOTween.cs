// Stand-in for DOTween's core (DG.Tweening: DOTween, Tween, Tweener, Ease, settings): tweens really move their value over simulated time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, OutQuart, InOutQuart, OutQuint, InExpo, InCirc, InOutCirc, InBack, OutBack, InOutBack }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { CatmullRom }
    public enum PathMode { Sidescroller2D }
    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal object target, id;
        internal float duration, delay, delayLeft, pos;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, relative, playing = true, started, backwards, killed, done;
        internal TweenCallback onComplete;
        readonly Func<Tween, Action<float>> setup;
        Action<float> apply;

        internal Tween(object target, float duration, Func<Tween, Action<float>> setup)
        {
            this.target = target; this.duration = duration; this.setup = setup;
            DOTween.Add(this);
        }

        float Total { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal void Step(float dt)
        {
            if (killed || !playing) return;
            if (target is UnityEngine.Object o && o == null) { Kill(); return; }
            if (!backwards && delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f) return;
                dt = -delayLeft; delayLeft = 0f;
            }
            Goto(pos + (backwards ? -dt : dt));
        }

        void Goto(float p)
        {
            pos = Math.Max(0f, Math.Min(p, Total));
            if (!Apply()) return;
            if (pos < Total) done = false;
            if (backwards && pos <= 0f) playing = false;
            else if (!backwards && pos >= Total && !done)
            {
                done = true; playing = false;
                try { onComplete?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                if (autoKill) Kill();
            }
        }

        // Sets the value for the current position; a failing setter kills the tween, as DOTween's safe mode does.
        bool Apply()
        {
            float frac = 1f; int cycle = loops - 1;
            if (duration > 0f && pos < Total) { cycle = (int)(pos / duration); frac = pos / duration - cycle; }
            if (loopType == LoopType.Yoyo && cycle % 2 == 1) frac = 1f - frac;
            try
            {
                if (!started) { started = true; apply = setup(this); }
                apply(DOTween.Eval(ease, frac));
                return true;
            }
            catch (Exception e) { Debug.LogWarning("DOTween: tween killed: " + e.Message); Kill(); return false; }
        }

        public void Complete()
        {
            if (killed || done || loops < 0) return;
            backwards = false; delayLeft = 0f;
            Goto(Total);
        }

        public bool IsPlaying() { return !killed && playing; }

        public void Kill(bool complete = false)
        {
            if (complete) Complete();
            if (killed) return;
            killed = true; playing = false;
            DOTween.tweens.Remove(this);
        }

        internal void Play() { if (!killed && !(done && !backwards)) playing = true; }
        internal void Pause() { playing = false; }
        internal void Rewind() { Reset(); playing = false; }
        internal void Restart() { Reset(); backwards = false; playing = !killed; }
        internal void PlayBackwards() { backwards = true; if (!killed) playing = true; }

        void Reset()
        {
            if (killed) return;
            pos = 0f; done = false; delayLeft = delay;
            if (started) Apply();
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<Tween, Action<float>> setup) : base(target, duration, setup) { }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static Driver driver;

        // Runs every tween from one hidden object; EngineHost.Reset destroys it, which also drops the tweens of before.
        sealed class Driver : MonoBehaviour
        {
            void Update() { foreach (Tween t in tweens.ToArray()) t.Step(Time.deltaTime); }
        }

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                foreach (Tween old in tweens) { old.killed = true; old.playing = false; }
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<Driver>();
            }
            tweens.Add(t);
        }

        internal static Tweener Make<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            return new Tweener(target, duration, tw =>
            {
                T from = get(), to = tw.relative ? add(from, end) : end;
                return p => set(lerp(from, to, p));
            });
        }

        internal static Tweener F(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        {
            return Make(target, get, set, end, duration, (a, b, p) => a + (b - a) * p, (a, b) => a + b);
        }

        internal static Tweener V(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        {
            return Make(target, get, set, end, duration, (a, b, p) => a + (b - a) * p, (a, b) => a + b);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return F(null, getter, setter, endValue, duration); }
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) { return V(null, getter, setter, endValue, duration); }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, p) => (int)Math.Round(a + (b - a) * p), (a, b) => a + b);
        }

        public static Tweener To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
        {
            return Make(null, getter, setter, endValue ?? "", duration,
                (a, b, p) => p >= 1f ? b : b.Substring(0, (int)(b.Length * Math.Max(0f, p))), (a, b) => a + b);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return F(null, () => getter().a, x => { Color c = getter(); c.a = x; setter(c); }, endValue, duration);
        }

        /// <summary>Kills the tweens whose target or id is the given object (or that are that tween).</summary>
        public static void Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return;
            foreach (Tween t in tweens.ToArray())
                if (t == targetOrId || Equals(t.target, targetOrId) || Equals(t.id, targetOrId)) t.Kill(complete);
        }

        /// <summary>
        /// In this stub, Kill and the four methods below return nothing, whereas DOTween's versions
        /// return the number of tweens they affected.
        /// </summary>
        public static void KillAll(bool complete = false) { foreach (Tween t in tweens.ToArray()) t.Kill(complete); }
        public static void CompleteAll() { foreach (Tween t in tweens.ToArray()) t.Complete(); }
        public static void PauseAll() { foreach (Tween t in tweens.ToArray()) t.Pause(); }
        public static void RestartAll() { foreach (Tween t in tweens.ToArray()) t.Restart(); }
        public static void RewindAll() { foreach (Tween t in tweens.ToArray()) t.Rewind(); }

        static float Out(float t, float p) { return 1f - MathF.Pow(1f - t, p); }
        static float InOut(float t, float p) { return t < 0.5f ? MathF.Pow(2f, p - 1f) * MathF.Pow(t, p) : 1f - MathF.Pow(2f - 2f * t, p) / 2f; }

        // Robert Penner's easing equations, for the eases the game uses; Unset is DOTween's default, OutQuad.
        internal static float Eval(Ease e, float t)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f, pi = MathF.PI;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * pi / 2f);
                case Ease.OutSine: return MathF.Sin(t * pi / 2f);
                case Ease.InOutSine: return (1f - MathF.Cos(pi * t)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return InOut(t, 2f);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return Out(t, 3f);
                case Ease.OutQuart: return Out(t, 4f);
                case Ease.InOutQuart: return InOut(t, 4f);
                case Ease.OutQuint: return Out(t, 5f);
                case Ease.InExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * t - 10f);
                case Ease.InCirc: return 1f - MathF.Sqrt(1f - t * t);
                case Ease.InOutCirc: return t < 0.5f ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f : (MathF.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f + c3 * MathF.Pow(t - 1f, 3f) + c1 * MathF.Pow(t - 1f, 2f);
                case Ease.InOutBack:
                    return t < 0.5f ? 4f * t * t * ((c2 + 1f) * 2f * t - c2) / 2f
                                    : ((2f * t - 2f) * (2f * t - 2f) * ((c2 + 1f) * (2f * t - 2f) + c2) + 2f) / 2f;
                default: return Out(t, 2f);
            }
        }

        // Deterministic jitter that fades to nothing at p = 1 (shakes end where they started).
        internal static Vector3 Shake(Vector3 strength, float p, int vibrato)
        {
            float k = MathF.Floor(Mathf.Clamp01(p) * Math.Max(1, vibrato)), fade = 1f - Mathf.Clamp01(p);
            Func<float, float> r = s => { float v = MathF.Sin(k * 12.9898f + s) * 43758.547f; return (v - MathF.Floor(v)) * 2f - 1f; };
            return Vector3.Scale(strength, new Vector3(r(1f), r(2f), r(3f))) * fade;
        }
    }

    // Stand-in for DOTween's TweenSettingsExtensions / TweenExtensions: the chained settings and controls.
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// Here a delay set after the tween has started is applied again and holds the tween in
        /// place until it runs out; in DOTween, SetDelay has no effect once the tween has started.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween { t.Play(); return t; }
        public static T Pause<T>(this T t) where T : Tween { t.Pause(); return t; }
    }
}
