using DG.Tweening;
using ZalviMex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalviMex
{
	/// <summary>
	/// HUD伤害
	/// </summary>
	public class VFXHitHUD : MonoBehaviour 
	{
		/// <summary>
		/// 文本文字
		/// </summary>
		public Text MyText;

		/// <summary>
		/// HUD存在时间
		/// </summary>
		public float LifeTime = 1.5f;
		
		/// <summary>
		/// HUD上移距离
		/// </summary>
		public float MoveOffset = 100f;

		/// <summary>
		/// 淡出曲线
		/// </summary>
		public DG.Tweening.Ease FadeEase;

		/// <summary>
		/// Miss文本
		/// </summary>
		public static string MissString = "MISS";

		/// <summary>
		/// 无治疗文本
		/// </summary>
		public static string NoHealString = "0";

		/// <summary>
		/// 治疗HUD颜色
		/// </summary>
		public Color HealColor;

		/// <summary>
		/// 伤害HUD颜色
		/// </summary>
		public Color DamageColor;

		/// <summary>
		/// 暴击HUD颜色
		/// </summary>
		public Color CriticalColor;

		/// <summary>
		/// Miss HUD颜色
		/// </summary>
		public Color MissColor;

		/// <summary>
		/// 暴击图标
		/// </summary>
		public Image CriticalImage;

		/// <summary>
		/// 外描边颜色，初始化压缓存不需要用时拿
		/// </summary>
		[HideInInspector]
		public Color OutlineColor;

		/// <summary>
		/// Tran
		/// </summary>
		private Transform MyTransform;

		/// <summary>
		/// 淡出动画
		/// </summary>
		private Tweener alphaTween;
		
		/// <summary>
		/// 移动动画
		/// </summary>
		private Tweener moveTween;

		/// <summary>
		/// 缩放动画
		/// </summary>
		private Tweener scaleTween;

		/// <summary>
		/// 描边淡出
		/// </summary>
		private Tweener outlineTween;

		/// <summary>
		/// 暴击标淡出
		/// </summary>
		private Tweener critiTween;

		/// <summary>
		/// 描边组件
		/// </summary>
		private Outline MyOutline;

		/// <summary>
		/// 是否手动从缓存池调用过初始化
		/// </summary>
		private bool InitOutline;

		/// <summary>
		/// Start已执行过一次
		/// </summary>
		private bool hasStarted;

		void OnEnable()
		{
			if (hasStarted)
				StartCoroutine(Start());
		}

		void OnDestroy()
		{
			alphaTween = null;
			moveTween = null;
			scaleTween = null;
			outlineTween = null;
			critiTween = null;
		}

		void Awake()
		{
			MyText = GetComponentInChildren<Text>();
			MyTransform = transform;

			// The outline colour is cached once so reuse from the pool can restore it after a fade
			// has changed it.
			if (InitOutline == false)
			{
				InitOutline = true;
				MyOutline = GetComponentInChildren<Outline>();
				OutlineColor = MyOutline.effectColor;
			}
		}

		/// <summary>
		/// Start runs only once per instance, so OnEnable restarts this lifetime timer when the
		/// object is reused from the pool.
		/// </summary>
		IEnumerator Start()
		{
			hasStarted = true;
			yield return new WaitForSeconds(LifeTime);
			DestroyMe();
		}

		/// <summary>
		/// 播放伤害HUD
		/// </summary>
		/// <param name="inPos"></param>
		/// <param name="inValue"></param>
		/// <param name="bCritical"></param>
		/// <param name="bHeal"></param>
		public void Play(Vector3 inPos, int inValue, bool bCritical = false, bool bHeal = false)
		{
			// Running tweens are completed before restarting so values left by a previous play do
			// not carry over.
			if (alphaTween != null)
				alphaTween.Complete();

			if (scaleTween != null)
				scaleTween.Complete();

			if (moveTween != null)
				moveTween.Complete();

			if (outlineTween != null)
				outlineTween.Complete();

			if (critiTween != null)
				DOTween.Kill(critiTween, false);
          
			UGui.UIHelper.SetActive(this.CriticalImage, bCritical);

			MyTransform.position = inPos;
			// Scale starts at zero and grows to 1 over half the lifetime.
			MyTransform.localScale = Vector3.zero;
			
			// Heal wins over everything; a zero non-heal value is a miss, otherwise critical or
			// normal damage.
			MyText.color = bHeal ? HealColor : (inValue != 0 ? (bCritical ? CriticalColor : DamageColor) : MissColor);
			// Value is shown unsigned; zero shows "0" for a heal and "MISS" otherwise.
			MyText.text = inValue != 0 ? (Mathf.Abs(inValue)).ToString () : (bHeal ? NoHealString : MissString);

			moveTween = MyTransform.DOLocalMoveY(MoveOffset, LifeTime).SetRelative().SetAutoKill().SetEase(Ease.Linear);
			scaleTween = MyTransform.DOScale(1f, LifeTime/2f).SetAutoKill().SetEase(Ease.OutBack);
			alphaTween = MyText.DOFade(0f, LifeTime).SetAutoKill().SetEase(FadeEase);

			MyOutline.effectColor = OutlineColor;
			outlineTween = MyOutline.DOFade(0, LifeTime).SetAutoKill().SetEase(FadeEase);

			if (bCritical)
			{
				CriticalImage.color = Color.white;
				critiTween = CriticalImage.DOFade(0, LifeTime).SetAutoKill().SetEase(FadeEase);
			}
		}

		private void DestroyMe()
		{
			ObjectPoolManager.DestroyPooled(gameObject);
		}
	}
}
