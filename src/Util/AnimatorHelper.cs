using System.Collections;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Coroutines that wait for an animation to finish.
    /// </summary>
    public static class AnimatorHelper
    {
        /// <summary>
        /// Waits one frame for a state just started to take over, then until the current state has
        /// played through once and no transition runs. An animator that is gone ends the wait.
        /// </summary>
        public static IEnumerator WaitAnimationEnd(this Animator inAnimator)
        {
            yield return null;
            while (inAnimator != null && (inAnimator.IsInTransition(0) || inAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Plays inAnim once on track 0 and waits until it has run its length, or until another
        /// animation replaces it.
        /// </summary>
        public static IEnumerator WaitForSkeletionPlay(SkeletonAnimation inSkeleton, string inAnim)
        {
            var entry = inSkeleton.state.SetAnimation(0, inAnim, false);
            while (entry.Time < entry.Animation.Duration && inSkeleton.state.GetCurrent(0) == entry)
            {
                yield return null;
            }
        }
    }
}
