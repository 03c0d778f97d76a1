/*
 * Sets up a battle scene and spawns skill visual effects. Awake picks the active item table, finds
 * the boss dialogue widgets and prepares the effect lookups; Start then runs the Init coroutine,
 * which waits for the data and main managers, builds the player, reinforcement and per-wave enemy
 * data, preloads effect prefabs and starts the first wave. Shared state flows through BattleInfo
 * (wave list and current wave), the PlayerSide and EnemySide sets, and SkillVFXs, the
 * key-to-prefab map that InitVFX fills and PlayVFX reads. _useCache marks a resumed battle:
 * InitWar restores the saved wave, InitWave skips recaching, and the flag clears once the wave
 * starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Obrivel;
using Fabric.Answers;

using DG.Tweening;
using I2.Loc;

using AdvancedInspector;

using Random = UnityEngine.Random;

public partial class BattleManager : MonoBehaviour
{
	/// <summary>
	/// Applied once in Awake through SetTimeScale, before anything else runs; values run from -1 to
	/// 2.
	/// </summary>
	[SerializeField]
	[Range(-1f, 2f)]
	public float TimeScale = 1f;

	[Inspect]
	[Space(5)]
	[SerializeField]
	[Title(FontStyle.BoldAndItalic, "Battle Info & Status")]
	public BattleInfo BattleInfo = new BattleInfo();

	[SerializeField]
	public BattleCharacters PlayerSide = new BattleCharacters();

	[SerializeField]
	public BattleCharacters EnemySide = new BattleCharacters();

	public OtherPosition OtherPosInfo = new OtherPosition();

	[HideInInspector]
	public BattlePositionInfo BattlePosInfo = new BattlePositionInfo(); 

	public ATBPosition _atbPosition = new ATBPosition();

	/// <summary>
	/// Battle definition looked up in Init from the cached battle ID; its Waves and SceneryID drive
	/// InitWar and InitScenery.
	/// </summary>
	[HideInInspector]
	private baseBattle _BattleData = new baseBattle();

	/// <summary>
	/// One Hashtable per wave, created by InitRewardCache; AssginRewardPerformance stores reward
	/// counts keyed "Enemy" plus the slot's E_BattleCharacterID name.
	/// </summary>
	private List<Hashtable> _RewardDetails = new List<Hashtable>();

	#region "Variables"

	[Range(0f, 2f)]
	public float ATBDamp = 1;

	public bool UseExchangePos = true;
	public bool UseLimitedItemRules = true;
	public bool UseSkeletonEvent = true;

	/// <summary>
	/// Set false at the start of Init and true one second after the battle data and first wave are
	/// built.
	/// </summary>
	[Inspect]
	[ReadOnly]
	public bool InitDone = false;

	[Inspect]
	[SerializeField]
	[Space(5)]
	[Title(FontStyle.BoldAndItalic, "Camera & System")]
	private CameraController CameraController;

	public bool ObjectLockAxis = false;

	/// <summary>
	/// Assigned in Awake to the most recently awoken instance.
	/// </summary>
	static public BattleManager battleManager = null;

	/// <summary>
	/// True only while a saved battle is being restored; Init clears it right after calling
	/// StartWave.
	/// </summary>
	private bool _useCache = false;

	public FightCharacter FriendCharacter;

	[Inspect]
	[ReadOnly]
	public bool FightBegin = false;

	[Inspect]
	[ReadOnly]
	public bool WaveBegin = false;

	[Inspect]
	[ReadOnly]
	public bool IsMoving = false;//是否正在移動
	[Inspect]
	[ReadOnly]
	public bool EnemyMoving = false;//敵人是否正在移動
	[Inspect]
	[ReadOnly]
	public bool GameOver = false;//戰鬥結束
	[Inspect]
	[ReadOnly]
	public bool BattleWin = false;//戰鬥獲勝
	public Transform _CurTargetLock = null;//正在選擇的敵人

	#endregion

	#region "Controller & UI"

	[Inspect]
	[Space(5)]
	[Title(FontStyle.BoldAndItalic, "Controller & UI")]
	public ActionUI ActionUI;
	public E_TableType TableType = E_TableType.RollerTable;
	public bool UseSkeletonEquip = false;
	#region roller table
	/// <summary>
	/// The string names the method that decides whether this field is shown in the inspector, so it
	/// must match rollerVisible exactly; the same holds for the two controllers below.
	/// </summary>
	[Inspect("rollerVisible")]
	[SerializeField]
	private TurnTableController _rollerController = null;//轉盤控制器
	#endregion
	#region array table
	[Inspect("arrayVisible")]
	[SerializeField]
	private ArrayTableController _arrayController = null;//陣列控制器
	#endregion
	#region backpack talbe
	[Inspect("bpackVisible")]
	[SerializeField]
	public BackPackController _bpackController = null;
	[HideInInspector]
	public bool _lateChangePos = false;
	#endregion

	public SkillBtnManager SkillBtnManager;

	[Inspect]
	[ReadOnly]
	public bool WaveHUDPlaying = false;
	private UITexture Boss;
	private UITexture BossBlack;
	private UILabel BossTalk;

	#endregion

	[Inspect]
	[ReadOnly]
	public Dictionary<string, Tween> SavedTween = new Dictionary<string, Tween>();

	[HideInInspector]
	public bool IsSkillAttacking = false;

	[HideInInspector]
	public bool IsSkillKnockDown = false;

	[SerializeField]
	private BattleManager.UITween UIAnimation = new BattleManager.UITween();

	[SerializeField]
	private GameObject BufAtk;
	[SerializeField]
	private GameObject IconTip;

	[SerializeField]
	private AudioSource BGMPlayer;
	[SerializeField]
	private AudioClip[] Clips = new AudioClip[0];
	public int CurBGM = -1;

	private string[] _tweenName = new string[6] { "TweenA", "TweenB", "TweenC", "TweenD", "TweenE", "TweenF" };

	private List<string> _attackingList = new List<string>();

	private int[,] _ForeBackIndex = new int[3, 2]
	{
		{0, 5},
		{1, 4},
		{2, 3}
	};

	private int[,] _RowIndex = new int[2, 3]
	{
		{0, 1, 2},
		{3, 4, 5}
	};

	private bool _winHudPlaying = true;

	private bool BattleUIActiveStatus;

	private ZalviMex.BattleStandaloneSetting MyStandalone;

	GameObject itsFriendbtn;

	private int _totalRewardCount = 0;
	private int _totalEnemies = 0;
	private bool _battleEndDone = false;

	int _checkTime = 0;
	[HideInInspector]
	private bool _waiting = false;
	private List<FightCharacter> _targetList;
	E_Skill_Target _preTargetSide;
	bool _highlighting = false;

	private JSONObject _battleEndInfo;

	private bool[] _battleEndStars;

	#region "Function" ǿ
	#region "Roller Or Array Table Functions"
	/// <summary>
	/// Each of these three checks is named in an Inspect attribute on the matching controller
	/// field.
	/// </summary>
	private bool rollerVisible()
	{
		return TableType == E_TableType.RollerTable;
	}

	private bool arrayVisible()
	{
		return TableType == E_TableType.ArrayTable;
	}
	private bool bpackVisible()
	{
		return TableType == E_TableType.BackPackTable;
	}
	#endregion

	/// <summary>
	/// Reports true while _attackingList holds at least one entry.
	/// </summary>
	public bool IsSomeoneAttacking //判斷是否有人正在攻擊中
	{
		get{
			bool _bool = false;
			_bool = _attackingList.Count > 0 ? true : false;
			return _bool;
		}
	}

	#endregion "Function"

	#region "measurement modification"
	private int _totalTimes = 10;

	private Color[] _conColors = new Color[2] {Color.white, new Color(0.7f, 0f, 1f)};

	/// <summary>
	/// The enum's integer value indexes the two-entry colour array directly, so only values 0 and 1
	/// resolve; any other value throws.
	/// </summary>
	public Color ConditionColor(Con_Color _color)
	{
		return _conColors[(int)_color];
	}

	/// <summary>
	/// Runs before Start, so the table controllers, boss widgets and effect dictionaries are ready
	/// by the time Init builds the battle.
	/// </summary>
	void Awake()
	{
		SetTimeScale(TimeScale, true, true);

		battleManager = this;

		SetTableType();

		GetBossHUDObj();

		_atbPosition.CalLenght();

		// One inner dictionary per enum member, keyed by casting 0 to count-1; the keys match the
		// enum's members only while its values run contiguously from zero.
		SkillEffectTypeAmount = Enum.GetValues(typeof(E_SkillEffectType)).Length;

		for (int i = 0; i < SkillEffectTypeAmount; i++)
		{
			SkillEffects.Add((E_SkillEffectType)i, new Dictionary<string, List<SkillEffect>>());
		}

		// Both buttons are found by child name under the battle UI, so renaming those children
		// leaves these fields null.
		UIAnimation.OptionBtn = UIAnimation.BattleUI.transform.GetTypeInChildren<BoxCollider>("Option");

		UIAnimation.AutoBtn = UIAnimation.BattleUI.transform.GetTypeInChildren<BoxCollider>("Auto");

		MyStandalone = FindObjectOfType<ZalviMex.BattleStandaloneSetting>();

		if (UIAnimation.SkillBG == null)
		{
			GameObject tempObj = GameObject.Find("SkillBG");

			if (tempObj != null)
			{
				UIAnimation.SkillBG = tempObj.GetComponent<TweenAlpha>();
			}
		}

		itsFriendbtn = GameObject.Find( "FriendBtnObj");
	}

	/// <summary>
	/// Turns on only the controller for TableType: roller and array controllers are toggled through
	/// their parent object, the backpack controller through its own. Any other TableType changes
	/// nothing.
	/// </summary>
	private void SetTableType()
	{
		switch (TableType)
		{
		case E_TableType.RollerTable:
			_rollerController.transform.parent.gameObject.SetActive(true);
			_arrayController.transform.parent.gameObject.SetActive(false);
			_bpackController.transform.gameObject.SetActive(false);
			break;
		case E_TableType.ArrayTable:
			_rollerController.transform.parent.gameObject.SetActive(false);
			_arrayController.transform.parent.gameObject.SetActive(true);
			_bpackController.transform.gameObject.SetActive(false);
			break;
		case E_TableType.BackPackTable:
			_rollerController.transform.parent.gameObject.SetActive(false);
			_arrayController.transform.parent.gameObject.SetActive(false);
			_bpackController.transform.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Looks up the boss portrait, its dark overlay and the dialogue label by child name under the
	/// BossTalk object; UIAnimation.BossTalk must be assigned before Awake.
	/// </summary>
	private void GetBossHUDObj()
	{
		Transform _tempTrans = UIAnimation.BossTalk.transform;
		Boss = _tempTrans.GetTypeInChildren<UITexture>("Boss");
		BossBlack = _tempTrans.GetTypeInChildren<UITexture>("BossBlack");
		BossTalk = _tempTrans.GetTypeInChildren<UILabel>("Talk");
	}

	void Start()
	{
		GoogleAnalyticsSingleton.Instance.LogScreen();
		
		StartCoroutine(Init());
	}
	/// <summary>
	/// Order matters: sides and enemy positions first, then battle data, scenery and waves, then
	/// the fight info and any cached state, and only then the first wave.
	/// </summary>
	IEnumerator Init()
	{
		InitDone = false;
		// Polls every 0.2 seconds, because the player save, game data and battle cache read below
		// all come from these managers.
		while (!ManagerData.IsReady || !ManagerMain.IsReady)
		{
			yield return new WaitForSeconds(0.2f);
		}

		PlayerSide.Init();
		EnemySide.Init();
		BattlePosInfo.InitEnemies(EnemySide.FightChars);

		#region backpack table init
		if (TableType == E_TableType.BackPackTable)
		{
			_bpackController.SetItems(ManagerSave.Player.UsingItems);
		}
		#endregion

		// The battle ID comes from the temp info cache, so a battle must have been chosen before
		// this scene loads.
		_BattleData = ManagerData.GameData.GetBattle(ManagerTempInfo.Temp.NewBattleCache.BattleID);

		ManagerUI.GameUI.UI_BattleResult.SetConditionTips(_BattleData);

		_useCache = ManagerTempInfo.Temp.BattleCache.CacheExist();

		InitScenery();
		InitWar();

		SetFightInfo(E_BattlePosition.Type_A);

		// Cached status is applied after InitWar so it overwrites the freshly built wave state.
		if (_useCache)
		{
			AssignBattleCache();
		}

		yield return new WaitForSeconds(1);

		InitDone = true;
	
		while(!InitDone)
			yield return new WaitForSeconds(0.2f);

		AudioSingleton.Instance.PlayBGM(ZalviMex.InfoSP.MusicNormalBattle, true, true, 2);

		// A resumed battle starts its wave without the first-run path.
		bool _firstRun = !_useCache;
		StartWave(_firstRun);
		_useCache = false;

	}

	/// <summary>
	/// Gathers every skill that can appear in this battle (team, reinforcement, each wave's enemies
	/// and their AI, backpack items) so InitVFX can preload all their effects at once, then builds
	/// the wave list and sets up the current wave.
	/// </summary>
	void InitWar()
	{
		#region Init Friend Skills
		List<baseSkill> _tempSkills = new List<baseSkill>();
		List<int> _tempTeam = ManagerSave.Player.PlayerTeams.CurrentTeam.members;

		// Team slot i maps to PlayerSide.FightChars[i]; a member ID of 0 marks an empty slot whose
		// character is hidden.
		for (int i = 0; i < _tempTeam.Count; i++)
		{
			unitCharacter _char = (!_tempTeam[i].Equals(0)) ? ManagerSave.Player.FindCharacter(_tempTeam[i]) : null;

			if (_char == null)
			{
				PlayerSide.FightChars[i].SetActive(false);
			}
			else
			{
				PlayerSide.FightChars[i].SetInfo(_char, null, E_GrowClass.Normal);
				PlayerSide.SortedFC.Add(PlayerSide.FightChars[i]);
				_tempSkills.Add(_char.NormalAtk);
				_tempSkills.Add(_char.Equip.Skill);
				foreach (baseSkill _baseSkill in _char.Talents)
				{
					_tempSkills.Add(_baseSkill);
				}
			}
		}

		#region init reinforcement friend
		// A CharacterID of 0 means no reinforcement; otherwise a character and equipment are
		// rebuilt from the cached level, experience and force values.
		if (ManagerTempInfo.Temp.BattleCache.ReinforcementFriend.CharacterID != 0)
		{
			unitCharacter _char = new unitCharacter();
			_char.Character_SetInfo(ManagerTempInfo.Temp.BattleCache.ReinforcementFriend.CharacterID);
			_char.Level = ManagerTempInfo.Temp.BattleCache.ReinforcementFriend.CharacterLevel;
			_char.Exp = ManagerTempInfo.Temp.BattleCache.ReinforcementFriend.CharacterExp;
			unitEquip _equip = new unitEquip();
			_equip.Equip_SetInfo(ManagerTempInfo.Temp.BattleCache.ReinforcementFriend.CharEquipDataID);
			_equip.HPForce = ManagerTempInfo.Temp.BattleCache.ReinforcementFriend.CharEquipHpForce;
			_equip.AtkForce = ManagerTempInfo.Temp.BattleCache.ReinforcementFriend.CharEquipAtkForce;
			_equip.DefForce = ManagerTempInfo.Temp.BattleCache.ReinforcementFriend.CharEquipDefForce;
			FriendCharacter.SetInfo(_char, _equip, E_GrowClass.Normal);
			_tempSkills.Add(_equip.Skill);
		}
		else
		{
			FriendCharacter.SetActive(false);
		}
		#endregion init reinforcement friend

		#endregion Init Friend Skills



		#region Init waves
		// Each wave keeps four parallel lists indexed by enemy slot; an empty slot stays as a null
		// entry so later slots keep their positions.
		for (int i = 0; i < _BattleData.Waves.Count; i++)
		{

			//init base character data
			BattleInfo.WaveData _data; _data = new BattleInfo.WaveData();
			List<unitCharacter> _enemies = new List<unitCharacter>();
			List<unitEquip> _enemyEquips = new List<unitEquip>();
			List<E_GrowClass> _enemyGrowClasses = new List<E_GrowClass>();
			List<unitAI> _enemyAIs = new List<unitAI>();
			baseWave _wave = _BattleData.Waves[i];

			_data.Init();
			_data.BossIdx = _wave.BossIdx;
			_data.IsRun = _wave.IsRun;
			_data.IsTalk = _wave.IsTalk;
			_data.Text = _wave.Text;
			_data.PreChatID = _wave.PreChatID;
			_data.AftChatID = _wave.AftChatID;

			for (int j = 0; j < _wave.Enemys.Length; j++)
			{
				unitCharacter _chara = _wave.Enemys[j].Character;

				if (_chara != null)
					_chara.Level = _wave.Enemys[j].Level;
				
				_enemies.Add(_chara);

				unitEquip _equip = new unitEquip();
				_equip.Equip_SetInfo(_wave.Enemys[j].Equip);
				// Enemy equipment is always set to its maximum level.
				_equip.Level = _equip.MaxLevel;

				_enemyEquips.Add(_equip);
				_enemyGrowClasses.Add(_wave.Enemys[j].GrowClass);

				unitAI _AI = new unitAI();
				// An AIMold of 0 means no AI, stored as null in the slot's AI entry.
				if (!_wave.Enemys[j].AIMold.Equals(0))
				{
					_AI.AI_SetInfo(_wave.Enemys[j].AIMold);
				}
				else
				{
					_AI = null;
				}
				_enemyAIs.Add(_AI);

				#region Get enemy skills
				// Empty slots still add equipment, grow class and AI entries above but contribute
				// no skills.
				if (_chara == null)
					continue;
				_tempSkills.Add(_chara.NormalAtk);
				_tempSkills.Add(_chara.Equip.Skill);

				if (_AI != null)
				{
					foreach (AI _ai in _AI.AIList)
					{
						foreach (int _skill in _ai.Skills)
						{
							baseSkill _bs = ManagerData.GameData.GetSkill(_skill);
							_tempSkills.Add(_bs);
						}
					}
				}
				foreach (baseSkill _baseSkill in _chara.TalentsForEnemy)
				{
					_tempSkills.Add(_baseSkill);
				}
				#endregion
			}
			_data.Enemies = _enemies;
			_data._EnemyEquips = _enemyEquips;
			_data._EnemyGrowClasses = _enemyGrowClasses;
			_data._EnemyAIs = _enemyAIs;
			BattleInfo.Waves.Add(_data);
		}
		// TotalWave counts every wave, including waves whose slots are all empty.
		BattleInfo.TotalWave = BattleInfo.Waves.Count;

		#region Init Items Skill
		List<unitItem> _tempItem = BackPackController.bpController.Items;

		foreach (unitItem _item in _tempItem)
		{
			if (_item != null)
			{
				foreach (baseSkill _baseSkill in _item.SkillInfo)
				{
					_tempSkills.Add(_baseSkill);
				}
			}
		}
		baseSkill _NormalAttackEffect = ManagerData.GameData.GetSkill(92004);
		_tempSkills.Add(_NormalAttackEffect);
		#endregion
		#endregion
		InitVFX(_tempSkills);

		if (TableType == E_TableType.RollerTable)
			FightBegin = true;

		InitRewardCache();
		AssginRewardPerformance(true);

		// A resumed battle continues at the saved wave; otherwise CurWave keeps its existing
		// value.
		if (_useCache)
		{
			BattleInfo.CurWave = ManagerTempInfo.Temp.BattleCache.BattleStatus.Wave;
		}

		InitWave(BattleInfo.CurWave);
	}

	/// <summary>
	/// Wave numbers are 1-based: wave 1 reads Waves[0]. Example: for wave 2, the wave-1 entry at
	/// index 0 is checked so a boss there in the same slot is cleared before the slot is refilled.
	/// </summary>
	BattleInfo.WaveData InitWave(int _wave)
	{
		BattleInfo.WaveData _tempData; _tempData = new BattleInfo.WaveData();

		for (int i = 0; i < EnemySide.Characters.Length; i++)
		{
			// Enemies are moved back to their run positions before the new wave's data is applied.
			EnemySide.Characters[i].position = EnemySide.RunPos[i].position;
		}
		BattlePosInfo.InitEnemies(EnemySide.FightChars);
		_tempData = BattleInfo.Waves[_wave - 1];

		List<unitCharacter> _tempEnemies = new List<unitCharacter>();
		List<unitEquip> _tempEnemyEquips = new List<unitEquip>();
		_tempEnemies = _tempData.Enemies;
		_tempEnemyEquips = _tempData._EnemyEquips;

		for (int i = 0; i < _tempEnemies.Count; i++)
		{
			// A null enemy hides that slot, and the slot is left out of SortedFC.
			if (_tempEnemies[i] == null)
				EnemySide.FightChars[i].SetActive(false);
			else
			{
				//若不是第一波
				if (_wave-2 >= 0)
				{
					BattleInfo.WaveData _preWave = BattleInfo.Waves[_wave - 2];
					//若上一波有人是Boss就uninit Boss
					if (_preWave.BossIdx.Equals(i))
					{
						EnemySide.FightChars[i].UnBoss();
					}
				}

				if (_tempData.BossIdx.Equals(i))
				{
					EnemySide.FightChars[i].SetBoss(_tempEnemies[i].DataID);
				}
				EnemySide.FightChars[i].SetInfo(_tempEnemies[i], _tempEnemyEquips[i], _tempData._EnemyGrowClasses[i]);

				EnemySide.FightChars[i].SetAI(_tempData._EnemyAIs[i]);
				EnemySide.SortedFC.Add(EnemySide.FightChars[i]);
			}
		}
		 
		// A resumed battle keeps its saved status instead of writing a fresh one.
		if (!_useCache)
			CacheBattleStatus();

		_arrayController.ResetBar();

		return _tempData;
	}

	void InitScenery()
	{
		string _scenery = _BattleData.SceneryID;

		// A battle without a scenery ID gets no scenery object.
		if (string.IsNullOrEmpty(_scenery)) return;

		GameObject _image = Instantiate(Resources.Load<GameObject>(ManagerInfo.SceneryPath + _scenery), new Vector3(0, 2.18f, 23), Quaternion.identity) as GameObject;
	}

	/// <summary>
	/// Copies the first three entries in place, moves the fourth to index 4 and stops, leaving the
	/// rest of the six-slot result at 0. Example: {7,8,9,10,11} becomes {7,8,9,0,10,0}.
	/// </summary>
	private int[] ConvertTeam(int[] _orinTeam)
	{
		int[] _newTeam = new int[6];

		for (int i = 0; i < _orinTeam.Length; i++)
		{
			if (i.Equals(3))
			{
				_newTeam[i + 1] = _orinTeam[i];
				break;
			}
			_newTeam[i] = _orinTeam[i];
		}
		return _newTeam;
	}

	/// <summary>
	/// Adds one reward table per wave and counts every non-null enemy across all waves into
	/// _totalEnemies.
	/// </summary>
	private void InitRewardCache()
	{
		for (int i = 0; i < BattleInfo.Waves.Count; i++)
		{
			_RewardDetails.Add(new Hashtable());

			BattleInfo.WaveData _tempWave = BattleInfo.Waves[i];

			for (int j = 0; j < _tempWave.Enemies.Count; j++)
			{
				if (_tempWave.Enemies[j] != null)
				{
					_totalEnemies++;
				}
			}
		}
	}

	/// <summary>
	/// Walks the waves from last to first, giving one reward to a random enemy slot in each, until
	/// _totalRewardCount reaches zero. With _oneByOne, slots that already hold a reward are
	/// skipped. Example: three waves and five rewards give one each to waves 3, 2 and 1, then a
	/// second pass places the remaining two.
	/// </summary>
	private void AssginRewardPerformance(bool _oneByOne)
	{
		if (_totalRewardCount <= 0) return;

		for (int i = (BattleInfo.Waves.Count - 1); i >= 0; i--)
		{
			List<int> _tempList = new List<int>();

			BattleInfo.WaveData _tempWave = BattleInfo.Waves[i];

			for (int j = 0; j < _tempWave.Enemies.Count; j++)
			{
				if (_oneByOne)
				{
					string _name = "Enemy" + ((E_BattleCharacterID)j);
					if (_tempWave.Enemies[j] != null && !_RewardDetails[i].ContainsKey(_name))
					{
						_tempList.Add(j);
					}
				}
				else
				{
					if (_tempWave.Enemies[j] != null)
					{
						_tempList.Add(j);
					}
				}
			}

			int _index = _tempList[Random.Range(0, _tempList.Count)];

			// The key is "Enemy" plus the enum name of the slot index, so each slot's reward count
			// accumulates under one key per wave.
			string _key = "Enemy" + (E_BattleCharacterID)_index;
			if (_RewardDetails[i].ContainsKey(_key))
			{
				_RewardDetails[i][_key] = (int)(_RewardDetails[i][_key]) + 1;
			}
			else
			{
				_RewardDetails[i].Add(_key, 1);
			}

			_totalRewardCount --;

			if (_totalRewardCount <= 0) break;
		}


		if (_totalRewardCount > 0)
		{
			// Further passes allow repeat rewards on a slot only when the cached reward count is
			// larger than the number of enemies.
			AssginRewardPerformance(ManagerTempInfo.Temp.BattleCache.RewardCount <= _totalEnemies);
		}
	}

	private int SkillEffectTypeAmount;

	/// <summary>
	/// Registers prefabs under "{skillID}_H{suffix}" for main effects and "{skillID}_L{suffix}" for
	/// sub effects. An effect ending in "_L" or "_R" also registers its mirrored counterpart.
	/// Example: skill 101 with EffectID "fx_L" stores fx_L as "101_H_L" and, if found, fx_R as
	/// "101_H_R".
	/// </summary>
	void InitVFX(List<baseSkill> _tempSkills)
	{
		List<string> _names = new List<string>();

		// The hit HUD prefab is added first, ahead of any skill effect.
		SkillVFXs.Add(HitHUD, Resources.Load<GameObject>(ManagerInfo.SkillPrefabPath + HitHUDFile) as GameObject);
		_names.Add(HitHUD);

		foreach (baseSkill _baseSkill in _tempSkills)
		{
			if (_baseSkill.ID.Equals(0) || string.IsNullOrEmpty(_baseSkill.EffectID))
				continue;
			baseSkill _skill = _baseSkill;

			string _key = string.Empty;
			string _postfix = string.Empty;
			string _fullName = string.Empty;
			#region Main effect
			// A key equal to the bare skill ID string counts as already handled and skips the
			// skill.
			if (SkillVFXs.ContainsKey(_skill.ID.ToString())) continue;

			if (string.IsNullOrEmpty(_skill.EffectID) || _skill.EffectID.Equals("0"))
			{
				continue;
			}
			else if (_skill.EffectID.Substring((_skill.EffectID.Length - 2)).Equals("_L"))
				_postfix = "_L";
			else if (_skill.EffectID.Substring((_skill.EffectID.Length - 2)).Equals("_R"))
				_postfix = "_R";
			else
				_postfix = string.Empty;

			if(Resources.Load<GameObject>(ManagerInfo.SkillPrefabPath + FixVFXId(_skill.EffectID)))
			{
				_key = string.Format("{0}_{1}{2}", _skill.ID.ToString(), "H", _postfix);
				// Finding an already registered key ends work on this skill, including its sub
				// effect.
				if (SkillVFXs.ContainsKey(_key)) continue;
				SkillVFXs.Add(_key, Resources.Load<GameObject>(ManagerInfo.SkillPrefabPath + FixVFXId(_skill.EffectID)) as GameObject);
				_names.Add(_key);
			}

			if (!string.IsNullOrEmpty(_postfix))
			{
				_fullName = _skill.EffectID.Substring(0, (_skill.EffectID.Length - 2));
				
				// Swaps the suffix so the opposite-facing prefab is loaded and keyed with that
				// suffix.
				if (_postfix == "_L")
				{
					_postfix = "_R";
					_fullName = string.Format("{0}{1}", _fullName, _postfix);
				}
				else if (_postfix == "_R")
				{
					_postfix = "_L";
					_fullName = string.Format("{0}{1}", _fullName, _postfix);
				}
				if(Resources.Load<GameObject>(ManagerInfo.SkillPrefabPath + FixVFXId(_fullName)))
				{
					_key = string.Format("{0}_{1}{2}", _skill.ID.ToString(), "H", _postfix);
					if (SkillVFXs.ContainsKey(_key)) continue;
					SkillVFXs.Add(_key, Resources.Load<GameObject>(ManagerInfo.SkillPrefabPath + FixVFXId(_fullName)) as GameObject);
					_names.Add(_key);
				}
			}
			#endregion
			
			#region Sub Effect
			if (string.IsNullOrEmpty(_skill.SubEffectID) || _skill.SubEffectID == "0") continue;

			if (_skill.SubEffectID.Substring((_skill.SubEffectID.Length - 2)).Equals("_L"))
				_postfix = "_L";
			else if (_skill.SubEffectID.Substring((_skill.SubEffectID.Length - 2)).Equals("_R"))
				_postfix = "_R";
			else
				_postfix = string.Empty;

			if (Resources.Load<GameObject>(ManagerInfo.SkillPrefabPath + FixVFXId(_skill.SubEffectID)))
			{
				_key = string.Format("{0}_{1}{2}", _skill.ID.ToString(), "L", _postfix);
				if (SkillVFXs.ContainsKey(_key)) continue;
				SkillVFXs.Add(_key, Resources.Load<GameObject>(ManagerInfo.SkillPrefabPath + FixVFXId(_skill.SubEffectID)) as GameObject);
				_names.Add(_key);
			}

			if (!string.IsNullOrEmpty(_postfix))
			{
				_fullName = _skill.SubEffectID.Substring(0, (_skill.SubEffectID.Length - 2));
				
				if (_postfix == "_L")
				{
					_postfix = "_R";
					_fullName = string.Format("{0}{1}", _fullName, _postfix);
				}
				else if (_postfix == "_R")
				{
					_postfix = "_L";
					_fullName = string.Format("{0}{1}", _fullName, _postfix);
				}

				if (Resources.Load<GameObject>(ManagerInfo.SkillPrefabPath + FixVFXId(_fullName)))
				{
					_key = string.Format("{0}_{1}{2}", _skill.ID.ToString(), "L", _postfix);
					if (SkillVFXs.ContainsKey(_key)) continue;
					SkillVFXs.Add(_key, Resources.Load<GameObject>(ManagerInfo.SkillPrefabPath + FixVFXId(_fullName)) as GameObject);
					_names.Add(_key);
				}
			}
			#endregion
		}

		PreparePool(_names);
	}

	/// <summary>
	/// Pairs index i of SkillVFXs with _names[i], so both must list the same entries in the same
	/// order. The hit HUD gets ten instances through PlayHUD; every other effect gets
	/// PoolInitAmount through PlayVFX, all spawned at height 50.
	/// </summary>
	private void PreparePool(List<string> _names)
	{
		Vector3 _initPos = new Vector3(0, 50, 0);
		
		for (int i = 0; i < SkillVFXs.Count; i++)
		{
			if (_names[i].Equals(HitHUD))
			{
				for (int j = 10; j > 0; j--)
				{
					PlayHUD(_names[i], 9999, _initPos, true);					
				}
				continue;
			}
			
			for (int j = PoolInitAmount; j > 0; j--)
			{
				PlayVFX(_names[i], _initPos);
			}
		}
	}

	[SerializeField]
	private int PoolInitAmount = 3;
	[Space(5)]
	[Inspect]
	[Title(FontStyle.BoldAndItalic, "Skill & VFXs")]
	[ReadOnly]
	public Dictionary<string, GameObject> SkillVFXs = new Dictionary<string, GameObject>();
	[SerializeField]
	private string HitHUD = "20000";
	[SerializeField]
	private string HitHUDFile = "HitHUD";

	public Dictionary<E_SkillEffectType, Dictionary<string, List<SkillEffect>>> SkillEffects = new Dictionary<E_SkillEffectType, Dictionary<string, List<SkillEffect>>>();

	/// <summary>
	/// Spawns the pooled prefab stored under _dataID, raised 0.5 units above _initPos, then starts
	/// its particles.
	/// </summary>
	public void PlayVFX(string _dataID, Vector3 _initPos = new Vector3(), FightCharacter _fc = null)
	{
		Vector3 _fixPos = new Vector3(_initPos.x, (_initPos.y  + 0.5f), _initPos.z);
		GameObject _temp = null;
		try
		{
			_temp = ObjectPoolManager.CreatePooled(SkillVFXs[_dataID], _fixPos, Quaternion.identity);
		}
		catch (Exception e)
		{
			string _keys = string.Empty;
			for (int i = 0; i < SkillVFXs.Count; i++)
			{
				_keys += string.Format("{0} / ", SkillVFXs.Keys.ToArray()[i]);
			}

			ManagerInfo.ValvatecLog("PlayVFX", e, ManagerInfo.LogType.Error);
			ManagerInfo.ValvatecLog("SkillVFXs Count", SkillVFXs.Count, ManagerInfo.LogType.Error);
			ManagerInfo.ValvatecLog("SkillVFXs Keys", _keys, ManagerInfo.LogType.Error);
			ManagerInfo.ValvatecLog("Data ID", _dataID, ManagerInfo.LogType.Error);
			ManagerInfo.ValvatecLog("fixPos", _fixPos, ManagerInfo.LogType.Error);
		}
     
		// When a character is given, the effect is drawn in that character's sorting layer, one
		// order above its skeleton.
		if (_fc != null)
		{
			VFXSorter _vs = _temp.GetComponent<VFXSorter>();
			_vs.UpdateSortingLayer(_fc.SkeletonRenderer.sortingLayerName, _fc.SkeletonRenderer.sortingOrder + 1);
		}

		// Uses the root particle system when present, otherwise the first one found among the
		// children.
		ParticleSystem _ps = _temp.GetComponent<ParticleSystem>();
		if (_ps == null)
			_ps = _temp.GetComponentInChildren<ParticleSystem>();
		_ps.Play();
		CS_ParticleObj _cpo = _temp.GetComponent<CS_ParticleObj>();
		_cpo.Play(0);
	}
	#endregion
}
