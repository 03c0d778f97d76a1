/*
 * Billboards the object against the main camera. Each FixedUpdate sets its forward to the camera's
 * back vector and its up to the camera's up, so it stays parallel to the view plane.
 */
using UnityEngine;
using DG.Tweening;

public class FaceCamera : MonoBehaviour {
	Transform _target;
	Vector3 _lookPos = Vector3.zero;
	Quaternion _rot = new Quaternion();

	// Use this for initialization
	void Start () 
	{
		_target = Camera.main.transform;
	}
	
	void FixedUpdate () 
	{
		NormalLookAt();
	}
	
	void NormalLookAt()
	{
		transform.LookAt(transform.position + _target.rotation *Vector3.back, 
		                 _target.rotation * Vector3.up);
	}
	
	void LockedLookAt()
	{
		// Drops the x difference and eases toward the camera at 10 times deltaTime per step.
		_lookPos = (_target.position - transform.position);
		_lookPos.x = 0;
		_rot = Quaternion.LookRotation(_lookPos);
		transform.rotation = Quaternion.Slerp(transform.rotation, _rot, Time.deltaTime * 10.0f );
	}
}
