/*
 * Moves a pooled gift object to a target's position with an ease-in tween after a delay, then
 * returns it to the pool. With no target, it returns to the pool at once.
 */
using DG.Tweening;
using ZalviMex;
using UnityEngine;

namespace ZalviMex
{
	public class VFXDropGift : MonoBehaviour 
	{
		private Transform MyTransform;

		void OnDestroy()
		{
			MyTransform = null;
		}

		void Awake()
		{
			MyTransform = transform;
		}
		
		public void Play(Transform inDestTran, float duration, float delay)
		{
			if (inDestTran == null)
			{
				OnComplete();
				return;
			}

			MyTransform.DOMove(inDestTran.position, duration).SetDelay(delay).SetAutoKill().SetEase(Ease.InCubic).OnComplete(OnComplete);
		}

		void OnComplete()
		{
			ObjectPoolManager.DestroyPooled(gameObject);
		}
	}
}
