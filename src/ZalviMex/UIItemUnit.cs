using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ZalviMex
{
	/// <summary>
	/// UI物品单元
	/// </summary>
	public class UIItemUnit : MonoBehaviour 
	{
		/// <summary>
		/// 底部边框
		/// </summary>
		public Image BackImage;

		/// <summary>
		/// 按钮边框
		/// </summary>
		public Image ButtonImage;

		/// <summary>
		/// 物品图片
		/// </summary>
		public Image ItemImage;

		/// <summary>
		/// 物品个数图片
		/// </summary>
		public Text CountText;

		/// <summary>
		/// 进度图片
		/// </summary>
		public Image MaskImage;

		/// <summary>
		/// 按钮
		/// </summary>
		public Button ButtonBtn;

		/// <summary>
		/// 飘字组件
		/// </summary>
		public VFXTextItem TextItem;
		
		/// <summary>
		/// 简单提示组件组根
		/// </summary>
		public GameObject SimpleHintObject;

		/// <summary>
		/// 简单提示组件
		/// </summary>
		public Text SimpleHint;

		/// <summary>
		/// 简单提示组件背景图片
		/// </summary>
		public Image HintBackImage;

		/// <summary>
		/// 简单提示组件背景node
		/// </summary>
		public RectTransform HintBackTran;

		/// <summary>
		/// 点击粒子
		/// </summary>
		public ParticleSystem TapParticle;

		/// <summary>
		/// 可使用粒子
		/// </summary>
		public ParticleSystem UseParticle;

		/// <summary>
		/// tran对象
		/// </summary>
		private Transform MyTransform;

		/// <summary>
		/// PunchScale 动画
		/// </summary>
		private Tweener PunchTweener;

		/// <summary>
		/// ScaleAnim 动画
		/// </summary>
		private Tweener ScaleTweener;

		/// <summary>
		/// HintText淡入淡出动画
		/// </summary>
		private Tweener HintTextFadeTween;

		/// <summary>
		/// hintBG淡入淡出动画
		/// </summary>
		private Tweener HintBgFadeTween;
		
		void OnDestroy()
		{
			PunchTweener = null;
			ScaleTweener = null;
		}
		
		void Awake()
		{
			MyTransform = transform;
		}

		/// <summary>
		/// 获取tran对象
		/// </summary>
		/// <returns></returns>
		public Transform GetTransform()
		{
			return MyTransform;
		}

		/// <summary>
		/// 设置数量
		/// </summary>
		/// <param name="count"></param>
		public void SetCount(int count)
		{
			// Counts are capped to 0..999; zero or a negative count shows no text rather than "0",
			// so an empty slot reads blank.
			count = Mathf.Clamp (count, 0, InfoSP.MaxDisplayItemCount);
			if (count == 0)
				CountText.text = string.Empty;
			else
				CountText.text = count.ToString ();
		}

		/// <summary>
		/// 设置CD进度
		/// </summary>
		/// <param name="inCurrent"></param>
		/// <param name="inTotal"></param>
		public void SetCD(float inCurrent, float inTotal)
		{
			// A zero total would divide by zero, so the mask is shown full instead.
			if (inTotal == 0)
			{
				MaskImage.fillAmount = 1;
				return;
			}

			// Fill falls as cooldown elapses: current 1 of total 4 gives 0.75, and current past
			// total clamps to 0.
			MaskImage.fillAmount = Mathf.Clamp01 (1 - inCurrent / inTotal);
		}

		/// <summary>
		/// 播放PunchScale动画
		/// </summary>
		public void PlayPunch()
		{
			// Finishing the click scale first keeps the punch from running on a half-scaled slot.
			if (ScaleTweener != null)
				ScaleTweener.Complete();

			if (PunchTweener != null)
				PunchTweener.Complete();

			// Random offset up to ±10 on x and ±6 on y, so repeated punches shake in different
			// directions.
			Vector3 originPos = new Vector3 (10f * UnityEngine.Random.Range (-1f, 1f), 6f * UnityEngine.Random.Range (-1f, 1f), 0f);
			float duration = 0.3f;
			int vibrato = 15;

			PunchTweener = MyTransform.DOPunchPosition (originPos, duration, vibrato).SetAutoKill ().SetEase (Ease.InOutBack);
		}

		/// <summary>
		/// 播放ScaleAnim动画
		/// </summary>
		public void PlayClick()
		{
			if (ScaleTweener != null)
				ScaleTweener.Complete();

			Vector3 temp = new Vector3 (0.9f, 0.9f, 1f);
			float duration = 0.2f;

			// Two yoyo loops shrink to 0.9 and come back to the start scale within 0.4 seconds.
			ScaleTweener = MyTransform.DOScale (temp, duration).SetLoops (2, LoopType.Yoyo).SetAutoKill ().SetEase (Ease.InOutQuart);
		}

		/// <summary>
		/// 播放ScaleAnim动画
		/// </summary>
		public void PlayClick(bool bClick)
		{
			// The old scale tween is killed without completing, so the new one starts from the
			// current scale and a press or release does not jump.
			if (ScaleTweener != null)
			{
				ScaleTweener.Pause();
				DOTween.Kill(ScaleTweener, false);
			}

			Vector3 temp = bClick ? Vector3.one * .9f : Vector3.one;
			float duration = 0.2f;

			ScaleTweener = MyTransform.DOScale(temp, duration).SetEase(Ease.InOutQuad).SetAutoKill();
		}

		/// <summary>
		/// 播放飘字
		/// </summary>
		/// <param name="inString"></param>
		/// <param name="inTime"></param>
		public void PlayText(string inString, float inTime)
		{
			TextItem.PlayText(inString, inTime, MyTransform.position);
		}

		/// <summary>
		/// 设置Mask百分比
		/// </summary>
		/// <param name="now"></param>
		/// <param name="total"></param>
		public void SetMaskFillAmount(float now, float total)
		{
			// A zero total is treated as 1, so the fill becomes now itself, clamped to 0..1.
			if (total == 0)
				total = 1f;

			float fill = now / total;
			fill = Mathf.Clamp01(fill);
			MaskImage.fillAmount = fill;
		}

		/// <summary>
		/// 显示简单提示
		/// </summary>
		/// <param name="bShow"></param>
		public void ShowSimpleHint(bool bShow, float delay = 0)
		{
			float alpha = bShow ? 1f : 0f;
			float duration = 0.2f;

			// Killing the running fades without completing lets a show that comes right after a
			// hide fade from the current alpha.
			if (HintTextFadeTween != null)
			{
				HintTextFadeTween.Pause();
				DOTween.Kill(HintTextFadeTween, false);
			}
			if (HintBgFadeTween != null)
			{
				HintBgFadeTween.Pause();
				DOTween.Kill(HintBgFadeTween, false);
			}

			HintTextFadeTween = SimpleHint.DOFade(alpha, duration).SetDelay(delay).SetEase(Ease.OutCubic).SetAutoKill();
			HintBgFadeTween = HintBackImage.DOFade(alpha, duration).SetDelay(delay).SetEase(Ease.OutCubic).SetAutoKill(); 
		}

		/// <summary>
		/// 简单提示可见性
		/// </summary>
		/// <param name="bActive"></param>
		public void SimpleHintEnable(bool bActive)
		{
			if (SimpleHintObject == null)
				return;
			
			SimpleHintObject.SetActive(bActive);
		}

		/// <summary>
		/// 设置简单提示文字
		/// </summary>
		/// <param name="inText"></param>
		public void SetSimpleHintText(string inText)
		{
			if (SimpleHint == null)
				return;
			
			// Empty or null text gets a placeholder so the hint is never blank.
			if (string.IsNullOrEmpty(inText))
				SimpleHint.text = "???????";
			else
				SimpleHint.text = inText;

			// Width is estimated as characters times font size plus 16; it is only an estimate of
			// the real text width.
			HintBackTran.sizeDelta = new Vector2(SimpleHint.text.Length * SimpleHint.fontSize + 16, HintBackTran.sizeDelta.y);
		}

		/// <summary>
		/// 简单提示组件是否在显示
		/// </summary>
		/// <returns></returns>
		public bool IsSimpleHintShowing()
		{
			// Alpha is the visibility test because the hint is faded rather than deactivated;
			// mid-fade it counts as showing above 0.5.
			return SimpleHint.color.a > 0.5f;
		}

		/// <summary>
		/// 播放点击特效
		/// </summary>
		public void PlayTapVfx()
		{
			if (TapParticle != null)
				TapParticle.Play();
		}

		/// <summary>
		/// 显示物品
		/// </summary>
		/// <param name="bShow"></param>
		public void ShowItem(bool bShow)
		{
			// Hiding clears the sprite and count so a reused slot shows nothing stale.
			if (!bShow)
			{
				ItemImage.sprite = null;
				SetCount(0);
			}

			SimpleHintEnable(bShow);
			ItemImage.enabled = bShow;
			BackImage.enabled = bShow;
		}

		/// <summary>
		/// 播放可使用特效
		/// </summary>
		/// <param name="bShow"></param>
		public void PlayUseableVfx(bool bShow)
		{
			if (UseParticle == null)
				return;

			if (bShow)
				UseParticle.Play();
			else
				UseParticle.Stop();
		}
	}
}
