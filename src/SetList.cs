/*
 * Toggles a list panel between two states kept in ListSwitch: Move plays the UIPlayTween forward
 * at 0 and in reverse at 1, and ListChangePic flips the state and swaps the button sprites to
 * match.
 */
using UnityEngine;

public class SetList : MonoBehaviour
{
    public UIButton SetListButton;
    public string[] SetListSprite;
    public int ListSwitch;
    private UIPlayTween ListMove;

    void Awake()
    {
        ListMove = GetComponent<UIPlayTween>();
    }

	// Use this for initialization
	void Start ()
    {
	}

    public void Move()
    {
        if (ListSwitch == 0)
        {
            ListMove.playDirection = AnimationOrTween.Direction.Forward;
            ListMove.Play(true);
        }
        else if (ListSwitch == 1)
        {
            ListMove.playDirection = AnimationOrTween.Direction.Reverse;
            ListMove.Play(true);
        }
    }

    public void ListChangePic()
    {
        // State 1 takes sprites 2 and 3 and state 0 takes sprites 0 and 1, so SetListSprite needs
        // four entries; any other ListSwitch value changes nothing here or in Move.
        if (ListSwitch == 0)
        {
            ListSwitch = 1;
            SetListButton.normalSprite = SetListSprite[2];
            SetListButton.hoverSprite = SetListSprite[2];
            SetListButton.pressedSprite = SetListSprite[3];
            SetListButton.disabledSprite = SetListSprite[3];
        }
        else if (ListSwitch == 1)
        {
            ListSwitch = 0;
            SetListButton.normalSprite = SetListSprite[0];
            SetListButton.hoverSprite = SetListSprite[0];
            SetListButton.pressedSprite = SetListSprite[1];
            SetListButton.disabledSprite = SetListSprite[1];
        }
    }
}
