/*
 * Plays a list of tween groups in sequence, forward or backward; each member is either an NGUI
 * UITweener or a UIPlayTween. Each play call starts a coroutine that waits LatePlaySelf, starts
 * all members of the group in the same frame, then waits LatePlayNext before moving on. One
 * EventDelegate can be hooked onto a single member, so the caller hears when that tween ends.
 * Waits use scaled WaitForSeconds unless WaitForRealTime routes them through
 * Sys_TimeUtility.WaitForRealSeconds. ResetAll rewinds only the UITweener members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("buho/CS_TweenPlayer")]
public class CS_TweenPlayer : MonoBehaviour {

	//Play Groups
	[SerializeField]
	public List<PlayGroup> Groups = new List<PlayGroup>();

	[Serializable]
	public class PlayGroup
	{
		/// <summary>
		/// Type decides which of TTween or PTween a member uses; the other reference is not read.
		/// </summary>
		public enum MemberType
		{
			Tweener,
			PlayTween,
		}
	
		//Group memebers
		public List<Member> Members;
		/// <summary>
		/// latencies after each member group
		/// </summary>
		public float LatePlaySelf;
		public float LatePlayNext;
		
		[HideInInspector]
		public string CustomGN;
		[HideInInspector]
		public bool CustomLPN = false;
	
		
		/// <summary>
		/// Unlike CS_HUDPlayer groups, Init leaves no delay before the next group.
		/// </summary>
		public void Init()
		{
			Members = new List<Member>();
			LatePlaySelf = 0.0f;
			LatePlayNext = 0.0f;
			CustomLPN = false;
		}
		public void SetGN(String _name)
		{
			CustomGN = _name;
		}
		
		//tween info
		[Serializable]
		public class Member
		{
			public MemberType Type;
			public UITweener TTween;
			public UIPlayTween PTween;
			
			[HideInInspector]
			public int TweenIndex;
		}
	}
	
	[SerializeField]
	private bool PlayOnAwake = false;
	[SerializeField]
	private bool WaitForRealTime = false;

	[SerializeField]
	private bool IgnoreTimeScale = true;
	
	void Start () {
		if(PlayOnAwake)
		{
			PlayForward();
		}
	}
	
	public void PlayForward(EventDelegate _onfinish = null, int _lastIndex = 1)
	{	
		if(Groups.Count <= 0)
			return;
		StartCoroutine(LatePlayForward(_onfinish, _lastIndex));	
	}
	
	private IEnumerator LatePlayForward(EventDelegate _onfinish, int _lastIndex)
	{
		for (int i = 0; i < Groups.Count; i++) {
			PlayGroup _group = Groups[i];
			
			if(_group.LatePlaySelf > 0.0f)
			{
				if(!WaitForRealTime)
				{
					yield return new WaitForSeconds(_group.LatePlaySelf);	
				}else
				{
					// Yielding the started coroutine holds this sequence until the real-time wait
					// finishes.
					yield return StartCoroutine(Sys_TimeUtility.WaitForRealSeconds(_group.LatePlaySelf));
				}
			}
			for (int j = 0; j < _group.Members.Count; j++) {
				
				switch(_group.Members[j].Type)
				{
					case PlayGroup.MemberType.Tweener:
					UITweener _tweener = _group.Members[j].TTween;
					_tweener.tweenFactor = 0.0f;
					
					if(_tweener.onFinished.Count > 0){
						_tweener.onFinished.Clear();
					}
					
					// With _lastIndex 1, the callback goes on the last member of the last group.
					// With 3 groups and _lastIndex 3, it goes on group 0's last member instead.
					if(i == Groups.Count - _lastIndex && j == _group.Members.Count - 1 && _onfinish != null)
					{
						_tweener.AddOnFinished(_onfinish);
					}
					
					_tweener.PlayForward();
					break;
					
					case PlayGroup.MemberType.PlayTween:
					UIPlayTween _pTween = _group.Members[j].PTween;
					// resetOnPlay makes the UIPlayTween restart its tweens from the beginning, the
					// counterpart of zeroing tweenFactor for plain tweeners.
					_pTween.resetOnPlay = true;
					if(_pTween.onFinished.Count > 0){
						_pTween.onFinished.Clear();
					}
					
					if(i == Groups.Count - _lastIndex && j == _group.Members.Count - 1 && _onfinish != null)
					{
						_pTween.onFinished.Add(_onfinish);
					}
					
					_pTween.Play(true);
					break;
				}
			}
			if(_group.LatePlayNext > 0.0f)
			{
				if(!WaitForRealTime)
				{
					yield return new WaitForSeconds(_group.LatePlayNext);
					
				}else{	
					yield return StartCoroutine(Sys_TimeUtility.WaitForRealSeconds(_group.LatePlayNext));
				}
			}
		}
	}
	
	public void PlayReverse(EventDelegate _onfinish = null, int _lastIndex = 1)
	{	
		if(Groups.Count <= 0)
			return;
		StartCoroutine(LatePlayReverse(_onfinish, _lastIndex));
	}
	
	private IEnumerator LatePlayReverse(EventDelegate _onfinish, int _lastIndex)
	{
		for (int i = Groups.Count - 1; i >= 0; i--) {
			PlayGroup _group = Groups[i];
			
			if(_group.LatePlaySelf > 0.0f)
			{
				if(!WaitForRealTime)
				{
				yield return new WaitForSeconds(_group.LatePlaySelf);
				}else
				{
					yield return StartCoroutine(Sys_TimeUtility.WaitForRealSeconds(_group.LatePlaySelf));
				}
			}
			
			// Members go last to first, so member 0 of group 0 is played last and carries the
			// callback. Reverse plays do not reset factors, so each tween runs back from where it
			// stands.
			for (int j = _group.Members.Count - 1; j >= 0; j--) {
				
				switch(_group.Members[j].Type)
				{
					case PlayGroup.MemberType.Tweener:
					
					UITweener _tweener = _group.Members[j].TTween;
					
					if(_tweener.onFinished.Count > 0){
						_tweener.onFinished.Clear();
					}
					
					if(i == 0 && j == 0 && _onfinish != null)
					{
						_tweener.AddOnFinished(_onfinish);
					}
						
					_tweener.PlayReverse();
					break;
					
					case PlayGroup.MemberType.PlayTween:
					
					UIPlayTween _pTween = _group.Members[j].PTween;
					if(_pTween.onFinished.Count > 0){
						_pTween.onFinished.Clear();
					}
					
					if(i == 0 && j == 0 && _onfinish != null)
					{
						_pTween.onFinished.Add(_onfinish);
					}
						
					// Play(false) runs the UIPlayTween's tweens backward.
					_pTween.Play(false);
					break;
				}
			}
			if(_group.LatePlayNext > 0.0f)
			{
				if(!WaitForRealTime)
				{
					yield return new WaitForSeconds(_group.LatePlayNext);
				}else
				{
					yield return StartCoroutine(Sys_TimeUtility.WaitForRealSeconds(_group.LatePlayNext));
				}
			}
		}
	}
	
	public void ResetAll(bool _setFactor = false, String _exception = "")
	{		
		for (int i = 0; i < Groups.Count; i++) {
			PlayGroup _group = Groups[i];
			for (int j = 0; j < _group.Members.Count; j++) {
				
				switch(_group.Members[j].Type)
				{
					case PlayGroup.MemberType.Tweener:
					UITweener _tweener = _group.Members[j].TTween;
					if(!_setFactor)
					{
						if(_tweener.name.Equals(_exception))
							continue;
						
						_tweener.ResetToBeginning();
					}else{
						_tweener.tweenFactor = 0.0f;
					}
					break;
					
					case PlayGroup.MemberType.PlayTween:
					// ResetAll leaves UIPlayTween members as they are.
					break;
				}
			}
		}
	}
}
