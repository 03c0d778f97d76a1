/*
 * Presents one pet in the base. It places the pet, shows its mood icon, sizes a click button
 * around the Spine mesh every frame, and opens the interaction panel on click. Inital must run
 * before RefreshMood has any effect, and Play swaps in a timed animation before returning to Idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UGui;
using UnityEngine;
using UnityEngine.UI;

using Util;

public class PetInBase : MonoBehaviour
{
	public unitCharacter Character { get; protected set; }

    public EnumIcon MoodIcon;
    public Canvas MoodCanvas;
    bool _initialized = false;
    bool _firstUpdate = false;

    /// <summary>
    /// Position is applied only on the first call; later calls just swap the character, reset the
    /// mood icon and ask for the icon to be placed again.
    /// </summary>
    public void Inital(Vector3 inPos, unitCharacter inCharacater)
    {
        if (!_initialized)
        {
            transform.localPosition = inPos;
        }
        Character = inCharacater;
        _initialized = true;
        _firstUpdate = true;
        UIHelper.SetEnum(MoodIcon, (int)inCharacater.Mood);
    }

    public void RefreshMood()
    {
        if (Character == null)
        {
            return;
        }
        UIHelper.SetEnum(MoodIcon, (int)Character.Mood);
    }

	public void Resort()
	{
		if (MoodCanvas == null || MeshRenderer == null)
		{
			return;
		}
		
		MoodCanvas.gameObject.layer = MeshRenderer.gameObject.layer;
		MoodCanvas.sortingLayerID = MeshRenderer.sortingLayerID;
		// One order above the mesh so the mood icon draws over the pet.
		MoodCanvas.sortingOrder = MeshRenderer.sortingOrder + 1;
	}

	public Button ButtonPet;
	RectTransform _buttonRectTrans; 
	public RectTransform ButtonRectTrans
	{
		get { return _buttonRectTrans ?? (_buttonRectTrans = ButtonPet.GetComponent<RectTransform>()); }
	}

	PetWanderScript _wander;
	public PetWanderScript Wander
	{
		get { return _wander ?? (_wander = GetComponent<PetWanderScript>()); }
	}

	SourceLoader _source;
	public SourceLoader Source
	{
		get { return _source ?? (_source = GetComponent<SourceLoader>()); }
	}

	SkeletonAnimation _animation;
	public SkeletonAnimation Animation
	{
		get { return _animation ?? (_animation = GetComponent<SkeletonAnimation>()); }
	}

	MeshRenderer _meshRenderer;
	public MeshRenderer MeshRenderer
	{
		get { return _meshRenderer ?? (_meshRenderer = GetComponent<MeshRenderer>()); }
	}

	void Update()
    {
        ConvertUiPosition();
    }

    void ConvertUiPosition()
    {
        var mesh = MeshRenderer;
        // The button is 20% larger than the mesh bounds, e.g. bounds of 2 by 3 give a 2.4 by 3.6
        // button. It is recomputed each frame as the animation changes the mesh.
        var size = mesh.bounds.size * 1.2f;

        ButtonRectTrans.SetWidth(size.x);
        ButtonRectTrans.SetHeight(size.y);

        if (_firstUpdate)
        {
            // The icon is placed once, at the mesh's height, but only after the bounds have a
            // non-zero height.
            if (mesh.bounds.size.y > 0)
            {
                _firstUpdate = false;
                MoodIcon.transform.localPosition = new Vector3(0, mesh.bounds.size.y,0);
            }
        }
    }

	public void OnClicked()
	{
		if (CanvasControl.Instance.IsPanelShow<PetInteractivePanel>())
		{
			return;
		}
		// While the room is switching, clicks are ignored unless Room equals Right.
		if (MainGameBasePanel.Instance.RoomSwitching && MainGameBasePanel.Instance.Room != MainGameBasePanel.EBaseRoom.Right)
		{
			return;
		}
		var instance = CanvasControl.Instance.ShowPanel<PetInteractivePanel>("UGuiPrefabs/PetInteractivePanel");
		instance.ResetPet(this);
	}
    
    public void Play(string inAniName, float inSeconds,Action inCallback = null)
    {
        // Stopping all coroutines cancels any earlier Play, so its return to Idle and its callback
        // never happen.
        StopAllCoroutines();
        StartCoroutine(ProcessPlay(inAniName,inSeconds,inCallback));
    }

    IEnumerator ProcessPlay(string inAniName, float inSeconds, Action inCallback)
    {
        Animation.PlayAnim(inAniName);
        yield return new WaitForSeconds(inSeconds);
		Animation.PlayAnim("Idle");
        if (inCallback != null)
        {
            inCallback();
        }
    }
}
