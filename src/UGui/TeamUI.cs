/*
 * Builds four battle team slots from a BattleTeamData, fills each from its member ID, marks the
 * leader slot, shows the leader skill through LeaderSkillInfoUI and focuses the first slot. Slot
 * names come from the prefab name captured in Awake. SetFocus, SetLeader and both FindSlot
 * overloads work on the SlotUis list made by the last refresh, so Refresh has to run first.
 */
using ZalviMex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
  public class TeamUI : MonoBehaviour
  {
    /// <summary>
    /// 隊伍數量
    /// </summary>
    private const int TeamSlotCount = 4;

    /// <summary>
    /// 隊伍欄位前綴
    /// </summary>
    public TeamSlotUI SlotPrefab;

    /// <summary>
    /// 隊伍欄位
    /// </summary>
    public GridLayoutGroup Slots;

    public TeamSlotUI FocusSlot;

    /// <summary>
    /// 隊長技能欄位
    /// </summary>
    public LeaderSkillInfoUI LeaderUI;

    /// <summary>
    /// 欄位
    /// </summary>
    public List<TeamSlotUI> SlotUis
    { get; protected set; }

    private string _prefabName = string.Empty;

    private void Awake()
    {
      // Captured once so each refresh can name the slots after the prefab.
      _prefabName = SlotPrefab.name;
    }

    /// <summary>
    /// 聚焦
    /// </summary>
    public void SetFocus(TeamSlotUI inSlot)
    {
      FocusSlot = inSlot;
      foreach (var slot in SlotUis)
      {
        slot.Focus = (slot == inSlot);
      }
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh(ZalviMex.NetworkData.BattleTeamData inTeam)
    {
      RefreshTeam(inTeam);
    }

    public void SetLeader(int inLeader)
    {
      // Exactly one slot gets Leader when inLeader is a valid index, and the skill panel shows
      // that slot's character. An index outside the range clears every leader marker and leaves
      // the panel unchanged.
      for (int i = 0; i < SlotUis.Count; i++)
      {
        SlotUis[i].Leader = (i == inLeader);
        if (i == inLeader)
        {
          LeaderUI.Refresh(SlotUis[i].Data);
        }
      }
    }

    public TeamSlotUI FindSlot(unitCharacter inCharacter)
    {
      if (SlotUis == null || SlotUis.Count == 0 || inCharacter == null)
      {
        return null;
      }

      return SlotUis.Find(x =>
      {
        return x.Data != null && x.Data.DataID == inCharacter.DataID;
      });
    }

    /// <summary>
    /// Index is set to the list position during RefreshTeam, so this returns the slot at that
    /// position, or null if there is none.
    /// </summary>
    public TeamSlotUI FindSlot(int inSlotIndex)
    {
      return SlotUis.Find(x =>
      {
        return x.Index == inSlotIndex;
      });
    }

    /// <summary>
    /// 刷新隊伍
    /// </summary>
    protected void RefreshTeam(ZalviMex.NetworkData.BattleTeamData inTeam)
    {
      SlotUis = Slots.gameObject.GetComponentsInChildren<TeamSlotUI>(SlotPrefab, TeamSlotCount);

      for (int i = 0; i < SlotUis.Count; i++)
      {
        var slotUI = SlotUis[i];
        // A prefab named "Slot" gives "Slot_0" through "Slot_3".
        slotUI.name = _prefabName + "_" + i;
        slotUI.Index = i;

        // 假如在格子索引位置小於上陣的隊伍格子數量, 把資料丟入格子（目前上陣的格子）
        if (i < inTeam.members.Count)
        {
          // Member IDs of 0 or below mean an empty position and clear the slot.
          int member_id = inTeam.members[i];
          // InstanceId會指定來自哪顆角色，如果是0代表默認值或是「無」的定義
          if (member_id <= 0)
          {
            slotUI.Refresh(null);
            continue;
          }

          // 有資料ID代表有人在格子裡，此時根據角色血量、攻防、屬性進行覆蓋
          var character = ManagerSave.Player.FindCharacter(member_id);
          // The looked-up character is passed as it is, and the slot shows it with its level,
          // equipment and property colors.
          slotUI.Refresh(character);
        }
        else
        {
          slotUI.Refresh(null);
        }

        //--------------------------------------------------------------------------
        // 設置焦點
        slotUI.Focus = false;

        // 設置隊長
        slotUI.Leader = (i == inTeam.Leader);
      }

      // 刷新隊長的能力

      LeaderUI.Refresh(ManagerSave.Player.FindCharacter(inTeam.LeaderId));

      // Focus always returns to slot 0 on every refresh, and the loop has already turned focus off
      // on the other slots.
      FocusSlot = SlotUis[0];
      FocusSlot.Focus = true;
    }
  }
}
