// Stand-in for DOTween Pro's DOTweenAnimation: its settings came from prefabs that are not here, so its tween moves nothing but runs its time.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public Color endValueColor = Color.white;
        Tween tween;

        void Awake() { CreateTween(); }

        /// <summary>Makes (again) the tween from the settings and plays it; it stays alive once finished, so it can restart.</summary>
        public void CreateTween()
        {
            if (tween != null) tween.Kill();
            float value = 0f;
            tween = DOTween.F(this, () => value, x => value = x, 1f, duration).SetDelay(delay).SetAutoKill(false);
        }

        public void DOPlay() { tween?.Play(); }
        public void DOPause() { tween?.Pause(); }
        public void DORestart(bool fromHere = false) { tween?.Restart(); }
        public void DORewind() { tween?.Rewind(); }
        public void DOPlayBackwards() { tween?.PlayBackwards(); }
    }
}
