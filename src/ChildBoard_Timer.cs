/*
 * Drives a countdown on the ChildBoard of the same object. SetFinishTime arms it with a target
 * time. While it is armed and the mix list form is the last opened form, FixedUpdate rewrites the
 * board's number label and greys its icon. ClearFinishTime stops these refreshes.
 */
using UnityEngine;
using System;

public class ChildBoard_Timer : MonoBehaviour {
    /// <summary>
    /// 是否捲動中
    /// </summary>
    [SerializeField]
    bool TimerRun;
    [SerializeField]
    DateTime FinishTime;

    ChildBoard myChild;

    Color32 shdowColor = new Color32(80, 80, 80, 255);

    #region  生命週期
    private void Awake() {

        myChild = GetComponent<ChildBoard>();
    }
    private void Start() {

    }
    private void FixedUpdate() {
        if (TimerRun == false)
            return;

        if (ManagerUI.GameUI.UI_Boad.LastUIForm != E_UIForm.MixList)
            return;
        CheckTimer();
    }
    #endregion

    #region == 設置時間 ==
    public void SetFinishTime(DateTime _fTime) {
        TimerRun = true;
        FinishTime = _fTime;
    }
    #endregion

    #region == 時間結束 ==
    public void ClearFinishTime() {
        TimerRun = false;
    }
    #endregion

    #region == 時間更新功能 ==
    private void CheckTimer() {
        string _msg = string.Empty;
        _msg = GetTime();
        myChild.numLabel.text = _msg;
        myChild.cIcon.color = shdowColor;
    }
    private string GetTime() {
        string _msg = string.Empty;

        // Remaining time is measured against Util.DateTimeHelper.DateTimeNow; at zero or below, a
        // colour-tagged finished text replaces the countdown.
        TimeSpan _ts = FinishTime - Util.DateTimeHelper.DateTimeNow;
        if (_ts.TotalSeconds > 0) {
            _msg = _ts.ToString();
            // Under one hour the text is cut to minutes and seconds: "00:05:30.1234567" has its
            // first ':' at index 2, so Substring(3, 5) gives "05:30"; otherwise the whole TimeSpan
            // text is shown.
            if (_ts.Hours <= 0) {
                int _index = _msg.IndexOf(':') + 1;
                _msg =_msg.Substring(_index, 5);
            }
        }
        else
            _msg = "[C6C729]已完成[-]";
        
        return _msg;
    }
    #endregion
}
