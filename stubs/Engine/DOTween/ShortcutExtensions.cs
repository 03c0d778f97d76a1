// Stand-in for DOTween's shortcut extensions (ShortcutExtensions and the UI module): the DO... methods the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// In this stub the snapping argument is ignored here and in every other mover below; in
        /// DOTween, snapping rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.V(t, () => t.position, x => t.position = x, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.F(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.V(t, () => t.localPosition, x => t.localPosition = x, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.F(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.F(t, () => t.localPosition.y, x => t.localPosition = new Vector3(t.localPosition.x, x, t.localPosition.z), endValue, duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.V(t, () => t.localScale, x => t.localScale = x, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Fast takes the shortest way on each axis; FastBeyond360 turns the whole difference.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(t, duration, tw =>
            {
                Vector3 from = t.localEulerAngles, to = tw.relative ? from + endValue : endValue;
                if (mode == RotateMode.Fast && !tw.relative) to = from + new Vector3(Delta(from.x, to.x), Delta(from.y, to.y), Delta(from.z, to.z));
                return p => t.localRotation = Quaternion.Euler(from + (to - from) * p);
            });
        }

        static float Delta(float a, float b) { return ((b - a) % 360f + 540f) % 360f - 180f; }

        /// <summary>Turns by the given angles in steps, so that it adds up with other rotations running at the same time.</summary>
        public static Tweener DOBlendableRotateBy(this Transform t, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(t, duration, tw =>
            {
                Vector3 done = Vector3.zero;
                return p => { Vector3 v = byValue * p; t.rotation = Quaternion.Euler(v - done) * t.rotation; done = v; };
            });
        }

        static Tweener Wave(Transform t, DOGetter<Vector3> get, DOSetter<Vector3> set, float duration, Func<float, Vector3> offset)
        {
            return new Tweener(t, duration, tw =>
            {
                Vector3 start = get();
                return p => set(start + (p >= 1f ? Vector3.zero : offset(Mathf.Clamp01(p))));
            });
        }

        // A punch swings out and back with shrinking swings and ends where it started.
        static Func<float, Vector3> Punch(Vector3 punch, int vibrato, float elasticity)
        {
            return p => { float s = MathF.Sin(p * MathF.PI * Math.Max(1, vibrato)); return punch * ((s < 0f ? s * elasticity : s) * (1f - p)); };
        }

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return Wave(t, () => t.localPosition, x => t.localPosition = x, duration, Punch(punch, vibrato, elasticity));
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Wave(t, () => t.localScale, x => t.localScale = x, duration, Punch(punch, vibrato, elasticity));
        }

        /// <summary>
        /// The randomness argument is ignored, so a shake with the same arguments always follows
        /// the same offsets, whereas DOTween picks random directions within randomness.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
        {
            return Wave(t, () => t.localPosition, x => t.localPosition = x, duration, p => DOTween.Shake(strength, p, vibrato));
        }

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10)
        {
            return t.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato);
        }

        /// <summary>Follows the waypoints from the current position at an even speed, along straight lines.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color? gizmoColor = null)
        {
            return new Tweener(t, duration, tw =>
            {
                var pts = new List<Vector3> { t.position };
                pts.AddRange(path ?? new Vector3[0]);
                var len = new float[pts.Count];
                for (int i = 1; i < pts.Count; i++) len[i] = len[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
                return p =>
                {
                    float d = Mathf.Clamp01(p) * len[len.Length - 1];
                    int i = 1;
                    while (i < pts.Count - 1 && len[i] < d) i++;
                    if (pts.Count == 1) return;
                    float seg = len[i] - len[i - 1];
                    t.position = pts[i - 1] + (pts[i] - pts[i - 1]) * (seg > 0f ? (d - len[i - 1]) / seg : 1f);
                };
            });
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return DOTween.F(g, () => g.color.a, x => { Color c = g.color; c.a = x; g.color = c; }, endValue, duration);
        }

        public static Tweener DOFade(this Outline o, float endValue, float duration)
        {
            return DOTween.F(o, () => o.effectColor.a, x => { Color c = o.effectColor; c.a = x; o.effectColor = c; }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return DOTween.Make(g, () => g.color, x => g.color = x, endValue, duration,
                (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }
    }
}
