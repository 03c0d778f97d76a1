/*
 * Runs a tabbed bag view from the child toggles collected at Awake. ChangeList acts only on the
 * toggle that turns on. It reads a tab number from the toggle's name, sets the shared done-button
 * label and passes the number to the bag UI. InsteadInit enables the first three tabs and selects
 * the first, while InitFromPetInteractive selects the fourth tab and disables the others.
 */
using UnityEngine;

public class Instead_Bag : MonoBehaviour {

    [SerializeField]
    private UIToggle[] missionBtn;


    
    private void Awake() {
        Init();
    }
    private void Init() {
        // Indices follow the child order in the hierarchy, and the methods below need at least
        // four toggles.
        missionBtn = GetComponentsInChildren<UIToggle>();
    }
    public void InsteadInit() {
        missionBtn[0].enabled = true;
        missionBtn[1].enabled = true;
        missionBtn[2].enabled = true;
        missionBtn[0].Set(true);
    }
    public void InitFromPetInteractive() {
        missionBtn[3].Set(true);
        missionBtn[0].enabled = false;
        missionBtn[1].enabled = false;
        missionBtn[2].enabled = false;
    }
    public void ChangeList(UIToggle _toggle) {
        if (!_toggle.value)
            return;

        string objStr = _toggle.name;
        
        // Only the last character is parsed, so a name like "Tab4" gives 4, and a name that does
        // not end in a digit makes int.Parse throw.
        int checkIdx = int.Parse(objStr.Substring(objStr.Length - 1, 1));

        // Tabs 1 to 3 share one label and tab 4 gets another. Any other number leaves the label as
        // it is but is still forwarded below.
        switch (checkIdx)
        {
            case 1:
                ManagerUI.GameUI.UI_Button_Done.GetComponentInChildren<UILabel>().text = string.Format("[333333]{0}[-]", "販賣");
                break;
			case 2:
			case 3:
				
				ManagerUI.GameUI.UI_Button_Done.GetComponentInChildren<UILabel>().text = string.Format("[333333]{0}[-]", "販賣");
				break;
			case 4:
				ManagerUI.GameUI.UI_Button_Done.GetComponentInChildren<UILabel>().text = string.Format("[333333]{0}[-]", "使用");
				break;
            

        }

		ManagerUI.GameUI.UI_Bag.ChangeList(checkIdx);
    }
}
