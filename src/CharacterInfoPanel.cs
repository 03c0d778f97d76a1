/*
 * Hosts two pages, team editing and the character roster, and shows one at a time by page index.
 * AfterOpen clears the new-character marks, detaches all equipment while the EditTeam tutorial is
 * unfinished, clones the player's teams into TempTeam and then starts that tutorial. The TeamUp
 * page edits that clone. On close, a dirty clone is sent to be saved, and the other open views are
 * refreshed when the response arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext;
using Util;
using UGui;
using ZalviMex.NetworkData;


/// <summary>
/// 角色介面
/// </summary>

public class CharacterInfoPanel : BaseZalviMexPanel
{
    #region IN EDITOR
    /// <summary>
    /// 角色資訊頁面
    /// </summary>
    public CharacterPage CharacterPage;

    /// <summary>
    /// 隊伍資訊
    /// </summary>
    public BattleTeamPage BattleTeamPage;
    public List<Toggle> Toggles;
    #endregion

    /// <summary>
    /// Resource path of this panel's prefab.
    /// </summary>
    public const string Name = "UGuiPrefabs/CharacterInfoPanel";
        
    /// <summary>
    /// The page index given to OnPageShow is cast to this enum, so index 0 is TeamUp and index 1 is
    /// Character.
    /// </summary>
    public enum ECharacterInfoPage
    {
        TeamUp,
        Character
    }

    public ECharacterInfoPage Currentpage
    {
        get;
        protected set;
    }

    /// <summary>
    /// 暫存隊伍
    /// </summary>
    public TeamsData TempTeam
    {
        get;
        protected set;
    }

    public const int PetTeamId = 3;

    #region 第一次開啟刷新
    public override void AfterOpen()
    {
        // Clearing the new-character list also refreshes the inspect panel if it is open, so its
        // indicator matches.
        if (ManagerSave.Player.NewCharacters.Count > 0)
        {
            ManagerSave.Player.ClearNewCharacter();
            InspectPanel panel = CanvasControl.Instance.FindPanel<InspectPanel>();
            if (panel != null)
            {
                panel.RefreshNewCharacter();
            }
        }

        // 教學內特殊判斷
        if (!FrameworkManager.GetFramework<TutorialManager>()
            .IsTutorialFinished(E_TutorialFlag.EditTeam)
        )
        {
            // Equipment is unlinked from both sides: each equip loses its CharacterID and each
            // character loses its EquipUUID.
            foreach (unitEquip equip in ManagerSave.Player.Equips)
            {
                equip.CharacterID = 0;
            }

            foreach (unitCharacter character in ManagerSave.Player.Characters)
            {
                character.EquipUUID = string.Empty;
            }
        }

        // 隊伍讀取
        TempTeam = ManagerSave.Player.PlayerTeams.Clone();
        
        // The tutorial starts only after TempTeam exists, so the team page can already draw the
        // cloned data.
        FrameworkManager.GetFramework<TutorialManager>().StartTutorial(E_TutorialFlag.EditTeam);
    }
    #endregion

    #region 換頁刷新
    protected override void OnPageShow(int inPageIndex)
    {
        ECharacterInfoPage page = (ECharacterInfoPage)inPageIndex;

        // Only the page that matches is active; the other one is hidden.
        UIHelper.SetActive(this.CharacterPage, page == ECharacterInfoPage.Character);
        UIHelper.SetActive(this.BattleTeamPage, page == ECharacterInfoPage.TeamUp);

        switch (page)
        {
            case ECharacterInfoPage.TeamUp:
                // The page gets the clone, not the saved teams, so nothing changes in the player
                // data until the save on close.
                this.BattleTeamPage.Refresh(TempTeam);
                break;
            case ECharacterInfoPage.Character:
                this.CharacterPage.SetPageColor(PanelColor);
                this.CharacterPage.Refresh();
                break;
        }

        // 根據內容顯示
        this.Currentpage = page;
    }
    #endregion

    /// <summary>
    /// 離開面板
    /// </summary>
    protected override void OnPanelClose()
    {
        // Nothing is sent when the clone is unchanged. Inside the callback the other views read
        // ManagerSave.Player.PlayerTeams, not TempTeam.
        if (TempTeam.IsDirty)
        {
            ManagerConnect.Revision.RequestSaveTeamup(TempTeam, (inResult, inResponse) =>
            {
                InspectPanel panel = CanvasControl.Instance.FindPanel<InspectPanel>();
                if (panel != null)
                {
                    panel.Refresh(true);
                }

                if (MainGameBasePanel.Instance != null)
                {
                    MainGameBasePanel.Instance.SetTeamMembers(ManagerSave.Player.PlayerTeams.CurrentTeam.members);
                }


                // Searches the whole scene for an active PrepareMissionPage and refreshes it if
                // one is found.
                var messPanel = FindObjectOfType<UGui.PrepareMissionPage>();
                if (messPanel != null)
                    messPanel.Refresh();
            });
        }

        // The panel closes at once and does not wait for the save response.
        this.ClosePanel();
    }

    protected override void OnButtonTutorialClicked()
    {
        Debug.Log("CharacterInfoPanel.Clicked");
    }
    

    /// <summary>
    /// 設置選取的隊伍顯示
    /// </summary>
    /// <param name="inIdx">In index.</param>
    public void SetTeamFocus(int inIdx)
    {
        if (this.BattleTeamPage != null)
        {
            this.BattleTeamPage.SetFocusSlot(inIdx);
        }
    }
}
