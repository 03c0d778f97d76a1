/*
 * Shows the loading panel with the black setting when the scene starts, then starts the main
 * tutorial unless a standalone battle setting object is found and reports standalone mode.
 */
using UnityEngine;
using UGui;
using Util;

using ZalviMex;

public class BattleEntry : MonoBehaviour
{
	void Start()
	{
		LoadingPanel panel = CanvasControl.Instance.ShowPanel<LoadingPanel>("UGuiPrefabs/LoadingPanel", null);
		panel.Refresh (LoadingParam.BlackParam);

		var battleSetting = FindObjectOfType<BattleStandaloneSetting>();
		if (battleSetting == null || battleSetting.IsStandaloneMode() == false) {
			FrameworkManager.GetFramework<TutorialManager>().StartTutorial(E_TutorialFlag.Main);
		}
	}
}
