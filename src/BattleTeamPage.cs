/*
 * Lets the player edit a working copy of the team data, held in TempTeam, through the slot view,
 * the character list, the team info and one toggle per team. Refresh stores the TeamsData and
 * draws the current team in all views, and it selects that team's toggle while toggle handling is
 * switched off. Slot and icon clicks then add, swap or remove members of TempTeam.CurrentTeam and
 * keep each list icon's Selected mark in step with team membership. Every removal goes through
 * RemoveMember, which refuses to drop the leader unless the call is part of a swap. Refresh must
 * run before the team-editing handlers, because they read TempTeam.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ext;

using UGui;
using ZalviMex.NetworkData;



/// <summary>
/// 戰鬥隊伍頁面
/// </summary>
public class BattleTeamPage : MonoBehaviour
{
    #region IN EDITOR
    /// <summary>
    /// 隊伍介面
    /// </summary>
    public TeamUI TeamUi;

    /// <summary>
    /// 隊伍資訊
    /// </summary>
    public TeamInfoUI TeamInfoUi;

    /// <summary>
    /// 角色列表
    /// </summary>
    public CharacterListUI CharacterListUi;

    /// <summary>
    /// 隊伍切換
    /// </summary>
    public List<Toggle> TeamToggles;
    #endregion

    /// <summary>
    /// 暫存角色隊伍
    /// </summary>
    public TeamsData TempTeam
    {
        // Only Refresh assigns this, by storing the caller's object itself, so edits made here
        // change that same TeamsData.
        get;
        protected set;
    }

    /// <summary>
    /// 被焦點的队伍Slot
    /// </summary>
    /// <value>The focus slot.</value>
    public TeamSlotUI FocusSlot
    {
        get
        {
            // Holds no focus state of its own: both accessors pass through to TeamUi.
            return this.TeamUi.FocusSlot;
        }
        set
        {
            this.TeamUi.SetFocus(value);
        }
    }

    /// <summary>
    /// 允許切換Toggle刷新
    /// </summary>
    private bool _allowToggleRefresh = false;

    #region 更新畫面
    public void Refresh(TeamsData inTeamsData)
    {
        TempTeam = inTeamsData;

        // Setting a Toggle's isOn raises its value-changed event, and with this flag false
        // OnToggleValueChanged returns at once, so selecting the toggle below cannot switch teams
        // again or redraw a second time.
        this._allowToggleRefresh = false;

        // 隊伍介面
        this.TeamUi.Refresh(TempTeam.CurrentTeam);

        // 角色列表
        if (this.CharacterListUi != null)
        {
            // SelectedList holds the DataIDs in the current team, and the list marks those icons
            // as selected.
            this.CharacterListUi.Refresh(TempTeam.CurrentTeam.SelectedList);
        }

        // 隊伍資訊
        this.TeamInfoUi.Refresh(TempTeam.CurrentTeam, true);

        // team_index is used directly as a position in TeamToggles, so it must be below
        // TeamToggles.Count.
        TeamToggles[TempTeam.team_index].isOn = true;
                        

        // Turned back on only after every view is drawn, so that later toggle clicks from the
        // player do switch teams.
        this._allowToggleRefresh = true;
    }

    /// <summary>
    /// 切換隊伍
    /// </summary>
    public void OnToggleValueChanged(bool iValue)
    {
        if (_allowToggleRefresh == false)
        {
            return;
        }

        // The handler gets only a bool, so the loop takes the position of the first toggle that is
        // on as the team index; if no toggle is on, the current team stays as it was and the views
        // are only redrawn.
        for (int i = 0; i < TeamToggles.Count; i++)
        {
            if (TeamToggles[i].isOn == false)
            {
                continue;
            }

            TempTeam.SetCurrentTeam(i);
            break;
        }

        // 隊伍介面
        this.TeamUi.Refresh(TempTeam.CurrentTeam);

        // 隊伍資訊
        this.TeamInfoUi.Refresh(TempTeam.CurrentTeam, true);

        // 更新選取列表
        if (this.CharacterListUi != null)
        {
            this.CharacterListUi.Refresh(TempTeam.CurrentTeam.SelectedList);
        }
    }
    #endregion

    #region Slot Event
    /// <summary>
    /// 選取隊伍角色Slot
    /// </summary>
    /// <param name="inSlotUi">In slot ui.</param>
    public void OnSlotUiClicked(TeamSlotUI inSlotUi)
    {
        // The slot is looked up again in TeamUi by its Index, and focus is set on that instance.
        this.FocusSlot = this.TeamUi.FindSlot(inSlotUi.Index);
    }

    /// <summary>
    /// 設置初始的焦點Slot
    /// </summary>
    /// <param name="inIdx">In index.</param>
    public void SetFocusSlot(int inIdx)
    {
        // Before TeamUi has built its slots there is nothing to focus, so the call is ignored.
        if (this.TeamUi == null || this.TeamUi.SlotUis == null)
        {
            return;
        }

        // 必須滿足大於
        if (inIdx >= this.TeamUi.SlotUis.Count)
        {
            // With 5 slots, index 5 or more is ignored, while 4 focuses the last slot.
            return;
        }

        this.FocusSlot = this.TeamUi.FindSlot(inIdx);
    }

    /// <summary>
    /// 選擇裝備物品點選事件
    /// </summary>
    public void OnSlotEquipClicked(TeamSlotUI inSlot)
    {
        TeamSlotUI slotEquipment = this.TeamUi.FindSlot(inSlot.Index);

        // The panel edits the character held in the slot; equipment changes can alter stats, so
        // the close callback redraws the slot and the team totals.
        EquipmentPanel equipmentPanel = CanvasControl.Instance.ShowPanel<EquipmentPanel>("UGuiPrefabs/EquipmentPanel");

        equipmentPanel.Refresh(slotEquipment.Data);

        equipmentPanel.OnCloseCallback = () =>
        {
            inSlot.Refresh();
            this.TeamInfoUi.Refresh(TempTeam.CurrentTeam);
        };
    }

    /// <summary>
    /// 選擇隊長動作
    /// </summary>
    public void OnSlotLeaderClicked(TeamSlotUI inSlot)
    {
        // An empty slot cannot become the leader.
        if (inSlot == null || inSlot.Data == null)
        {
            return;
        }

        // Leader stores a slot position; TeamUi is then told which slot now carries the leader
        // mark.
        TempTeam.CurrentTeam.Leader = inSlot.Index;
        this.TeamUi.SetLeader(TempTeam.CurrentTeam.Leader);
    }

    /// <summary>
    /// 按下移除按鈕
    /// </summary>
    public void OnButtonRemoveCliecked()
    {
        // The list icon is looked up by FocusSlot.Data, so that lookup has to come before the slot
        // is cleared to null.
        if (this.FocusSlot == null || this.FocusSlot.Data == null)
        {
            return;
        }

        // When RemoveMember refuses, which happens for the leader, the slot, the icon and the
        // totals all stay unchanged.
        if (!this.RemoveMember(this.FocusSlot.Data))
        {
            return;
        }

        CharacterIcon icon = this.CharacterListUi.GetIcon(this.FocusSlot.Data);
        if (icon != null)
        {
            icon.Selected = false;
        }

        this.FocusSlot.Refresh(null);
        this.TeamInfoUi.Refresh(TempTeam.CurrentTeam);
    }
    #endregion

    #region Character Icon
    /// <summary>
    /// 角色中列表時人物頭像點擊事件
    /// </summary>
    /// <param name="inIcon">In icon.</param>
    public void OnCharacterIconClicked(CharacterIcon inIcon)
    {
        // A full team still takes clicks: they deselect a member or replace the focused slot's member,
        // which keeps the count.
        if (inIcon == null)
        {
            return;
        }

        // A character can only be placed into a focused slot, so without one the player is told to
        // pick a slot first.
        if (this.FocusSlot == null)
        {
            MessageBox.ShowMessage(
                MessageBox.E_MessageBoxTitle.Notice,
                ManagerData.GameData.GetMessage("Team_Need_Slot"),
                null);

            return;
        }

        // Clicking an icon that is already in the team removes that character from whichever slot
        // holds it, which need not be the focused slot.
        if (inIcon.Selected)
        {
            // 已經被選取
            TeamSlotUI selectedSlot = this.TeamUi.FindSlot(inIcon.Character);
            if (selectedSlot == null || selectedSlot.Data == null)
            {
                return;
            }

            // The leader cannot leave this way: RemoveMember shows a notice, and the icon stays
            // selected.
            if (!this.RemoveMember(selectedSlot.Data))
            {
                return;
            }

            // 設置新的被編輯slot
            selectedSlot.Refresh(null);

            // 頭像不要被選取
            inIcon.Selected = false;
        }
        else
        {
            // The focused slot is occupied, so the new character replaces its member at the same
            // position.
            if (this.FocusSlot.Data != null)
            {
                // 木有被選取 && 目前被焦點物件已經有重複
                if (this.FocusSlot.Leader)
                {
                    // The leader is only replaced after the player confirms; the message is filled
                    // in with the new character's name.
                    string message = string.Format(
                        ManagerData.GameData.GetMessage("Team_Question_Swap_Leader"),
                        inIcon.Character.Name);

                    MessageBox.ShowConfirmMessage(
                        MessageBox.E_MessageBoxTitle.Question,
                        message,
                        (bool inResult) =>
                        {
                            if (inResult == false)
                            {
                                return;
                            }

                            // FocusSlot is read when the answer arrives, not when the question was
                            // asked. Passing true lets RemoveMember drop the leader for the swap.
                            if (!this.RemoveMember(this.FocusSlot.Data, true))
                            {
                                return;
                            }

                            // 讓目前Focus Slot 的魔物Icon 移除選取狀態
                            CharacterIcon selectedIconA = this.CharacterListUi.GetIcon(this.FocusSlot.Data);
                            if (selectedIconA != null)
                            {
                                selectedIconA.Selected = false;
                            }

                            // The new member goes into the same position the old leader held.
                            this.TempTeam.CurrentTeam.Add(this.FocusSlot.Index, inIcon.Character.DataID);

                            // The second argument tells the slot to show the leader mark when the
                            // new DataID equals CurrentTeam.LeaderId.
                            this.FocusSlot.Refresh(inIcon.Character, inIcon.Character.DataID == this.TempTeam.CurrentTeam.LeaderId);
                            inIcon.Selected = true;

                            // The leader display is switched to the character that came in.
                            this.TeamUi.LeaderUI.Refresh(inIcon.Character);
                            this.TeamInfoUi.Refresh(TempTeam.CurrentTeam);
                        });

                    // The confirmation runs later, so this branch returns now and the callback
                    // refreshes the team info.
                    return;
                }
                else
                {
                    // A member who is not the leader is swapped out without any question, and the
                    // old member's icon is then unmarked.
                    if (!this.RemoveMember(this.FocusSlot.Data, true))
                    {
                        return;
                    }

                    // 讓目前Focus Slot 的魔物Icon 移除選取狀態
                    CharacterIcon selectedIconA = this.CharacterListUi.GetIcon(this.FocusSlot.Data);
                    if (selectedIconA != null)
                    {
                        selectedIconA.Selected = false;
                    }
                }
            }

            // 未被選取
            this.TempTeam.CurrentTeam.Add(this.FocusSlot.Index, inIcon.Character.DataID);

            // Add has already put the DataID into the team, so the slot and the icon are brought
            // in line with it.
            this.FocusSlot.Refresh(inIcon.Character, inIcon.Character.DataID == this.TempTeam.CurrentTeam.LeaderId);
            inIcon.Selected = true;
        }

        // Every path that reaches this point has changed the team, so the totals are drawn again.
        this.TeamInfoUi.Refresh(TempTeam.CurrentTeam);
    }
    #endregion

    #region Private Function
    /// <summary>
    ///Because Leader can not be removed as normal
    /// </summary>
    /// <param name="inCharacter">In character.</param>
    protected bool RemoveMember(unitCharacter inCharacter, bool inSwap = false)
    {
        // A null character is refused quietly, with no message.
        if (inCharacter == null)
        {
            return false;
        }

        // The leader is matched by DataID against LeaderId; only a swap (inSwap true) may remove
        // the leader.
        if (inCharacter.DataID == TempTeam.CurrentTeam.LeaderId && !inSwap)
        {
            MessageBox.ShowMessage
            (
                MessageBox.E_MessageBoxTitle.Notice,
                ManagerData.GameData.GetMessage("Team_Remove_Failed_Leader"),
                null
            );

            return false;
        }

        // Removal is by DataID, so a slot holding no character never gets this far, because
        // callers check Data first.
        TempTeam.CurrentTeam.Remove(inCharacter.DataID);
        return true;
    }
    #endregion
}
