/*
 * Drives one map button: Awake caches the hint, name label, collider and button, and Start loads
 * the two hint textures. Callers then switch the button on or off and set its name and hint.
 * DoClick asks for the target scenery to be synced and, on success, closes the board and moves to
 * the event scene for that scenery.
 */
using UnityEngine;
using Util;

public class Button_Map : MonoBehaviour
{
    public string ID = string.Empty;
    [HideInInspector]
    public string TargetScenery = "TunTown_Village";
       
    BoxCollider mCollider;
	UIButton mBtn;
    UILabel NameText;
    Transform HintObj;

    [HideInInspector]
    public UIButton Btn
    {
        get
        {
            return mBtn;
        }        
    }
      
    void Awake()
    {
        HintObj = GeneralUtility.GetTypeInChildren<Transform>(this.transform, "tsEventHint");
        NameText = GeneralUtility.GetTypeInChildren<UILabel>(this.transform, "Name");
        // The GameObject's name replaces any ID set in the Inspector.
        ID = transform.name;
        mCollider = GetComponent<BoxCollider>();
        mBtn = GetComponent<UIButton>();
    }
    Texture _normalE, _characterE;
    void Start()
    {
        string url = "image/UI_Mission_";
        _normalE = Resources.Load<Texture>(url + "01");
        _characterE = Resources.Load<Texture>(url + "02");
    }

    public void SetActive(bool _active)
    {
        // The hint is hidden in both branches, so a later SetHint call is needed to show it again.
        HintObj.gameObject.SetActive(false);
        if(_active)
        {
            mCollider.enabled = true;
            mBtn.isEnabled = true;
            mBtn.SetState(UIButtonColor.State.Normal, true);
            NameText.gameObject.SetActive(true);
        }
        else
        {
            mCollider.enabled = false;
            mBtn.isEnabled = false;
            mBtn.SetState(UIButtonColor.State.Disabled, true);
            NameText.gameObject.SetActive(false);
        }
    }

    public void SetName(string mapname)
    {
        NameText.text = mapname;
    }

    public void SetHint(bool _active, string _type)
    {
        if (HintObj == null)
        {
            // Looked up again here in case SetHint runs before Awake has filled HintObj.
            HintObj = transform.FindChild("tsEventHint");
        }
        HintObj.gameObject.SetActive(_active);
        // The textures are loaded in Start, so they only take effect once Start has run. Any other
        // type string keeps the current texture.
        switch (_type)
        {
            case "NormalEvent":
                HintObj.GetComponentInChildren<UITexture>().mainTexture = _normalE;
                break;
            case "CharacterEvent":
                HintObj.GetComponentInChildren<UITexture>().mainTexture = _characterE;
                break;
        }
    }

    public void DoClick()
    {
        ManagerConnect.SyncEnterMap.SyncMapInfo(TargetScenery, (inResult) =>
        {
            if (inResult)
            {
                ManagerUI.GameUI.UI_Boad.BoardClose();
                // If the event scene already shows the same scenery, the board is closed but the
                // scene is not reloaded.
                if (SceneHelper.CheckScene(E_Scene.MainEvent))
                {
                    string nextSceneryName = GameObject.Find("EventManager").GetComponent<EventManager>()._SceneryName;
                    if (nextSceneryName.Equals(TargetScenery))
                        return;
                }
                ManagerTempInfo.Temp.EventCache.Set(TargetScenery);
                ManagerTempInfo.Temp.EventCache.FlagGot = true;
                // The scenery cache and its flag are set before the scene change begins, and
                // background dragging is enabled afterwards.
                ManagerMain.GameMain.ChangeScene(E_Scene.MainEvent);
				BGController.CanDrag = true;
            }
        });
    }
}
