/*
 * Runs a staged pop-up that shows a character's details or an item, equip or material view, built
 * from chains of tweens. BoardOpen records the kind, disables the back button and starts
 * JumpOpenPart, which plays each stage after the previous one's duration. Character opens run the
 * full character sequence. Other kinds pick an add view and let JumpWindowAdd swap views, tracked
 * by ItemShowTime. BoardClose either toggles back to the character view or calls JumpClosePart,
 * which rewinds tweens, restores the shadows and runs the caller's action.
 */
using UnityEngine;
using System.Collections;
using UGui;

public class JumpWindow : MonoBehaviour {

    public UITweener JumpBox;
    public UITweener JumpBG;

    public UITweener JumpShow;
    public UITweener JumpAddShow;

    public TweenPosition ExpPos;
    public TweenPosition SkillPos;
    public TweenRotation ExpRot;
    public TweenRotation SkillRot;

    public UIPlayTween ExpTween;
    public UIPlayTween SkillTween;

    public UITweener[] SkillLight;

    public UITweener ExpContaint;
    public UITweener InfoContaint;

    public UITweener Info_Chrac; //3_1
    public UITweener Info_Item; //3_2
    public UITweener Info_Equip; //3_3
    public UITweener Info_Mater; //3_4

    public UITweener ItemShow;
    public UITweener EquipShow;
    public UITweener MaterialShow;
   

    public TweenAlpha Photo_Charactor;
    public TweenAlpha Photo_Item;
    public TweenAlpha AddBox;

    [SerializeField]
    UIButton btn_Back;

    /// <summary>
    /// PressTime counts held seconds in 0.5 s steps. ItemShowTime is true while an add view
    /// replaces the character view. IfJumpIs is true from BoardOpen until JumpClosePart.
    /// </summary>
    private float PressTime;
    private bool ItemShowTime;
    private bool IfJumpIs;
    E_OwnerKind JumpType;

	// Use this for initialization
	void Awake () {
        Init();
	}
	
	// Use this for initialization
	void Start () {
	
	}

    void Init()
    {
        // Init overwrites the serialized tweener references with ones found by object and child
        // names. GameObject.Find only finds active objects, so these panels must be active when
        // Awake runs.
        GameObject _JumpBox3 = GameObject.Find("Panel_JumpWindow_3");
        JumpShow = _JumpBox3.transform.FindChild("JumpShow_Character").GetComponent<UITweener>();
        ExpPos = JumpShow.transform.FindChild("Exp").GetComponent<TweenPosition>();
        ExpRot = JumpShow.transform.FindChild("Exp").GetComponent<TweenRotation>();
        ExpTween = JumpShow.transform.FindChild("Exp").GetComponent<UIPlayTween>();
        SkillPos = JumpShow.transform.FindChild("Skill").GetComponent<TweenPosition>();
        SkillRot = JumpShow.transform.FindChild("Skill").GetComponent<TweenRotation>();
        SkillTween = JumpShow.transform.FindChild("Skill").GetComponent<UIPlayTween>();
        // Exactly three skill lights are stored, so JumpOpenPart's loop bound SkillButton.BtnNum
        // must not exceed three.
        SkillLight = new UITweener[3];
        SkillLight[0] = SkillPos.transform.FindChild("SkillLight1").GetComponent<UITweener>();
        SkillLight[1] = SkillPos.transform.FindChild("SkillLight2").GetComponent<UITweener>();
        SkillLight[2] = SkillPos.transform.FindChild("SkillLight3").GetComponent<UITweener>();
        ExpContaint = ExpPos.transform.FindChild("Container").GetComponent<UITweener>();
        InfoContaint = JumpShow.transform.FindChild("InfoContainer").GetComponent<UITweener>();

        _JumpBox3 = GameObject.Find("Panel_JumpWindow_3");
        ItemShow = _JumpBox3.transform.FindChild("JumpShow_Item").GetComponent<UITweener>();
        EquipShow = _JumpBox3.transform.FindChild("JumpShow_Equip").GetComponent<UITweener>();
        MaterialShow = _JumpBox3.transform.FindChild("JumpShow_Material").GetComponent<UITweener>();

        Info_Item = _JumpBox3.transform.FindChild("JumpShow_Item").FindChild("InfoContainer").GetComponent<UITweener>();
        Info_Equip = _JumpBox3.transform.FindChild("JumpShow_Equip").FindChild("InfoContainer").GetComponent<UITweener>();
        Info_Mater = _JumpBox3.transform.FindChild("JumpShow_Material").FindChild("InfoContainer").GetComponent<UITweener>();
        // Info_Chrac comes from the same object as the InfoContaint found earlier, and both point
        // there until a non-character open reassigns InfoContaint.
        Info_Chrac = _JumpBox3.transform.FindChild("JumpShow_Character").FindChild("InfoContainer").GetComponent<UITweener>();

        GameObject _JumpBox2 = GameObject.Find("Panel_JumpWindow_2");
        Photo_Charactor = _JumpBox2.transform.FindChild("Photo_Cha").GetComponent<TweenAlpha>();
        Photo_Item = _JumpBox2.transform.FindChild("Photo_Item").GetComponent<TweenAlpha>();
        AddBox = this.gameObject.transform.FindChild("JumpBG").FindChild("AddBox").GetComponent<TweenAlpha>();

        btn_Back = this.transform.GetTypeInChildren<UIButton>("BackButton");
    }

