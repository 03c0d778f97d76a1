/*
 * Runs the in-battle pause screen: three condition medals with tips, continue and leave buttons,
 * and three on/off toggles. Opening sets the battle time scale to 0 and plays the main tween,
 * which is handed the medal reveal as a callback. Waits use Sys_TimeUtility.WaitForRealSeconds,
 * and Update advances medal particles by unscaled time while IsPaused is set. Closing hides the
 * medals, reverses the tween, and restores BattleManager.TimeScale. The limited-item toggle is
 * mirrored to BattleManager and PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 對應 ToggleBtnObjs 的開關按鈕結構
/// Created : 2014/11/5
/// </summary>
public struct ToggleBtnObj
{
	/// <summary>
	/// 主要本體物件，等同 ToggleBtnObjs[n] 
	/// </summary>
	public UISprite MainTexture { get; set; }
	/// <summary>
	/// 主要控制函數( Button_Fine )
	/// </summary>
	public Button_Fine MainFunc { get; set; }
	/// <summary>
	/// 本體碰撞箱
	/// </summary>
	public BoxCollider Collider { get; set; }
	/// <summary>
	/// 文字物件，右半部
	/// </summary>
	public UILabel RightHalfText { get; set; }
	/// <summary>
	/// 文字物件，左半部
	/// </summary>
	public UILabel LeftHalfText { get; set; }
	/// <summary>
	/// BOOL，確認當前開關狀態
	/// </summary>
	public bool IsToggled { get; set; }

	/// <summary>
	/// The two sprite names are set in Init and swapped onto MainTexture by SetToggle.
	/// </summary>
	string _spriteNameOff;
	string _spriteNameOn;
	
	/// <summary>
	/// Local y positions for the two half labels: the label for the active side sits at -2 and the
	/// other at -4.
	/// </summary>
	int _textFixOn;
	int _textFixOff;

	/// <summary>
	/// IsToggled starts true, so a later SetToggle(true) changes nothing and the button keeps the
	/// sprite and label positions set up in the scene.
	/// </summary>
	public void Init()
	{
		MainTexture = null;
		MainFunc = null;
		Collider = null;
		RightHalfText = null;
		LeftHalfText = null;
		IsToggled = true; // set first toggle true

		_spriteNameOn = "Btn_BuySell_01";
		_spriteNameOff = "Btn_BuySell_02";

		_textFixOn = -2;
		_textFixOff = -4;
	}

	/// <summary>
	/// Resets all fields first, then reads the sprite, Button_Fine, collider and the On/Off child
	/// labels from the given button object.
	/// </summary>
	public void InitObjs(Transform _btnObj)
	{
		Init ();
		
		MainTexture = _btnObj.GetComponent<UISprite>();
		MainFunc = _btnObj.GetComponent<Button_Fine>();
		Collider = _btnObj.GetComponent<BoxCollider>();
		RightHalfText = _btnObj.GetTypeInChildren<UILabel>("On");
		LeftHalfText = _btnObj.GetTypeInChildren<UILabel>("Off");
	}

	/// <summary>
	/// For false, MainTexture shows the Btn_BuySell_02 sprite, the On label moves to y -4 and the
	/// Off label to y -2; true reverses this. X and z are kept.
	/// </summary>
	public void SetToggle(bool _state)
	{
		// Repeating the current state returns without touching visuals.
		if (_state == IsToggled) 
			return;

		if (_state == false)
		{
			MainTexture.spriteName = _spriteNameOff;
			RightHalfText.transform.localPosition = new Vector3(RightHalfText.transform.localPosition.x, _textFixOff, RightHalfText.transform.localPosition.z);
			LeftHalfText.transform.localPosition = new Vector3(LeftHalfText.transform.localPosition.x, _textFixOn, LeftHalfText.transform.localPosition.z);
		}
		else if (_state == true)
		{
			MainTexture.spriteName = _spriteNameOn;
			RightHalfText.transform.localPosition = new Vector3(RightHalfText.transform.localPosition.x, _textFixOn, RightHalfText.transform.localPosition.z);
			LeftHalfText.transform.localPosition = new Vector3(LeftHalfText.transform.localPosition.x, _textFixOff, LeftHalfText.transform.localPosition.z);
		}
		
		IsToggled = _state;
	}
}
/// <summary>
/// Panel pause menu. : inherit MonoBehaviour
/// Created : 2014/11/5
/// </summary>
public class Panel_PauseMenu : MonoBehaviour 
{
	/// <summary>
	/// Holds the handles for one medal slot; Awake fills one per slot from named children.
	/// </summary>
	public struct MedalObj
	{
		public GameObject     Obj  { get; set; }
		public UIPlayTween    Tween{ get; set; }
		public ParticleSystem VFX  { get; set; }
		public UILabel        Tip  { get; set; }

		public void Init()
		{
			Obj = null;
			Tween = null;
			VFX = null;
			Tip = null;
		}
	}

	/// <summary>
	/// 暫停時，斷言動畫 Cs
	/// </summary>
	CS_TweenPlayer MainTween;

	#region Medal Objs
	/// <summary>
	/// 勳章物件群組
	/// </summary>
	MedalObj[] MedalObjs = new MedalObj[3];
	#endregion
	#region btn group
	Button_Fine ContinueBtn;
	Button_Fine LeaveBtn;
	#endregion
	#region Toggle Btn
	/// <summary>
	/// 開關按鈕本體
	/// </summary>
	Transform[] ToggleBtnObjs = new Transform[3]; 
	/// <summary>
	/// 開關按鈕結構 陣列
	/// </summary>
	ToggleBtnObj[] ToggleBtns = new ToggleBtnObj[3];
	#endregion
	#region BG
	TweenAlpha BGShadow;
	#endregion

	/// <summary>
	/// 確認是否暫停
	/// </summary>
	public bool IsPaused;

	/// <summary>
	/// 初始化
	/// </summary>
	private void Awake()
	{
		MainTween = GetComponent<CS_TweenPlayer>();

		ContinueBtn = GeneralUtility.GetTypeInChildren<Button_Fine>(transform, "Btn_Continue");
		LeaveBtn = GeneralUtility.GetTypeInChildren<Button_Fine>(transform, "Btn_Leave");

		BGShadow = GeneralUtility.GetTypeInChildren<TweenAlpha>(transform, "BGShadow");

		for (int i = 0; i < MedalObjs.Length; i++)
		{
			// Slot i uses children named Medals_Pic(i+1) and MedalTip(i+1). The tip is looked up
			// under the panel root, but MedalShine is looked up under the medal object.
			MedalObjs[i].Obj   = GeneralUtility.GetTypeInChildren<Transform>(transform, "Medals_Pic" + (i + 1).ToString()).gameObject;
			MedalObjs[i].Tween = MedalObjs[i].Obj.GetComponent<UIPlayTween>();
			MedalObjs[i].VFX   = GeneralUtility.GetTypeInChildren<ParticleSystem>(MedalObjs[i].Obj.transform ,"MedalShine");
			MedalObjs[i].Tip   = GeneralUtility.GetTypeInChildren<UILabel>(transform, "MedalTip" + (i + 1).ToString());
			// Medals start hidden and only appear through SetMedal.
			MedalObjs[i].Obj.SetActive(false);
		}

		ToggleBtnObjs[0] = GeneralUtility.GetTypeInChildren<Transform>(transform, "Toggle_Music");
		ToggleBtnObjs[1] = GeneralUtility.GetTypeInChildren<Transform>(transform, "Toggle_Sound");
		ToggleBtnObjs[2] = GeneralUtility.GetTypeInChildren<Transform>(transform, "Toggle_LimitItem");

		for (int i = 0; i < ToggleBtnObjs.Length; i++)
		{
			// ToggleBtns[i] is the array element itself, so InitObjs changes the stored struct.
			// Copying the element into a local first would discard those changes.
			ToggleBtns[i].InitObjs(ToggleBtnObjs[i]);
		}
	}
	/// <summary>
	/// 載入遊戲後，初始化會用到的物件
	/// </summary>
	private void Start()
	{
		StartCoroutine( Init() );
	}
	/// <summary>
	/// 初始化物件，及設定不同物件的引用改變
	/// </summary>
	IEnumerator Init()
	{
		// Callbacks are attached in Start, after Awake has filled the toggle structs and buttons.
		ToggleBtns[0].MainFunc.Pressed = OnBGMSwitch;
		ToggleBtns[1].MainFunc.Pressed = OnSESwitch;
		ToggleBtns[2].MainFunc.Pressed = OnLimitItemSwitch;
		ContinueBtn.Pressed = CloseBoard;
		LeaveBtn.Pressed = LeaveBattle;

		InitSetting();

		yield return 0;
	}
	/// <summary>
	/// 開局會讀取之前紀錄，如果沒有 根據預設資訊設定
	/// </summary>
	void InitSetting()
	{
		// A missing key is written as 0, so the limited-item toggle defaults to off; only a stored
		// 1 counts as on.
		if (PlayerPrefs.HasKey("LimitItemSwitch") == false)
			PlayerPrefs.SetInt("LimitItemSwitch" , 0);

		bool tempItemSwitch = false;

		if (PlayerPrefs.GetInt("LimitItemSwitch") == 1) 
			tempItemSwitch = true;
		else
			tempItemSwitch = false;

		// Because IsToggled starts true, a stored 0 is what changes the button visuals here.
		ToggleBtns[2].SetToggle(tempItemSwitch);

		// BattleManager may not exist yet, in which case only the button state is restored.
		if (BattleManager.battleManager != null)
			BattleManager.battleManager.UseLimitedItemRules = ToggleBtns[2].IsToggled;
	}
	
	/// <summary>
	/// 設定結算條件資訊
	/// </summary>
	public void SetConditionTips(baseBattle _battle)
	{
		for (int i = 0; i < MedalObjs.Length; i++)
		{
			// Picks the tip template by the condition's enum value. BattleEndCondition and
			// ConditionValue must hold at least three entries, or the indexing throws.
			string _message = ManagerInfo._battleEndCondition[(int)_battle.BattleEndCondition[i]];

			switch (_battle.BattleEndCondition[i])
			{
				case E_BattleEndCondition.AllSurvive:
					break;
				case E_BattleEndCondition.NonItem:
					break;
				case E_BattleEndCondition.BattleWin:
					break;
				case E_BattleEndCondition.SkillKnockDown:
					break;
				case E_BattleEndCondition.SpecificCharacterOn:
					// Conditions that name a character, skill or item replace {0} with that
					// entity's name, looked up by the ID in ConditionValue[i]. The team-size cases
					// insert the raw number, so a TeamMemberLess value of 3 puts "3" into the
					// template. The first four cases use the template unchanged.
					_message = string.Format(_message, ManagerData.GameData.GetCharacter(_battle.ConditionValue[i]).Name);
					break;
				case E_BattleEndCondition.SpecificCharacterWin:
					_message = string.Format(_message, ManagerData.GameData.GetCharacter(_battle.ConditionValue[i]).Name);
					break;
				case E_BattleEndCondition.SpecificSkillLaunched:
					_message = string.Format(_message, ManagerData.GameData.GetSkill(_battle.ConditionValue[i]).Name);
					break;
				case E_BattleEndCondition.SpecificSkillToBoss:
					_message = string.Format(_message, ManagerData.GameData.GetSkill(_battle.ConditionValue[i]).Name);
					break;
				case E_BattleEndCondition.SpecificItemUsed:
					_message = string.Format(_message, ManagerData.GameData.GetItem(_battle.ConditionValue[i]).Name);
					break;
				case E_BattleEndCondition.SpecificItemToBoss:
					_message = string.Format(_message, ManagerData.GameData.GetItem(_battle.ConditionValue[i]).Name);
					break;
				case E_BattleEndCondition.TeamMemberMore:
					_message = string.Format(_message, _battle.ConditionValue[i]);
					break;
				case E_BattleEndCondition.TeamMemberLess:
					_message = string.Format(_message, _battle.ConditionValue[i]);
					break;
			}
			
			MedalObjs[i].Tip.text = _message;
		}
	}
	/// <summary>
	/// 顯示暫停選單，將會把 BattleManager 時間軸換成 0 方式暫停
	/// </summary>
	public void OpenBoard()
	{
		StartCoroutine(LateOpenBoard());
	}
	/// <summary>
	/// 一次顯示三個條件勳章
	/// </summary>
	IEnumerator LateOpenBoard()
	{
		// Time is stopped before any animation starts, so the waits and particle updates in this
		// class must use unscaled time.
		BattleManager.battleManager.SetTimeScale(0);
		BGShadow.PlayForward();

		//紀錄當前勳章資訊
		BattleManager.battleManager.CacheBattleStatus();
		//設定回調函數，進場時會同時顯示 勳章/文字資訊/開關按鈕
		EventDelegate _callback = new EventDelegate(() =>
		{
			// Status is cached before this callback runs, so BattleEndCondition reports medals
			// from the moment of pausing.
			ShowMedals(BattleManager.battleManager.BattleEndCondition());
		});

		MainTween.PlayForward(_callback); 
		// Setting IsPaused turns on manual particle simulation in Update.
		IsPaused = true;

		yield return 0;
	}
	/// <summary>
	/// 轉接帶入陣列
	/// </summary>
	void ShowMedals(bool[] _medals)
	{
		StartCoroutine(LateShowMedals(_medals));
	}
	/// <summary>
	/// 等待進入畫面後，依序將有達成條件的勳章顯示出來
	/// </summary>
	IEnumerator LateShowMedals(bool[] _medals)
	{
		//等待一段時間，讓淡入效果完成
		yield return StartCoroutine(Sys_TimeUtility.WaitForRealSeconds(0.15f));

		for (int i = 0; i < MedalObjs.Length; i++ ) 
		{
			// Unearned slots are skipped without a wait. For flags {true, false, true}: slot 0
			// shows, then a 0.1-second wait, slot 1 is skipped, and slot 2 shows with no trailing
			// wait. _medals needs at least three entries.
			if (!_medals[i])
				continue;

			SetMedal(i, true);

			if (i < MedalObjs.Length - 1)
				yield return StartCoroutine(Sys_TimeUtility.WaitForRealSeconds(0.1f));
		}
	}
	/// <summary>
	/// 關閉遊戲暫停選單，主要關閉物件有
	/// 所有的勳章物件
	/// 開關按鈕
	/// 暫停選單
	/// </summary>
	public void CloseBoard()
	{
		StartCoroutine(LateCloseBoard());
	}
	/// <summary>
	/// 除了暫停選單，其他物件都會關閉，但是此時暫停選單按鈕還可以操作
	/// 延遲 0.5 秒後關閉
	/// </summary>
	IEnumerator LateCloseBoard()
	{
		//立刻關閉勳章物件
		for (int i = 0; i < MedalObjs.Length; i++ )
			SetMedal(i, false);
		
		//等待幾秒關閉暫停面板
		yield return StartCoroutine(Sys_TimeUtility.WaitForRealSeconds(0.1f));
		// The main tween reverses only after the medals are gone. The shadow fades 0.5 real
		// seconds later, so closing takes about 0.6 seconds in total.
		MainTween.PlayReverse();
		
		yield return StartCoroutine(Sys_TimeUtility.WaitForRealSeconds(0.5f));
		BGShadow.PlayReverse();
		// Restores the time scale stored on BattleManager rather than a fixed 1. IsPaused is
		// cleared only after that, so particle simulation continues through the close animation.
		BattleManager.battleManager.SetTimeScale(BattleManager.battleManager.TimeScale); 
		IsPaused = false; 
	}
	/// <summary>
	/// 回到城市
	/// </summary>
	public void LeaveBattle()
	{
		// Clearing IsPaused first stops Update from simulating particles that are about to be
		// stopped.
		IsPaused = false; 

		//先關閉勳章內的粒子系統
		for (int i = 0; i < MedalObjs.Length; i++ )
			if (MedalObjs[i].VFX.isPlaying)
				MedalObjs[i].VFX.Stop();

		// Leaves without running the close animation or restoring the time scale in this class.
		BattleManager.battleManager.LeaveDirectly();
	}
	/// <summary>
	/// 強行模擬特效
	/// </summary>
	void Update()
	{ 
		if (IsPaused) 
			UpdateParticles();
	}
	/// <summary>
	/// 模擬特效方式: 因為遊戲為暫停的，所以粒子效果會凍結，必須強制模擬 粒子效果
	/// </summary>
	void UpdateParticles()
	{
		for (int i = 0; i < MedalObjs.Length; i++)
		{
			if (MedalObjs[i].Obj.activeSelf)
				MedalObjs[i].VFX.Simulate(Time.unscaledDeltaTime , true , false);
		}
	}

	/// <summary>
	/// 開關按鈕 : BGM
	/// 回調函數
	/// </summary>
	public void OnBGMSwitch()
	{
		// Only the button's own visual state flips; nothing is stored or applied elsewhere.
		ToggleBtns[0].SetToggle( !(ToggleBtns[0].IsToggled) );

		//執行直接關閉，不存值
	}
	/// <summary>
	/// 開關按鈕 : 音效
	/// 回調函數
	/// </summary>
	public void OnSESwitch()
	{
		ToggleBtns[1].SetToggle( !(ToggleBtns[1].IsToggled) );

		//執行直接關閉，不存值
	}
	/// <summary>
	/// 開關按鈕 : 道具
	/// 回調函數
	/// </summary>
	public void OnLimitItemSwitch()
	{
		ToggleBtns[2].SetToggle( !(ToggleBtns[2].IsToggled) );
		// The new state goes to BattleManager immediately and is saved as 1 or 0, which
		// InitSetting reads back on the next start.
		BattleManager.battleManager.UseLimitedItemRules = ToggleBtns[2].IsToggled;
		PlayerPrefs.SetInt("LimitItemSwitch" , ToggleBtns[2].IsToggled ? 1 : 0);
	}

	//Set Medal 
	void SetMedal(int _idx , bool _active)
	{
		//如果關閉勳章物件
		if (!_active)
		{
			// When hiding, effects and tween are stopped before the object is deactivated.
			MedalObjs[_idx].VFX.Stop();
			MedalObjs[_idx].Tween.Play(false);
			MedalObjs[_idx].Obj.SetActive(false);

			return;
		}

		//如果開啟勳章物件
		MedalObjs[_idx].Obj.SetActive(true);
		MedalObjs[_idx].Tween.Play(true);
	}
}
