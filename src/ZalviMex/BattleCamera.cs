/*
 * Drives the battle camera through two transforms. This object's own transform is slid
 * horizontally toward a follow target and shaken or punched. The main camera's transform is
 * tweened to preset poses or made to track a fighter at a fixed offset. PlayMovement picks the
 * behaviour from an eCameraMovementType and records it in LastType, which the next follow request
 * reads to stop the previous one. Update calls MainCamFollowObject every frame, so a tracked
 * target is followed until a Stop or a preset movement clears it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace ZalviMex
{
	public class BattleCamera : MonoBehaviour
	{
		public Transform DefaultFollowTrans;
		public float TweenDuration = 0.2f;
		public Ease EaseType = Ease.InOutQuad;
		/// <summary>
		/// Interpolation value for Mathf.SmoothStep in MainCamFollowObject; after smoothing, the
		/// default 0.9 becomes 0.972.
		/// </summary>
		public float t = 0.9f;
		public Ease ShakeEaseType;
		public Ease PunchEaseType;

		public Vector3 FocusDelta;
		public Vector3 FocusFar;
		/// <summary>
		/// Preset poses indexed by the integer value of eCameraMovementType.
		/// </summary>
		public Transform[] CameraMovementTranArray;

        private Transform MyTransform;
		private Transform MainCamTrans;
        private Transform FollowTarget;
        private UnityStandardAssets.ImageEffects.ColorCorrectionCurves	ColorCorrectionImageEffect;

		// Tweener
        private Tweener RootTweener;
		private Tweener tempTweener;
		private Tweener tempMoveTweener;

		private Tween shakeTween;

		private eCameraMovementType LastType;
		/// <summary>
		/// The fighter the main camera is tracking; null means no tracking.
		/// </summary>
		private Transform mTempTargetTran;
		private Vector3 mTargetPosition ;
		/// <summary>
		/// Offset from the tracked target, fixed when tracking starts so the camera keeps it as the
		/// target moves.
		/// </summary>
		private Vector3 mTargetOffset;

		private void OnDestroy()
		{

			MyTransform = null;
            MainCamTrans = null;
            FollowTarget = null;
			mTempTargetTran = null;
		}

		private void Awake()
		{
			MyTransform = transform;
            MainCamTrans = Camera.main.transform;
            LastType = eCameraMovementType.None;
            // FollowTarget starts as DefaultFollowTrans, which PlayHorizontalMove uses until
            // SetHorizontalFollowObject changes it.
            ResetDefaultFollowObject();
        }

		private void Start()
		{
            // Looked up in Start, so GrayScale called before then returns without effect.
            ColorCorrectionImageEffect = Camera.main.GetComponent<ColorCorrectionCurves>();
		}
		
		private void Update()
		{
            MainCamFollowObject();
		}

		#region Public Method

        /// <summary>
        /// Recharge Horizontal Position ( follow fighter)
        /// </summary>
        /// <param name="duration"></param>
        public void PlayHorizontalMove(float duration)
        {
            if (FollowTarget == null)
                return;

            // A running root slide is killed so the new one starts from the current position
            // instead of competing with it.
            if (RootTweener != null && RootTweener.IsPlaying())
                DOTween.Kill(RootTweener);

            // Only x follows the target; y and z keep the root's current values.
            Vector3 pPos = new Vector3(FollowTarget.position.x, MyTransform.position.y, MyTransform.position.z);

            RootTweener = MyTransform.DOMove(pPos, duration)
                                    .SetEase(EaseType)
                                    .SetAutoKill();
        }

		public void PlayMovement(eCameraMovementType inType, Transform inTarget = null)
		{
			if (inType == eCameraMovementType.None)
				return;

            int i = (int)inType;
			// The enum value is used as the array index, so this check runs for every type,
			// including Stop and the follow types that use no preset.
			if (i >= CameraMovementTranArray.Length)
			{
				Debug.LogWarning("PlayCameraMovement failed: could not find movement setting from given type " + inType);
				return;
			}

			switch (inType) {
				case eCameraMovementType.Stop:
					DoStopCameraMovement();
					break;
				case eCameraMovementType.FollowCharacter:
				case eCameraMovementType.FollowCharacterFar:
					DoCameraMovementTarget (inType, inTarget);
					break;
				default:
					// Tracking and any running preset tween are cleared before tweening to the
					// preset.
					DoStopCameraMovement ();
					DoCameraMovementSetting (CameraMovementTranArray [i], TweenDuration);
					break;
			}

			// Recorded only when the request got past the checks above.
			LastType = inType;
		}

		private void DoCameraMovementSetting(Transform inTarget, float duration)
		{
            if (MainCamTrans == null || inTarget == null)
				return;
			
            KillTempTweener();

            tempMoveTweener = MainCamTrans.DOLocalMove(inTarget.localPosition, duration)
								.SetAutoKill()
								.SetEase(EaseType);

            // The position tween is held in tempMoveTweener and the rotation tween in tempTweener.
            tempTweener = MainCamTrans.DOLocalRotate(inTarget.rotation.eulerAngles, duration, RotateMode.Fast)

									.SetAutoKill()
									.SetEase(EaseType);
		}

		private void DoStopCameraMovement()
		{
            KillTempTweener();
            mTempTargetTran = null;
		}

		private void KillTempTweener()
		{
            if (tempTweener != null)
            {
                DOTween.Kill(tempTweener);
            }
            if (tempMoveTweener != null)
            {
                DOTween.Kill(tempMoveTweener);
            }
		}

		private void DoCameraMovementTarget(eCameraMovementType inType, Transform inTarget)
		{
			if (inTarget == null || MainCamTrans == null)
				return;

			// kill movement
			if (LastType == eCameraMovementType.FollowCharacter || LastType == eCameraMovementType.FollowCharacterFar)
			{
				DoStopCameraMovement();
			}

			mTempTargetTran = inTarget;

			// True when the camera is to the right of the target; the x offset is then added
			// positively, so the camera stays on the side it started from.
			bool bIsLeft = (MainCamTrans.position.x > inTarget.position.x);

			Vector3 delta = (inType == eCameraMovementType.FollowCharacter) ? FocusDelta : FocusFar;

			MeshFilter mesh = inTarget.GetComponent<MeshFilter>();
			if (mesh != null)
			{
				// Adds an offset derived from the mesh's bounds extents to the chosen focus delta.
				delta += BattleHelper.CalculateCameraOffset(mesh.sharedMesh.bounds.extents);
			}

			// Example: FocusDelta (2, 1, -5), a target at the origin and the camera at x = 3 give
			// (2, 1, -5); with the camera at x = -3 the result is (-2, 1, -5).
			Vector3 pos = new Vector3(inTarget.position.x + (delta.x * ((bIsLeft) ? 1 : -1) ), inTarget.position.y + delta.y, inTarget.position.z + delta.z);
			mTargetPosition = pos;
			// Stored relative to the target so MainCamFollowObject can rebuild the goal each frame
			// from the target's current position.
			mTargetOffset = mTargetPosition - mTempTargetTran.position;
		}
		
		private void MainCamFollowObject()
		{
			if (mTempTargetTran == null)
				return;

			mTargetPosition = mTempTargetTran.position + mTargetOffset;

			// With t = 0.9, SmoothStep covers 97.2% of the gap each frame: camera x 0 and goal x
			// 10 give 9.72.
			mTargetPosition.x = Mathf.SmoothStep(MainCamTrans.position.x, mTargetPosition.x, t);
			mTargetPosition.y = Mathf.SmoothStep(MainCamTrans.position.y, mTargetPosition.y, t);
			mTargetPosition.z = Mathf.SmoothStep(MainCamTrans.position.z, mTargetPosition.z, t);

			MainCamTrans.position = mTargetPosition;
        }		

        public void ResetDefaultFollowObject()
        {
            FollowTarget = DefaultFollowTrans;
        }

        public void SetHorizontalFollowObject(Transform inTarget)
        {
            FollowTarget = inTarget;
        }

        #endregion

		/// <summary>
		/// Grayscale the specified bActive. for Unlimited Battle
		/// </summary>
		/// <param name="bActive">If set to <c>true</c> b active.</param>
		public void GrayScale(bool bActive)
		{
			if (ColorCorrectionImageEffect == null)
				return;
			
			// Saturation restarts at 1 on every call, so each fade begins from full color.
			ColorCorrectionImageEffect.saturation = 1;
            ColorCorrectionImageEffect.enabled = bActive;

			// grayscale the image by saturation in certain speed
			if(bActive)
				StartCoroutine(ProcessGrayScale());
		}

		IEnumerator ProcessGrayScale()
		{	
			while(ColorCorrectionImageEffect.saturation > 0.0f)
			{
                // Drops 0.05 per frame, so a fade from 1 takes about 20 frames.
                ColorCorrectionImageEffect.saturation -= 0.05f;
				yield return new WaitForEndOfFrame();
			}
		}

        public void ShakeCamera(Vector2 inDir, float inDuration, int inVibrato = 10)
        {
            if (shakeTween != null && shakeTween.IsPlaying())
            {
                // Completing first brings the previous shake to its end state before it is killed,
                // instead of leaving the root where the shake had it.
                shakeTween.Complete();
                DOTween.Kill(shakeTween);
            }

            shakeTween = MyTransform.DOShakePosition(inDuration, inDir, inVibrato)
                                .SetEase(ShakeEaseType)
								.SetAutoKill();
        }

		public void PunchCamera(Vector2 inDir, float inDuration, int inVibrato = 10, float inElasticity = 1f)
		{
			// Shake and punch share shakeTween, so a new call of either ends a running one of the
			// other in the same way.
			if (shakeTween != null && shakeTween.IsPlaying())
			{
				shakeTween.Complete();
				DOTween.Kill(shakeTween);
			}

			shakeTween = MyTransform.DOPunchPosition(inDir, inDuration, inVibrato, inElasticity)
                                .SetEase(PunchEaseType)
								.SetAutoKill();
		}
	}
}
