/*
 * Routes a home-style button click by the inspector-chosen GoTo value. A group of menu targets
 * only shows a working notice, while Map opens and refreshes the map panel before the scene checks
 * run. In the MainEvent scene, the event UI panels are pushed back and the _controller collider is
 * disabled. The IsEventMap and IsChangeScene flags then decide whether to go straight to MainGame
 * or ask for confirmation first. Awake publishes the instance through the static btn field, except
 * in scenes where the Battle check succeeds.
 */
using UnityEngine;
using System.Collections;
using UGui;
using System;
using Util;

public class BtnHome : MonoBehaviour {

    SetList MainList;

    [SerializeField]
    bool IsChangeScene;
    [SerializeField]
    bool IsEventMap;

    public E_UIForm GoTo = E_UIForm.Map;
    public static BtnHome btn;
    public bool IfInspec;
        
	// Use this for initialization
	void Awake () {

        // In a Battle scene the static field is left untouched, so BtnHome.btn keeps whatever
        // instance it held before.
        if (SceneHelper.CheckSceneContains("Battle")) { return;}
        btn = this;
    }

	// Use this for initialization
	void Start () {

    }
    #region click event
    public void DoClick(System.Action _onFunc = null)
    {
        OnClick();
    }
    void OnClick()
    {
        switch (GoTo)
        {
            // Each of these targets plays the enter sound, shows the working notice and returns,
            // so none of the scene logic below runs for them.
            case E_UIForm.Album:
            case E_UIForm.Gashapon:
            case E_UIForm.Shop:
            case E_UIForm.CoinBuy:
            case E_UIForm.CrystalBuy:
                UIAudioHelper.Play(eAudioType.Enter);
                MessageBoxHelper.ShowWorking(null);//作品集在這裡
                return;
            case E_UIForm.Map:
                var mapView = CanvasControl.Instance.ShowPanel<MapPanel>("UGuiPrefabs/MapPanel");
                mapView.Refresh();
                UIAudioHelper.Play(eAudioType.Enter);
                break;
        }

        if (SceneHelper.CheckScene(E_Scene.MainEvent))
        {
            _tempEventFixOff();
        }

        //偷吃步指出前往任意地圖
        if (IsEventMap &&
            !SceneHelper.CheckScene(E_Scene.MainGame))
        {
            // Leaving an event map this way skips the confirmation dialog; the event cache is
            // reset and the scene switches to MainGame.
            _eventMoveNext();
            return;
        }

        if (IsChangeScene)
        {
            UIAudioHelper.Play(eAudioType.Enter);
            MessageBox.ShowConfirmMessage(
                ManagerData.GameData.GetMessage("ExitEventMapConfirmTitle"),
                ManagerData.GameData.GetMessage("RequestBackMainBase"),
                result =>
                {
                    // On refusal, _tempEventFixOn puts back the panel depths and collider that
                    // _tempEventFixOff changed before the dialog was shown.
                    if (result)
                    {
                        _eventMoveNext();
                    }
                    else  _tempEventFixOn();
                });

            return;
        }
    }
    #endregion
    /// <summary>
    /// Resets the temp event cache, then changes the scene to MainGame; both callers reach the
    /// scene change only through this order.
    /// </summary>
    void _eventMoveNext()
    {
        ManagerTempInfo.Temp.EventCache.Init();
        ManagerMain.GameMain.ChangeScene(E_Scene.MainGame);
    }
	System.Collections.IEnumerator FastBoard()
    {
        yield return new WaitForSeconds(1.5f);
        ManagerUI.GameUI.UI_Boad.BoardOpen(GoTo);
    }

    void _tempEventFixOff()
    {
        GameObject.Find("Panel_EventUI").GetComponent<UIPanel>().depth = -1;
        GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("EventInput").GetComponent<UIPanel>().depth = -5;
    }

    void _tempEventFixOn()
    {
        GameObject.Find("Panel_EventUI").GetComponent<UIPanel>().depth = 5;
        GameObject.Find("_controller").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("EventInput").GetComponent<UIPanel>().depth = 3;
    }

    void _tempEmptyFunc()
    {
        
    }
}