    /// <summary>
    /// JumpWindow主動喊開
    /// </summary>
    /// <param name="WhoJump">要顯示的類別</param>
    public void BoardOpen(E_OwnerKind WhoJump)
    {
        IfJumpIs = true;

        JumpType = WhoJump;

        btn_Back.isEnabled = false;

        StartCoroutine("JumpOpenPart");
        // Swaps the regular shadow for the jump shadow at 0.68 alpha; JumpClosePart swaps them
        // back.
        ManagerUI.GameUI.ShadowTran.alpha = 0;
        ManagerUI.GameUI.ShadowTranJump.alpha = 0.68f;
    }

    IEnumerator JumpOpenPart()
    {
        JumpBox.PlayForward();

        // Each stage waits out the previous tween's duration, so the box, background and content
        // appear one after another.
        yield return new WaitForSeconds(JumpBox.duration);

        JumpBG.PlayForward();

        yield return new WaitForSeconds(JumpBG.duration);

        switch (JumpType)
        {

            case E_OwnerKind.Character:
                JumpShow.PlayForward();
                yield return new WaitForSeconds(JumpShow.duration);

                ExpPos.PlayForward();
                SkillPos.PlayForward();

                // Waiting 0.1 s less than the position tween's duration starts the rotations just
                // before the slide ends.
                yield return new WaitForSeconds(ExpPos.duration - 0.1f);

                ExpRot.PlayForward();
                SkillRot.PlayForward();
                ExpTween.resetOnPlay = true;
                SkillTween.resetOnPlay = true;
                ExpTween.Play(true);
                SkillTween.Play(true);

                yield return new WaitForSeconds(0.1f);

                for (int i = 0; i < SkillButton.BtnNum; i++)
                {
                    SkillLight[i].PlayForward();
                }

                yield return new WaitForSeconds(0.1f);

                ExpContaint.PlayForward();
                Info_Chrac.PlayForward();
                Photo_Charactor.PlayForward();
                ManagerUI.GameUI.UI_CharacterInfoSpine.SetActive(true);

                btn_Back.isEnabled = true;

                break;
            // These kinds choose which view and info container JumpWindowAdd will show, then hand
            // off to it; JumpWindowAdd re-enables the back button.
            case E_OwnerKind.Equip: //裝備道具
                JumpAddShow = EquipShow;
                InfoContaint = Info_Equip;
                StartCoroutine("JumpWindowAdd");
                break;
            case E_OwnerKind.Item: //消耗道具
                // Only the Item kind shows AddBox, and BoardClose reverses it again for Item.
                AddBox.PlayForward();
                JumpAddShow = ItemShow;
                InfoContaint = Info_Item;
                StartCoroutine("JumpWindowAdd");
                break;
            case E_OwnerKind.Material:
                JumpAddShow = MaterialShow;
                InfoContaint = Info_Mater;
                StartCoroutine("JumpWindowAdd");
                break;
            default:
                break;
        }
    }

