/*
 * Opens the quest hint panel on its NPC quest page with the enter sound when clicked, and
 * publishes the instance through the static btn field on Awake.
 */
using UnityEngine;
using UGui;
using System;

public class BtnTracker : MonoBehaviour {

    public static BtnTracker btn;
	// Use this for initialization
	void Awake () {
        btn = this;
    }

    #region click event
    public void DoClick(System.Action _onFunc = null)
    {
        OnClick();
    }
    void OnClick()
    {
        var hint = CanvasControl.Instance.ShowPanel<GameQuestHintPanel>("UGuiPrefabs/GameQuestHintPanel");
        hint.SetDefaultPage((int)GameQuestHintPanel.eQuestHitPage.NPCQuest);
        UIAudioHelper.Play(eAudioType.Enter);
    }
    #endregion
}
