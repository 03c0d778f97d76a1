using System;
using UnityEngine;

/// <summary>
/// The NGUI message board of the old boards: a message with one or two buttons, each running the
/// action given for it.
/// </summary>
public class Tips : MonoBehaviour
{
    public enum eTipButton
    {
        OKnCancel,
        YesnNo
    }

    /// <summary>
    /// The part shown while the board is open; the component itself stays active so ManagerUI
    /// finds it.
    /// </summary>
    public GameObject Board;

    public UILabel LabelContent;
    public GameObject[] Buttons;
    public UILabel[] ButtonLabels;

    /// <summary>
    /// Buttons shown by BoardOpen(string, bool); it keeps its value between boards.
    /// </summary>
    public int ButtonCount = 1;

    private Action[] _buttonFuncs;
    private bool _closeOnPress;
    private int _offButton = -1;

    /// <summary>
    /// A notice with ButtonCount OK buttons; any button closes it.
    /// </summary>
    public void BoardOpen(string inContent, bool inCloseOnPress)
    {
        BoardOpen(inContent, ButtonCount, inCloseOnPress, eTipButton.OKnCancel);
    }

    /// <summary>
    /// Button i runs inFuncs[i]; the board stays open until an action calls BoardClose.
    /// </summary>
    public void BoardOpen(string inContent, int inButtonCount, eTipButton inType, params Action[] inFuncs)
    {
        BoardOpen(inContent, inButtonCount, false, inType, inFuncs);
    }

    public void BoardOpen(string inContent, int inButtonCount, bool inCloseOnPress, eTipButton inType, params Action[] inFuncs)
    {
        ButtonCount = inButtonCount;
        _closeOnPress = inCloseOnPress;
        _buttonFuncs = inFuncs;
        LabelContent.text = inContent;
        string[] names = inType == eTipButton.YesnNo ? new[] { "是", "否" } : new[] { "確定", "取消" };
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].SetActive(i < inButtonCount);
            if (i < ButtonLabels.Length && i < names.Length) ButtonLabels[i].text = names[i];
        }
        Board.SetActive(true);
    }

    /// <summary>
    /// Button i of the board (wired in the prefab). A button turned off by _tempBtnOff does
    /// nothing.
    /// </summary>
    public void OnButtonClicked(int inIndex)
    {
        if (inIndex == _offButton) return;
        Action func = _buttonFuncs != null && inIndex < _buttonFuncs.Length ? _buttonFuncs[inIndex] : null;
        if (_closeOnPress) BoardClose();
        if (func != null) func();
    }

    public void BoardClose()
    {
        _buttonFuncs = null;
        _offButton = -1;
        Board.SetActive(false);
    }

    /// <summary>
    /// Turns button inIndex off until the board closes.
    /// </summary>
    public void _tempBtnOff(int inIndex)
    {
        _offButton = inIndex;
    }
}
