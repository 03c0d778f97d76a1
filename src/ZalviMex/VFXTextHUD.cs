/*
 * Shows floating text from the object pool. PlayText resets the text's color, scale and position,
 * moves it up by HighOffset while fading it out over the given duration, then returns the object
 * to the pool when that time is up.
 */
using DG.Tweening;
using ZalviMex;
using UnityEngine;
using UnityEngine.UI;


namespace ZalviMex
{
	public class VFXTextHUD : MonoBehaviour 
	{
		public Text MyText;
		
		/// <summary>
		/// HUD上移距离
		/// </summary>
		public float HighOffset = 100f;

		/// <summary>
		/// 初始化颜色，初始化压缓存不需要时拿
		/// </summary>
		[HideInInspector]
		public Color InitColor;

		private Transform MyTransform;
		
		/// <summary>
		/// 淡出动画
		/// </summary>
		private Tweener alphaTween;
		
		/// <summary>
		/// 移动动画
		/// </summary>
		private Tweener moveTween;

		void OnDestroy()
		{
			alphaTween = null;
			moveTween = null;
		}

		void Awake()
		{
			MyText = GetComponentInChildren<Text>();
			MyTransform = transform;
			// Captured once, so a pooled instance that faded to zero alpha gets its original color
			// back on each replay.
			InitColor = MyText.color;
		}

		public void PlayText(string inText, float duration, Vector3 inPos)
		{
			// Earlier tweens are completed first, so they do not keep moving or fading the reused
			// object under the new ones.
			if (alphaTween != null)
				alphaTween.Complete();

			if (moveTween != null)
				moveTween.Complete();

			MyText.text = inText;

			MyText.color = InitColor;
			MyTransform.localScale = Vector3.one;

			MyTransform.position = inPos;

			moveTween = MyTransform.DOLocalMoveY(HighOffset, duration).SetRelative().SetAutoKill().SetEase(Ease.Linear);
			alphaTween = MyText.DOFade(0f, duration).SetAutoKill().SetEase(Ease.InExpo);

			// Cancelling the pending return means a replay restarts the timer, so the object is
			// not pooled partway through new text.
			CancelInvoke("DestroyMe");
			Invoke("DestroyMe", duration);
		}

		public void DestroyMe()
		{
			ObjectPoolManager.DestroyPooled(gameObject);
		}
	}
}
