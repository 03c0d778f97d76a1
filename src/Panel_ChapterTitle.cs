/*
 * Shows a chapter title card in two timed stages. The background alpha fades in first, then the
 * tween group plays, and after a hold both are reversed in the opposite order. All waits use
 * WaitForSeconds, so they run on scaled game time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Panel_ChapterTitle : MonoBehaviour
{
	/*UI Object*/
	public UILabel ChapterNo;
	public UILabel TitleText;
	public TweenAlpha ShowMain;
	public CS_TweenPlayer AnimPlayer;

	//---------------------------
	/// <summary>
	/// 初始化物件
	/// </summary>
	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		ChapterNo = GeneralUtility.GetTypeInChildren<UILabel> (transform, "ChapterNo");
		TitleText = GeneralUtility.GetTypeInChildren<UILabel> (transform, "TitleText");
		ShowMain  = GetComponent<TweenAlpha>();
		AnimPlayer = GetComponent<CS_TweenPlayer>();
	}

	public void BoardOpen(System.Action inCallback = null)
	{
		StartCoroutine(LateBoardOpen(inCallback));
	}

	IEnumerator LateBoardOpen(System.Action inCallback = null)
	{
		//繪製背景
		ShowMain.PlayForward();

		yield return new WaitForSeconds(0.2f);

		AnimPlayer.PlayForward(null, 1);
		yield return new WaitForSeconds(2f);

		//switch to fade out
		BoardClose();

		// The callback runs right after the close coroutine starts, about 2.2 seconds after
		// opening. That is before the 0.8-second reverse and the background fade-out have
		// finished.
		if (inCallback != null) inCallback();
	}

	public void BoardClose()
	{
		StartCoroutine(LateBoardClose());
	}

	IEnumerator LateBoardClose()
	{
		AnimPlayer.PlayReverse(null, 1);
		yield return new WaitForSeconds(0.8f);

		ShowMain.PlayReverse();
	}

	/// <summary>
	/// 顯示當前章節
	/// </summary>
	public void SetTitle(Hashtable _hash)
	{
		// Each value is cast to string, so a missing key gives null text and a non-string value
		// throws InvalidCastException.
		ChapterNo.text = (string) _hash["ChapterNo"];
		TitleText.text = (string) _hash["ChapterName"];
	}

	public void SetContentMessage(string title, string content) {
		// The parameter order is crossed: content goes into the ChapterNo label and title into
		// TitleText.
		ChapterNo.text = content;
		TitleText.text = title;
	}
}
