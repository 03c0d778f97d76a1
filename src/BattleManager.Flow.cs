/*
 * Runs a battle's flow from wave to wave, along with its visual feedback. StartWave moves the
 * party to the next field: on run waves an iTween walk, on other waves a wait for the enemies.
 * StartFight then opens combat. EndWave makes the enemies retreat, and 2 s later EndFight calls
 * NextWaveStep, which either loads the next wave and loops back into StartWave or calls WinBattle.
 * The win and leave paths call BattleEnd, which reports the result to the server and resends until
 * a reply is handled, then applies item usage and refreshes flags and achievements in order. A
 * formation change tweens characters to rotated slots and rebuilds the BattlePosInfo grid that the
 * targeting AI scans.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System;
using Prime31;

using DG.Tweening;
using TMPro;

using AdvancedInspector;
using Obrivel;
using Obrivel.Common;
using Spine.Unity;

using ZalviMex;
/// <summary>
/// battle manager
/// </summary>
public partial class BattleManager : MonoBehaviour {

	#region Skill & VFX & HUD
	/// <summary>
	/// play vfx
	/// </summary>
	/// <param name="_dataID">data id</param>
	/// <param name="_vfx">vfx object</param>
	/// <param name="_initPos">initialize position</param>
	/// <param name="_toPos">to position</param>
	public void PlayVFX(string _dataID, VFXObj _vfx, Vector3 _initPos, Vector3 _toPos, Action _onFinished, FightCharacter _fc = null) {
		// The effect spawns 0.5 units above the given start position. If SkillVFXs cannot supply
		// _dataID, the error is logged together with every registered key, so the requested ID can
		// be compared against them.
		Vector3 _fixPos = new Vector3(_initPos.x, _initPos.y + 0.5f, _initPos.z);
		GameObject _vfxObj = null;
		try {
			_vfxObj = ObjectPoolManager.CreatePooled(SkillVFXs[_dataID], _fixPos, Quaternion.identity);
		}
		catch (Exception e) {
			string _vfxKeyList = string.Empty;
			for (int i = 0; i < SkillVFXs.Count; i++) {
				_vfxKeyList += string.Format("{0} / ", SkillVFXs.Keys.ToArray()[i]);
			}
			ManagerInfo.BuhoLog("PlayVFX", e, ManagerInfo.LogType.Error);
			ManagerInfo.BuhoLog("SkillVFXs Count", SkillVFXs.Count, ManagerInfo.LogType.Error);
			ManagerInfo.BuhoLog("SkillVFXs Keys", _vfxKeyList, ManagerInfo.LogType.Error);
			ManagerInfo.BuhoLog("Data ID", _dataID, ManagerInfo.LogType.Error);
			ManagerInfo.BuhoLog("fixPos", _fixPos, ManagerInfo.LogType.Error);
		}
		// When a character is given, the effect takes that character's sorting layer and an order
		// one higher, so it draws just in front of that character.
		if (_fc != null) {
			var _vfxSorter = _vfxObj.GetComponent<VFXSorter>();
			_vfxSorter.UpdateSortingLayer(_fc.SkeletonRenderer.sortingLayerName, _fc.SkeletonRenderer.sortingOrder + 1);
		}
		Ease _easeMode = Ease.Linear;
		// Parabola shares the linear ease. The mode only selects an easing curve;
		// CS_ParticleObj.Play then receives _toPos, that ease, _vfx.Duration and _onFinished.
		switch (_vfx.Mode) {
			case E_VFXMode.Liner:
				_easeMode = Ease.Linear;
				break;
			case E_VFXMode.EaseIn:
				_easeMode = Ease.InQuad;
				break;
			case E_VFXMode.EaseOut:
				_easeMode = Ease.OutQuad;
				break;
			case E_VFXMode.Parabola:
				_easeMode = Ease.Linear;
				break;
		}
		// The particle system may sit on the pooled root or on a child; the root is checked first.
		ParticleSystem _particle = _vfxObj.GetComponent<ParticleSystem>();
		if (_particle == null) {
			_particle = _vfxObj.GetComponentInChildren<ParticleSystem>();
		}
		_particle.Play();
		CS_ParticleObj _cs_particle = _vfxObj.GetComponent<CS_ParticleObj>();
		_cs_particle.Play(_toPos, _easeMode, _vfx.Duration, _onFinished);
	}

	public void PlayHUD(string _dataID, int _damage, Vector3 _initPos, bool _isInit = false, bool _isCritical = false) {
		Vector3 _fixPos;
		Vector3 _hudPos;
		// _initPos is a screen position. It is converted to world space with
		// UICamera.currentCamera when one is set, or Camera.main otherwise, and z is flattened to
		// 0 before the hit number spawns.
		Camera _CurrentCamera = UICamera.currentCamera ? UICamera.currentCamera : Camera.main;

		_fixPos = _CurrentCamera.ScreenToWorldPoint(_initPos);
		_hudPos = new Vector3(_fixPos.x, _fixPos.y, 0f);

		var _hudObj = ObjectPoolManager.CreatePooled(SkillVFXs[_dataID], _hudPos, Quaternion.identity);
		var _csHUDObj = _hudObj.GetComponent<CS_HitHUDObj>();
		_csHUDObj.Play(_damage, _hudPos, _isInit, _isCritical);
	}

	/// <summary>
	/// Plays the matching flash tween forward; any other enum value does nothing.
	/// </summary>
	public void Flash(E_Flash _flash) {
		switch (_flash) {
			case E_Flash.Normal: UIAnimation.FlashNormal.PlayForward(); break;
			case E_Flash.Strong: UIAnimation.FlashStrong.PlayForward(); break;
			case E_Flash.Red: UIAnimation.FlashRed.PlayForward(); break;
		}
	}
	#endregion

	#region Public


	/// <summary>
	/// Slot 0 always holds the hit effect from EffectID. Slot 1 gets the launch effect only when
	/// SubEffectID is present and not "0"; otherwise it is returned at its default value, so
	/// callers must check slot 1 before using it.
	/// </summary>
	public VFXObj[] AnalyzeSkillVFX(baseSkill _skill) {
		VFXObj[] _vfxList = new VFXObj[2];
		_vfxList[0].Init();
		_vfxList[0].Set(_skill.EffectID, E_VFXKind.HitEffect);
		if (string.IsNullOrEmpty(_skill.SubEffectID) || _skill.SubEffectID == "0") {
			return _vfxList;
		}
		_vfxList[1].Init();
		_vfxList[1].Set(_skill.SubEffectID, E_VFXKind.LaunchEffect);
		return _vfxList;
	}

	/// <summary>
	/// Adds one leading zero to short effect IDs. IDs shorter than 5 characters, or exactly 6 or 8
	/// long, are returned unchanged. A "_L" or "_R" suffix raises the target length from 6 to 8, so
	/// "12345" becomes "012345" and "12345_L" becomes "012345_L".
	/// </summary>
	public string FixVFXId(string _oriId) {
		if (_oriId.Length < 5)
			return _oriId;
		
		if (_oriId.Length == 6 || _oriId.Length == 8) return _oriId;
			
		string _suffix = string.Empty;
		string _fixId = string.Empty;
		bool _hasSuffix = false;
		_suffix = _oriId.Substring(_oriId.Length - 2);
		_hasSuffix = _suffix.Equals("_L") || _suffix.Equals("_R");
		if (_oriId.Length < (_hasSuffix ? 8 : 6))
			_fixId = string.Format("0{0}", _oriId);
		return _fixId;
	}

	/// <summary>
	/// battle wave!!!!
	/// </summary>
	#region battle period process
	/// <summary>
	/// Start wave & Play Hype Animation
	/// </summary>
	/// <param name="isRun">is wave run wave</param>
	public void StartWave(bool _isRun = false) {
		// Only the first call flips GameStart; later waves find it already set.
		if (!ManagerMain.GameMain.GameStart)
			ManagerMain.GameMain.GameStart = true;
		EnemyMove(E_RunMode.Attack);
		CameraController.ResetDamp();
		// The player HP HUD is turned on here only for non-run waves.
		MoveToNextField(BattleInfo.CurWave, _isRun);
		ShowWaveHUD(BattleInfo.CurWave);
		if (!_isRun) {
			SetHPHUD(E_Side.Player, true);
		}
		CacheBattleStatus();
		// CurWave is 1-based, so the current record is Waves[CurWave - 1]. A negative BossIdx
		// marks a wave without a boss, which picks BattleStart timing for talents and enemy AI
		// instead of BossStart.
		AllCheckTalent(BattleInfo.Waves[BattleInfo.CurWave - 1].BossIdx < 0 ? E_LaunchTiming.BattleStart : E_LaunchTiming.BossStart);
		AllCheckEnemyAI(BattleInfo.Waves[BattleInfo.CurWave - 1].BossIdx < 0 ? E_LaunchTiming.BattleStart : E_LaunchTiming.BossStart);
	}

	public void EndWave() {
		// IsMoving stays true until StartFight clears it. EndFight is invoked by its name string
		// after 2 s, so renaming that method would stop the wave from advancing.
		HideBattleUI(true);
		IsMoving = true;
		EnemyMove(E_RunMode.Retreat);
		Invoke("EndFight", 2f);
	}

	/// <summary>
	/// Start fight! No update any more!
	/// </summary>
	/// <param name="isRun"></param>
	public void StartFight(bool _isRun) {
		// Reached from the iTween oncomplete in MoveToNextField with _isRun true, or from
		// WaitForEnemy. On run waves it calls ShowBattleUI and stops the run animation once the
		// party arrives. ResetRound then zeroes every player character's BattleRound for the new
		// wave.
		IsMoving = false;
		CameraController.FixDamp();
		BackLinePlayers(E_RunMode.Retreat);
		if (_isRun) {
			ShowBattleUI(false);
			PlayerRun(false);
		}
		WaveBegin = true;
		ResetRound();
	}

	/// <summary>
	/// FightBegin is set synchronously inside StartCoroutine, because a coroutine runs up to its
	/// first yield immediately; the yield only delays the coroutine's end by a frame.
	/// </summary>
	private void FightBeginPort() {
		StartCoroutine(LateFightBegin());
	}

	IEnumerator LateFightBegin() {
		FightBegin = true;
		yield return 0;
	}

	public void EndFight() {
		// Back-line players return to attack mode before it is decided whether another wave
		// follows.
		BackLinePlayers(E_RunMode.Attack);

		NextWaveStep();
	}

	/// <summary>
	/// Clears the per-wave phase flags. The UI and player HP HUD are hidden only when _hideUI is
	/// set, which NextWaveStep passes for run waves and WinBattle passes always.
	/// </summary>
	private void ResetStatus(bool _hideUI = false) {
		if (_hideUI) {
			HideBattleUI(false);
			SetHPHUD(E_Side.Player, false);
		}
		FightBegin = false;
		WaveBegin = false;
	}

	private void PlayerRun(bool _isRunning) {
		// Players is a 2-D grid and Rank is its dimension count (2), so i runs over 0 and 1 while
		// j runs over Length / 2. The friend character, kept outside the grid, is toggled too.
		for (int i = 0; i < BattlePosInfo.Players.Rank; i++)
			for (int j = 0; j < BattlePosInfo.Players.Length / BattlePosInfo.Players.Rank; j++) {
				BattlePosInfo.Players[i, j].Running(_isRunning);
			}
		FriendCharacter.Running(_isRunning);
	}

	private void ResetRound() {
		for (int i = 0; i < PlayerSide.FightChars.Count; i++)
			PlayerSide.FightChars[i].BattleRound = 0;
	}

	/// <summary>
	/// CurWave is advanced before the record is read, so _wave is the upcoming wave; once CurWave
	/// reaches TotalWave the battle is won instead. Run waves first switch the camera and hide the
	/// UI, then enemies are placed and StartWave runs.
	/// </summary>
	private void NextWaveStep() {
		if (BattleInfo.CurWave < BattleInfo.TotalWave) {
			BattleInfo.CurWave++;
			BattleInfo.WaveData _wave = BattleInfo.Waves[BattleInfo.CurWave - 1];
			if (_wave.IsRun)
				FightEndCamera();
			ResetStatus(_wave.IsRun);
			EnemyToNextField(BattleInfo.CurWave, _wave.IsRun);
			StartWave(_wave.IsRun);
		} else {
			WinBattle();
		}
	}

	public void MoveToNextField(int _wave, bool _isRun) {
		// Non-run waves stay in place and wait for the enemies. Run waves tween the player widget
		// to the wave's field over 2.5 s, and iTween then sends "StartFight" with _isRun to this
		// GameObject, so that method's name and bool parameter must stay unchanged.
		if (!_isRun) {
			StartCoroutine(WaitForEnemy(_isRun));
		}
		else {
			Hashtable ht = new Hashtable();
			ht.Add("position", BattleInfo._WaveDetail.BattleFields[_wave - 1].position);
			ht.Add("time", 2.5f);
			ht.Add("easetype", iTween.EaseType.easeInOutSine);
			ht.Add("oncomplete", "StartFight");
			ht.Add("oncompletetarget", gameObject);
			ht.Add("oncompleteparams", _isRun);
			iTween.MoveTo(BattleInfo._WaveDetail.PlayerWidget.gameObject, ht);
			PlayerRun(true);
		}
	}

	private void EnemyToNextField(int _wave, bool _isRun = false) {
		// On run waves the enemy widget is snapped onto the next field ahead of the party.
		// InitWave reads BattleInfo.CurWave, which NextWaveStep has already advanced to equal
		// _wave.
		if (_isRun)
			BattleInfo._WaveDetail.EnemyWidget.position = BattleInfo._WaveDetail.BattleFields[_wave - 1].position;
		InitWave(BattleInfo.CurWave);
	}

	IEnumerator WaitForEnemy(bool _isRun) {
		// Allows enemies at least 1 s, then polls EnemyMoving every 0.2 s before starting the
		// fight.
		yield return new WaitForSeconds(1f);
		while (EnemyMoving) {
			yield return new WaitForSeconds(0.2f);
		}
		StartFight(_isRun);
	}

	/// <summary>
	/// Win battle also
	/// </summary>
	private void WinBattle() {
		// Option and auto buttons are disabled and time scale reset before the result is reported.
		// In standalone mode BattleEnd sends nothing and the scene changes right after the win
		// effects start.
		UIAnimation.OptionBtn.enabled = false;
		UIAnimation.AutoBtn.enabled = false;
		GameOver = true;
		BattleWin = true;
		SetTimeScale(1f, true, true);
		BattleEnd();
		Singleton<AudioSingleton>.Instance.PlayBGM(InfoSP.MusicWinBattle, false, false, 0.5f);
		WinCamera();
		WinCharacter();
		CacheBattleStatus();
		StartCoroutine(PlayWinHUD());
		ResetStatus(true);
		// end battle if standalone mode
		if (MyStandalone != null && MyStandalone.IsStandaloneMode()) {
			BattleEndChangeScene();
		}
		ManagerTempInfo.Temp.BattleCache.ClearFailedTalk();
	}

	/// <summary>
	/// Lose battle
	/// </summary>
	private void LoseBattle() {
		// Does not call BattleEnd. It turns the camera grayscale, shows the lose animation and
		// enables the collider on the object named CheckIfContinue; CheckIfContinue disables that
		// collider again after opening its prompt.
		GameOver = true;
		BattleWin = false;
		SetTimeScale(1f, true, true);
		Singleton<AudioSingleton>.Instance.PlayBGM(InfoSP.MusicLoseBattle, false, false, 0.5f);
		FightBegin = false;
		HideBattleUI(false);
		UIAnimation.LoseGame.PlayForward();
		CameraController.ShakeCamera(global::CameraController.ShakeMode.iTweenPunch, new Vector2(2f, 1f), 2f, 10);
		CameraController.GrayScale(true);
		GameObject.Find("CheckIfContinue").GetComponent<BoxCollider>().enabled = true;
	}

	public void CheckIfContinue() {
		// The prompt text is the Battle_CheckContinue message, formatted with the crystal cost
		// read from the CrystalToContinue parameter (default 0).
		string _confirmStr = string.Format(ManagerData.GameData.GetMessage("Battle_CheckContinue"),
			ManagerData.GameData.GetParameterValue(InfoSP.CrystalToContinue, 0f));

		ManagerUI.GameUI.UI_Message._tempBtnOff(0);
		ManagerUI.GameUI.UI_Message.BoardOpen(_confirmStr, 2, false, Tips.eTipButton.OKnCancel, Confirm_Continue, Confirm_Leave);

		GameObject.Find("CheckIfContinue").GetComponent<BoxCollider>().enabled = false;
	}

	private void Confirm_Continue() {
		Confirm_Leave();
	}

	private void Confirm_Leave() {
		// Resets ATB damping and time scale, clears the battle cache, reports through BattleEnd,
		// clears talk and changes scene, in that order. LeaveDirectly takes this same path.
		ATBDamp = 0f;
		Time.timeScale = 1f;
		ManagerTempInfo.Temp.BattleCache.ClearCache();
		BattleEnd();
		ManagerTempInfo.Temp.BattleCache.ClearTalk();
		BattleEndChangeScene();
	}

	public void LeaveDirectly() {
		Confirm_Leave();
	}

	/// <summary>
	/// send information to server
	/// </summary>
	public void BattleEnd() {
		// standalone mode
		if (MyStandalone != null && MyStandalone.IsStandaloneMode()) {
			return;
		}
		JSONObject _data = new JSONObject();
		JSONObject _battleStars = new JSONObject();
		JSONObject _consumeItems = new JSONObject();

		_data.AddField("eventid", ManagerTempInfo.Temp.BattleCache.EventID);
		_data.AddField("battleid", ManagerTempInfo.Temp.BattleCache.BattleID);
		_data.AddField("battlewin", BattleWin);
		// Each star is reported true only if its end condition was met and the current event is of
		// Battle or Activity kind, so other events report every star false.
		_battleEndStars = BattleEndCondition();
		for (int i = 0; i < _battleEndStars.Length; i++) {
			var _event = ManagerData.GameData.GetEvent(ManagerTempInfo.Temp.BattleCache.EventID);
			_battleStars.Add(((_event.Kind == E_EventKind.Battle || _event.Kind == E_EventKind.Activity) && _battleEndStars[i]));
		}
		_data.AddField("battlestar", _battleStars);
		_data.AddField("teamidx", ManagerSave.Player.TeamIndex);
		// Exactly five item-usage counters, indices 0 to 4, are sent in order.
		_consumeItems.Add(ManagerTempInfo.Temp.BattleCache.BattleStatus.ItemUsage[0]);
		_consumeItems.Add(ManagerTempInfo.Temp.BattleCache.BattleStatus.ItemUsage[1]);
		_consumeItems.Add(ManagerTempInfo.Temp.BattleCache.BattleStatus.ItemUsage[2]);
		_consumeItems.Add(ManagerTempInfo.Temp.BattleCache.BattleStatus.ItemUsage[3]);
		_consumeItems.Add(ManagerTempInfo.Temp.BattleCache.BattleStatus.ItemUsage[4]);
		_data.AddField("itemusage", _consumeItems);
		Debug.Log(_data.ToString());
		// _battleEndDone is cleared before the request, so _fixBattleEnd keeps counting until the
		// callback sets it.
		_battleEndDone = false;
		StartCoroutine(_fixBattleEnd());
		ManagerConnect.Battle.BattleEnd(_data, (_callback) => {
			// Only the first reply is handled; later replies to a resent request are ignored.
			if (_battleEndDone) return;
			_battleEndDone = true;
			string _key = "BattleEnd";
			JSONObject _call = ManagerInfo.CallbackCheck(_key, _callback);
			// On a server error only a message board opens; player data, items, flags and the
			// result screen are left untouched.
			if (_call["hasError"].b) {
				ManagerUI.GameUI.UI_Message.BoardOpen(_call["message"].str, 1, Tips.eTipButton.OKnCancel, () => ManagerUI.GameUI.UI_Message.BoardClose());
				return;
			}
			ManagerSave.GameSave.ReSetPlayer();
			StartCoroutine(_updateFlags(BattleWin));
			// usingitem entries line up by index with Player.UsingItems. A negative value leaves
			// the item alone, 0 decrements it via DecItemByDataID, and a positive value is passed
			// to UpdateItem as the item's new amount.
			for (int i = 0; i < _callback["usingitem"].Count; i++) {
				if (_callback["usingitem"][i].IntNum < 0) continue;
				if (_callback["usingitem"][i].IntNum == 0) {
					ManagerSave.GameSave.DecItemByDataID(ManagerSave.Player.UsingItems[i]);
				}
				else {
					ManagerSave.GameSave.UpdateItem(int.Parse(ManagerSave.Player.UsingItems[i]), _callback["usingitem"][i].IntNum);
				}
			}
			if (_callback.HasField("map_info"))
            {
                ManagerSave.Player.UpdateMapInfo(_callback["map_info"]);
            }
			// The raw reply is kept in _battleEndInfo; the result screen is shown only on victory.
			_battleEndInfo = _callback;
			if (BattleWin) {
				StartCoroutine(ShowResult());
			}
		});
		// Input is turned off by deactivating the InputSection child of "UI Root" right after the
		// request is sent, whether or not a reply arrives.
		GameObject.Find("UI Root").transform.FindChild("InputSection").gameObject.SetActive(false);
	}

	private IEnumerator _fixBattleEnd() {
		// Counts one-second waits. After _totalTimes waits with no reply it calls BattleEnd again,
		// which clears the flag, sends a new request and starts a fresh copy of this coroutine, so
		// resends repeat until a reply is handled; with _totalTimes of 5, that is roughly every 5
		// s.
		_checkTime = 0;
		while (!_battleEndDone) {
			if (_checkTime < _totalTimes) {
				_checkTime++;
				yield return new WaitForSeconds(1f);
			}
			else {
				BattleEnd();
				yield break;
			}
		}
	}

	private IEnumerator _updateFlags(bool _isWin) {
		// Every Flags request shares the one _waiting field, so they must run one at a time, each
		// polled every 0.1 s. The order is battle flags, event flags, then on victory the album,
		// the event-specific achievement and the win counter.
		_waiting = true;
		ManagerSave.Flags.RefreshBattleFlags(() => {
			_waiting = false;
		});
		while (_waiting) yield return new WaitForSeconds(0.1f);
		_waiting = true;
		ManagerSave.Flags.RefreshEventFlags(() => {
			_waiting = false;
		});
		while (_waiting) yield return new WaitForSeconds(0.1f);

		if (_isWin) {
			_waiting = true;
			ManagerSave.Flags.SendAlbum(() => {
				_waiting = false;
			});
			while (_waiting) yield return new WaitForSeconds(0.1f);

			// Only event 101015 sends its special achievement; for other events _waiting is
			// already false, so the next wait passes at once.
			if (ManagerTempInfo.Temp.BattleCache.EventID == 101015) {
				_waiting = true;
				ManagerSave.Flags.SendAchievement(ManagerInfo.Achi_Battle_Event101015, 1, () => {
					_waiting = false;
				});
			}
			while (_waiting) yield return new WaitForSeconds(0.1f);

			// The win counter rises by one until it reaches MaxValue, and with no record yet 1 is
			// sent. For example, CurrentValue 9 with MaxValue 10 sends 10, and at 10 nothing is
			// sent.
			unitAchievement _achiment = ManagerSave.Flags.GetAchievement(ManagerInfo.Achi_Battle_Win);
			int _value = 0;
			if (_achiment != null) {
				_value = _achiment.CurrentValue;
				if (_value < _achiment.MaxValue) {
					ManagerSave.Flags.SendAchievement(ManagerInfo.Achi_Battle_Win, _value + 1);
				}
			}
			else {
				ManagerSave.Flags.SendAchievement(ManagerInfo.Achi_Battle_Win, _value + 1);
			}
		}
	}

	/// <summary>
	/// Sends the same victory album and achievements as _updateFlags, chained through callbacks
	/// instead of polling. The win counter goes after the album, and after the special achievement
	/// when the event is 101015.
	/// </summary>
	private void SendAchievement() {
		unitAchievement _achievement;
		int _value = 0;
		ManagerSave.Flags.SendAlbum(() => {
			if (ManagerTempInfo.Temp.BattleCache.EventID == 101015) {
				ManagerSave.Flags.SendAchievement(ManagerInfo.Achi_Battle_Event101015, 1, () => {
					_achievement = ManagerSave.Flags.GetAchievement(ManagerInfo.Achi_Battle_Win);
					_value = 0;
					if (_achievement != null) {
						_value = _achievement.CurrentValue;
						if (_value < _achievement.MaxValue) {
							ManagerSave.Flags.SendAchievement(ManagerInfo.Achi_Battle_Win, _value + 1);
						}
					}
					else {
						ManagerSave.Flags.SendAchievement(ManagerInfo.Achi_Battle_Win, _value + 1);
					}
				});
			}
			else {
				_achievement = ManagerSave.Flags.GetAchievement(ManagerInfo.Achi_Battle_Win);
				_value = 0;
				if (_achievement != null) {
					_value = _achievement.CurrentValue;
					if (_value < _achievement.MaxValue) {
						ManagerSave.Flags.SendAchievement(ManagerInfo.Achi_Battle_Win, _value + 1);
					}
				}
				else {
					ManagerSave.Flags.SendAchievement(ManagerInfo.Achi_Battle_Win, _value + 1);
				}
			}
		});
	}

	public void ChangePosition(E_BattlePosition _pos) {
		StartCoroutine(_ChangePosition(_pos));
	}

	/// <summary>
	/// Waits while _lateChangePos stays set, then kills the named DOTween tweens. Each character i
	/// moves to slot _pos + i, wrapped once past 5, so _pos 2 sends characters 0..5 to slots
	/// 2,3,4,5,0,1 over 0.8 s.
	/// </summary>
	IEnumerator _ChangePosition(E_BattlePosition _pos) {
		IsMoving = true;
		_lateChangePos = IsAnyEnemyAttacking();
		while (_lateChangePos) {
			yield return new WaitForSeconds(0.2f);
		}
		foreach (string _str in _tweenName) {
			DG.Tweening.DOTween.Kill(_str);
		}
		for (int i = 0; i < PlayerSide.Characters.Length; i++) {
			int _posIndex = (int)_pos + i > 5 ? (int)_pos + i - 6 : (int)_pos + i;
			int _charIndex = i;
			Tween _tween = DOTween.To(() => { return PlayerSide.Characters[_charIndex].position; },
				x => { PlayerSide.Characters[_charIndex].position = x; },
				PlayerSide._charPositions[_posIndex].position, 0.8f).Pause();
			// Only the last character's tween rebuilds the grid through SetFightInfo when it
			// completes. A character that is mid-attack gets a paused tween stored in SavedTween
			// under its BattleCharID, replacing any older one, so it moves only when that tween is
			// played later.
			if (i == PlayerSide.Characters.Length - 1) {
				_tween.OnComplete(() => { SetFightInfo(_pos); });
			}
			if (PlayerSide.FightChars[i].isAttacking == false)
				_tween.Play();
			else {
				string _id = PlayerSide.FightChars[i].BattleCharID.ToString();
				if (!SavedTween.ContainsKey(_id)) {
					SavedTween.Add(_id, _tween);
				}
				else {
					SavedTween[_id] = _tween;
				}
			}
		}
		yield return 0;
	}

	public void ResetFightInfo(E_BattlePosition _pos) {
		SetFightInfo(_pos);
	}

	/// <summary>
	/// Polls every 0.2 s until the last character stops attacking, then rebuilds the grid.
	/// </summary>
	IEnumerator LateSetFightInfo(E_BattlePosition _pos) {
		while (PlayerSide.FightChars[PlayerSide.Characters.Length - 1].isAttacking) {
			yield return new WaitForSeconds(0.2f);
		}
		SetFightInfo(_pos);
	}

	void SetFightInfo(E_BattlePosition _pos) {
		// Slot i takes the character computed below, which inverts the mapping in _ChangePosition;
		// for _pos 2, slots 0..5 take characters 4,5,0,1,2,3. Slots 0..2 fill the front row at
		// indices 0..2, and slots 3,4,5 fill the back row at indices 2,1,0, so the back row runs
		// in reverse.
		BattlePosInfo.InitPlayers();
		for (int i = 0; i < 6; i++) {
			int _posID = (int)_pos - i;
			if (_posID != 0) {
				_posID = Mathf.Abs(_posID - 6);
			}
			if (_posID > 5) {
				_posID -= 6;
			}
			E_BattlePosHorinzontal _poshor = E_BattlePosHorinzontal.Front;
			E_BattlePosVertical _posver = E_BattlePosVertical.Up;
			int _index = i;
			if (i > 2) {
				_poshor = E_BattlePosHorinzontal.Back;
				if (i == 3) _index--;
				if (i == 4) _index -= 3;
				if (i == 5) _index -= 5;
			}
			// The grid's second index doubles as the vertical row and is cast directly to
			// E_BattlePosVertical.
			_posver = (E_BattlePosVertical)_index;
			BattlePosInfo.Players[(int)_poshor, _index] = PlayerSide.FightChars[_posID];
			PlayerSide.FightChars[_posID].SetBattleStatus(_poshor, _posver);
		}
		// Clears the IsMoving flag that _ChangePosition set.
		IsMoving = false;
	}

	public bool IsAnyEnemyAttacking() {
		// For Enemies the first dimension runs to Length / 2 and the second over Rank (2), the
		// transpose of the loops over Players.
		for (int i = 0; i < BattlePosInfo.Enemies.Length / BattlePosInfo.Enemies.Rank; i++) {
			for (int j = 0; j < BattlePosInfo.Enemies.Rank; j++) {
				if (BattlePosInfo.Enemies[i, j].isAttacking)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// check for player is all dead or enemy is all dead
	/// </summary>
	public bool IsAnyCharAlive(E_Side _side) {
		// Returns as soon as one slot holds a living, non-empty character. _flag is never set, so
		// reaching the end yields false, including for any unlisted side.
		bool _flag = false;
		switch (_side) {
			case E_Side.Player:
				for (int i = 0; i < BattlePosInfo.Players.Rank; i++) {
					for (int j = 0; j < BattlePosInfo.Players.Length / BattlePosInfo.Players.Rank; j++) {
						if (!BattlePosInfo.Players[i, j].isDead && !BattlePosInfo.Players[i, j].IsEmpty) {
							return true;
						}
					}
				}
				break;
			case E_Side.Enemy:
				for (int i = 0; i < BattlePosInfo.Enemies.Length / BattlePosInfo.Enemies.Rank; i++) {
					for (int j = 0; j < BattlePosInfo.Enemies.Rank; j++) {
						if (!BattlePosInfo.Enemies[i, j].isDead && !BattlePosInfo.Enemies[i, j].IsEmpty) {
							return true;
						}
					}
				}
				break;
		}
		return _flag;
	}

	/// <summary>
	/// check if this battle all waves has completed
	/// </summary>
	/// <returns></returns>
	public bool IsLastWave() {
		// True on the last wave and beyond, since the comparison is >=.
		bool _flag = false;
		_flag = (BattleInfo.CurWave >= BattleInfo.TotalWave);
		return _flag;
	}

	public void WinCharacter() {
		// Dead characters are skipped; survivors play the win animation and hide their equipment
		// picture.
		foreach (FightCharacter _char in PlayerSide.FightChars) {
			if (_char.isDead)
				continue;
			_char.SKAnim.PlayAnim(ManagerInfo.Animation(E_Anim.Win), 1f);
			_char.ShowEquipPic(false);
		}
	}

	public void SetTargetLock(FightCharacter _fc) {
		FightCharacter _target;
		// Picking the already locked target clears the lock, and picking any other character moves
		// the lock to it. The target HUD shows only while a lock exists.
		if (IsLockTarget(out _target)) {
			if (_target.Equals(_fc))
				_CurTargetLock = null;
			else
				_CurTargetLock = _fc.transform;
		}
		else {
			_CurTargetLock = _fc.transform;
		}
		ShowTargetHUD(_CurTargetLock != null ? true : false);
	}

	public bool IsLockTarget(out FightCharacter _fc) {
		// Resolves the locked transform back to its FightCharacter; _fc is null whenever no lock
		// is set.
		bool _lockFlag = false;
		_lockFlag = _CurTargetLock != null;
		if (_lockFlag) {
			_fc = _CurTargetLock.GetComponent<FightCharacter>();
		}
		else {
			_fc = null;
		}
		return _lockFlag;
	}

	public void IsAttacking(string _name, bool _attacking) {
		// Keeps _attackingList free of duplicates: true adds the name once, and false removes it.
		bool _check = true;
		if (!_attacking)
			_attackingList.Remove(_name);
		else if (_attacking == _check) {
			if (!_attackingList.Contains(_name))
				_attackingList.Add(_name);
		}
	}

	public FightCharacter AttackTarget(FightCharacter _fc) {
		FightCharacter _targetFc = null;

		// A player's locked target overrides both AIs, while enemies ignore the lock. Otherwise
		// the mode AI runs first and the basic AI only when it returns null; null comes back if
		// both find nothing.
		switch (_fc.Side) {
		case E_Side.Player:
			FightCharacter _fChar = null;
			if (IsLockTarget(out _fChar)) {
				return _fChar;
			}
			_targetFc = _ModeAI(_fc);
			if (_targetFc == null)
				_targetFc = _BasicAI(_fc);
			break;
		case E_Side.Enemy:
			_targetFc = _ModeAI(_fc);
			if (_targetFc == null)
				_targetFc = _BasicAI(_fc);
			break;
		}
		return _targetFc;
	}

	/// <summary>
	/// set all characters as default, follow automatically
	/// </summary>
	private FightCharacter _BasicAI(FightCharacter _fc) {
		// Picks the first living, non-empty opponent in an order set by the attacker's row. Player
		// attackers scan Enemies' first index: Up from 0 onward, Mid 1, 0 then 2, Down 2, 1, 0.
		// Enemy attackers scan Players' second index: Up 0, 1, 2, Mid 1, 2 then 0, Down 2 then 0,
		// 1. Null means every scanned slot is dead or empty.
		FightCharacter _targetFc = null;
		switch (_fc.Side) {
		case E_Side.Player:
			switch (_fc._posVer) {
				case E_BattlePosVertical.Up:
					for (int i = 0; i < BattlePosInfo.Enemies.Length / BattlePosInfo.Enemies.Rank; i++) {
						for (int j = 0; j < BattlePosInfo.Enemies.Rank; j++) {
							if (!BattlePosInfo.Enemies[i, j].isDead && !BattlePosInfo.Enemies[i, j].IsEmpty) {
								_targetFc = BattlePosInfo.Enemies[i, j];
								return _targetFc;
							}
						}
					}
					break;
				case E_BattlePosVertical.Mid:
					for (int i = 1; i >= 0; i--) {
						for (int j = 0; j < BattlePosInfo.Enemies.Rank; j++) {
							if (!BattlePosInfo.Enemies[i, j].isDead && !BattlePosInfo.Enemies[i, j].IsEmpty) {
								_targetFc = BattlePosInfo.Enemies[i, j];
								return _targetFc;
							}
						}
					}
					for (int j = 0; j < BattlePosInfo.Enemies.Rank; j++) {
						if (!BattlePosInfo.Enemies[2, j].isDead && !BattlePosInfo.Enemies[2, j].IsEmpty) {
							_targetFc = BattlePosInfo.Enemies[2, j];
							return _targetFc;
						}
					}
					break;
				case E_BattlePosVertical.Down:
					for (int i = 2; i >= 0; i--) {
						for (int j = 0; j < BattlePosInfo.Enemies.Rank; j++) {
							if (!BattlePosInfo.Enemies[i, j].isDead && !BattlePosInfo.Enemies[i, j].IsEmpty) {
								_targetFc = BattlePosInfo.Enemies[i, j];
								return _targetFc;
							}
						}
					}
					break;
			}
			break;
		case E_Side.Enemy:
			switch (_fc._posVer) {
				case E_BattlePosVertical.Up:
					for (int j = 0; j < BattlePosInfo.Players.Length / BattlePosInfo.Players.Rank; j++) {
						for (int i = 0; i < BattlePosInfo.Players.Rank; i++) {
							if (!BattlePosInfo.Players[i, j].isDead && !BattlePosInfo.Players[i, j].IsEmpty) {
								_targetFc = BattlePosInfo.Players[i, j];
								return _targetFc;
							}
						}
					}
					break;
				case E_BattlePosVertical.Mid:
					for (int j = 1; j < BattlePosInfo.Players.Length / BattlePosInfo.Players.Rank; j++) {
						for (int i = 0; i < BattlePosInfo.Players.Rank; i++) {
							if (!BattlePosInfo.Players[i, j].isDead && !BattlePosInfo.Players[i, j].IsEmpty) {
								_targetFc = BattlePosInfo.Players[i, j];
								return _targetFc;
							}
						}
					}
					for (int i = 0; i < BattlePosInfo.Players.Rank; i++) {
						if (!BattlePosInfo.Players[i, 0].isDead && !BattlePosInfo.Players[i, 0].IsEmpty) {
							_targetFc = BattlePosInfo.Players[i, 0];
							return _targetFc;
						}
					}
					break;
				case E_BattlePosVertical.Down:
					for (int i = 0; i < BattlePosInfo.Players.Rank; i++) {
						if (!BattlePosInfo.Players[i, 2].isDead && !BattlePosInfo.Players[i, 2].IsEmpty) {
							_targetFc = BattlePosInfo.Players[i, 2];
							return _targetFc;
						}
					}
					for (int j = 0; j < BattlePosInfo.Players.Length / BattlePosInfo.Players.Rank - 1; j++) {
						for (int i = 0; i < BattlePosInfo.Players.Rank; i++) {
							if (!BattlePosInfo.Players[i, j].isDead && !BattlePosInfo.Players[i, j].IsEmpty) {
								_targetFc = BattlePosInfo.Players[i, j];
								return _targetFc;
							}
						}
					}
					break;
			}
			break;
		}
		return _targetFc;
	}
	#endregion
	#endregion
}
