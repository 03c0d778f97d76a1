/*
 * Moves a rig transform along x toward a follow target each frame, once BattleManager reports
 * initialization. It tweens the child camera between walk, battle and win poses through
 * TweenTransform, with optional UI tweeners played in step. Cutscene moves come from a transform
 * table indexed by eCameraMovementType, and callers can also retarget, zoom, shake, change damping
 * or desaturate. CamController points to the last instance that ran Awake and is cleared in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using AdvancedInspector;

public class CameraController : MonoBehaviour 
{
	public static CameraController CamController;
	public GameObject Camera;
	
	private Transform _camTrans;
	private TweenTransform _tweenTrans;
	
	[SerializeField] private Transform BattleCam;
	[SerializeField] private Transform WalkCam;
	[SerializeField] private Transform WinCam;
	[SerializeField] private Transform FollowTarget;
	private Transform mFollowTarget;
	[SerializeField] private float FollowDamp= 5.0f;
	/// <summary>
	/// Lerp factor used by Follow. It starts at 0, so Follow leaves the rig in place until
	/// ResetDamp, SetDamp, FixDamp or SetTarget assigns it.
	/// </summary>
	private float _followDamp;
	
	private Transform mTrans;
	public bool IsDynamicTarget {get; set;}
	
	[SerializeField]UITweener[] SceneFix;
	public float ZoomDelta =0;
	
	private UnityStandardAssets.ImageEffects.ColorCorrectionCurves _cc;

	[SerializeField] private Sys_Main Main;
	[SerializeField] public Transform[] CameraMovementTranArray; // element index corresponding to eCameraMovementType

#region CUTSCENE MOVEMENT STUFF
	/// <summary>
	/// Latest cutscene tween, killed before a new movement setting is applied and on Stop.
	/// </summary>
	Tweener tempTweener;
	/// <summary>
	/// Clone of a movement-setting transform parented to a character. MainCamFollowObject copies
	/// its x each frame until Stop destroys it.
	/// </summary>
	Transform itsTargetTrans;
	/// <summary>
	/// Horizontal offset of the clone from the character: positive for the player side, negated
	/// otherwise.
	/// </summary>
	float itsDelta = 2.5f;
#endregion

	void OnDestroy()
	{
		CameraController.CamController = null;
		this.Camera = null;
		this._camTrans = null;
		this._tweenTrans = null;
		this.BattleCam = null;
		this.WalkCam = null;
		this.WinCam = null;
		this.FollowTarget = null;
		this.mFollowTarget = null;
		this.mTrans = null;
		this.SceneFix = null;
		this.Main = null;
		this.CameraMovementTranArray = null;
		this.tempTweener = null;
		this.itsTargetTrans = null;
	}

	void Awake () 
	{
		mTrans = transform;
		// Camera must be assigned in the inspector; the TweenTransform and colour-correction
		// lookups can return null if those components are absent.
		_camTrans = Camera.transform;
		_tweenTrans = Camera.GetComponent<TweenTransform>();
		_cc = Camera.GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>();
		CamController = this;

		// Falls back to the object named PlayerSide; an inspector-assigned target is followed as it is.
		if(FollowTarget == null){
			GameObject go = GameObject.Find("PlayerSide");
			if(go != null){
				FollowTarget = go.transform;
			}
		}

		if(FollowTarget != null){
			mFollowTarget = FollowTarget.transform;
		}

		if(this.Main == null){
			this.Main = FindObjectOfType<Sys_Main>();
		}

	}
	
	void Update()
	{
		// Nothing moves until a follow target exists and the battle manager has finished
		// initializing.
		if (mFollowTarget == null || !BattleManager.battleManager.InitDone)
			return;
		
		// GetDistance is signed (target x minus rig x), so any static target at or left of the rig
		// during a wave takes the LocateMTrans branch. For example, target 5 and rig 5.5 give
		// -0.5. That branch also skips MainCamFollowObject.
		if (BattleManager.battleManager.WaveBegin
		    && !IsDynamicTarget && GetDistance() <= 0.01f )
		{
			LocateMTrans();
			return;
		}
		
		Follow();
		MainCamFollowObject();
		
	}
	
	private void Follow()
	{
		// x chases the target, while y and z shift by ZoomDelta on every call. With damp 5 and
		// deltaTime 0.02, the rig covers 10% of the gap per frame.
		mTrans.position = Vector3.Lerp(
			mTrans.position, 
			new Vector3(mFollowTarget.position.x, mTrans.position.y - ZoomDelta, mTrans.position.z + ZoomDelta),  
			_followDamp * Time.deltaTime);

	}
	
	private float GetDistance()
	{
		float distance = 0.0f;

			distance = mFollowTarget.position.x - mTrans.position.x;
		
		return distance;
	}
	
	private void LocateMTrans()
	{
		// Closes 25% of the x gap per call, independent of frame time.
		mTrans.position = Vector3.Lerp(mTrans.position, new Vector3(mFollowTarget.position.x, mTrans.position.y, mTrans.position.z), 0.25f);
		
	}
	#region BATTLE
	public void StartBattleCamera()
	{
		CheckTargetTrans();
		TweenCam(false);
	}
	
	public void EndBattleCamera()
	{
		CheckTargetTrans();
		TweenCam(true);
	}
	
	/// <summary>
	/// Restores the walk-to-battle endpoints, because PlayWinCamera replaces from with WinCam.
	/// </summary>
	private void CheckTargetTrans()
	{
		if (_tweenTrans.from != WalkCam)
		{
			_tweenTrans.from = WalkCam;
		}
		
		if (_tweenTrans.to != BattleCam)
		{
			_tweenTrans.to = BattleCam;
		}

	}
	
	/// <summary>
	/// Reverse play runs from the battle pose back toward from, which is now the win pose.
	/// </summary>
	public void PlayWinCamera()
	{
		_tweenTrans.from = WinCam;
		TweenCam(true);
	}
	
	/// <summary>
	/// Forward goes from the walk pose to the battle pose and reverse goes back. Each non-null
	/// SceneFix tweener plays in the same direction.
	/// </summary>
	private void TweenCam(bool _isReverse)
	{
		if (!_isReverse)
		{
			_tweenTrans.PlayForward();
			if (SceneFix.Length>0)
			{
				for (int i=0; i<SceneFix.Length; i++)
				{
					if (SceneFix[i]==null)
						continue;
					
					SceneFix[i].PlayForward();
				}
			}

		}
		else
		{
			_tweenTrans.PlayReverse();
			if (SceneFix.Length>0)
			{
				for (int i=0; i<SceneFix.Length; i++)
				{
					if (SceneFix[i]==null)
						continue;
					
					SceneFix[i].PlayReverse();
				}
			}
		}
	}
	#endregion
	
#region CUTSCENE MOVEMENT FUNCTIONS
	public void PlayMovement(eCameraMovementType inType, bool bPlayer = true, Transform inTarget = null)
	{
		if( inType == eCameraMovementType.None )
			return;

		// The enum value is the table index; out-of-range types are rejected before the switch,
		// including Stop.
		int typeNum = (int) inType;
		if( typeNum >= CameraMovementTranArray.Length )
		{
			Debug.LogWarning("PlayCameraMovement failed: could not find movement setting from given type " + inType);
			return;
		}
		
		switch(inType)
		{
		case eCameraMovementType.Stop:
			DoStopCameraMovement();
			break;
		case eCameraMovementType.FollowCharacter:
			DoCameraMovementTarget(bPlayer, CameraMovementTranArray[typeNum], inTarget);
			break;
		default: 
			DoCameraMovementSetting(true, CameraMovementTranArray[typeNum]);
			break;
		}
	}
	
	private void DoCameraMovementSetting(bool bPlayer, Transform inTarget)
	{
		if(_camTrans == null || inTarget == null)
			return;
		
		if(tempTweener != null)
			DOTween.Kill(tempTweener);
		
		float tweenDuration = 0.2f;
		Ease easeType = Ease.InOutQuad;
		// Both tweens run together for 0.2 s: local position from the setting, and the setting's
		// world rotation angles applied as local rotation.
		tempTweener = _camTrans.DOLocalMove(inTarget.localPosition, tweenDuration).SetAutoKill(true).SetEase(easeType);
		tempTweener = _camTrans.DOLocalRotate(inTarget.rotation.eulerAngles, tweenDuration).SetAutoKill(true).SetEase(easeType);
		
	}
	
	private void DoStopCameraMovement()
	{
		if(tempTweener != null)
			DOTween.Kill(tempTweener);
		RemoveCloneSetting();
	}
	
	private void RemoveCloneSetting()
	{
		if(itsTargetTrans != null)
		{
			Destroy(itsTargetTrans.gameObject);
			itsTargetTrans = null;
		}
	}
	
	void DoCameraMovementTarget(bool bPlayer, Transform inSetting, Transform inTarget)
	{
		if(inSetting == null || inTarget == null || _camTrans == null)
			return;
		
		// Keeps the setting's y and z and offsets x from the character. For example, target x 10
		// on the enemy side gives 7.5.
		Vector3 finalPos = new Vector3(inTarget.position.x + (itsDelta * (bPlayer ? 1 : -1)), inSetting.position.y, inSetting.position.z);
		GameObject cloneObj = (GameObject)Instantiate(inSetting.gameObject, finalPos, inSetting.rotation);
		itsTargetTrans = cloneObj.transform;
		// Parenting makes the clone travel with the character, which MainCamFollowObject then
		// tracks.
		itsTargetTrans.SetParent(inTarget);
		_camTrans.position = new Vector3(itsTargetTrans.position.x, itsTargetTrans.position.y, itsTargetTrans.position.z);
	}
	
	void MainCamFollowObject()
	{
		if(itsTargetTrans == null)
			return;
		// Only x is copied; camera y and z keep the values set when the clone was made.
		_camTrans.position = new Vector3(itsTargetTrans.position.x, _camTrans.position.y, _camTrans.position.z);
	}
#endregion
	
#region PUBLIC FUNCTION
	public void ResetDamp()
	{
		_followDamp = FollowDamp;
	}
	
	public void FixDamp()
	{
		// Steps by 0.5 while at or below FollowDamp. For example, with FollowDamp 5, a value of
		// 4.8 becomes 5.3, and later calls leave it there.
		if (_followDamp <= FollowDamp)
			_followDamp += 0.5f;
	}
	
	public void SetDamp(float _d)
	{
		_followDamp = _d;
	}
	
	/// <summary>
	/// let camera move directly to target.
	/// </summary>
	public void MoveCamDirectly()
	{
		LocateMTrans();
	}
	
	public enum ShakeMode
	{
		Shake,
		Punch,
		iTweenPunch,
		iTweenShake,
	}
	
	Vector3 _oriPos;
	Tween _shakeTween;
	public void ShakeCamera(ShakeMode _mode, Vector2 _movement, float _duration, int _vibrato = 10)
	{
		// A running shake is killed and the camera returned to _oriPos first, so _oriPos keeps the
		// pre-shake position instead of a displaced one.
		if (_shakeTween != null && _shakeTween.IsPlaying())
		{
			DOTween.Kill(_shakeTween);
			_camTrans.position = _oriPos;
		}
		else
		{
			_oriPos = _camTrans.position;
		}
		
		// iTween modes are detected by enum name. They set no _shakeTween, so no RewindShake
		// follows them.
		if (_mode.ToString().Contains("iTween"))
		{
			Hashtable para = new Hashtable();
			para.Add("x", _movement.x);
			para.Add("y", _movement.y);
			para.Add("time", _duration);
			
			if (_mode == ShakeMode.iTweenPunch)
			{
				iTween.PunchPosition(_camTrans.gameObject, para);
			}
			else
			{
				iTween.ShakePosition(_camTrans.gameObject, para);
			}
			return;
		}
		
		// Punch uses elasticity 1. Either tween, on completion, clears the handle and moves back
		// to _oriPos over 0.1 s.
		_shakeTween = ((_mode==ShakeMode.Punch)? _camTrans.DOPunchPosition(_movement, _duration, _vibrato, 1, false):
		               _camTrans.DOShakePosition(_duration, _movement, _vibrato)).OnComplete(RewindShake);
	}
	
	void RewindShake()
	{
		_shakeTween = null;
		_camTrans.DOMove(_oriPos, 0.1f);
	}
	
	public void SetTarget(Transform _target, Vector3 _zoom= default(Vector3))
	{
		// Slow damping while on a dynamic target; IsDynamicTarget also disables the snap branch in
		// Update.
		_followDamp = 0.5f;
		mFollowTarget = _target;
		
		
		if (_zoom != Vector3.zero)
			ZoomCamera(_zoom);
		
		IsDynamicTarget = true;
	}
	
	public void ResetTarget(bool _keepZoom = false)
	{
		ResetDamp();
		mFollowTarget = FollowTarget;
		if(!_keepZoom) ResetZoom();
		
		BattleManager.battleManager.SetHPHUD(E_Side.Player ,true);
		BattleManager.battleManager.SetHPHUD(E_Side.Enemy, true);
		BattleManager.battleManager.FadeTargetHUD(true);
		
		IsDynamicTarget = false;
	}
	
	public void ZoomCamera(Vector3 _delta)
	{
		// Offset from the current follow target, tweened on the camera's world position over 0.15
		// s.
		Vector3 zoom = new Vector3(mFollowTarget.position.x + _delta.x,
		                           mFollowTarget.position.y + _delta.y,
		                           mFollowTarget.position.z + _delta.z);
		
		DOTween.To(()=>_camTrans.position, x=>_camTrans.position = x, zoom, 0.15f).SetEase(Ease.OutQuint);
	}
	
	public void ResetZoom()
	{
		ZoomDelta = 0;
		// Sends the camera back to the Original movement setting.
		PlayMovement(eCameraMovementType.Original);
	}
	#endregion
	
	public void GrayScale(bool _active)
	{
		StartCoroutine(_processGrayScale(_active));
	}
	
	IEnumerator _processGrayScale(bool _active)
	{
		_cc.enabled = _active;
		
		// Lowers saturation by 0.05 per frame until it reaches zero or below, whatever _active is.
		while(_cc.saturation > 0.0f)
		{
			_cc.saturation -= 0.05f;
			yield return new WaitForSeconds(0.0f);
		}
		
		yield break;
	}
	
	public void ReAssignSceneFix(UITweener[] _tweens)
	{
		// Copies into a fresh array, so later edits to the caller's array do not change SceneFix.
		SceneFix = new UITweener[_tweens.Length];
		for (int i=0; i<_tweens.Length; i++)
			SceneFix[i] = _tweens[i];
	}

}
