/*
 * One skill button bound to a FightCharacter. SetBtn activates the button, starts loading the
 * character's icon from a bundle and stores the character's id, which SkillBtnManager uses to find
 * this button later. Do launches the character's skill once and clears the reference, so later
 * presses do nothing until SetBtn binds a character again.
 */
using UnityEngine;

public class SkillBtnObj : MonoBehaviour {

    public SkillBtnManager SBManager;
    public FightCharacter FightCharacter;
    UITexture BtnTexture;

    int Idx = -1;

    public string IdName = string.Empty;

    void Awake() {
        SBManager = GetComponentInParent<SkillBtnManager>();
        BtnTexture = GeneralUtility.GetTypeInChildren<UITexture>(transform, "LaunchBtn");
    }

    public void SetBtn(FightCharacter _fc, UIGrid _grid, SkillBtnManager _sbManager)
    {
        // The manager from Awake is kept when one was found in the parents; the passed one is only
        // a fallback.
        if (SBManager == null) {
            SBManager = _sbManager;
        }

        this.FightCharacter = _fc;

        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        if (!BtnTexture) {
            BtnTexture = GeneralUtility.GetTypeInChildren<UITexture>(transform, "LaunchBtn");
        }

        // The icon is loaded by a coroutine, so the texture is set later, when the callback runs.
        StartCoroutine(ManagerBundle.GameBundle.BundleSetSprite(FightCharacter.BaseInfo.Icon,
            E_BundleKind.Icon_Characters,
            delegate (Sprite _tex)
            {
                BtnTexture.mainTexture = _tex.texture;
            }));

        // This is four minus the last child index. With three children, Idx is 4 - 2 = 2.
        Idx = _grid.GetChildList().Count-1;
        Idx = 4 - Idx;

        IdName = _fc._IdName;
    }

    public void Do() {
        if (this.FightCharacter == null) {return;}
        // A press is ignored while the character is already attacking, and the binding is kept for
        // a later press.
        if (this.FightCharacter.isAttacking){return;}
        
        this.FightCharacter.SkillAttackPort();
        this.FightCharacter = null;
    }

}
