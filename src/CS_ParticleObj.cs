/*
 * Runs a pooled effect object that returns itself to ObjectPoolManager, either after a fixed
 * lifetime or when a DOTween move to a target position completes. In the second case the caller's
 * callback runs before pooling.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CS_ParticleObj : MonoBehaviour {
	
	[SerializeField]
	private bool PlayOnAwake = false;
	[SerializeField]
	private bool fixRot = false;
	public float lifeTime = 1f;
	[SerializeField]
	private Vector3 newRot = Vector3.zero;
	
	[HideInInspector]
	private TweenPosition _localTween;
	
	[HideInInspector]
	private Action onFinishFunc;
	
	void Awake()
	{
		_localTween = GetComponentInChildren<TweenPosition>();
	}
	
	void Start () {
		
		if(fixRot)
		{
			transform.eulerAngles = newRot;
		}
		
		if(PlayOnAwake)
		{
			Invoke("Kill", lifeTime);	
		}
	}
	
	private void Kill()
	{
		ObjectPoolManager.DestroyPooled(gameObject);
	}
	
	public void Play(float _duration = 0)
	{
		// A positive duration overwrites lifeTime, so later calls without one on the same pooled
		// object reuse that value.
		if(_duration > 0f)
			lifeTime = _duration;
		
		Invoke("Kill", lifeTime);
	}
	
	public void Play( Vector3 _targetPos, Ease _easeType, float _duration, Action _onFinished = null)
	{
		// Each play stores its own callback, so a pooled object never calls back an earlier user.
		onFinishFunc = _onFinished;
		DOTween.To(()=> transform.position, (x)=> transform.position = x, _targetPos, _duration).SetEase(_easeType).OnComplete(()=>OnFinished());
		
		// A child TweenPosition, when present, is restarted from its beginning alongside the move.
		if(_localTween)
		{
			_localTween.ResetToBeginning();
			_localTween.PlayForward();
		}
	}
	private void OnFinished()
	{
		if(onFinishFunc!=null)
		{
			onFinishFunc();
		}
		Kill();
	}
}
