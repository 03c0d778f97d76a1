/*
 * Shows the loading panel with the black setting when the scene starts, then opens the block panel
 * on top of it.
 */
using UnityEngine;
using UGui;

public class EventEntry : MonoBehaviour
{
	void Start ()
	{
		LoadingPanel panel = CanvasControl.Instance.ShowPanel<LoadingPanel>("UGuiPrefabs/LoadingPanel", null);
		panel.Refresh(LoadingParam.BlackParam);

		CanvasControl.Instance.ShowPanel<BlockPanel>("UGuiPrefabs/BlockPanel", null);
	}
}
