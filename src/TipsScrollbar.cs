using System;
using UnityEngine;

/// <summary>
/// The NGUI board that asks for an amount (how many to sell) on a slider from 1 to a maximum.
/// </summary>
public class TipsScrollbar : MonoBehaviour
{
    /// <summary>
    /// The part shown while the board is open; the component itself stays active so ManagerUI
    /// finds it.
    /// </summary>
    public GameObject Board;

    public UILabel LabelTitle;
    public UILabel LabelNum;
    public UISlider Slider;

    /// <summary>
    /// The amount chosen on the slider.
    /// </summary>
    public int TipNum { get; private set; }

    private int _max = 1;
    private Action[] _buttonFuncs;

    public void SetTipTitle(string inTitle)
    {
        LabelTitle.text = inTitle;
    }

    /// <summary>
    /// Sets the largest amount and puts the slider back on 1.
    /// </summary>
    public void SetSliderStep(int inMax)
    {
        _max = Mathf.Max(1, inMax);
        Slider.value = 0f;
        OnSliderChanged();
    }

    /// <summary>
    /// Button i runs inFuncs[i]; the action reads TipNum and closes the board.
    /// </summary>
    public void BoardOpen(Action[] inFuncs)
    {
        _buttonFuncs = inFuncs;
        Board.SetActive(true);
    }

    /// <summary>
    /// The slider's change handler (wired in the prefab): 0 is 1, the end is the maximum.
    /// </summary>
    public void OnSliderChanged()
    {
        TipNum = 1 + Mathf.RoundToInt(Slider.value * (_max - 1));
        LabelNum.text = TipNum.ToString();
    }

    public void OnButtonClicked(int inIndex)
    {
        if (_buttonFuncs != null && inIndex < _buttonFuncs.Length && _buttonFuncs[inIndex] != null) _buttonFuncs[inIndex]();
    }

    public void BoardClose()
    {
        _buttonFuncs = null;
        Board.SetActive(false);
    }
}
