/*
 * Drives the options panel. Awake caches the team-name label and three toggles by child name,
 * FormInit fills them from the save data and PlayerPrefs, and the public callbacks write changes
 * back. A rename goes to the server and, on success, updates the saved name, the inspect panel and
 * the supporter data. The item-limit toggle is stored locally as 1 or 0.
 */
using System;
using UnityEngine;
using UGui;

public class Container_OptionSet : MonoBehaviour {
    private UILabel label_TeamName;

    //UIToggle
    private UIToggle[] toggle_Btn = new UIToggle[3];

    private void Awake() {
        Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init() {
        label_TeamName = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Label_TeamName");
        toggle_Btn[0] = GeneralUtility.GetTypeInChildren<UIToggle>(transform, "Toggle_BGM");
        toggle_Btn[1] = GeneralUtility.GetTypeInChildren<UIToggle>(transform, "Toggle_SE");
        toggle_Btn[2] = GeneralUtility.GetTypeInChildren<UIToggle>(transform, "Toggle_Item");
    }

    /// <summary>
    /// 設置組隊介面初始值
    /// </summary>
    public void FormInit() {
        this.label_TeamName.text = ManagerSave.Player.PlayerName;

        bool bgm = false;
        // With no saved BGM key the toggle shows on; otherwise only a stored 1 counts as on.
        if (!PlayerPrefs.HasKey("BGM")) {
            bgm = true;
        } else {
            bgm = (PlayerPrefs.GetInt("BGM") == 1) ? true : false;
        }

        bool item = false;
        // A missing LimitItemSwitch key is written as 0 first, so the read below always finds a
        // value and the option starts off.
        if (!PlayerPrefs.HasKey("LimitItemSwitch")) {
            PlayerPrefs.SetInt("LimitItemSwitch", 0);
        }
        item = (PlayerPrefs.GetInt("LimitItemSwitch") == 1) ? true : false;

        toggle_Btn[0].Set(bgm);
        toggle_Btn[2].Set(item);
    }

    #region Callback
    /// <summary>
    /// 重新命名
    /// </summary>
    public void ReName() {
        var newName = label_TeamName.text.Trim();

        // The name is read back from the editable label after trimming, so a name that differs
        // only by surrounding spaces sends no request.
        if (newName == ManagerSave.Player.PlayerName)
            return;

        if (newName.Length <= 0) {
            ManagerUI.GameUI.UI_Message.ButtonCount = 1;
            ManagerUI.GameUI.UI_Message.BoardOpen("請輸入小隊名稱", true);
            return;
        }

        JSONObject send = new JSONObject();

        send.AddField("playerinfo", new JSONObject());
        send["playerinfo"].AddField("new_name", newName);

        ManagerConnect.Revision.DoRename(send,
            _value => {
                string func = "DoReName";
                JSONObject result = ManagerInfo.CallbackCheck(func, _value);
                if (result["hasError"].b) {
                    ManagerUI.GameUI.UI_Message.BoardOpen(result["message"].str, 1,
                        Tips.eTipButton.OKnCancel,
                        ManagerUI.GameUI.UI_Message.BoardClose);
                    return;
                }

                // The save layer is given the raw server response, not the local newName.
                ManagerSave.GameSave.SetPlayerName(_value);

                //update InspectPanel

                InspectPanel panel = CanvasControl.Instance.FindPanel<InspectPanel>();
                if (panel != null)
                    panel.Refresh(true);

                // update Supporter

                ManagerSave.GameSave.UpdateSupporter();
            }
        );
    }

    public void SetBGM(UIToggle _toggle) {
    }

    /// <summary>
    /// 切換取得限制
    /// </summary>
    /// <param name="_toggle"></param>
    public void SetLimitItem(UIToggle _toggle) {
        // A null toggle is treated as off and stores 0.
        PlayerPrefs.SetInt("LimitItemSwitch", (_toggle != null && _toggle.value) ? 1 : 0);
    }

    /// <summary>
    /// 單人規則說明按鈕
    /// </summary>
    public void ShowOne() {
        ManagerUI.GameUI.UI_TipMessage.BoardOpen(E_MessageKind.One);
    }

    /// <summary>
    /// 組隊規則說明按鈕
    /// </summary>
    public void ShowTeam() {
        ManagerUI.GameUI.UI_TipMessage.BoardOpen(E_MessageKind.Team);
    }

    #endregion
}
