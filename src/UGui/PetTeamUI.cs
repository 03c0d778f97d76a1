/*
 * Builds the pet team slot row using the player's TeamSpaceCount and fills the slots in order from
 * the team's pet IDs, tracking one focused slot. FindSlot matches a character by DataID,
 * GetFirstActiveSlot returns the first occupied slot, and GetLastFocusSlot tries the first and
 * falls back to the second.
 */
using ZalviMex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
  public class PetTeamUI : MonoBehaviour
  {
    /// <summary>
    /// 寶可夢出戰UI格子
    /// </summary>
    public PetTeamSlotUI SlotUiPrefab;

    public GridLayoutGroup SlotRoot;

    public Transform ObjectBuySlot;

    public List<PetTeamSlotUI> Slots
    { get; protected set; }

    public PetTeamSlotUI FocusSlot
    { get; protected set; }

    /// <summary>
    /// 焦點顯示
    /// </summary>
    /// <param name="inSlot"></param>
    public void SetFocus(PetTeamSlotUI inSlot)
    {
      FocusSlot = inSlot;
      foreach (var slot in Slots)
      {
        slot.Focus = (slot == inSlot);
      }
    }

    public ZalviMex.NetworkData.PetTeamData PetTeam
    { get; protected set; }

    /// <summary>
    /// 寶可夢出戰格子數量
    /// </summary>
    public int TeamSlots
    { get; protected set; }

    public void Refresh(ZalviMex.NetworkData.PetTeamData inPetTeam)
    {
      PetTeam = inPetTeam;
      TeamSlots = ManagerSave.Player.InteractiveData.TeamSpaceCount;

      // The slot count comes from save data, and the loop indexes Slots up to TeamSlots - 1.
      Slots = SlotRoot.gameObject.GetComponentsInChildren<PetTeamSlotUI>(SlotUiPrefab, TeamSlots);
      for (int i = 0; i < TeamSlots; i++)
      {
        var slot = Slots[i];
        // Pets beyond the slot count are not shown, and slots beyond the pet list are cleared; for
        // example, 3 pets and 5 slots leave slots 3 and 4 empty.
        if (i < PetTeam.pets.Count)
        {
          slot.Refresh(ManagerSave.Player.FindCharacter(PetTeam.pets[i]));
        }
        else
        {
          slot.Refresh(null);
        }
        slot.Focus = false;
        slot.Index = i;
      }

      // 將加號隊伍設置為最末端以作區別
      if (ObjectBuySlot != null)
      {
        ObjectBuySlot.SetAsLastSibling();
      }

      #region 強制刷新隊長技能用
      // Turning the root off and on again makes its children run their disable and enable handlers
      // once more, which the region label ties to refreshing the leader skill.
      SlotRoot.gameObject.SetActive(false);
      SlotRoot.gameObject.SetActive(true);
      #endregion

      // 尚未選定目標進行重置
      if (FocusSlot == null)
      {
        // An existing focus is kept across refreshes; only the first refresh focuses slot 0, which
        // needs TeamSlots to be at least 1. Focus is turned back on after the loop cleared it on
        // every slot.
        FocusSlot = Slots[0];
      }
      FocusSlot.Focus = true;
    }

    public PetTeamSlotUI FindSlot(unitCharacter inCharacter)
    {
      if (Slots == null || Slots.Count == 0 || inCharacter == null)
      {
        return null;
      }

      return Slots.Find(x =>
      {
        return x.Data != null && x.Data.DataID == inCharacter.DataID;
      });
    }

    /// <summary>
    /// 取得第一個停留在隊伍有角色寶可夢的格子
    /// </summary>
    public PetTeamSlotUI GetFirstActiveSlot()
    {
      if (Slots == null || Slots.Count == 0)
      {
        return null;
      }

      foreach (var slot in Slots)
      {
        if (slot.Data != null)
        {
          return slot;
        }
      }

      return null;
    }

    public PetTeamSlotUI GetLastFocusSlot(unitCharacter inCharacter)
    {
      // Returns the slot holding the character, otherwise the first occupied slot, otherwise null.
      return FindSlot(inCharacter) ?? GetFirstActiveSlot();
    }
  }
}
