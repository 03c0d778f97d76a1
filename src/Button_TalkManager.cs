/*
 * Shows a timed speech bubble above one of four team members. ShowTalk hides the other bubbles and
 * fills the chosen one with a random line of the character's dialogue. It then places the bubble
 * by the character's skeleton scale and starts a repeating timer that hides it after three
 * seconds. HideAll clears every bubble and stops the timer.
 */
using UnityEngine;

public class Button_TalkManager : MonoBehaviour {

	[SerializeField]
	UISprite[] myTalk;
	float myTimer = 0;
	int nowShowIdx = 0;
	public void ShowTalk(int _idx)
	{
		int memberCharaID = ManagerSave.Player.PlayerTeams.CurrentTeam.members[_idx];
		// A member ID of 0 shows nothing and leaves any current bubble and timer running.
		if(memberCharaID == 0)
			return;
		CancelInvoke("ShowTimer");
		myTimer = 0;
		for(int i = 0; i < 4; ++i)
		{
			if(i != _idx)
				if(myTalk[i].alpha == 1)
					myTalk[i].alpha = 0;
		}
		nowShowIdx = _idx;
		baseCharacter _chara = ManagerData.GameData.GetCharacter(memberCharaID);
		UILabel _text = GeneralUtility.GetTypeInChildren<UILabel>(myTalk[_idx].transform, "Label");
		int i2 = Random.Range(0,3);
		_text.text = _chara.Conversations[i2];

		SkeletonAnimation _anim =  ManagerUI.GameUI.UI_TeamMember.Members[nowShowIdx].GetComponent<SkeletonAnimation>();
		float _spineScale = _anim.skeletonDataAsset.scale;
		// The bubble height follows the skeleton scale. A scale of 0.0051 gives height 90, 0.0053
		// gives 100 and 0.0047 gives 115, while 0.0049 falls between the ranges and gets 65.
		if(_spineScale >= 0.005f && _spineScale < 0.0052f)
		{
			myTalk[_idx].transform.localPosition = new Vector2(0f,90f);
		}
		else if(_spineScale >= 0.0052f)
		{
			myTalk[_idx].transform.localPosition = new Vector2(0f,100f);
		}
		else if(_spineScale <= 0.0048f)
		{
			myTalk[_idx].transform.localPosition = new Vector2(0f,115f);
		}
		else
		{
			myTalk[_idx].transform.localPosition = new Vector2(0f,65f);
		}


		myTalk[_idx].alpha = 1;
		// The interval is the current frame's deltaTime. ShowTimer adds deltaTime on each call
		// until the sum passes 3.
		InvokeRepeating("ShowTimer", 0, Time.deltaTime);
	}
	
	public void HideAll()
	{
		myTimer = 0;
		myTalk[0].alpha = 0;
		myTalk[1].alpha = 0;
		myTalk[2].alpha = 0;
		myTalk[3].alpha = 0;
		CancelInvoke("ShowTimer");
	}

	void HideTalk(int _idx)
	{
		myTimer = 0;
		myTalk[_idx].alpha = 0;
		CancelInvoke("ShowTimer");
	}

	void Update()
	{
	}

	void ShowTimer () 
	{
		myTimer += Time.deltaTime;
		if(myTimer > 3)
		{
			HideTalk(nowShowIdx);
		}
	}
}
