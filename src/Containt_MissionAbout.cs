/*
 * Fills the mission-detail board for the battle held in ManagerTempInfo.Temp.NewBattleCache. Awake
 * caches the labels and the gift grid once. SetBattle then writes the title decoded from the
 * battle ID, the name, description, three win-condition texts, the gift grid and the biscuit cost.
 * Init looks up "InsteadBoard_Mission" by name, so that object must exist when this component
 * wakes.
 */
using UnityEngine;

public class Containt_MissionAbout : MonoBehaviour
{
	// 事先抓取需要的文字
	private UILabel missionTitle;
	private UILabel missionName;
	private UILabel missionDescription;
	private UILabel[] missionWin = new UILabel[3];
	private UILabel missionCost;
	// 獲得禮物的Grid
	[SerializeField]
	private GridManager GiftGrid;
	/// <summary>
	/// Holds the battle last shown by SetBattle.
	/// </summary>
	private baseBattle _tempBattle = default(baseBattle);

	/// <summary>
	/// 目前關卡KindID
	/// </summary>
	private enum battleKind
	{
		None = 0,
		tsMainBattle = 10,				// 正常關卡
		tsActivity = 20,					// 活動關卡
	}

	void Awake()
	{
		Init();
	}

	private void Init()
	{
		Transform tempTransform = GameObject.Find("InsteadBoard_Mission").transform;
		missionTitle = GeneralUtility.GetTypeInChildren<UILabel>(tempTransform, "MissionNumber");
		missionName = GeneralUtility.GetTypeInChildren<UILabel>(tempTransform, "MissionName");
		missionDescription = GeneralUtility.GetTypeInChildren<UILabel>(tempTransform, "MissionAbout");
		missionCost = GeneralUtility.GetTypeInChildren<UILabel>(base.transform.FindChild("Containt_MissionAboutList").FindChild("DownBox"), "Num");
		// Replaces any GridManager set in the inspector with the one on the mission board.
		GiftGrid = tempTransform.GetComponent<GridManager>();
		missionWin[0] = GeneralUtility.GetTypeInChildren<UILabel>(base.transform, "First_Label");
		missionWin[1] = GeneralUtility.GetTypeInChildren<UILabel>(base.transform, "Second_Label");
		missionWin[2] = GeneralUtility.GetTypeInChildren<UILabel>(base.transform, "Third_Label");
	}

	void Start()
	{

	}

	void Update()
	{

	}

