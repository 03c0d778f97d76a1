/*
 * Runs the pet interaction panel: selecting a pet hides the scene pet, shows a non-interactive
 * clone of it on the panel background and places the action widgets at the pet's screen position.
 * Feed and award send an interactive request, then play a timed animation with hearts on both pet
 * and clone before refreshing the widgets; walk refreshes at once and opens a result panel. Chat
 * shows a random line for a set time with the widgets hidden. Closing restores the scene pet,
 * destroys the clone and, after the close animation, lets team members wander again and closes the
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UGui;
using Util;
using ZalviMex;
using ZalviMex.NetworkData;
using System;
using Obrivel;

public class PetInteractivePanel : BaseUiPanel
{
	#region Const
	public const string Name = "UGuiPrefabs/PetInteractivePanel";
	#endregion

    #region Inspector

    public Image ImageBg;
    public GameObject InteractiveUI;
    public Animator UIAnimator;

    public PetInBase SelectedPet;

    /// <summary>
    /// Added to the pet's canvas y coordinate when placing InteractiveUI.
    /// </summary>
    public float OffSetY;

    /// <summary>
    /// Shown while the widgets are hidden and while closing; AfterOpen hides it once opening
    /// finishes.
    /// </summary>
    public UnityEngine.UI.Image BlockMask;
    #endregion

    #region Var
    private int _friendshipDiff = 0;
    #endregion

    #region Property
    /// <summary>
    /// Null without a selected pet; widgets then refresh with a null character.
    /// </summary>
    public unitCharacter Character { get { return SelectedPet != null ? SelectedPet.Character : null; } }
    #endregion

    #region UI
    public PetChatUI ChatUi;
    public PetFeedUI FeedUi;
    public PetAwardUI AwardUi;
    public PetWalkUI WalkUi;
    public PetInfoUI InfoUi;

    public ParticleSystem HeartEffect;
    public GameObject SfxHeart;
    public FloatTextCache FlaotText;

    public float ShowChatSeconds;
    public GameObject ChatObject;
    #endregion

    /// <summary>
    /// Copy of SelectedPet drawn inside the panel; ResetPet replaces it on each selection and
    /// closing destroys it, so at most one exists.
    /// </summary>
    private PetInBase _clonePet     = null;
    private TeamMembers _teamMembers = null;

    public Text TextChat;

    /// <summary>
    /// Found once with FindObjectOfType and cached; a null result is looked up again on the next
    /// access.
    /// </summary>
    public TeamMembers TeamMembers { get { return _teamMembers ?? (_teamMembers = FindObjectOfType<TeamMembers>()); } }

    #region Method
    protected override void ParticleRendererResort()
    {
    }

    /// <summary>
    /// Claims consecutive orders after inLastOrder: canvas, then the clone's mesh if present, then
    /// one order shared by all heart renderers, returning the last used. Example: 10 with both
    /// present gives canvas 11, clone 12, hearts 13, returns 13.
    /// </summary>
    public override int AddSortOrder(int inLastOrder)
    {
        inLastOrder++;
        PanelCanvas.sortingOrder = inLastOrder;

        if (_clonePet != null)
        {
            inLastOrder++;
            _clonePet.MeshRenderer.sortingLayerID = PanelCanvas.sortingLayerID;
            _clonePet.MeshRenderer.sortingOrder = inLastOrder;
        }

        if (HeartEffect != null)
        {
            inLastOrder++;
            Renderer[] renderers = HeartEffect.GetComponentsInChildren<Renderer>();
            foreach (Renderer ele in renderers)
            {
                ele.sortingLayerID = PanelCanvas.sortingLayerID;
                ele.sortingOrder = inLastOrder;
            }
        }

        return inLastOrder;
    }

    /// <summary>
    /// With a non-null pet it logs an analytics event, positions the UI, stops team wandering and
    /// swaps in a fresh clone; with null it only plays the open animation and refreshes the
    /// widgets.
    /// </summary>
    public void ResetPet(PetInBase inPet)
    {
        {
            SelectedPet = inPet;

            if (SelectedPet != null)
            {
                GoogleAnalyticsSingleton.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.ClickPet.ToString(), SelectedPet.Character.Name, SelectedPet.Character.DataID);

                ResetUiPosition(SelectedPet.transform.position);

                TeamMembers.SetStopWander(true);

                if(_clonePet != null)
                {
                    Destroy(_clonePet.gameObject);
                    _clonePet = null;
                }
                
                _clonePet = Instantiate(SelectedPet);
                _clonePet.Wander.enabled = false;
                _clonePet.transform.SetParent(ImageBg.transform, false);
                _clonePet.transform.position = SelectedPet.transform.position;
                
                Button[] buttons = _clonePet.GetComponentsInChildren<Button>();
                foreach(Button ele in buttons)
                {
                    ele.enabled = false;
                }
                _clonePet.ButtonPet.interactable = false;

                _clonePet.Animation.PlayAnim(E_Anim.Idle.ToString(), 1.0f, true);
                _clonePet.Wander.SetStopWander(true);
                // The panel's layer and a sort order just above the canvas make the clone render
                // on top of the panel.
                _clonePet.gameObject.SetLayer(PanelCanvas.gameObject.layer);
               
                _clonePet.MeshRenderer.sortingLayerID = PanelCanvas.sortingLayerID;
                _clonePet.MeshRenderer.sortingOrder = PanelCanvas.sortingOrder + 1;
                _clonePet.Resort();

                _clonePet.MoodIcon.GetComponent<Image>().DOFade(0, 0.5f);
                SelectedPet.gameObject.SetActive(false);

                PlayPetVoice();
            }
            
        }
        UIAnimator.Play("DoOpen");
        AwardUi.Refresh(Character);
        FeedUi.Refresh();
        WalkUi.Refresh();
        InfoUi.Refresh(Character);

        ChatShow = false;
    }

    /// <summary>
    /// Converts the pet's world position to a canvas point via the canvas camera, shifts y by
    /// OffSetY and moves InteractiveUI's pivot there.
    /// </summary>
    private void ResetUiPosition(Vector3 inPetWorldPos)
    {
        RectTransform uiRect = InteractiveUI.GetComponent<RectTransform>();

        //取得寵物的螢幕2d座標
        Vector2 point = CanvasControl.Instance.WorldToCanvasPoint(CanvasControl.Instance.Canvas.worldCamera, inPetWorldPos);
        point.y += OffSetY;
        uiRect.SetPositionOfPivot(point);
    }

    public override void AfterOpen()
    {
        BlockMask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Blocks input, restores the scene pet and removes the clone at once; wandering resumes and
    /// the panel closes only after the close animation ends.
    /// </summary>
    public void OnCloseClicked()
    {
        BlockMask.gameObject.SetActive(true);

        if (SelectedPet != null)
        {
            SelectedPet.gameObject.SetActive(true);
        }

        if(_clonePet != null)
        {
            Destroy(_clonePet.gameObject);
            _clonePet = null;
        }
        

        StartCoroutine(ProcessCloseAni(delegate()
        {
            TeamMembers.SetStopWander(false);
            ClosePanel();
        }));
    }

    private IEnumerator ProcessCloseAni(Action inCallback)
    {
        UIAnimator.Play("DoClose");
        yield return UIAnimator.WaitAnimationEnd();

        if (inCallback != null)
        {
            inCallback();
        }
    }

    /// <summary>
    /// Floats a signed friendship change: 3 shows green "+3" plus the friendship text, -2 shows red
    /// "-2"; zero shows nothing.
    /// </summary>
    private void ShowMoodDiff(int inDiff)
    {
        if (inDiff > 0)
        {
            FlaotText.ShowText("+" + inDiff.ToString() + ManagerData.GameData.GetMessage("Character_Friendship"), ColorSetting.Instance.GetTextColor("TextGreen"));
        }
        else if (inDiff < 0)
        {
            FlaotText.ShowText(inDiff.ToString() + ManagerData.GameData.GetMessage("Character_Friendship"), ColorSetting.Instance.GetTextColor("TextRed"));
        }
    }

    public void OnChatClicked()
    {
        if (ChatShow == true)
            return;

        // Stops every coroutine on this panel, including a running ProcessPlay or close sequence.
        StopAllCoroutines();
        PlayPetVoice();
        StartCoroutine(ProcessShowChat());
    }

    /// <summary>
    /// On response it hides the widgets, plays Buff for two seconds, then restores and refreshes
    /// all four widgets, floats the mood change, updates the scene pet's mood and refreshes the
    /// dock if one is open.
    /// </summary>
    private void RequestInteractive(EInteractiveAction inAction)
    {
        UIAudioHelper.Play(eAudioType.Enter);

        ManagerConnect.Character.RequestInteractive(inAction, Character, delegate(bool inResult, ResponseInteractive inResponse)
        {
            InteractiveUiShow(false);
            Play(E_Anim.Buff.ToString(), 2.0f, delegate()
            {
                InteractiveUiShow(true);
                FeedUi.Refresh();
                WalkUi.Refresh();
                AwardUi.Refresh(Character);
                InfoUi.Refresh(Character);
                ShowMoodDiff(inResponse.MoodDiff);
                this.SelectedPet.RefreshMood();

                DockPanel dock = CanvasControl.Instance.FindPanel<DockPanel>();
                if (dock != null)
                {
                    dock.RefreshInteractive();
                }
            });
        });
    }

    public void OnFeedClicked()
    {
        RequestInteractive(EInteractiveAction.Feed);
    }

    public void OnAwardClicked()
    {
        RequestInteractive(EInteractiveAction.Award);
    }

    /// <summary>
    /// Same flow as RequestInteractive with the Win animation, but only the award and info widgets
    /// refresh and the dock refresh passes true.
    /// </summary>
    private void ShopItemUse(unitShopItem inShopItem)
    {
        UIAudioHelper.Play(eAudioType.Enter);

        ManagerConnect.ShopItem.RequestShopItemUse(inShopItem.DataID, Character, 0, delegate(bool inResult, ResponseShoptItemUse inResponse)
        {
            InteractiveUiShow(false);
            Play(E_Anim.Win.ToString(), 2.0f, delegate()
            {
                InteractiveUiShow(true);
                AwardUi.Refresh(Character);
                InfoUi.Refresh(Character);

                DockPanel dock = CanvasControl.Instance.FindPanel<DockPanel>();
                if (dock != null)
                {
                    dock.RefreshInteractive(true);
                }
      
            });
        });
    }
    #region PlayAnim

    private void Play(string inAniName,float inSec,Action inCallback = null)
    {
        StopCoroutine("ProcessPlay");
        StartCoroutine(ProcessPlay(inAniName, inSec, inCallback));
    }

    /// <summary>
    /// Hearts and their sound last the first second, the animation the rest of inSec, then both
    /// pets return to idle and the callback runs. Example: inSec 2 waits 1 s, stops hearts, waits 1
    /// s more; inSec at or below 1 takes one second. Uses the clone, so it runs after ResetPet.
    /// </summary>
    IEnumerator ProcessPlay(string inAniName,float inSec,Action inCallback)
    {
        AudioSingleton.Instance.PlayPool(SfxHeart);
        HeartEffect.gameObject.SetActive(true);
        HeartEffect.Play();
        SelectedPet.Animation.PlayAnim(inAniName, 1, true);
        _clonePet.Animation.PlayAnim(inAniName, 1, true);
        yield return new WaitForSeconds(1.0f);

        HeartEffect.Stop();

        if(inSec > 1.0f)
            yield return new WaitForSeconds(inSec - 1.0f);

        SelectedPet.Animation.PlayAnim(E_Anim.Idle.ToString(), 1.0f, true);
        _clonePet.Animation.PlayAnim(E_Anim.Idle.ToString(), 1.0f, true);

        HeartEffect.gameObject.SetActive(false);


        if (inCallback != null)
            inCallback();
    }
    #endregion

    /// <summary>
    /// Refreshes all widgets right away with no animation; only a successful response with a reward
    /// opens WalkShowPanel, whose callback shows the result box, updates the pet's mood and
    /// refreshes the dock.
    /// </summary>
    public void OnWalkClicked()
    {
        UIAudioHelper.Play(eAudioType.Enter);

        ManagerConnect.Character.RequestInteractive(EInteractiveAction.Walk, Character, delegate(bool inResult, ResponseInteractive inResponse)
        {
            FeedUi.Refresh();
            WalkUi.Refresh();
            AwardUi.Refresh(Character);
            InfoUi.Refresh(Character);

            if (inResult && inResponse != null && inResponse.reward != null)
            {
                WalkShowPanel walkPanel = CanvasControl.Instance.ShowPanel<WalkShowPanel>(WalkShowPanel.Name);
                walkPanel.Refresh(Character, inResponse.reward.ToRewardStrings(), () =>
                {
                    ShowWalkResult(inResponse.MoodDiff, inResponse.reward.ToRewardStrings());
                    this.SelectedPet.RefreshMood();

                    DockPanel dock = CanvasControl.Instance.FindPanel<DockPanel>();
                    if (dock != null)
                    {
                        dock.RefreshInteractive(true);
                    }

                });
            }
        });
    }

    /// <summary>
    /// Puts the friendship change first, then one reward per line. Example: mood 2 with rewards A
    /// and B gives "+2" plus friendship text, A and B on three lines; no change and no rewards
    /// shows a fixed message instead.
    /// </summary>
    private void ShowWalkResult(int inMoodDiff, List<string> inRewardStrings)
    {
        if (inMoodDiff == 0 && inRewardStrings.Count == 0)
        {
            MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Infomation, "哎呀！沒有獲得任何東西", null);
            return;
        }

        string content = string.Empty;

        if (inMoodDiff > 0)
        {
            content += "+" + inMoodDiff + ManagerData.GameData.GetMessage("Character_Friendship");
        }
        else if (inMoodDiff < 0)
        {
            content += inMoodDiff + ManagerData.GameData.GetMessage("Character_Friendship");
        }

        if (inRewardStrings.Count > 0)
        {
            if (inMoodDiff != 0)
            {
                content += "\n";
            }

            for (int i = 0; i < inRewardStrings.Count; i++)
            {
                string eleStr = inRewardStrings[i];
                if (i > 0)
                {
                    content += "\n";
                }
                content += eleStr;
            }
        }

        MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Infomation, content, null);
    }

    public bool ChatShow
    {
        get { return ChatObject.activeSelf; }
        set { ChatObject.SetActive(value);}
    }

    private IEnumerator ProcessShowChat()
    {
        // Shows a random chat line and hides the widgets for ShowChatSeconds, then restores them
        // and hides the bubble.
        TextChat.text = Character.GetRandomChat();
        ChatShow = true;

        InteractiveUiShow(false);

        yield return new WaitForSeconds(ShowChatSeconds);

        InteractiveUiShow(true);

        ChatShow = false;
    }

    /// <summary>
    /// Toggles the five widgets together with BlockMask set opposite, so input is blocked exactly
    /// while they are hidden.
    /// </summary>
    public void InteractiveUiShow(bool inOnOff)
    {
        FeedUi.gameObject.SetActive(inOnOff);
        AwardUi.gameObject.SetActive(inOnOff);
        WalkUi.gameObject.SetActive(inOnOff);
        ChatUi.gameObject.SetActive(inOnOff);
        InfoUi.gameObject.SetActive(inOnOff);

        BlockMask.gameObject.SetActive(!inOnOff);
    }

    /// <summary>
    /// Cat or dog sound by creature type; other types or no character play nothing.
    /// </summary>
    private void PlayPetVoice()
    {
        if (Character != null)
        {
            if (Character.CreatureType == eCreatureType.Cat)
            {
                UGui.UIAudioHelper.Play(UGui.eAudioType.Cat);
            }
            else if (Character.CreatureType == eCreatureType.Dog)
            {
                UGui.UIAudioHelper.Play(UGui.eAudioType.Dog);
            }
        }
    }
    #endregion
}
