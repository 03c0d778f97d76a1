/*
 * Controls a fighter's root transform and its child skeleton animation. It flips facing by setting
 * Y rotation to 0 or 180 relative to a target x, moves the root or only the skeleton with
 * InOutSine DOTween tweens, and plays animations looked up from E_Anim through ManagerInfo.
 * strFinalAnimation remembers the last requested animation, so the PlayAction overloads skip
 * replays until StopAction clears it or bForce is set.
 */
using UnityEngine;
using DG.Tweening;

namespace ZalviMex
{
    public class FighterBehavior : MonoBehaviour
    {
        #region Variable
        private Transform MyTransform;
        private Transform AnimationTran;
        private SkeletonAnimation MyAnimation;
        /// <summary>
        /// Inverts the facing decision in both rotate methods.
        /// </summary>
        bool bRightData;
        /// <summary>
        /// Name of the last animation requested; the replay check compares against it.
        /// </summary>
        string strFinalAnimation;
        #endregion 

        #region Monobehavior
        void OnDestroy()
        {
            MyTransform = null;
            AnimationTran = null;
            MyAnimation = null;
        }
        void Awake()
        {
            MyTransform = transform;
            // A SkeletonAnimation must exist in the children, or Awake fails when reading its
            // transform.
            MyAnimation = GetComponentInChildren<SkeletonAnimation>();
            AnimationTran = MyAnimation.transform;
            bRightData = false;
        }
        #endregion

        #region Change behavior direction
        public void SetRightSkeletonData(bool bRight)
        {
            bRightData = bRight;
        }
        /// <summary>
        /// A target to the right yields Y=180. For a fighter at x=0 and a target at x=3, bRight is
        /// true and Y becomes 180; with bRightData set it becomes 0. An equal x counts as left.
        /// </summary>
        public void RotateDirection(Vector3 inDir)
        {
            bool bRight = MyTransform.position.x < inDir.x;
            if (bRightData)
                bRight = !bRight;

            if (bRight)
                MyTransform.eulerAngles = new Vector3(0,180,0);
            else
                MyTransform.eulerAngles = Vector3.zero;
        }
        /// <summary>
        /// Same rule, but it uses and rotates only the child skeleton, leaving the root untouched.
        /// </summary>
        public void RotateSkeletonDirection(Vector3 inDir)
        {
            bool bRight = AnimationTran.position.x < inDir.x;
            if (bRightData)
                bRight = !bRight;

            if (bRight)
                AnimationTran.eulerAngles = new Vector3(0, 180, 0);
            else
                AnimationTran.eulerAngles = Vector3.zero;
        }
        #endregion

        #region Behavior
        /// <summary>
        /// Sets the cache to the run animation and tweens the whole root toward the target.
        /// </summary>
        public void Running(Vector3 inDir, float duration)
        {
            strFinalAnimation = ManagerInfo.Animation(E_Anim.Run);
            RotateDirection(inDir);
            MyAnimation.PlayAnim(strFinalAnimation, 1, true);
            MyTransform.DOMove(inDir, duration).SetAutoKill(true)
                        .SetEase(Ease.InOutSine);
        }
        /// <summary>
        /// Only the skeleton moves, facing the target, and inCallback fires when the tween
        /// completes.
        /// </summary>
        public void Jump(Vector3 inDir, float duration, TweenCallback inCallback=null)
        {
            strFinalAnimation = ManagerInfo.Animation(E_Anim.Jump);
            MyAnimation.PlayAnim(strFinalAnimation, 1, true);
            DoMoveSkeletion(inDir, duration, inCallback, true);
        }
        #endregion

        public void MovingSkeleton(E_Anim anim, Vector3 inDir, float duration, bool bRotate=true)
        {
            strFinalAnimation = ManagerInfo.Animation(anim);
            MyAnimation.PlayAnim(strFinalAnimation, 1, true);
            DoMoveSkeletion(inDir, duration, null, bRotate);
        }

        #region Behavior with callback
        public void DoMoveSkeletion(Vector3 inDir, float duration, TweenCallback inCallback = null, bool bRotate=true)
        {
            if(bRotate)
                RotateSkeletonDirection(inDir);
            AnimationTran.DOMove(inDir, duration).SetAutoKill(true).SetEase(Ease.InOutSine).OnComplete(inCallback);
        }

        public void SetSkeletonPosition(Vector3 inPos)
        {
            AnimationTran.position = inPos;
        }
        #endregion

        #region Play Animation
        public void PlayAction(E_Anim inAnim, bool inLoop = false)
        {
            PlayAction(ManagerInfo.Animation(inAnim), inLoop);
        }
        /// <summary>
        /// bForce restarts the animation even when it matches the cached name.
        /// </summary>
        public void PlayAction(string inAnim, bool inLoop = false, bool bForce = false)
        {
            if (strFinalAnimation == inAnim && !bForce)
                return;
            strFinalAnimation = inAnim;
            MyAnimation.PlayAnim(inAnim, 1, inLoop);
        }
        /// <summary>
        /// If the animation is already cached, it returns without playing it, and inComplete is
        /// never invoked.
        /// </summary>
        public void PlayAction(E_Anim inAnim, System.Action inComplete, bool inLoop = false)
        {
            string strAnim = ManagerInfo.Animation(inAnim);
            if (strFinalAnimation == strAnim)
                return;
            strFinalAnimation = strAnim;
            MyAnimation.PlayAnim(strAnim, 1, inComplete, inLoop);
        }
        //Auto Rotate
        public void PlayAction(E_Anim inAnim, Vector3 inDir, bool inLoop = false)
        {
            // Rotation happens before the replay check, so facing updates even when the current
            // animation keeps running.
            RotateDirection(inDir);
            string strAnim = ManagerInfo.Animation(inAnim);
            if (strFinalAnimation == strAnim)
                return;
            strFinalAnimation = strAnim;
            MyAnimation.PlayAnim(strAnim, 1, inLoop);
        }
        public void StopAction()
        {
            // Clearing the cache lets the next PlayAction with any name play.
            strFinalAnimation = string.Empty;
            MyAnimation.StopAnim();
        }

        /// <summary>
        /// Reads the duration from the skeleton using the name mapped from the enum.
        /// </summary>
        public float GetAnimationDutaion(E_Anim inAnim)
        {
            float ret = 0;
            ret = MyAnimation.GetAnimationDuration(ManagerInfo.Animation(inAnim));
            return ret;
        }
        public float GetAnimationDutaion(string inAnim)
        {
            float ret = 0;
            ret = MyAnimation.GetAnimationDuration(inAnim);
            return ret;
        }
        #endregion
    }
}
