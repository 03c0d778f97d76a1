/*
 * Fills a grid with one tracker row per saved mission of a given kind, then sorts the rows.
 * Refresh fetches the missions, gets a row list sized to their count, feeds each row a mission ID,
 * toggles the empty-list text, and finally orders the children by Finished and then ID, ascending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UGui;

public class QuestTrackerPage : MonoBehaviour
{
	public GridLayoutGroup QuestTrackerPageContainer;
	public GeneralQuestTackerInfo QuestTrackerInfoPrefab;
	public List<GeneralQuestTackerInfo> QuestTackerInfos;
	public ScrollRect QuestTackerInfoScrollRect;
	public Text EmptyInfoText;

	public void Refresh(int missionkind)
	{
		List<unitMission> RefreshMission = new List<unitMission>();
		ManagerSave.Flags.GetMissionByKind (missionkind, ref RefreshMission);
		int missioncount = RefreshMission.Count;
		// Rows are gathered from the container using the prefab and missioncount; the loop below
		// pairs row i with RefreshMission[i].
		this.QuestTackerInfos = GameObjectExtensions.GetComponentsInChildren<GeneralQuestTackerInfo>(QuestTrackerPageContainer.gameObject, this.QuestTrackerInfoPrefab, missioncount);

		if (missioncount > 0) {
			for (int i = 0; i < this.QuestTackerInfos.Count; ++i) {
				this.QuestTackerInfos [i].RefreshGeneralQuestTackerInfo (RefreshMission[i].ID);
			}
		}
        // The empty-list text shows only when no mission of this kind exists.
        UIHelper.SetActive(EmptyInfoText, missioncount > 0 ? false : true);

        var option = new SortOption
        {
            FieldNames = new[] { "Finished", "ID" }
        };
        GameObjectExtensions.SortChilds<GeneralQuestTackerInfo, unitMission>(QuestTrackerPageContainer.gameObject, option, ESortDirection.Asc, false);
    }
}
