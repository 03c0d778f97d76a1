using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ZalviMex
{
	/// <summary>
	/// UIItem特效文本
	/// </summary>
	public class VFXTextItem : MonoBehaviour
	{
		/// <summary>
		/// 文本
		/// </summary>
		public Text MyText;
		
		/// <summary>
		/// HUD上移距离
		/// </summary>
		public float HighOffset = 100f;

		/// <summary>
		/// 初始化颜色
		/// </summary>
		public Color InitColor;

		/// <summary>
		/// tran
		/// </summary>
		private Transform MyTransform;

		/// <summary>
		/// 文本tran
		/// </summary>
		private Transform TextTransform;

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
			TextTransform = MyText.transform;
			InitColor = MyText.color;
		}

		/// <summary>
		/// 播放飘字
		/// </summary>
		/// <param name="inText"></param>
		/// <param name="duration"></param>
		/// <param name="inPos"></param>
		public void PlayText(string inText, float duration, Vector3 inPos)
		{
			gameObject.SetActive(true);

			if (MyText == null)
				return;

			// Cancelling the pending hide lets a replay before the old timer fires stay visible
			// for its full duration.
			CancelInvoke("DestroyMe");

			if (alphaTween != null)
				alphaTween.Complete();

			if (moveTween != null)
				moveTween.Complete();

			MyText.text = inText;

			MyText.color = InitColor;
			MyTransform.localScale = Vector3.one;

			MyTransform.position = inPos;
			TextTransform.localPosition = Vector3.zero;

			moveTween = MyTransform.DOLocalMoveY(HighOffset, duration).SetAutoKill().SetRelative();
			alphaTween = MyText.DOFade(0f, duration).SetAutoKill().SetEase(Ease.InQuad);

			Invoke("DestroyMe", duration);
		}
			
		/// <summary>
		/// 销毁自己
		/// </summary>
		public void DestroyMe()
		{
			// Deactivated rather than pooled, because this text lives on its item slot and is
			// reused in place.
			gameObject.SetActive(false);
		}
	}
}
