/*
 * Drives the battle's presentation and bookkeeping: it restores a cached battle into the live
 * characters, checks the stage's end conditions, leaves the scene, drops gift boxes, sets time
 * scale, and plays the NGUI tweens for the battle UI, tables, wave and boss HUD, target HUD and
 * win result. ShowBattleUI and HideBattleUI share BattleUIActiveStatus, so a repeated show or hide
 * does nothing, and both hand the table animation for the current TableType to LatePlayUIAnim. On
 * hide, that coroutine also toggles the action UI through FightBegin, which CallActionUI keeps in
 * step with the action panel. In the win flow, ShowResult polls _winHudPlaying, which _winHudDone
 * clears when the WinHUD tween finishes, before it opens the result board. Each gift box is its
 * own coroutine that flies to the gift counter and adds one to it on landing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using AdvancedInspector;
using AssetBundles;
using UnityEngine.SceneManagement;

public partial class BattleManager : MonoBehaviour
{
	public enum Con_Color{
		Normal,
		Poison
	}

	#region Process Loading
	/// <summary>
	/// Copies the cached battle state back into the live characters by slot index. The player and
	/// enemy cache lists run parallel to FightChars, so each needs at least as many entries as
	/// there are slots. Dead and empty slots are skipped.
	/// </summary>
	private void AssignBattleCache()
	{
		List<BattleCache.CharacterCache> _char = ManagerTempInfo.Temp.BattleCache.PlayerSide;
		for(int i = 0 ; i < PlayerSide.FightChars.Count ; i++)
		{
			FightCharacter _fc = PlayerSide.FightChars[i];
			if( _fc.isDead || _fc.IsEmpty)
				continue;
			
			// Passes the gap between the current and cached HP, not the cached HP itself; for
			// example, Hp 100 and cached HP 70 pass 30.
			_fc._ApplyHp(_fc.Hp - _char[i].HP);
			// A cached MP of zero or less leaves mana as it is.
			if( _char[i].MP > 0 )
				_fc.ApplyMana(_char[i].MP);
			_fc.SkillAttack = _char[i].SkillAtk;
			_fc.Bef_Buff = _char[i].Bef_Buff;
			_fc.Bak_Buff = _char[i].Bak_Buff;
		}

		_char = ManagerTempInfo.Temp.BattleCache.EnemySide;
		for(int i = 0 ; i < EnemySide.FightChars.Count ; i++)
		{
			FightCharacter _fc = EnemySide.FightChars[i];
			if( _fc.isDead || _fc.IsEmpty)
				continue;
			
			_fc._ApplyHp(_fc.Hp - _char[i].HP);
			if( _char[i].MP > 0 )
				_fc.ApplyMana(_char[i].MP);
			_fc.SkillAttack = _char[i].SkillAtk;
			_fc.Bef_Buff = _char[i].Bef_Buff;
			_fc.Bak_Buff = _char[i].Bak_Buff;
		}

		SkillEffects = ManagerTempInfo.Temp.BattleCache.BattleStatus.SkillEffect;
		BattleInfo.CurWave = ManagerTempInfo.Temp.BattleCache.BattleStatus.Wave;

		// CurWave is 1-based, so wave 1 reads index 0. If that wave IsRun, both widgets move to
		// its battlefield; otherwise only the player widget is placed, at the first battlefield,
		// and the enemy widget stays where it is.
		if( BattleInfo.Waves[BattleInfo.CurWave - 1].IsRun )
		{
			BattleInfo._WaveDetail.EnemyWidget.position = BattleInfo._WaveDetail.BattleFields[BattleInfo.CurWave - 1].position;
			BattleInfo._WaveDetail.PlayerWidget.position = BattleInfo._WaveDetail.BattleFields[BattleInfo.CurWave - 1].position;
		}
		else
		{
			BattleInfo._WaveDetail.PlayerWidget.position = BattleInfo._WaveDetail.BattleFields[0].position;
		}
		
		// Moves only the camera's x onto the player widget and keeps its y and z.
		CameraController.transform.position = new Vector3(BattleInfo._WaveDetail.PlayerWidget.position.x,
		                                                  CameraController.transform.position.y,
		                                                  CameraController.transform.position.z);
		// ShowBattleUI returns at once if the UI is already marked active or the game is over.
		ShowBattleUI();
		FightStartCamera();

		// for friend assist data
		BattleCache.CharacterCache _charCache = ManagerTempInfo.Temp.BattleCache.ReinforcementFriend.CharacterAvatarCache;
		if( _charCache.MP > 0 )
			FriendCharacter.ApplyMana(_charCache.MP);
		FriendCharacter.SkillAttack = _charCache.SkillAtk;
		FriendCharacter.Bef_Buff = _charCache.Bef_Buff;
		FriendCharacter.Bak_Buff = _charCache.Bak_Buff;
	}
	#endregion

	#region Battle End Condition
	/// <summary>
	/// Gives one flag per end condition, in the order of _BattleData.BattleEndCondition, with
	/// ConditionValue read at the same index. The array holds three entries, so more than three
	/// conditions would overflow it. Slots set to Null count as met. With fewer than three
	/// conditions, the unused slots stay false.
	/// </summary>
	public bool[] BattleEndCondition()
	{
		bool[] _results = new bool[3];
		for( int i = 0 ; i < _BattleData.BattleEndCondition.Length ; i++ )
		{
			if( _BattleData.BattleEndCondition[i] == E_BattleEndCondition.Null)
			{
				_results[i] = true;
				continue;
			}
			
			_results[i] = _BattleEndConditionDetail( _BattleData.BattleEndCondition[i], _BattleData.ConditionValue[i]);
		}
		return _results;
	}

	/// <summary>
	/// Checks one condition against its value. A condition type with no case here gives false.
	/// </summary>
	private bool _BattleEndConditionDetail( E_BattleEndCondition _cond, int _value )
	{
		bool _result = false;
		
		switch( _cond )
		{
			case E_BattleEndCondition.AllSurvive:
				// Empty slots are ignored; a single dead filled slot fails the condition.
				bool _someoneIsDead = false;
				for( int i = 0 ; i < PlayerSide.FightChars.Count ; i++)
				{
					FightCharacter _fc = PlayerSide.FightChars[i];
					if( _fc.IsEmpty )
						continue;
					
					if( _fc.isDead )
					{
						_someoneIsDead = true;
						break;
					}
				}
				_result = !_someoneIsDead;
				break;
			case E_BattleEndCondition.NonItem:
				// ItemUsage holds a count per item; any count above zero means an item was used,
				// and the condition fails.
				int[] _itemLength = ManagerTempInfo.Temp.BattleCache.BattleStatus.ItemUsage;
				bool _itemUsed = false;
				for(int i = 0 ; i < _itemLength.Length ; i++)
				{
					if( _itemLength[i] > 0 )
					{
						_itemUsed = true;
						break;
					}
				}
				_result = !_itemUsed;
				break;
			case E_BattleEndCondition.BattleWin:
				_result = BattleWin;
				break;
			case E_BattleEndCondition.SkillKnockDown:
				_result = IsSkillKnockDown;
				break;
			case E_BattleEndCondition.SpecificCharacterOn:
				FightCharacter _specificChar;
				// Met when a player-side character matching _value is present.
				_result = SkillUtility.SpecificTargetExist( _value, E_Side.Player, out _specificChar);
				break;
			case E_BattleEndCondition.SpecificCharacterWin:
				FightCharacter _swChar;
				_result = SkillUtility.SpecificTargetExist( _value, E_Side.Player, out _swChar);
				// Returns before _swChar is read, so the character is only checked for death when
				// it was found.
				if( !_result )
					return _result;
				_result = !_swChar.isDead;
				break;
			case E_BattleEndCondition.SpecificSkillLaunched:
				// Only slots whose equipped DataID equals _value are checked; one matching slot
				// that used its skill is enough.
				for(int i = 0 ; i < PlayerSide.FightChars.Count ; i++)
				{
					FightCharacter _fc = PlayerSide.FightChars[i];
					if( _fc.IsEmpty )
						continue;
					if( !_fc.EquipInfo.DataID.Equals(_value))
						continue;
					if( _fc.IsSkillUsed)
					{
						_result = true;
						break;
					}
				}
				break;
			case E_BattleEndCondition.SpecificSkillToBoss:
				// Same matching as the case above, but it tests whether the skill hit the boss.
				for(int i = 0 ; i < PlayerSide.FightChars.Count ; i++)
				{
					FightCharacter _fc = PlayerSide.FightChars[i];
					if( _fc.IsEmpty )
						continue;
					if( !_fc.EquipInfo.DataID.Equals(_value))
						continue;
					if( _fc.IsSKillToBoss)
					{
						_result = true;
						break;
					}
				}
				break;
			case E_BattleEndCondition.SpecificItemUsed:
				// The first item whose DataID matches decides the result; _ItemUsed is read at the
				// same index as Items. With no match, the result stays false.
				for( int i = 0 ; i < _bpackController.Items.Count ; i++)
				{
					if( !_bpackController.Items[i].DataID.Equals(_value))
						continue;
					_result = _bpackController._ItemUsed[i];
					break;
				}
				break;
			case E_BattleEndCondition.SpecificItemToBoss:
				for( int i = 0 ; i < _bpackController.Items.Count ; i++)
				{
					if( !_bpackController.Items[i].DataID.Equals(_value))
						continue;
					_result = _bpackController._ItemToBoss[i];
					break;
				}
				break;
			case E_BattleEndCondition.TeamMemberMore:
				// Counts filled slots and compares them strictly; for example, 4 members against
				// _value 3 gives true, and 3 against 3 gives false.
				_result = PlayerSide.FightChars.FindAll(x=>!x.IsEmpty).Count > _value;
				break;
			case E_BattleEndCondition.TeamMemberLess:
				_result = PlayerSide.FightChars.FindAll(x=>!x.IsEmpty).Count < _value;
				break;
		}
		return _result;
	}

	#endregion

	public void BattleEndChangeScene()
	{
		// In standalone mode, clears the ready flags and destroys the game main and any
		// AssetBundleManager, then reloads the active scene so they start fresh.
		if( MyStandalone != null && MyStandalone.IsStandaloneMode() )
		{
			// dispose singleton and destroy game main, then reload scene
			ManagerMain.IsReady = false;
			ManagerSave.IsReady = false;
			Destroy(ManagerMain.GameMain.gameObject);
			AssetBundleManager _bundle = FindObjectOfType<AssetBundleManager>();
			if( _bundle != null )
			{
				Destroy(_bundle.gameObject);
			}
			SceneManager.LoadScene( SceneManager.GetActiveScene().name );
		}
		else
		{
			int _idx = ManagerTempInfo.Temp.BattleCache.PreSceneIdx;
			// The stored scene index is one below its E_Scene value; for example, index 2 loads
			// E_Scene 3.
			E_Scene _scene = (E_Scene)(_idx + 1);
			ManagerMain.GameMain.ChangeScene(_scene);
		}
	}

	#region Cheat
	public void _tsBW()
	{
		WinBattle();
	}
	public void _tsLose()
	{
		LoseBattle();
	}
	/// <summary>
	/// Wins at once and also skips the result board ahead by calling FastNextStepForCheat.
	/// </summary>
	public void CheatWin()
	{
		WinBattle();
		ManagerUI.GameUI.UI_BattleResult.FastNextStepForCheat();
	}
	#endregion

	/// <summary>
	/// Runs talents at the given timing for every filled, living character on both sides. Enemies
	/// with UseEnemyAI also run their AI at the same timing, right after their talent.
	/// </summary>
	public void AllCheckTalent( E_LaunchTiming _timing )
	{
		for( int i = 0 ; i < PlayerSide.FightChars.Count ; i++)
		{
			if( PlayerSide.FightChars[i].IsEmpty || PlayerSide.FightChars[i].isDead)
				continue;
			PlayerSide.FightChars[i].ApplyTalent( _timing );
		}
		
		for( int i = 0 ; i < EnemySide.FightChars.Count ; i++)
		{
			if( EnemySide.FightChars[i].IsEmpty || EnemySide.FightChars[i].isDead)
				continue;
			EnemySide.FightChars[i].ApplyTalent( _timing );
			if( EnemySide.FightChars[i].UseEnemyAI == false)
				continue;
			EnemySide.FightChars[i].ApplyEnemyAI(_timing);
		}
	}
	/// <summary>
	/// Runs only the enemy AI, for filled, living enemies that have UseEnemyAI set.
	/// </summary>
	public void AllCheckEnemyAI( E_LaunchTiming _timing)
	{
		for( int i = 0 ; i < EnemySide.FightChars.Count ; i++)
		{
			if( EnemySide.FightChars[i].IsEmpty || EnemySide.FightChars[i].isDead || EnemySide.FightChars[i].UseEnemyAI == false)
				continue;
			EnemySide.FightChars[i].ApplyEnemyAI( _timing );
		}
	}
	
	#region Gift Box

	private void PerformGiftBox(FightCharacter _fc)
	{
		StartCoroutine( CreateGiftBox(_fc) );
	}
	
	/// <summary>
	/// _RewardDetails holds one table per wave, keyed by a character's _IdName, with the number of
	/// boxes as the value. The boxes start 0.5 s apart and each runs on its own, so they overlap; a
	/// count of 3 starts boxes at 0, 0.5 and 1.0 s.
	/// </summary>
	private IEnumerator CreateGiftBox(FightCharacter _fc)
	{
		Hashtable _hash = _RewardDetails[BattleInfo.CurWave-1];
		if( _hash.ContainsKey(_fc._IdName) )
		{
			int _count = (int)_hash[_fc._IdName];
			for( int i = 0 ; i < _count ; i++)
			{
				StartCoroutine(_ProcessGiftBox(_fc));
				yield return new WaitForSeconds(0.5f);
			}
		}
		yield break;
	}

	private IEnumerator _ProcessGiftBox(FightCharacter _fc)
	{
		// The box appears 0.15 above the character's NGUI point at 0.6 scale and waits 1.2 s.
		Vector3 _oriPos = _fc.transform.WorldToNGUIPoint();
		Vector3 _fixedPos = new Vector3(_oriPos.x, _oriPos.y + 0.15f,_oriPos.z);
		GameObject _obj = NGUITools.AddChild(UIAnimation.BattleUI.gameObject, UIAnimation.GiftBoxPrefab);
		_obj.transform.position = _fixedPos;
		_obj.transform.localScale = new Vector3(0.6f,0.6f,1);
		
		yield return new WaitForSeconds(1.2f);
		
		// Flies to the gift counter over 0.5 s with an InExpo ease, which starts slowly and ends
		// fast; OnGiftBoxEnd runs when it lands.
		Tween _tween = DOTween.To( ()=>{ return _obj.transform.position;},
		                          x => { _obj.transform.position = x;},
		                          UIAnimation.GiftCount.transform.position,
		                          0.5f ).OnComplete( ()=>OnGiftBoxEnd(_obj) );
		_tween.SetEase(Ease.InExpo);
		
		// 0.2 s into the flight, it shrinks to 0.1 scale over 0.2 s, so it is already small before
		// it reaches the counter.
		yield return new WaitForSeconds(0.2f);
		DOTween.To( ()=>{ return _obj.transform.localScale;},
		           x => { _obj.transform.localScale = x;},
		           new Vector3(0.1f,0.1f,1),
		           0.2f );
	}

	private void OnGiftBoxEnd(GameObject _clone)
	{
		Destroy(_clone);
		UIAnimation.GiftBox.Play(true);
		UIAnimation.GiftCountShine.Play();
		// The counter label must hold an integer, because int.Parse reads the current count from
		// its text before adding one.
		int _current = int.Parse( UIAnimation.GiftCount.text );
		UIAnimation.GiftCount.text = (_current + 1).ToString();
	}

	#endregion

	/// <summary>
	/// When _setTimeScale is true, the value is stored in TimeScale. Only one global clock changes
	/// per call: Sys_TimeUtility.TimeScale when _fixedTimeScale is true, Unity's Time.timeScale
	/// otherwise.
	/// </summary>
	public void SetTimeScale( float _timeScale, bool _fixedTimeScale = true, bool _setTimeScale = true )
	{
		if( _setTimeScale )
			TimeScale = _timeScale;
		
		if( _fixedTimeScale )
			Sys_TimeUtility.TimeScale = _timeScale;
		else
			Time.timeScale = _timeScale;
	}

	#region UI NGUI Animations
	public void ShowBattleUI( bool _onlyTable = false)
	{
		if( BattleUIActiveStatus || GameOver)
			return;
		BattleUIActiveStatus = true;

		StopCoroutine(LatePlayUIAnim(true));
		StartCoroutine(LatePlayUIAnim(true));

		// With _onlyTable, only the table animation plays; the active flag is still set and the
		// main BattleUI scale tween is left alone.
		if( _onlyTable )
			return;

		UIAnimation.BattleUI.animationCurve = UIAnimation.ForwardCurve;
		UIAnimation.BattleUI.PlayForward();
	}

	/// <summary>
	/// Mirrors ShowBattleUI: it returns early when the UI is not marked active, then reverses the
	/// table and, unless _onlyTable is set, reverses the main UI.
	/// </summary>
	public void HideBattleUI( bool _onlyTable = false)
	{
		if( !BattleUIActiveStatus)
			return;
		BattleUIActiveStatus = false;
		
		StopCoroutine(LatePlayUIAnim(false));
		StartCoroutine(LatePlayUIAnim(false));

		if( _onlyTable )
			return;
		
		UIAnimation.BattleUI.animationCurve = UIAnimation.ReverseCurve;
		UIAnimation.BattleUI.PlayReverse();
	}

	/// <summary>
	/// Plays the table animation for TableType. On appear, the roller plays at once. The array
	/// table and gears wait a 1.5 s delay, and the array table adds StartCounting as its finish
	/// callback. The backpack waits a third of BattleUI's duration.
	/// </summary>
	private IEnumerator LatePlayUIAnim( bool _isAppear )
	{
		if( _isAppear )
		{
			switch(TableType)
			{
			case E_TableType.RollerTable:
				UIAnimation.TurnTableUI.animationCurve = UIAnimation.ForwardCurve;
				UIAnimation.TurnTableUI.PlayForward();
				break;
			case E_TableType.ArrayTable:
				UIAnimation.ArrayTableUI.delay = 1.5f;
				UIAnimation.ArrayTableUI.animationCurve = UIAnimation.ForwardCurve;
				UIAnimation.ArrayTableUI.onFinished.Add( new EventDelegate(_arrayController,"StartCounting") );
				UIAnimation.ArrayTableUI.PlayForward();
				
				UIAnimation.GearSmall.delay = 1.5f;
				UIAnimation.GearSmall.animationCurve = UIAnimation.ForwardCurve;
				UIAnimation.GearSmall.PlayForward();
				UIAnimation.GearLarge.delay = 1.5f;
				UIAnimation.GearLarge.animationCurve = UIAnimation.ForwardCurve;
				UIAnimation.GearLarge.PlayForward();
				break;
			case E_TableType.BackPackTable:
				yield return new WaitForSeconds( UIAnimation.BattleUI.duration/3);
				UIAnimation._BackPackUI.PlayForward(null,1);
				break;
			}
		}
		else
		{
			switch(TableType)
			{
			case E_TableType.RollerTable:
				UIAnimation.TurnTableUI.animationCurve = UIAnimation.ReverseCurve;
				UIAnimation.TurnTableUI.PlayReverse();
				break;
			case E_TableType.ArrayTable:
				// hide table
				UIAnimation.ArrayTableUI.delay = 0f;
				UIAnimation.ArrayTableUI.animationCurve = UIAnimation.ReverseCurve;
				UIAnimation.ArrayTableUI.onFinished.Remove( new EventDelegate(_arrayController,"StartCounting") );
				UIAnimation.ArrayTableUI.PlayReverse();
				
				// hide gear
				UIAnimation.GearSmall.delay = 0f;
				UIAnimation.GearSmall.animationCurve = UIAnimation.ReverseCurve;
				UIAnimation.GearSmall.PlayReverse();
				UIAnimation.GearLarge.delay = 0f;
				UIAnimation.GearLarge.animationCurve = UIAnimation.ReverseCurve;
				UIAnimation.GearLarge.PlayReverse();
				break;
			case E_TableType.BackPackTable:
				// The backpack reverses. Unless the game is over, it resets after its own
				// duration. It then leaves the coroutine, so the action UI step below does not run
				// for this table.
				UIAnimation.mBackPackUI.BackPack.animationCurve = UIAnimation.ReverseCurve;
				UIAnimation.mBackPackUI.BackPack.PlayReverse();
				if( !GameOver )
				{
					yield return new WaitForSeconds( UIAnimation.mBackPackUI.BackPack.duration);
					UIAnimation._BackPackUI.ResetAll(false,"BackPack UI");
				}
				yield break;
			}
			
			// Action UI
			if( !FightBegin )
			{
				yield return new WaitForSeconds(0.5f);
				CallActionUI(true);
			}
			else
			{
				CallActionUI(false);
				ActionUI.DisAppearAll();
			}
		}
	}

	/// <summary>
	/// FightBegin follows the action UI: true when it plays forward, false when it reverses.
	/// </summary>
	public void CallActionUI( bool _isAppear)
	{
		if( _isAppear == false )
		{
			FightBegin = false;
			UIAnimation.ActionUI.animationCurve = UIAnimation.ReverseCurve;
			UIAnimation.ActionUI.PlayReverse();

		}
		else if( _isAppear == true )
		{
			FightBegin = true;
			UIAnimation.ActionUI.animationCurve = UIAnimation.ForwardCurve;
			UIAnimation.ActionUI.PlayForward();
		}
	}

	private void ShowWaveHUD(int _wave)
	{
		StartCoroutine( LateWaveHUD(_wave) );
	}
	
	/// <summary>
	/// Sets the wave label, for example "2/5", with a 1-based _wave. A wave without talk plays
	/// WaveHUD straight away. A talk wave fills in the boss portrait and text, switches to the boss
	/// music and plays BossTalk. Both paths pass FightBeginPort as the finish callback. The battle
	/// UI is shown one frame later.
	/// </summary>
	IEnumerator LateWaveHUD(int _wave)
	{
		WaveHUDPlaying = true;
		SetWaveUI();
		UIAnimation.WaveHUDTex.text = _wave.ToString() + "/" + BattleInfo.TotalWave.ToString();
		if( !BattleInfo.Waves[_wave-1].IsTalk)
			UIAnimation.WaveHUD.PlayForward(new EventDelegate(this,"FightBeginPort"),2);
		else
		{
			FillBossStuff( BattleInfo.Waves[_wave-1] );
			
			// foreach final boss, we have a special music for it
			Singleton<Obrivel.AudioSingleton>.Instance.PlayBGM( ZalviMex.InfoSP.MusicBossBattle, false, true, 0.5f );
			
			UIAnimation.BossTalk.PlayForward(new EventDelegate(this,"FightBeginPort"),1);
		}
		yield return 0;
		ShowBattleUI();
	}

	private void FillBossStuff( BattleInfo.WaveData _wave )
	{
		// The boss is picked with the wave's BossIdx. Its texture loads through a bundle coroutine
		// and is set on both Boss and BossBlack when the callback fires, while the talk text is
		// set at once.
		unitCharacter _unit = _wave.Enemies[_wave.BossIdx];
		StartCoroutine( ManagerBundle.GameBundle.GetTexture( _unit.Picture, E_BundleKind.Characters, (Texture _back)=>{
			Boss.mainTexture = _back;
			BossBlack.mainTexture = _back;
		} )	);

		BossTalk.text = _wave.Text;
	}

	void BossTalkFinished()
	{
		UIAnimation.WaveHUD.PlayForward(new EventDelegate(this,"FightBeginPort"),2);
	}

	#region Target Tracker
	private void ShowTargetHUD(bool _isShow)
	{
		if( !_isShow )
		{
			UIAnimation.TargetHUD.SetActive(false);
			return;
		}

		// Places the target HUD 0.12 above the locked target's NGUI point and resets its alpha to
		// 1, so it always starts fully visible.
		Vector3 _cached = _CurTargetLock.WorldToNGUIPoint();
		UIAnimation.TargetHUD.transform.position = new Vector3( _cached.x, _cached.y + 0.12f, _cached.z);
		UIAnimation.TargetHUD.SetActive(true);
		UIAnimation.TargetHUD.GetComponent<UIWidget>().alpha = 1;
	}

	public void FadeTargetHUD(bool _isShow)
	{
		// An inactive target HUD is left as it is; the TweenAlpha is looked up once, on first use,
		// and then kept in _targetHUDTween.
		if( !UIAnimation.TargetHUD.activeSelf)
			return;

		if( UIAnimation._targetHUDTween == null )
			UIAnimation._targetHUDTween = UIAnimation.TargetHUD.GetComponent<TweenAlpha>();

		if( _isShow )
		{
			UIAnimation._targetHUDTween.PlayForward();
		}
		else
		{
			UIAnimation._targetHUDTween.PlayReverse();
		}
	}
	#endregion
	
	/// <summary>
	/// Opens the result board straight away, with a Punch shake, while ShowResult first waits for
	/// the win HUD and uses an iTweenPunch shake.
	/// </summary>
	private void ShowWinUI()
	{
		ManagerUI.GameUI.UI_BattleResult.OpenBoard( _battleEndInfo, _battleEndStars );
		CameraController.ShakeCamera(global::CameraController.ShakeMode.Punch, new Vector2(1,.5f), 0.5f, 10);
	}

	private IEnumerator PlayWinHUD()
	{
		UIAnimation.WinHUD.PlayForward( new EventDelegate( this, "_winHudDone" ),1);
		CameraController.ShakeCamera(global::CameraController.ShakeMode.iTweenPunch, new Vector2(1,.5f), 0.5f, 10);
		yield return 0;
	}
	public void _winHudDone()
	{
		_winHudPlaying = false;
	}

	/// <summary>
	/// Checks every 0.2 s until the win HUD ends, then waits 0.5 s, fades the HUD, opens the board,
	/// shakes the camera, plays the result music and starts _updateFlags(false).
	/// </summary>
	private IEnumerator ShowResult()
	{
		while( _winHudPlaying)
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		yield return new WaitForSeconds(0.5f);
		UIAnimation.WinHUD.transform.GetComponent<TweenAlpha>().PlayForward();
		
		ManagerUI.GameUI.UI_BattleResult.OpenBoard( _battleEndInfo, _battleEndStars );
		
		CameraController.ShakeCamera(global::CameraController.ShakeMode.iTweenPunch, new Vector2(1,.5f), 0.5f, 10);

		
		Singleton<Obrivel.AudioSingleton>.Instance.PlayBGM( ZalviMex.InfoSP.MusicBattleResult, false, true, 0.5f );

		StartCoroutine( _updateFlags( false ) );
	}
	#endregion

	#region Camera Animations

	public void FightStartCamera()
	{
		CameraController.StartBattleCamera();
	}
	
	public void FightEndCamera()
	{
		CameraController.EndBattleCamera();
	}
	
	public void WinCamera()
	{
		CameraController.PlayWinCamera();
	}

	#endregion

	#region Character Stuff
	/// <summary>
	/// Toggles every character except the one acting and its target. Enemies are only toggled when
	/// the actor is on the player side and its skill range is not All. Player slots are always
	/// toggled. Null entries are skipped.
	/// </summary>
	public void SetCharacterVisable( bool visalbe, FightCharacter inFight, FightCharacter inSelf )
	{
		bool _isFriend = (inSelf.Side == E_Side.Player);

		if( _isFriend && inSelf.SkillInfo.SkillRange != E_Skill_Range.All)
		{
			foreach( FightCharacter _en in EnemySide.FightChars )
			{
				if( _en == null || _en == inFight || inSelf == _en)
					continue;
				
				_en.SetRendererVisable( visalbe );	
			}
		}
		
		foreach( FightCharacter _en in PlayerSide.FightChars )
		{
			if( _en == null || _en == inFight || inSelf == _en)
				continue;
			
			_en.SetRendererVisable( visalbe );	
		}
		// try to prevent myself become visabable
		if( inSelf != FriendCharacter )
			FriendCharacter.SetRendererVisable( visalbe );
	}

	#region Skill Hud
	// skill hud is playing, make hp hud dark.
	public void PlaySkillHud()
	{
		SetHPHUD(E_Side.Player,false);
		SetHPHUD(E_Side.Enemy,false);
	}

	// skill hud is ending, make hp hud back.
	public void EndSkillHud()
	{
		SetHPHUD(E_Side.Player,true);
		SetHPHUD(E_Side.Enemy,true);
	}
	#endregion

	#endregion

	#region friend button
	public void ShowFriendButton(bool bShow){
		// Does nothing when no friend button is set.
		if(itsFriendbtn!= null)
			itsFriendbtn.SetActive(bShow);
	}
	#endregion

	/// <summary>
	/// Inspector references for every battle UI tween, label and prefab used above. The fields
	/// marked HideInInspector are not set in the Inspector; _targetHUDTween is filled at run time
	/// by FadeTargetHUD.
	/// </summary>
	[System.Serializable]
	public struct UITween
	{
		public TweenPosition TurnTableUI;
		public TweenPosition ArrayTableUI;
		public TweenRotation GearSmall;
		public TweenRotation GearLarge;
		
		public BackPackUI mBackPackUI;
		public CS_HUDPlayer _BackPackUI;
		
		public TweenScale BattleUI;
		[HideInInspector]
		public BoxCollider OptionBtn;
		[HideInInspector]
		public BoxCollider AutoBtn;
		public TweenPosition ActionUI;
		public UILabel WaveHud;
		public UIPlayTween GiftBox;
		public UILabel GiftCount;
		public ParticleSystem GiftCountShine;
		public GameObject GiftBoxPrefab;
		public GameObject UIBlocker;
		public AnimationCurve ForwardCurve;
		public AnimationCurve ReverseCurve;
		public CS_TweenPlayer WaveHUD;
		public UILabel WaveHUDTex;
		public CS_TweenPlayer BossTalk;
		public CS_TweenPlayer LoseGame;
		public CS_TweenPlayer SkillAtk;
		public UITweener SkillBG;
		public UITexture SkillPic;
		public UITexture SkillPicBG;
		public UILabel SkillLabel;
		public CS_TweenPlayer FlashNormal;
		public CS_TweenPlayer FlashStrong;
		public CS_TweenPlayer FlashRed;
		
		public GameObject TargetHUD;
		[HideInInspector]
		public TweenAlpha _targetHUDTween;

		public CS_TweenPlayer WinHUD;
		
		/// <summary>
		/// Tweeners for the backpack table's parts; the BackPack tweener is the one reversed when
		/// the table hides.
		/// </summary>
		[System.Serializable]
		public struct BackPackUI
		{
			public UITweener MainUI;
			public UITweener BackPack;
			public UITweener Items;
			public UITweener Stick_L;
			public UITweener Stick_R;
		}
	}

}
