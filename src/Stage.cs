/*
 * A stage select button. Awake caches the sprite, tween, event component and the child star and
 * label sprites by name, and Start applies the name and the inspector state through BtnType.
 * Clicking checks the battle's biscuit cost and free equipment space and shows a message on
 * failure; otherwise it closes the board and runs the stage's event.
 */
using UnityEngine;

public class Stage : MonoBehaviour
{
    public enum StageType
    {
        History,
        NewStage,
        LockStage,
    }
    public Stage.StageType StageBtn;

    public string StageName_str;

    UISprite BtnPic;

    UISprite Star1;
    UISprite Star2;
    UISprite Star3;
    UITweener BtnTween;
    EventObj battleEvent;

    UILabel StageName;

    public int EventID;

    void Awake()
    {
        BtnPic = GetComponent<UISprite>();
        Star1 = transform.FindChild("One").GetComponent<UISprite>();
        Star2 = transform.FindChild("Two").GetComponent<UISprite>();
        Star3 = transform.FindChild("Three").GetComponent<UISprite>();
        BtnTween = GetComponent<UITweener>();
        StageName = transform.FindChild("Label").GetComponent<UILabel>();
        battleEvent = GetComponent<EventObj>();
    }
    void Start()
    {
        StageName.text = StageName_str;
        // Must follow Awake's lookups, since BtnType uses the cached sprite, stars and tween.
        BtnType(StageBtn);
    }

    public void BtnType(Stage.StageType _stageBtnType)
    {
        this.StageBtn = _stageBtnType;
        switch (StageBtn)
        {
            // History leaves the stars as last set through SetStar; the other two types clear all
            // three.
            case Stage.StageType.History:
                BtnPic.color = new Color(1, 1, 1, 1);
                BtnTween.enabled = false;
                BtnTween.ResetToBeginning();
                break;
            case Stage.StageType.NewStage:
                BtnPic.color = new Color(1, 1, 1, 1);
                SetStar(new bool[3]{ false, false, false });
                BtnTween.PlayForward();
                break;
            case Stage.StageType.LockStage:
                // Locked stages are tinted black at 60% opacity and their tween is stopped at its
                // start.
                BtnPic.color = new Color(0, 0, 0, 0.6f);
                SetStar(new bool[3] { false, false, false });
                BtnTween.enabled = false;
                BtnTween.ResetToBeginning();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// _stars的內容一定要是三個
    /// </summary>
    /// <param name="_stars"></param>
    public void SetStar(bool[] _stars)
    {
        // Each star is shown at full alpha or hidden; an array shorter than three throws.
        Star1.alpha = _stars[0] ? 1 : 0;
        Star2.alpha = _stars[1] ? 1 : 0;
        Star3.alpha = _stars[2] ? 1 : 0;
    }
    void OnClick()
    {
        // The event's BattleID selects the battle whose Biscuit cost is checked.
        var tempEvent = ManagerData.GameData.GetEvent(this.EventID);
        var tempBattle = ManagerData.GameData.GetBattle(tempEvent.BattleID);
        if (ManagerUI.GameUI.UI_Inspect.CheckBiscuit(tempBattle.Biscuit))
        {

            if (CheckBackpackFull)
            {
                    ManagerUI.GameUI.UI_Message.BoardOpen("背包已滿！請先整理背包！", true);
            }
            else
            {
                // The board is closed before the event action runs.
                ManagerUI.GameUI.UI_Boad.IsHome = true;
                ManagerUI.GameUI.UI_Boad.BoardClose(null);
                battleEvent.EventAction();

            }
        }
        else
        {
            ManagerUI.GameUI.UI_Message.BoardOpen("寵物餅干不足！", true);
        }
        
    }

    bool CheckBackpackFull
    {
        get
            { 
            // Full once the equipment count reaches CountEquip, e.g. 20 of 20.
            bool tempEquip = (ManagerSave.Player.Equips.Count >= ManagerSave.Player.CountEquip);
            bool tempAccBook = false;
            bool tempItem = false;
            return tempEquip || tempAccBook || tempItem;
            } 
    }
}
