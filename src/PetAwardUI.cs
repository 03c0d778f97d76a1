/*
 * Shows the player's award count from the save data, enabling the award button and showing the
 * icon fully opaque only while the interactive data reports awardable.
 */
using UnityEngine;
using UnityEngine.UI;
using UGui;
using Util;
using ObrivelGUI;

public class PetAwardUI : MonoBehaviour
{
    #region Inspecor
    public Image ImageIcon;
    public Button ButtonAward;
    public Text TextAwardCount;
    public TimerUI TimerUi;
    #endregion

    #region property
    public unitCharacter Character { get; protected set; }
    #endregion

    #region Methods


    public void Refresh(unitCharacter inCharacter)
    {
        RefreshCount();
	}

    private void RefreshCount()
    {
        unitInteractiveData interactiveData = ManagerSave.Player.InteractiveData;

        bool isAwardable = interactiveData.Awardable;

        ButtonAward.interactable = isAwardable;
        TextAwardCount.text = interactiveData.AwardCount.ToString();

        // Half alpha marks the award as unavailable while the count text still shows.
        ImageIcon.SetAlpha(isAwardable ? 1.0f : 0.5f);
	}
	#endregion
}