	public void SetBattle()
	{
		_tempBattle = ManagerData.GameData.GetBattle(ManagerTempInfo.Temp.NewBattleCache.BattleID);
		// Battle ID 100312 gives prefix 10 (main battle) and last two digits 12, so the title is
		// "戰鬥 1-2". Other prefixes leave the title empty. Each half of the stage number is a
		// single digit.
		int _fl2 = _tempBattle.ID % 100;		// 末尾兩位數
		int _fl2_1 = _fl2 / 10;					// 末尾兩位數，十位數
		int _fl2_2 = _fl2 % 10;					// 末尾兩位數，個位數
		int _rb2 = _tempBattle.ID / 10000; // 前兩碼

		string _str = string.Empty;
		switch ((battleKind)_rb2)
		{
			case battleKind.tsMainBattle:
				_str = string.Format("戰鬥 {0}-{1}", _fl2_1, _fl2_2);
				break;
			case battleKind.tsActivity:
				_str = string.Format("活動 {0}-{1}", _fl2_1, _fl2_2);
				break;
		}

		missionTitle.text = _str;
		missionName.text = _tempBattle.Name;
		missionDescription.text = _tempBattle.Description;
		for (int i = 0; i < 3; i++)
		{
			// Each of the three slots uses the format string indexed by the condition's enum
			// value. Where the string has a slot, it is filled with a character, equip or item
			// name, or with the raw value for team size. Conditions not listed leave the label as
			// it was.
			switch (_tempBattle.BattleEndCondition[i])
			{
				case E_BattleEndCondition.AllSurvive:
				case E_BattleEndCondition.NonItem:
				case E_BattleEndCondition.BattleWin:
				case E_BattleEndCondition.SkillKnockDown:
					missionWin[i].text = ManagerInfo._battleEndCondition[(int)_tempBattle.BattleEndCondition[i]];
					break;

				case E_BattleEndCondition.SpecificCharacterOn:
				case E_BattleEndCondition.SpecificCharacterWin:
					missionWin[i].text = string.Format(ManagerInfo._battleEndCondition[(int)_tempBattle.BattleEndCondition[i]],
																		ManagerData.GameData.GetCharacter(_tempBattle.ConditionValue[i]).Name);
					break;
				case E_BattleEndCondition.SpecificSkillLaunched:
				case E_BattleEndCondition.SpecificSkillToBoss:
					missionWin[i].text = string.Format(ManagerInfo._battleEndCondition[(int)_tempBattle.BattleEndCondition[i]],
																		ManagerData.GameData.GetEquip(_tempBattle.ConditionValue[i]).Name);
					break;
				case E_BattleEndCondition.SpecificItemUsed:
				case E_BattleEndCondition.SpecificItemToBoss:
					missionWin[i].text = string.Format(ManagerInfo._battleEndCondition[(int)_tempBattle.BattleEndCondition[i]],
																		ManagerData.GameData.GetItem(_tempBattle.ConditionValue[i]).Name);
					break;
				case E_BattleEndCondition.TeamMemberMore:
				case E_BattleEndCondition.TeamMemberLess:
					missionWin[i].text = string.Format(ManagerInfo._battleEndCondition[(int)_tempBattle.BattleEndCondition[i]],
																		_tempBattle.ConditionValue[i]);
					break;
			}
		}

		// There are up to two grid cells. Gift 3 counts unless it is a non-currency kind with ID
		// 0. Gifts 0 to 2 together take one cell unless all three are non-currency with ID 0.
		// Coin, Crystal and CreativePoint count even with ID 0. For example, three empty item
		// gifts and a Coin gift 3 give 1 cell.
		int _grids = 2;
		switch (_tempBattle.Gift[3].GiftKind)
		{
			case E_OwnerKind.Coin:
			case E_OwnerKind.Crystal:
			case E_OwnerKind.CreativePoint:
				break;
			default:
				if (_tempBattle.Gift[3].GiftID == 0)
					_grids--;
				break;
		}
		if (_tempBattle.Gift[0].GiftID == 0 && _tempBattle.Gift[0].GiftKind != E_OwnerKind.Coin &&
				_tempBattle.Gift[0].GiftKind != E_OwnerKind.CreativePoint && _tempBattle.Gift[0].GiftKind != E_OwnerKind.Crystal &&
			_tempBattle.Gift[1].GiftID == 0 && _tempBattle.Gift[1].GiftKind != E_OwnerKind.Coin &&
				_tempBattle.Gift[1].GiftKind != E_OwnerKind.CreativePoint && _tempBattle.Gift[1].GiftKind != E_OwnerKind.Crystal &&
			_tempBattle.Gift[2].GiftID == 0 && _tempBattle.Gift[2].GiftKind != E_OwnerKind.Coin &&
				_tempBattle.Gift[2].GiftKind != E_OwnerKind.CreativePoint && _tempBattle.Gift[2].GiftKind != E_OwnerKind.Crystal)
			_grids--;


		// The grid is resized first; data is set only when at least one cell exists.
		GiftGrid.Create_Child(_grids);
		if (_grids > 0)
		{
			GiftGrid.Set_Child(_tempBattle.Gift);
		}

		missionCost.text = string.Format("{0}個", _tempBattle.Biscuit);
	}

	public void NextForm()
	{
		// Opens the item-use form on the shared board.
		ManagerUI.GameUI.UI_Boad.BoxContent(E_UIForm.UseItem, null);
	}
}
