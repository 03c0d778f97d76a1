/*
 * Runs a battle menu panel whose page index picks one of three pages (boss, activity or main
 * battle), then activates and refreshes that page. SetMainBattleStagePage stores an event and a
 * flag, and the next main battle or activity battle refresh uses them to open that event's stage
 * list directly. Closing the panel clears the flag. The panel also dims and disables its first
 * page button on open and orders a separate mesh renderer above its canvas. On close it runs a
 * one-shot callback and re-enables background dragging unless IsExecEvent is set.
 */
using System;
using ZalviMex;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class BattleMenuPanel : BaseZalviMexPanel
    {
        public const string Name = "UGuiPrefabs/BattleMenuPanel";

        public SortUI SortUi;
        public Text TextButtonCaption;
        public MainBattlePage MBPage;
        public BossBattlePage  BBPage;
        public ActivityBattlePage ABPage;

        bool GotoEventStage = false;
        baseEvent GotoEvent;

        public MeshRenderer AndyRenderer;
        public bool IsExecEvent = false;
        
        public enum eBattleMenuPage
        {
            BossBattle = 0,
            ActivityBattle,
            MainBattle
        };
        public eBattleMenuPage CurrentPage { get; protected set; }

        public System.Action CloseCallback { get; set; }

        public override void AfterOpen()
        {
            // Only the alpha is lowered, to 0.3; each color keeps its own RGB values.
            MainBoardUi.PageButtons[0].Button.interactable = false;
            MainBoardUi.PageButtons[0].Button.image.color = new Color(MainBoardUi.PageButtons[0].Button.image.color.r, MainBoardUi.PageButtons[0].Button.image.color.g, MainBoardUi.PageButtons[0].Button.image.color.b, 0.3f);
            MainBoardUi.PageButtons[0].ImagePage.color = new Color(MainBoardUi.PageButtons[0].ImagePage.color.r, MainBoardUi.PageButtons[0].ImagePage.color.g, MainBoardUi.PageButtons[0].ImagePage.color.b, 0.3f);
            MainBoardUi.PageButtons[0].TextPage.color = new Color(MainBoardUi.PageButtons[0].TextPage.color.r, MainBoardUi.PageButtons[0].TextPage.color.g, MainBoardUi.PageButtons[0].TextPage.color.b, 0.3f);
        }

        public override int AddSortOrder(int inLastOrder)
        {
            // The renderer is placed one order above the canvas, on the same layer. Example: an
            // input of 10 gives the canvas 11 and the renderer 12, and 12 is returned.
            PanelCanvas.sortingOrder = inLastOrder = inLastOrder + 1;
            AndyRenderer.sortingLayerID = PanelCanvas.sortingLayerID;
            AndyRenderer.sortingOrder = inLastOrder = inLastOrder + 1;
            
            return inLastOrder;
        }

        protected override void OnStart()
        {
        }

        protected override void OnPageShow(int inPageIndex)
        {
            // CurrentPage starts at its default value, BossBattle, so a first show of page 0 skips
            // this block.
            if ((int)CurrentPage != inPageIndex)
            {
                CurrentPage = (eBattleMenuPage)inPageIndex;
                DeActiveAllPage();
                RefreshSelected();
            }

            // The main battle page is deactivated and refreshed again on every show, even right
            // after the block above. A stored event is then opened and its flag cleared.
            if (inPageIndex == (int)eBattleMenuPage.MainBattle)
            {
                if (GotoEventStage)
                {
                    CurrentPage = eBattleMenuPage.MainBattle;
                    DeActiveAllPage();
                    RefreshSelected();
                    MBPage.GoMainBattleStagePage(GotoEvent);
                    GotoEventStage = false;
                }
                else
                {
                    DeActiveAllPage();
                    RefreshSelected();
                }
            }
        }
        void DeActiveAllPage()
        {
            MBPage.gameObject.SetActive(false);
            BBPage.gameObject.SetActive(false);
            ABPage.gameObject.SetActive(false);
            // Hiding the pages also clears IsExecEvent, which OnPanelClose checks.
            IsExecEvent = false;
        }

        public void SetMainBattleStagePage(baseEvent inEvent){
            GotoEventStage = true;
            GotoEvent = inEvent;
        }

        void RefreshSelected()
        {
            switch (CurrentPage)
            {
                case eBattleMenuPage.MainBattle:
                {
                    MBPage.ResetMainBattleUI();
                    MBPage.gameObject.SetActive(true);
                    MBPage.Refresh();
                }
                break;
                case eBattleMenuPage.ActivityBattle:
                {
                    ABPage.gameObject.SetActive(true);
                    // The stored event is handed over as the page's GotoEvent and the stage page
                    // is chosen. The flag is then cleared so later refreshes show the chapter
                    // list.
                    if (GotoEventStage)
                    {
                        ABPage.SetCurrentPage(1);
                        ABPage.GotoEvent = GotoEvent;
                        ABPage.Refresh();
                        GotoEventStage = false;
                    }
                    else
                    {
                        ABPage.SetCurrentPage(0);
                        ABPage.Refresh();
                    }
                }
                break;
                case eBattleMenuPage.BossBattle:
                {
                    BBPage.gameObject.SetActive(true);
                    BBPage.Refresh();
                }
                break;
            }
        }

        protected override void OnPanelClose()
        {
            ClosePanel();

            if (CloseCallback != null)
            {
                CloseCallback();
            }
            // The callback is cleared after it runs, so it fires once per close.
            CloseCallback = null;

            GotoEventStage = false;

            if(IsExecEvent == false)
                BGController.CanDrag = true;
        }
    }
}
