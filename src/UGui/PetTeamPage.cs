/*
 * Page for editing a pet team. It joins a PetTeamUI, which owns the slots and focus, with a
 * CharacterListUI of selectable icons, and shows the focused slot's character as an icon and a
 * Spine animation. Clicking a list icon either takes that character out of its slot if it is
 * already selected, or puts it into the focused slot in place of the current occupant. Both paths
 * change slots and icon selection only after RemovePet returns true. Clicking a slot only moves
 * focus and updates the info view.
 */
using ZalviMex;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
  public class PetTeamPage : MonoBehaviour
  {
    public CharacterListUI CharacterListUi;

    public CharacterIcon Info;

    public Text TextSelectedCount;

    public SourceLoader CharacterLoader;

    public MeshRenderer CharacterRenderer;

    public SkeletonAnimation CharacterSkeletion;

    public PetTeamUI PetTeamUi;

    /// <summary>
    /// Reading passes through to PetTeamUi.FocusSlot; writing calls SetFocus, which also switches
    /// the focus image on every slot.
    /// </summary>
    public PetTeamSlotUI FocusSlot
    {
      get { return PetTeamUi.FocusSlot; }
      set { PetTeamUi.SetFocus(value); }
    }

    public ZalviMex.NetworkData.TeamsData TempTeam
    { get; protected set; }

    public void Refresh(ZalviMex.NetworkData.TeamsData inTeamsData)
    {
      // Refresh() reads the focused slot from PetTeamUi rather than this team, so PetTeamUi must
      // already have a FocusSlot.
      TempTeam = inTeamsData;
      Refresh();
    }

    public void Refresh()
    {
      RefreshCharacterInfo(PetTeamUi.FocusSlot.Data);
      RefreshSelectedCount();
    }

    public void RefreshCharacterInfo(unitCharacter inCharacter)
    {
      if (Info != null)
      {
        Info.Refresh(inCharacter);
      }

      if (inCharacter != null)
      {
        // 動畫載入
        CharacterLoader.SetLoader(SourceLoader.E_SourceType.SpineData, inCharacter.Module.sData, inCharacter.Module.sName);
        Vector3 characterRotation = CharacterLoader.transform.localEulerAngles;
        // Models whose name contains "(R)" keep a y rotation of 0; all others are turned 180
        // degrees around y.
        characterRotation.y = inCharacter.Module.sName.Contains("(R)") ? 0f : 180f;
        CharacterLoader.transform.localEulerAngles = characterRotation;

        CharacterSkeletion.PlayAnim(E_Anim.Idle.ToString(), 1, true);
      }
      // Hiding the renderer when no character is given stops the last loaded model from staying on
      // screen after a slot is cleared.
      CharacterRenderer.gameObject.SetActive(inCharacter != null);
    }

    public void SetPageColor(Color inColor)
    {
    }

    public void OnButtonRemoveCliecked()
    {
      if (FocusSlot == null || FocusSlot.Data == null)
      {
        return;
      }

      if (!RemovePet(FocusSlot.Data))
      {
        return;
      }

      // The list icon is found through FocusSlot.Data before FocusSlot.Refresh(null) clears that
      // data; reversing these steps would lose the lookup.
      var icon = CharacterListUi.GetIcon(FocusSlot.Data);
      if (icon != null)
      {
        icon.Selected = false;
      }

      FocusSlot.Refresh(null);
      RefreshCharacterInfo(null);
      RefreshSelectedCount();
    }

    public void OnButtonCharacterClicked(CharacterIcon inIcon)
    {
      if (inIcon == null || inIcon.Data == null)
      {
        return;
      }
      // A character can only be placed when a slot has focus; otherwise a notice is shown and
      // nothing changes.
      if (FocusSlot == null)
      {
        MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Notice, ManagerData.GameData.GetMessage("PetTeam_Need_Slot"));
        return;
      }

      if (inIcon.Selected)
      {
        // A selected icon means the character already sits in some slot, possibly not the focused
        // one, so the slot is found by DataID.
        var slot = PetTeamUi.FindSlot(inIcon.Character);
        if (slot == null || slot.Data == null)
        {
          return;
        }
        if (!RemovePet(slot.Data))
        {
          return;
        }
        slot.Refresh(null);
        inIcon.Selected = false;
      }
      else
      {
        if (FocusSlot.Data != null)
        {
          // The swap flag is passed when the focused slot's occupant is being replaced, and that
          // occupant's list icon is deselected before the new character goes in.
          if (!RemovePet(FocusSlot.Data, true))
          {
            return;
          }
          var icon = CharacterListUi.GetIcon(FocusSlot.Data);
          if (icon != null)
          {
            icon.Selected = false;
          }
        }
        FocusSlot.Refresh(inIcon.Character);
        inIcon.Selected = true;
      }
      // Shows whatever is now in the focused slot; after removing a character from another slot,
      // this is the focused slot's unchanged character.
      RefreshCharacterInfo(FocusSlot.Data);
      RefreshSelectedCount();
    }

    public void OnSlotClicked(PetTeamSlotUI inSlot)
    {
      // Only the info view is updated here; the selected count is not.
      FocusSlot = inSlot;
      RefreshCharacterInfo(FocusSlot.Data);
    }

    public void OnButtonBuySpaceClicked()
    {
      MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Infomation, "擴充功能尚未開放，請耐心期待！");
    }

    /// <summary>
    /// 取得該角色是否已在隊伍中
    /// </summary>
    /// <param name="inCharacter"></param>
    public bool IsInTeam(unitCharacter inCharacter)
    {
      return false;
    }

    /// <summary>
    /// 取得隊伍是否已滿
    /// </summary>
    public bool IsTeamFull()
    {
      return false;
    }

    private void RefreshSelectedCount()
    {
    }

    /// <summary>
    /// 移除寶可夢
    /// </summary>
    /// <param name="inCharacter">移除的寶可夢</param>
    /// <param name="inSwap">交換隊伍情況</param>
    protected bool RemovePet(unitCharacter inCharacter, bool inSwap = false)
    {
      if (inCharacter == null)
      {
        return false;
      }

      return false;
    }
  }
}
