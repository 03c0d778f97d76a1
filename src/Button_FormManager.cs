/*
 * Handles a button that opens a board form on click and also lets the player drag the background
 * through it. A drag that starts on the button goes to BGController as a press followed by drag
 * steps, and the matching release goes there when the press ends. Clicks are ignored while such a
 * drag is in progress.
 */
using MileMex_SDK_SNS;
using UGui;
using UnityEngine;

public class Button_FormManager : MonoBehaviour
{
    public E_UIForm Form;
    private bool _isDragging;
    private bool _pressSent;

    // Use this for initialization
    private void Start()
    {
    }

    public void OnClick()
    {
        if (_isDragging)
        {
            return;
        }

        if (enabled == false)
        {
            return;
        }

        if (Form == E_UIForm.None)
        {
            return;
        }

        // Store and currency forms only play the enter sound and show the working message here.
        switch (Form)
        {
            case E_UIForm.Album:
            case E_UIForm.Gashapon:
            case E_UIForm.Shop:
            case E_UIForm.CoinBuy:
            case E_UIForm.CrystalBuy:
                UIAudioHelper.Play(eAudioType.Enter);
                MessageBoxHelper.ShowWorking();
                break;
            default:
                //打開boardPanel的時候關閉SNS
                CanvasControl.Instance.HidePanel<ConnectPanel>();

                // While any form is already open, the settings button closes the board and returns
                // home instead of opening a form.
                if (Form == E_UIForm.Set)
                {
                    if (ManagerUI.GameUI.UI_Boad.FormCount > 0)
                    {
                        ManagerUI.GameUI.UI_Boad.IsHome = true;
                        ManagerUI.GameUI.UI_Boad.BoardClose();
                        break;
                    }
                }

                Debug.Log("BoardOpen: from " + Form);
                switch (Form)
                {
                    case E_UIForm.PrepareBattle_Mission:
                    {
                        BattlePreparePanel _packPanel = CanvasControl.Instance
                            .ShowPanel<BattlePreparePanel>("UGuiPrefabs/BattlePreparePanel");
                        _packPanel.ShowPage();
                        break;
                    }
                    case E_UIForm.CharacterInfo_Pet:
                    case E_UIForm.CharacterInfo_Team:
                    case E_UIForm.PrepareBattle_Item:
                    case E_UIForm.PrepareBattle_Friend:
                    case E_UIForm.Skilltree:
                    case E_UIForm.EquipReadiness:
                        // These forms leave background dragging on, and every other form turns it
                        // off.
                        BGController.CanDrag = true;
                        break;
                    default:
                        BGController.CanDrag = false;
                        break;
                }
                break;
        }
    }

    private void OnDrag(Vector2 _delta)
    {
        if (_delta == Vector2.zero)
        {
            return;
        }

        // Press key
        if (!_pressSent)
        {
            // The button's own name is sent so BGController passes it to the room button groups
            // when hiding them; _pressSent limits this to once per drag.
            BGController._controller.DoPress(true, transform.name);
            _pressSent = true;
        }

        BGController._controller.DoDrag(_delta);
        _isDragging = true;
    }

    void OnPress(bool _isDown)
    {
        // Releases are forwarded only for presses that became drags, so plain taps never reach
        // BGController.
        if (!_isDragging)
        {
            return;
        }

        if (!_isDown)
        {
            BGController._controller.DoPress(false);
            _pressSent = false;
            _isDragging = false;
        }
    }
}
