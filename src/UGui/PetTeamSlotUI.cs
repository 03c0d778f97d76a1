/*
 * One pet team slot that shows a character icon and a focus marker. Refresh(null) hides the icon
 * and leaves Data null, which other code reads as an empty slot; the focus state is just whether
 * ImageFocus is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
  public class PetTeamSlotUI : MonoBehaviour
  {
    public Image ImageSlot;

    public CharacterIcon Icon;

    public Image ImageFocus;

    public int Index
    { get; set; }

    public unitCharacter Data
    { get; protected set; }

    public bool Focus
    {
      get { return UIHelper.GetActive(ImageFocus); }
      set { UIHelper.SetActive(ImageFocus, value); }
    }

    public void Refresh(unitCharacter inData)
    {
      Data = inData;
      if (Data == null)
      {
        UIHelper.SetActive(Icon, false);
        return;
      }

      UIHelper.SetActive(Icon, true);
      Icon.Refresh(Data);
    }
  }
}
