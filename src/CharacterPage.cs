/*
 * The character tab lists every owned character and shows the focused one's stats and equipment,
 * with buttons that open the detail, equipment and reform panels. Refresh rebuilds the list, then
 * keeps the earlier focus or falls back to the first icon, and it routes list clicks to
 * OnCharacterIconClicked. The panels it opens report back through callbacks that redraw the
 * focused character, each time with the stat baseline reset.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ext.CommonModule;
using Ext;
using UGui;

/// <summary>
/// 角色資訊頁
/// </summary>
public class CharacterPage : MonoBehaviour
{
    #region IN EDITOR
    /// <summary>
    /// 角色資訊
    /// </summary>
    public CharacterInfoUI InfoUi;

    public UGui.GeneralIcon EquipInfo;

    /// <summary>
    /// 角色列表
    /// </summary>
    public UGui.CharacterListUI CharacterListUi;

    /// <summary>
    /// 查詢人物資訊詳情按鈕
    /// </summary>
    public Button ButtonDetail;

    /// <summary>
    /// 裝備按鈕	
    /// </summary>
    public Button ButtonEquip;

    public Button ButtonEquipReform;

    /// <summary>
    /// 查詢人物資訊詳情按鈕
    /// </summary>
    public Image ImageButtonDetail;

    /// <summary>
    /// 裝備按鈕	
    /// </summary>
    public Image ImageButtonEquip;

    public Image ImageButtonEquipReform;
    #endregion

    /// <summary>
    /// 被焦點的角色
    /// </summary>
    public unitCharacter FocusCharacter
    {
        get;
        protected set;
    }

    /// <summary>
    /// 被焦點的角色
    /// </summary>
    public UGui.CharacterIcon FocusIcon
    {
        get
        {
            // Comes from the list, so it is null until the list has focused an icon.
            return this.CharacterListUi.FocusIcon;
        }
    }

    /// <summary>
    /// 設置頁面顏色
    /// </summary>
    /// <param name="inColor">In color.</param>
    public void SetPageColor(Color inColor)
    {
        UIHelper.SetColor(this.ImageButtonDetail, inColor);
        UIHelper.SetColor(this.ImageButtonEquip, inColor);
        UIHelper.SetColor(this.ImageButtonEquipReform, inColor);
    }

    #region 更新畫面
    public void Refresh()
    {
        // Passing null means no icon is marked as selected.
        this.CharacterListUi.Refresh(null);

        if (this.FocusCharacter != null)
        {
            // A focus chosen earlier is kept when the page is shown again.
            this.CharacterListUi.SetFocus(this.FocusCharacter);
            this.RefreshCharacterInfo(this.FocusCharacter, true);
        }
        else if (this.CharacterListUi.Icons == null || this.CharacterListUi.Icons.Count <= 0)
        {
            // With no characters there is nothing to act on, so all three buttons are disabled.
            UIHelper.SetInteractable(ButtonDetail, false);
            UIHelper.SetInteractable(ButtonEquip, false);
            UIHelper.SetInteractable(ButtonEquipReform, false);
        }
        else
        {
            UIHelper.SetInteractable(ButtonDetail, true);
            UIHelper.SetInteractable(ButtonEquip, true);
            UIHelper.SetInteractable(ButtonEquipReform, true);


            // With no earlier focus, the first entry of the list's Icons becomes the focus.
            this.FocusCharacter = this.CharacterListUi.Icons[0].Character;
            this.CharacterListUi.SetFocus(this.FocusCharacter);
            this.RefreshCharacterInfo(this.FocusCharacter, true);
        }

        // 絕對只能設定一次
        this.CharacterListUi.OnIconSelectedCallback = this.OnCharacterIconClicked;
    }
    #endregion

    /// <summary>
    /// 刷新人物資訊
    /// </summary>
    public void RefreshCharacterInfo(unitCharacter inCharacter, bool inReset = false)
    {
        // inReset true sets the baseline to the current stats, so no differences are shown
        // directly after this call.
        if (this.InfoUi != null)
        {
            // ex: 攻擊力
            this.InfoUi.Refresh(inCharacter, inReset);
        }

        if (this.EquipInfo != null)
        {
            this.EquipInfo.Refresh(inCharacter?.Equip);
        }

        // Reform can only be used when the character has equipment.
        UIHelper.SetInteractable(ButtonEquipReform, inCharacter != null && !unitEquip.IsNullOrEmpty(inCharacter.Equip));
    }

    /// <summary>
    /// Passed to the reform panel as its callback; it redraws the focused icon and the info.
    /// </summary>
    public void RefreshFocus()
    {
        if (this.FocusIcon != null)
        {
            this.FocusIcon.Refresh(this.FocusCharacter);
            this.FocusIcon.Focus = true;
        }

        this.RefreshCharacterInfo(this.FocusCharacter, true);
    }

    /// <summary>
    /// 詳情按鈕點擊事件
    /// </summary>
    public void OnButtonDetailClicked()
    {
        if (this.FocusCharacter == null)
        {
            return;
        }

        UGui.CharacterDetailPanel charDetailPanel = UGui.CanvasControl.Instance.ShowPanel<UGui.CharacterDetailPanel>("UGuiPrefabs/CharacterDetailPanel");
        charDetailPanel.Refresh(this.FocusCharacter);
    }

    /// <summary>
    /// 角色頭像點擊事件
    /// </summary>
    /// <param name="inIcon">In icon.</param>
    private void OnCharacterIconClicked(UGui.CharacterIcon inIcon)
    {
        // CharacterListUI.OnIconClicked has already moved the focus before it calls this, so only
        // the info needs redrawing here.
        this.FocusCharacter = inIcon.Character;
        this.RefreshCharacterInfo(this.FocusCharacter, true);
    }

    /// <summary>
    /// 按下裝備按鈕
    /// </summary>
    public void OnButtonEquipmentClicked()
    {
        UGui.EquipmentPanel panel = UGui.CanvasControl.Instance.ShowPanel<UGui.EquipmentPanel>("UGuiPrefabs/EquipmentPanel");
               
        // The callback is set before Refresh so that it is in place however the panel closes. Its
        // reset means stat changes from the equipment show up as the new baseline, not as
        // differences.
        panel.OnCloseCallback = () =>
        {
            this.RefreshCharacterInfo(this.FocusCharacter, true);
            if (this.FocusIcon != null)
            {
                this.FocusIcon.OnRefresh();
                this.FocusIcon.Focus = true;
            }
        };

        panel.Refresh(this.FocusCharacter);
    }

    /// <summary>
    /// 按下裝備替換按鈕
    /// </summary>
    public void OnButtonEquipReformClicked()
    {
        // Without a focused character the reform panel gets null.
        unitEquip data = this.FocusCharacter == null ? null : this.FocusCharacter.Equip;

        UGui.EquipReformPanel panel = UGui.CanvasControl.Instance.ShowPanel<UGui.EquipReformPanel>("UGuiPrefabs/EquipReformPanel");
        panel.Refresh(data, this.RefreshFocus);
    }
}
