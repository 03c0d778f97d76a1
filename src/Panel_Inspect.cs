/*
 * Shows the player header: name, leader icon, coins, crystals, and the biscuit count with a
 * countdown to the next recovery. The biscuit figure is the saved count plus rebackTimes, the
 * number of recovery intervals already elapsed since ManagerMain.GameMain.BiscuitTime. FixedUpdate
 * recomputes that figure until the projected count reaches the maximum. CheckBiscuit tests battle
 * costs against the same projected figure.
 */
using System;
using UnityEngine;

public class Panel_Inspect : MonoBehaviour
{
	private UILabel Biscuit;
	private UILabel Coin ;
	private UILabel Crystal;
	private UILabel PlayerName;
	private UILabel Timer;
	private UI2DSprite PlayerIcon;

	private TweenAlpha itsAlpha;

	// 正在計算餅乾時間
	private bool _regetting = false;
	private int rebackTimes = 0;

	private void Awake()
	{
		Init();
	}
	
	private void Init()
	{
		PlayerName = transform.FindChild("HeadMachine_Up").FindChild("Name").GetComponent<UILabel>();
		Biscuit = transform.FindChild("Power").FindChild("Num").GetComponent<UILabel>();
		Coin = transform.FindChild("Money").FindChild("Num").GetComponent<UILabel>();
		Crystal = transform.FindChild("Crystal").FindChild("Num").GetComponent<UILabel>();
		PlayerIcon = transform.FindChild("HeadMachine_Up").FindChild("Head").GetComponent<UI2DSprite>();
		Timer = transform.GetTypeInChildren<UILabel>("Timer");

		itsAlpha = GetComponent<TweenAlpha>();
	}

	public void ReSetInfo()
	{
		PlayerName.text = ManagerSave.Player.PlayerName;
		// Adds the locally counted recoveries so the label matches what UpdateTimer last computed.
		Biscuit.text = string.Format("{0}/{1}", ManagerSave.Player.PlayerBiscuit + rebackTimes, ManagerSave.Player.MixBiscuit);
		// N0 prints whole numbers with group separators for the current culture, e.g. 12345 as
		// "12,345".
		Coin.text = string.Format("{0:N0}", ManagerSave.Player.PlayerCoin);
		Crystal.text = string.Format("{0:N0}", ManagerSave.Player.PlayerCrystal);

		SetLeaderPic(ManagerSave.Player.PlayerSupporter);

		if (_regetting)
		{
			_regetting = false;
		}
	}

	private void FixedUpdate()
	{
		//如果已經回滿努力值了，就結束動作
		if (ManagerSave.Player.PlayerBiscuit + rebackTimes >= ManagerSave.Player.MixBiscuit)
		{
			// When full, only an empty timer is kept, and UpdateTimer is not called.
			if (!string.IsNullOrEmpty(Timer.text))
				Timer.text = string.Empty;
			return;
		}
		
		// While _regetting is true the countdown is not recomputed; ReSetInfo clears the flag.
		if (_regetting)
			return;

		UpdateTimer ();
	}

	private void UpdateTimer()
	{
		DateTime	_tempBiscuit = ManagerMain.GameMain.BiscuitTime;
		int			_exceptTimes = (ManagerSave.Player.MixBiscuit - ManagerSave.Player.PlayerBiscuit);

		if (_exceptTimes <= 0)
		{
			Timer.text = string.Empty;
			return;
		}

		TimeSpan	_biscuitTime = new TimeSpan();

		//為了計算回覆時間，用個變數累加存起來
		rebackTimes = 0;

		//如果回覆時間，小於戰鬥消耗時間，那就要累加到滿足為止
		for (int i = 0; i < _exceptTimes; i++)
		{
			// Each pass moves one recovery interval of BiscuitRecoveryTimer seconds past
			// BiscuitTime. For example, with a 300-second interval, BiscuitTime 10:00, now 10:12
			// and 5 missing: 10:05 and 10:10 have passed, giving rebackTimes 2, and 10:15 is in
			// the future, so the loop stops.
			_tempBiscuit = _tempBiscuit.AddSeconds(ManagerData.GameData.Parameter["BiscuitRecoveryTimer"]);

			//看現在時間，差距是多久
			_biscuitTime = _tempBiscuit - Util.DateTimeHelper.DateTimeNow;
			
			//還沒過預定時間
			if (_biscuitTime.TotalSeconds > 0)
				break;

			rebackTimes++;
			//如果已經達到時間了，那繼續看下一個時間點
		}

		Biscuit.text = string.Format("{0}/{1}", ManagerSave.Player.PlayerBiscuit + rebackTimes, ManagerSave.Player.MixBiscuit);

		// If every missing biscuit has already recovered, no countdown is shown.
		if (rebackTimes >= _exceptTimes)
		{
			Timer.text = string.Empty;
			return;
		}

		// The remaining span prints as hh:mm:ss, e.g. "00:03:00"; starting just after the first
		// colon and taking five characters keeps "03:00".
		string sbTimer = _biscuitTime.ToString();
		int idxColon = sbTimer.IndexOf(':') + 1;
		sbTimer = sbTimer.Substring(idxColon, 5);
		
		Timer.text = sbTimer;
	}

	public void Btn_biscuit()
	{
		ZalviMex.CostCrystalHelper.BuyBattery();
	}

	public void SetLeaderPic(int _dataID)
	{
		baseCharacter _tempPlayer = ManagerData.GameData.GetCharacter(_dataID);
		ManagerBundle.GameBundle.GetSpriteAsync(_tempPlayer.IconID, E_BundleKind.Icon_Characters, PlayerIcon, true);
	}
	
	public bool CheckBiscuit(int _battleCost)
	{
		bool result = false;
		
		// Passes when the saved count plus counted recoveries covers the cost, e.g. 3 stored plus
		// 2 recovered against a cost of 5.
		if (ManagerSave.Player.PlayerBiscuit + rebackTimes >= _battleCost)
			result = true;
		
		return result;
	}

	/// <summary>
	/// 設定淡入淡出動作
	/// </summary>
	/// <param name="bFade">If set to <c>true</c> b fade.</param>
	public void SetFade(bool bFade)
	{
		if (itsAlpha != null)
			itsAlpha.Play(bFade);
	}
}
