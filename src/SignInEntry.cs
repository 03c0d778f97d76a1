using System;
using System.Collections;
using UnityEngine;
using Util;
using JPush;
using UGui;

/// <summary>
/// 登录场景Entry
/// </summary>
public class SignInEntry : MonoBehaviour
{
	void Awake()
	{
		Input.multiTouchEnabled = false;
	}

	void Start()
	{
		FrameworkManager.Destroy ();

		Debug.Log ("Start init JPushBinding.");
		// Push registration runs after the framework is torn down on the sign-in scene.
		JPushBinding.initJPush("GameManager", "");
		string registrationId = JPushBinding.getRegistrationId();
		Debug.Log ("JPush------>registrationId: "+ registrationId);

		StartCoroutine(SignIn());
	}

	/// <summary>
	/// 登入: loads the tables, then signs in with the saved account, or with a new player when none is saved.
	/// </summary>
	IEnumerator SignIn()
	{
		// ManagerBundle's own loading: asset bundles, then ManagerData.ReadFile and TutorialTableData.Init.
		yield return ManagerBundle.GameBundle.StartCoroutine("DownloadAssetBundles");
		// LoadLInfo reads TeamIndex without a check, so it only runs once a login has been saved.
		if (PlayerPrefs.HasKey("LInfo"))
			ManagerMain.GameMain.LoadLInfo();

		ManagerConnect.Login.DoHelloWorld(_value =>
		{
			if (!CheckReply(E_ConnectChoose.Login_Hello.ToString(), _value))
				return;
			ManagerMain.GameMain.ServerTime = DateTimeHelper.ServerTime = DateTime.Parse(_value["server_time"].str);
			if (string.IsNullOrEmpty(ManagerMain.GameMain.PlayerID))
				CreatePlayer();
			else
				SignInPlayer(true);
		});
	}

	void CreatePlayer()
	{
		ManagerConnect.Login.DoCreateNewPlayer(new JSONObject(JSONObject.Type.OBJECT), _value =>
		{
			if (!CheckReply(E_ConnectChoose.Login_Create.ToString(), _value))
				return;
			ManagerMain.GameMain.PlayerID = _value["PlayerID"].str;
			ManagerMain.GameMain.Token = _value["Token"].str;
			SignInPlayer(false);
		});
	}

	/// <summary>
	/// Fills the player's state and flags from the server, saves the login and goes to the home screen.
	/// </summary>
	void SignInPlayer(bool _saved)
	{
		JSONObject _json = new JSONObject();
		_json.AddField("PlayerID", ManagerMain.GameMain.PlayerID);
		_json.AddField("Token", ManagerMain.GameMain.Token);
		ManagerConnect.Login.DoSignIn(_json, _value =>
		{
			// A saved account that the server refuses is replaced by a new player.
			if (_saved && !_value.IsNull && _value.GetStrValue("error", "code") != "0")
			{
				CreatePlayer();
				return;
			}
			if (!CheckReply(E_ConnectChoose.Login_Signin.ToString(), _value))
				return;

			// The Set methods append, so a sign-in after a return to this scene starts from an empty player.
			ManagerSave.Player.Init();
			ManagerSave.GameSave.SetPlayerInfo(_value);
			ManagerSave.GameSave.SetTeams(_value);
			ManagerSave.GameSave.SetCharacters(_value);
			ManagerSave.GameSave.SetEquips(_value);
			ManagerSave.GameSave.SetItems(_value);
			ManagerSave.GameSave.SetMaterials(_value);
			ManagerSave.GameSave.SetShopItems(_value);
			ManagerSave.GameSave.SetUseItem(_value);
			ManagerSave.GameSave.SetSkillTree(_value);
			ManagerSave.GameSave.SetMail(_value);
			ManagerSave.GameSave.SetMix(_value);
			ManagerMain.GameMain.SaveLInfo();

			ManagerConnect.Info.GetAllFlags(_flags =>
			{
				if (!CheckReply("Flags", _flags))
					return;
				ManagerSave.Flags.SetAllFlag(_flags);
				ManagerMain.IsReady = true;
				ManagerMain.GameMain.ChangeScene(E_Scene.MainGame);
			});
		});
	}

	/// <summary>
	/// The game's reply checks. A null reply (no connection) has no error code for ServerCallbackCheck, so its
	/// message, built by CallbackCheck from ManagerMain.ServerStatus/ServerMessage, is shown here.
	/// </summary>
	bool CheckReply(string _title, JSONObject _value)
	{
		if (!_value.IsNull)
			return ManagerInfo.ServerCallbackCheck(_title, _value);
		MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Warning, ManagerInfo.CallbackCheck(_title, _value)["message"].str);
		return false;
	}
}
