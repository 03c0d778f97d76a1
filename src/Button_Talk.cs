/*
 * Forwards drags on a talk button to the background controller so the view can be dragged through
 * it.
 */
using UnityEngine;
using Util;

public class Button_Talk : MonoBehaviour 
{
    [SerializeField]
    private Button_TalkManager myManager;
    public int stepIndex;

	private bool _isDragging = false;
	private bool _pressSent = false;

	void Start () 
	{
	}

	void Update () 
	{
	}

	#region  === Pressed ===
	public void OnClick()
	{
	}

	void OnDrag(Vector2 _delta)
	{
		if(_delta == Vector2.zero)
			return;
		// The press is sent once per drag, on its first nonzero movement, along with this object's
		// name.
		if(!_pressSent)
		{	
			BGController._controller.DoPress(true, this.transform.name);
			_pressSent = true;
		}
		BGController._controller.DoDrag(_delta);
		_isDragging = true;
	}

	void OnPress(bool _isDown)
	{
		// Presses without a drag are ignored. Releasing after a drag ends the press and resets
		// both flags for the next drag.
		if(!_isDragging)
			return;
		if(_isDown == false)
		{
			BGController._controller.DoPress(false, string.Empty);
			_pressSent = false;
		    _isDragging = false;
		}
	}
	#endregion
}
