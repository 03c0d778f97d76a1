/*
 * A battle preparation panel wrapping PrepareMissionPage. ShowPage refreshes that page, and
 * closing plays the cancel sound. After the panel opens, the player's chosen battle items are
 * cleared while the BattlePrepare tutorial is still unfinished, and then that tutorial is started.
 */
using UnityEngine;
using Util;
using ZalviMex;
namespace UGui
{
    public class BattlePreparePanel : BaseUiPanel
    {
        public const string Name = @"UGuiPrefabs/BattlePreparePanel";

        public PrepareMissionPage MissionPage;
        
        public void ShowPage()
        {
            MissionPage.Refresh();
        }

        public void OnPanelClose()
        {
            ClosePanel();
        }
        public override void ClosePanel(System.Action inCallback = null)
        {
            UIAudioHelper.Play(eAudioType.Cancel);
            base.ClosePanel(inCallback);
        }

        public override void AfterOpen()
        {
            if (false == FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.BattlePrepare))
            {
                // An array created with both a size and an initializer must have a constant size
                // equal to the element count, so PrepareItemGrid.SlotCount must be 5 for this to
                // compile.
                ManagerSave.Player.UsingItems = new string[PrepareItemGrid.SlotCount] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            }
				
            FrameworkManager.GetFramework<TutorialManager>().StartTutorial(E_TutorialFlag.BattlePrepare);
        }
    }
}
