/*
 * Drives three talent slots for one character. SetCharacter sorts each slot into hidden, locked,
 * ready-to-unlock or open from the character's talent IDs, required levels and unlock events. It
 * records the state in BtnType and calls the matching Type method to set labels, colors and the
 * glow tween. SkillPress and SkillRelease show a slot's description panel only while its light
 * object is held.
 */
using UnityEngine;

public class SkillButton : MonoBehaviour
{

    static public int BtnNum = 3;

    /// <summary>
    /// 技能按鈕
    /// </summary>
    [SerializeField]
    GameObject[] SkillObj = new GameObject[3];
    [SerializeField]
    UILabel[] SkillName = new UILabel[3];
    [SerializeField]
    TweenColor[] SkillLight = new TweenColor[3];
    [SerializeField]
    GameObject[] SkillBtn = new GameObject[3];

    /// <summary>
    /// 說明
    /// </summary>
    [SerializeField]
    GameObject[] SkillAbout = new GameObject[3];
    [SerializeField]
    UILabel[] SkillInfo = new UILabel[3];
    [SerializeField]
    UILabel[] SkillLockMsg = new UILabel[3];
    [SerializeField]
    UILabel[] SkillUnLockInfo = new UILabel[3];

    /// <summary>
    /// Set by SetCharacter before any Type method runs, because those methods read talent data from
    /// it.
    /// </summary>
    unitCharacter tempCharacter;
    enum eBtnType
    {
        None,
        Lock,
        Prepare,
        Open
    }
    eBtnType[] BtnType = new eBtnType[3];

    void Awake()
    {
        Init();
    }

    // Use this for initialization
    void Start()
    {
    }
    void Init()
    {

    }
    /// <summary>
    /// Matches the pressed object's name; names other than SkillLight1 to SkillLight3 are ignored,
    /// and SkillRelease hides the same panel again.
    /// </summary>
    public void SkillPress(GameObject _obj)
    {
        switch (_obj.name)
        {
            case "SkillLight1":
                SkillAbout[0].SetActive(true);
                break;
            case "SkillLight2":
                SkillAbout[1].SetActive(true);
                break;
            case "SkillLight3":
                SkillAbout[2].SetActive(true);
                break;
        }
    }
    public void SkillRelease(GameObject _obj)
    {
        switch (_obj.name)
        {
            case "SkillLight1":
                SkillAbout[0].SetActive(false);
                break;
            case "SkillLight2":
                SkillAbout[1].SetActive(false);
                break;
            case "SkillLight3":
                SkillAbout[2].SetActive(false);
                break;
        }
    }
    public void SetCharacter(unitCharacter _character)
    {

        tempCharacter = _character;
        bool tempFlag = true;
        // Checks run in order and the first match wins; e.g. at Level 5 a talent needing level 10
        // is locked even if its events are done.
        for (int i = 0; i < _character.TalentsID.Length; i++)
        {
            
            if (_character.TalentsID[i] == 0)
            {
                BtnType[i] = eBtnType.None;
                TypeNone(i);
                continue;
            }
            if (_character.TalentsLevel[i] > _character.Level)
            {
                BtnType[i] = eBtnType.Lock;
                TypeLock(i);
                continue;
            }
            // A required level of 0 skips the event check and falls through to open. Otherwise
            // every positive ID among the first three events must be flagged done; e.g. events
            // {101, 0, 0} with 101 not flagged gives Prepare.
            if (_character.TalentsLevel[i] > 0)
            {
                tempFlag = true;
                for (int loop = 0; loop < 3; loop++)
                {
                    if (_character.TalentsEvent[i][loop] <= 0)
                    {
                        continue;
                    }
                   
                    else if (!ManagerSave.Flags.ChcekEvent(_character.TalentsEvent[i][loop]))
                    {
                        tempFlag = false;
                    }
                }
                if (!tempFlag)
                {
                    BtnType[i] = eBtnType.Prepare;
                    TypePrepare(i);
                    continue;
                }

            }
            BtnType[i] = eBtnType.Open;
            TypeOpen(i); 
        }
    }

    void TypeLock(int whois)
    {

        SkillObj[whois].SetActive(true);
        SkillBtn[whois].SetActive(false);
        
        // The glow tween runs forward for locked and ready slots and in reverse for open ones.
        SkillName[whois].text = string.Format("LV.{0}\n解鎖", tempCharacter.TalentsLevel[whois]);
        SkillLight[whois].PlayForward();
       
        SkillInfo[whois].color = Color.grey;
        SkillInfo[whois].text = string.Format("{0}\n{1}", tempCharacter.TalentsAllInfo[whois].Name, tempCharacter.TalentsAllInfo[whois].ShowDescription);

        // The hint names the scene of the slot's first unlock event; [ffe87d]...[-] is NGUI color
        // markup around the level and scene name.
        var tempData = ManagerData.GameData.GetEvent(tempCharacter.TalentsEvent[whois][0]);
        SkillLockMsg[whois].color = Color.grey;
        SkillLockMsg[whois].text = "未解鎖";
        SkillUnLockInfo[whois].color = Color.grey;
        SkillUnLockInfo[whois].text = string.Format("解鎖方式：[ffe87d]LV{0}[-]時，前往[ffe87d]{1}[-]完成委託吧！", tempCharacter.TalentsLevel[whois], tempData.SceneryName);
    }

    void TypePrepare(int whois)
    {
        SkillObj[whois].SetActive(true);
        SkillBtn[whois].SetActive(false);

        SkillName[whois].text = "可解鎖";
        SkillLight[whois].PlayForward();

        SkillInfo[whois].color = Color.white;
        SkillInfo[whois].text = string.Format("{0}\n{1}", tempCharacter.TalentsAllInfo[whois].Name, tempCharacter.TalentsAllInfo[whois].ShowDescription);


        // Stays a blank event if no unflagged one is found; otherwise the first of the three
        // events not yet flagged supplies the scene for the hint.
        baseEvent tempData;
        tempData = new baseEvent();
        for (int i = 0; i < 3; i++)
        {
            if (ManagerSave.Flags.ChcekEvent(tempCharacter.TalentsEvent[whois][i]) == false)
            {
                tempData = ManagerData.GameData.GetEvent(tempCharacter.TalentsEvent[whois][i]);
                break;
            }

            
        }
        SkillLockMsg[whois].color = Color.white;
        SkillLockMsg[whois].text = "可解鎖";
        SkillUnLockInfo[whois].color = Color.white;
        SkillUnLockInfo[whois].text = string.Format("解鎖方式：[ffe87d]LV{0}[-]時，前往[ffe87d]{1}[-]完成委託吧！", tempCharacter.TalentsLevel[whois], tempData.SceneryName);


    }

    void TypeOpen(int whois)
    {
        SkillObj[whois].SetActive(true);
        SkillBtn[whois].SetActive(false);

        SkillName[whois].text = tempCharacter.TalentsAllInfo[whois].Name;
        SkillLight[whois].PlayReverse();

        SkillInfo[whois].color = Color.white;
        SkillInfo[whois].text = string.Format("{0}\n{1}", tempCharacter.TalentsAllInfo[whois].Name, tempCharacter.TalentsAllInfo[whois].ShowDescription);

        // Open slots clear both lock texts so no hint from an earlier state remains.
        SkillLockMsg[whois].text = string.Empty;
        SkillUnLockInfo[whois].text = string.Empty;
    }

    void TypeNone(int whois)
    {
        // Only the slot root is hidden; its labels keep their previous text.
        SkillObj[whois].SetActive(false);
    }
}
