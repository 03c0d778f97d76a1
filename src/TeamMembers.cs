/*
 * Spawns and lays out the team characters shown in the base. SetTeamMembers builds one PetInBase
 * per non-zero character id and loads its Spine data. Update then re-sorts them every frame so
 * that characters lower on screen draw in front. Members stays null until SetTeamMembers runs, and
 * until then the sort returns early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Spine;
using UGui;

public class TeamMembers : MonoBehaviour {
	public PetInBase PetInBasePrefab;
    public List<PetInBase> Members { get; protected set; }
    public List<UIButton> UiButtons { get; protected set; }

    /// <summary>
    /// Local position of the prefab, captured in Awake and passed to every member's Inital.
    /// </summary>
    private Vector3 DefaultPos;

    public GameObject CharacterButtonRoot;
    public UIButton UIButtonPrefab;

    public MainGameBasePanel ParentPanel;

    public int SortOrderStart;

    public float updatelayertime = 0.1f;

    void Awake()
    {
        DefaultPos = PetInBasePrefab.transform.localPosition;
    }

	// Update is called once per frame
	void Update () {
        UpdateMemberSorting();
	}

    private void UpdateMemberSorting()
    {
        if (Members == null)
            return;

        if (Members.Count > 0)
        {
            // Sorts by descending local y, so members higher up come first and get the lowest
            // sorting orders.
            Members.Sort((PetInBase a, PetInBase b) =>
            {
                return -1 * a.transform.localPosition.y.CompareTo(b.transform.localPosition.y);
            });
        }

        int currentSortOrder = SortOrderStart;
        foreach (PetInBase dItem in Members)
        {
            var render = dItem.MeshRenderer;
            if (render == null)
                continue;

            render.gameObject.layer = this.gameObject.layer;

            render.sortingLayerID = ParentPanel.Canvas.sortingLayerID;
            render.sortingOrder = currentSortOrder;

            dItem.Resort();

            // Example: SortOrderStart 10 and members at y 5, 0 and -3 get orders 10, 12 and 14, so
            // the lowest member renders on top.
            currentSortOrder += 2;
        }
    }

    public void InitTeamMembers()
    {
    }

    public void SetTeamMembers(List<int> inTeam)
    {
        List<int> dTeam = new List<int>(inTeam);
        // Ids of 0 are dropped from a copy, so the caller's list is left unchanged.
        dTeam.RemoveAll(x => x == 0);

        // The loop reads Members by index up to dTeam.Count, so this call must return at least
        // that many entries.
        Members = this.gameObject.GetComponentsInChildren<PetInBase>(PetInBasePrefab, dTeam.Count);
        for (int i = 0; i < dTeam.Count; i++)
        {
            PetInBase dSelectItem = Members[i];

            unitCharacter dUnit = ManagerSave.Player.FindCharacter(dTeam[i]);

            dSelectItem.Source.SetLoader(SourceLoader.E_SourceType.SpineData, dUnit.Module.sData, dUnit.Module.sName);
            dSelectItem.Source.SetLoaderAnim(E_Anim.Idle);

            dSelectItem.Inital(DefaultPos, dUnit);
        }
    }

    public void SetStopWander(bool inOnOff)
    {
        // A foreach over null throws, so this must not be called before SetTeamMembers has set
        // Members.
        foreach (var dMember in Members)
        {
            dMember.Wander.SetStopWander(inOnOff);
        }
    }
}
