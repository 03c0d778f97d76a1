/*
 * Keeps one skill button per character id in a grid. Awake publishes the static instance, finds
 * the child grid named "Grid" and takes its first child as the template for new buttons.
 * SkillReady adds a button unless that id is already in BtnsExist. SkillLaunched removes the id
 * and the grid child whose SkillBtnObj carries it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillBtnManager : MonoBehaviour {

    public static SkillBtnManager SBManager;

    public UIGrid SBGrid;
    public GameObject LBObj;

    void Awake(){
        SBManager = this;

        SBGrid = GeneralUtility.GetTypeInChildren<UIGrid>(transform, "Grid");
        LBObj = SBGrid.GetChildList()[0].gameObject;
    }

    /// <summary>
    /// Holds the ids of characters that currently have a button; it prevents duplicates and guards
    /// removal.
    /// </summary>
    public List<string> BtnsExist = new List<string>();

    void Start(){
        StartCoroutine(Init());
    }

    IEnumerator Init(){
        // Janky code, but just do it like this...
        GeneralUtility.PrepareGridChildren(0,SBGrid, LBObj);

        yield return 0;
    }

    public void SkillReady(FightCharacter _fc)
    {
        // if has this btn, return
        if (BtnsExist.Contains(_fc._IdName)) { return; }
        BtnsExist.Add(_fc._IdName);

        Transform[] _childs = SBGrid.GetChildList().ToArray();

        // sometimes the ObjRef setted to the last btn. Dont wanna debug this.
        if (LBObj == null) {
            LBObj = _childs[0].gameObject;
        }

        // When the grid holds only its inactive template, that child is prepared as the single
        // button and bound, instead of adding a new one.
        if (_childs.Length <= 1 && !_childs[0].gameObject.activeSelf)
        {
            GeneralUtility.PrepareGridChildren(1, SBGrid, LBObj);
            
            SBGrid.GetChildList()[0].GetComponent<SkillBtnObj>().SetBtn(_fc, SBGrid, this);
            
            return;
        }

        GameObject _btn = GeneralUtility.AddGridChild(SBGrid, LBObj);
        
        _btn.GetComponent<SkillBtnObj>().SetBtn(_fc, SBGrid, this);
    }

    public void SkillLaunched(string _idName)
    {
        if (!BtnsExist.Contains(_idName)) { return; }
        BtnsExist.Remove(_idName);

        List<Transform> _childs = SBGrid.GetChildList();

        // The match uses the IdName that SkillBtnObj.SetBtn stored from the character.
        int _targetIndex = _childs.FindIndex(x => x.GetComponent<SkillBtnObj>().IdName.Equals(_idName));

        GeneralUtility.DelGridChild(SBGrid, _targetIndex);
    }
}
