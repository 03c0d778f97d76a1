/*
 * Runs one of four mini-games held as children of this object, with a darkened background, a tip
 * text and a shrinking time bar. Awake stores this instance in the static AdFunc and finds the
 * games and widgets by child name. StartFunc waits until BattleManager reports that no one is
 * attacking, then fades in the background, shows the chosen game's _tipStr, starts that game and
 * sets FuncStart. While FuncStart is set, Update sizes the bar from that game's CurTime over
 * ActiveTime, and EndFunc fades the widgets out and clears the flag. SetSkill and GetFuncValue
 * route to the game selected by the same enum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AddFuncController : MonoBehaviour
{
    /// <summary>
    /// Static access point, assigned in Awake, so the instance that woke last is the one it refers
    /// to.
    /// </summary>
    public static AddFuncController AdFunc;

    public E_AddFuncType CurFuncType;
    public E_Side CurTargetSide;

    private LilGame_Tangle Tangle;
    private LilGame_PropertyRoller PropertyRoller;
    private LilGame_HealingChick HealingChick;
    private LilGame_ScreamDuck ScreamDuck;

    private TweenAlpha _blackBG;
    private TweenAlpha _tipWidget;
    private UILabel _tipText;

    private UISprite _timeBar;

    public bool FuncStart;

    [HideInInspector]
    private float _per;
    /// <summary>
    /// Bar width in pixels when the ratio is 1.
    /// </summary>
    private int _barOriWidth = 408;

    private void Awake()
    {
        AdFunc = this;

        Tangle = GeneralUtility.GetTypeInChildren<LilGame_Tangle>(transform, "Tangle");
        PropertyRoller = GeneralUtility.GetTypeInChildren<LilGame_PropertyRoller>(transform, "PropertyRoller");
        HealingChick = GeneralUtility.GetTypeInChildren<LilGame_HealingChick>(transform, "HealingChick");
        ScreamDuck = GeneralUtility.GetTypeInChildren<LilGame_ScreamDuck>(transform, "ScreamDuck");

        _blackBG = GeneralUtility.GetTypeInChildren<TweenAlpha>(transform, "backpanel");
        _tipWidget = GeneralUtility.GetTypeInChildren<TweenAlpha>(transform, "Tip");
        _tipText = GeneralUtility.GetTypeInChildren<UILabel>(transform, "TipText");
        _timeBar = GeneralUtility.GetTypeInChildren<UISprite>(transform, "TimeBar");
    }

    public void StartFunc(E_Side _targetSide, E_AddFuncType _funcType)
    {
        StartCoroutine(_lateStart(_targetSide, _funcType));
    }

    IEnumerator _lateStart(E_Side _targetSide, E_AddFuncType _funcType)
    {
        // Polls every 0.2 s, so StartFunc returns before the game has actually started.
        while (BattleManager.battleManager.IsSomeoneAttacking)
        {
            yield return new WaitForSeconds(0.2f);
        }

        _blackBG.PlayForward();
        // The type and side are stored only after the wait, so Update never reads a new type
        // before FuncStart is set below.
        CurFuncType = _funcType;
        CurTargetSide = _targetSide;

        switch (_funcType)
        {
            case E_AddFuncType.Tangle:
                _tipText.text = Tangle._tipStr;
                Tangle.StartFunc();
                break;

            case E_AddFuncType.ScreamDuck:
                _tipText.text = ScreamDuck._tipStr;
                ScreamDuck.GameStart();
                break;

            case E_AddFuncType.PropertyRoller:
                _tipText.text = PropertyRoller._tipStr;
                PropertyRoller.GameStart();
                break;

            case E_AddFuncType.HealingChich:
                _tipText.text = HealingChick._tipStr;
                HealingChick.GameStart();
                break;
        }

        _tipWidget.PlayForward();
        _tipText.GetComponent<TweenScale>().PlayForward();

        // This flag enables the bar updates in Update.
        FuncStart = true;
    }

    public void EndFunc()
    {
        _tipWidget.PlayReverse();
        // The tip text's scale tween is disabled rather than reversed, so the text keeps whatever
        // scale it had reached.
        _tipText.GetComponent<TweenScale>().enabled = false;

        _blackBG.PlayReverse();

        FuncStart = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!FuncStart)
            return;

        switch (CurFuncType)
        {
            case E_AddFuncType.Tangle:
                // With float times CurTime 3 and ActiveTime 6, _per is 0.5 and the bar width
                // becomes (int)(408 * 0.5) = 204.
                _per = Tangle.CurTime / Tangle.ActiveTime;
                break;

            case E_AddFuncType.ScreamDuck:
                _per = ScreamDuck.CurTime / ScreamDuck.ActiveTime;
                break;

            case E_AddFuncType.PropertyRoller:
                _per = PropertyRoller.CurTime / PropertyRoller.ActiveTime;
                break;

            case E_AddFuncType.HealingChich:
                _per = HealingChick.CurTime / HealingChick.ActiveTime;
                break;
        }

        // The cast truncates the fraction. An enum value not in the switch keeps the previous
        // _per.
        _timeBar.width = (int)(_barOriWidth * _per);
    }

    public void SetSkill (E_AddFuncType _funcType, baseSkill _skill)
    {
        switch(_funcType)
        {
            case E_AddFuncType.Tangle:
                Tangle.SetSkill(_skill);
                break;

            case E_AddFuncType.ScreamDuck:
                ScreamDuck.SetSkill(_skill);
                break;

            case E_AddFuncType.PropertyRoller:
                PropertyRoller.SetSkill(_skill);
                break;

            case E_AddFuncType.HealingChich:
                HealingChick.SetSkill(_skill);
                break;
        }
    }

    public int GetFuncValue(E_AddFuncType _funcType)
    {
        // A type with no case returns 0.
        int _DiceCount = 0;

        switch (_funcType)
        {
            case E_AddFuncType.Tangle:
                // Tangle reports InputCount, while the other three games report Result.
                _DiceCount = Tangle.InputCount;
                break;

            case E_AddFuncType.ScreamDuck:
                _DiceCount = ScreamDuck.Result;
                break;

            case E_AddFuncType.PropertyRoller:
                _DiceCount = PropertyRoller.Result;
                break;

            case E_AddFuncType.HealingChich:
                _DiceCount = HealingChick.Result;
                break;
        }

        return _DiceCount;
    }
}