    public void BoardClose(System.Action _final = null)
    {
        // With no add view showing, the window closes directly. With an add view over a character,
        // it goes back to the character view instead of closing. For the other kinds, AddBox is
        // reversed for Item and the window closes.
        if (!ItemShowTime)
        {
            JumpClosePart(_final);
        }
        else
        {
            if (JumpType == E_OwnerKind.Character)
            {

                StartCoroutine("JumpWindowAdd");
            }
            else
            {
                if (JumpType == E_OwnerKind.Item)
                {
                    AddBox.PlayReverse();
                }
                JumpClosePart(_final);
            }
        }
    }

    void JumpClosePart(System.Action _final)
    {
        IfJumpIs = false;
        switch (JumpType)
        {
            // Reached for Character only with ItemShowTime false, because BoardClose sends the
            // other Character case to JumpWindowAdd.
            case E_OwnerKind.Character:
                {

                    Photo_Charactor.ResetToBeginning();
                    Info_Chrac.ResetToBeginning();
                    ExpContaint.ResetToBeginning();

                    SkillLight[0].ResetToBeginning();
                    SkillLight[1].ResetToBeginning();
                    SkillLight[2].ResetToBeginning();

                    ExpRot.ResetToBeginning();
                    SkillRot.ResetToBeginning();
                    ExpPos.ResetToBeginning();
                    SkillPos.ResetToBeginning();
                    JumpShow.ResetToBeginning();
                    ManagerUI.GameUI.UI_CharacterInfoSpine.SetActive(false);
                }
                break;
            default:
                {
                    // The equip, item and material views are all rewound here.
                    ItemShowTime = false;
                    EquipShow.ResetToBeginning();
                    ItemShow.ResetToBeginning();
                    MaterialShow.ResetToBeginning();
                    Photo_Item.ResetToBeginning();
                    InfoContaint.ResetToBeginning();
                }
                break;

        }
        // The background and box are rewound last for every kind, then the shadows are restored
        // and _final runs.
        JumpBG.ResetToBeginning();

        JumpBox.ResetToBeginning();

        ManagerUI.GameUI.ShadowTran.alpha = 0.68f;
        ManagerUI.GameUI.ShadowTranJump.alpha = 0;

        if (_final != null) { _final();}
    }

    IEnumerator JumpWindowAdd()
    {
        // The first call slides the character view and photo out, waits JumpShow.duration and
        // brings in the chosen add view, photo and info. The next call reverses this, waiting
        // ItemShow.duration whichever add view was shown.
        if (!ItemShowTime)
        {
            ItemShowTime = true;
            JumpShow.PlayReverse();
            Photo_Charactor.PlayReverse();
            yield return new WaitForSeconds(JumpShow.duration);
            JumpAddShow.PlayForward();
            Photo_Item.PlayForward();
            InfoContaint.PlayForward();
        }
        else
        {
            ItemShowTime = false;
            JumpAddShow.PlayReverse();
            Photo_Item.PlayReverse();
            InfoContaint.PlayReverse();
            yield return new WaitForSeconds(ItemShow.duration);
            JumpShow.PlayForward();
            Photo_Charactor.PlayForward();
        }
        
        btn_Back.isEnabled = true;
    }

    public void ItemPress()
    {
        // The first tick comes after 0.5 s, then one every 0.5 s while held, until ItemRelease
        // cancels it.
        InvokeRepeating("PressTimer", 0.5f, 0.5f);
    }

    void PressTimer()
    {
        PressTime += 0.5f;
        // PressTime reaches exactly 1 on the second tick (0.5 + 0.5, exact in float), one second
        // into the hold. Later ticks give 1.5, 2 and so on, so this fires once per hold.
        if(PressTime == 1)
        {
            // A held press toggles the add view when the window is open, and otherwise opens it as
            // Equip.
            if(IfJumpIs)
            {
                StartCoroutine("JumpWindowAdd");
            }
            else
            {
                BoardOpen(E_OwnerKind.Equip);
            }
            
        }
    }

    public void ItemRelease()
    {
        CancelInvoke("PressTimer");
        PressTime = 0;
    }
}
