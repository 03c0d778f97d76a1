/*
 * Drives a tip board that shows either a plain message or a grid of character entries under a
 * shared title, fading in and out through tweens. Awake looks up every part by child name, with
 * the content and character-mission labels nested under the title. Each open call toggles which
 * body is visible, stores a callback, and starts the open animation after stopping any running
 * close. BoardClose plays the close animation and fires the stored callback once.
 */
using UnityEngine;
using System.Collections;
using System;

public class GetTips : MonoBehaviour {

   private UIPlayTween GetTipsTween;
    private UILabel GetTipTitle;
    private UILabel GetTipsCont;
    private UILabel CharacterMission;
    private UIGrid CBGrid;
    private GameObject CBObj;

    private TweenAlpha LabelAlpha;
    private TweenAlpha ThisAlpha;
    private System.Action Pressed;
    public TweenAlpha MessageAlpha { get { return ThisAlpha; } }

	// Use this for initialization
	void Awake ()
    {
        GetTipsTween = transform.FindChild("GetTips_Pic").GetComponent<UIPlayTween>();
        GetTipTitle = transform.FindChild("GetTips_Title").GetComponent<UILabel>();

        GetTipsCont = GetTipTitle.transform.FindChild("GetTipsContent").GetComponent<UILabel>();

        CharacterMission = GetTipTitle.transform.Find("CharacterMission").GetComponent<UILabel>();
        CBGrid = CharacterMission.transform.GetTypeInChildren<UIGrid>("Grid");
        CBObj = CBGrid.transform.GetTypeInChildren<Transform>("ChildBoard").gameObject;

        LabelAlpha = GetTipTitle.transform.GetComponent<TweenAlpha>();
        ThisAlpha = GetComponent<TweenAlpha>();
    }

	// Use this for initialization
	void Start ()
    {
       
	}

    /// <summary>
    /// 一般訊息的訊息板
    /// </summary>
    /// <param name="TCont"></param>
    public void BoardOpen(string TCont, string TTitle = "")
    {
        BoardOpen(TCont, null,TTitle);
    }

	/// <summary>
    /// 一般訊息的訊息板
    /// </summary>
    /// <param name="TCont"></param>
    public void BoardOpen(string TCont, System.Action BtnFunc, string TTitle = "")
    {
        GetTipsCont.gameObject.SetActive(true);
        CharacterMission.gameObject.SetActive(false);

        if (string.IsNullOrEmpty(TCont))
        {
            // Null or empty content is replaced by a fixed placeholder text, while an empty title
            // leaves the previous title text in place.
            TCont = "測試用";
        }
        if (!string.IsNullOrEmpty(TTitle))
        {
            GetTipTitle.text = TTitle;
        }
        GetTipsCont.text = TCont;
        // Stopping the close coroutine first keeps a pending ThisAlpha.PlayReverse from fading the
        // board out after it reopens. Both coroutines are started by name, which
        // StopCoroutine(string) needs to find them.
        StopCoroutine("BoardClosePart");
        StartCoroutine("BoardOpenPart");
        // A new open replaces any callback not yet fired, with null when no action is given.
        Pressed = BtnFunc;
    }
    
    /// <summary>
    /// 角色任務的訊息板
    /// </summary>
    /// <param name="_characterIds"></param>
    public void CharacterMissionOpen(Int32[] _characterIds, System.Action BtnFunc)
    {
        GetTipsCont.gameObject.SetActive(false);
        CharacterMission.gameObject.SetActive(true);
        SetCBs(_characterIds);

        GetTipTitle.text = "角色任務開啟！";
        StopCoroutine("BoardClosePart");
        StartCoroutine("BoardOpenPart");
        Pressed = BtnFunc;
    }

    void SetCBs(Int32[] _characterIds)
    {
        GeneralUtility.PrepareGridChildren(_characterIds.Length, CBGrid, CBObj);
        // The i-th grid child receives the i-th id, so the grid must not hold more children than
        // _characterIds has entries.
        Transform[] _childList = CBGrid.GetChildList().ToArray();
        for (int i = 0; i < _childList.Length; i++)
        {
            ChildBoard _target = _childList[i].GetComponent<ChildBoard>();
            _target.SetData(_characterIds[i]);
        }
    }

    IEnumerator BoardOpenPart()
    {
        ThisAlpha.PlayForward();
        GetTipsTween.Play(true);
        // The title label fades in 0.3 s after the board fade and picture tween start.
        yield return new WaitForSeconds(0.3f);
        LabelAlpha.PlayForward();
    }

    public void BoardClose()
    {
        StartCoroutine("BoardClosePart");
        if(Pressed != null)
        { System.Action _pressed = Pressed; Pressed = null; _pressed(); }
    }

    IEnumerator BoardClosePart()
    {
        // The label is reset at once; the board itself fades out only 0.28 s later, after the
        // picture tween has started reversing.
        LabelAlpha.ResetToBeginning();
        GetTipsTween.Play(false);
        yield return new WaitForSeconds(0.28f);
        ThisAlpha.PlayReverse();
    }
    
    

}
