/*
 * Forwards day-mission tab changes. The toggle that turns on supplies the last digit of its name
 * as the list number for the day-mission UI, and InsteadInit selects the first tab and refreshes
 * the mission flags.
 */
using UnityEngine;
using GameStruct;
using GameDataEditor;

public class Instead_DayMission : MonoBehaviour {
	
	[SerializeField]
	private UIToggle[] missionBtn;

    public void Awake()
    {
        Init();
    }
    private void Init()
    {
        missionBtn = GetComponentsInChildren<UIToggle>();
    }
	public void InsteadInit()
    {
		missionBtn[0].Set(true);
        ManagerSave.Flags.RefreshMissionFlags();
    }
	public void ChangeList(UIToggle _toggle){
		if (!_toggle.value)
			return;

		string objStr = _toggle.name;

		int checkIdx = int.Parse(objStr.Substring(objStr.Length - 1, 1));
		ManagerUI.GameUI.UI_DayMission.ChangeList (checkIdx);
	}
}
