/*
 * Plays NGUI tween groups in sequence, first to last going forward or last to first going back,
 * with a wait before and after each group. PlayForward and PlayReverse each start a coroutine that
 * walks HUDs and starts every member tweener of a group in the same frame. The coroutine can hook
 * one EventDelegate onto a single chosen tweener, so the caller hears when that tween ends.
 * ResetAll returns members to their start without playing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("buho/CS_HUDPlayer")]
public class CS_HUDPlayer : MonoBehaviour {

	/// <summary>
	/// Groups play in list order going forward and in reverse order going back; an empty list makes
	/// both play calls return without starting a coroutine.
	/// </summary>
	public List<PlayGroup> HUDs = new List<PlayGroup>();

	[Serializable]
	public struct PlayGroup
	{
		//Group memebers
		public List<UITweener> Members;
		/// <summary>
		/// latencies after each member group
		/// </summary>
		public float LatePlaySelf;
		/// <summary>
		/// LatePlaySelf is waited before the group starts and LatePlayNext after it has been
		/// started; zero or negative values skip the wait.
		/// </summary>
		public float LatePlayNext;
		
		public void Init()
		{
			Members = new List<UITweener>();
			LatePlaySelf = 0.0f;
			// Init gives a fresh group no delay before it and half a second before the next group.
			LatePlayNext = 0.5f;
		}
	}
	
	[SerializeField]
	private bool PlayOnAwake = false;
	
	void Start () {
		
		if(PlayOnAwake)
		{
			PlayForward();
		}
	}
	
	public void PlayForward(EventDelegate _onfinish = null, int _lastIndex = 1)
	{	
		if(HUDs.Count <= 0)
			return;
		StartCoroutine(LatePlayForward(_onfinish, _lastIndex));	
	}
	
	private IEnumerator LatePlayForward(EventDelegate _onfinish, int _lastIndex)
	{
		for (int i = 0; i < HUDs.Count; i++) {
			PlayGroup _hud = HUDs[i];
			
			if(_hud.LatePlaySelf > 0.0f)
			{
				yield return new WaitForSeconds(_hud.LatePlaySelf);
			}
			
			for (int j = 0; j < _hud.Members.Count; j++) {
				UITweener _tween = _hud.Members[j];
				// Zeroing the factor makes each forward play start from the beginning, even if the
				// tween was left part way.
				_tween.tweenFactor = 0.0f;
				
				// Clearing removes a callback left from an earlier play, so it doesn't fire again
				// on this run.
				if(_tween.onFinished.Count > 0){
					_tween.onFinished.Clear();
				}
				
				// The last member of group HUDs.Count - _lastIndex gets the callback. With 4
				// groups and _lastIndex 2, group 2's last tweener carries it; if no group index
				// matches, no callback is attached.
				if(i == HUDs.Count - _lastIndex && j == _hud.Members.Count - 1 && _onfinish != null)
				{
					_tween.AddOnFinished(_onfinish);
				}
				
				_tween.PlayForward();
			}
			
			if(_hud.LatePlayNext > 0.0f)
			{
				yield return new WaitForSeconds(_hud.LatePlayNext);
			}
		}
	}
	
	public void PlayReverse(EventDelegate _onfinish = null, int _lastIndex = 1)
	{	
		if(HUDs.Count <= 0)
			return;
		StartCoroutine(LatePlayReverse(_onfinish, _lastIndex));
	}
	
	private IEnumerator LatePlayReverse(EventDelegate _onfinish, int _lastIndex)
	{
		for (int i = HUDs.Count - 1; i >= 0; i--) {
			PlayGroup _hud = HUDs[i];
			
			if(_hud.LatePlaySelf > 0.0f)
			{
				yield return new WaitForSeconds(_hud.LatePlaySelf);
			}
			
			for (int j = _hud.Members.Count- 1; j >= 0; j--) {
				UITweener _tween = _hud.Members[j];
				
				if(_tween.onFinished.Count > 0){
					_tween.onFinished.Clear();
				}
				
				// Reverse order ends on member 0 of group 0, so that tweener carries the callback.
				if(i == 0 && j == 0 && _onfinish != null)
				{
					_tween.AddOnFinished(_onfinish);
				}
				
				_tween.PlayReverse();
			}
			
			if(_hud.LatePlayNext > 0.0f)
			{
				yield return new WaitForSeconds(_hud.LatePlayNext);
			}
		}
	}
	
	public void ResetAll(bool _setFactor = false, String _exception = "")
	{
		for (int i = 0; i < HUDs.Count; i++) {
			PlayGroup _hud = HUDs[i];
			for (int j = 0; j < _hud.Members.Count; j++) {
				UITweener _tween = _hud.Members[j];
				if(!_setFactor)
				{
					// The name exception applies only in this branch; with _setFactor true, every
					// tween's factor is set to 0 whatever its name.
					if(_tween.name.Equals(_exception))
						continue;
					
					_tween.ResetToBeginning();
				}else{
					_tween.tweenFactor = 0.0f;
				}
			}
		}
	}
}
