/*
 * Sends the revision-related requests to the server through the baseConnect component on the same
 * GameObject. Most methods take a JSONObject built by the caller, post it under
 * E_ConnectKind.Revision with a per-action E_ConnectChoose value, and pass the raw reply to the
 * caller's callback unchanged. RequestSaveTeamup instead serializes a typed request and posts it
 * to the "revision/teamup" path. On success it writes the returned teams into the saved player
 * data before reporting back. Init must run before any request, because every method reads the
 * static connection that Init sets.
 */
using UnityEngine;
using ZalviMex.NetworkData;
using SimpleJson;

public class ConnectRevision : MonoBehaviour
{
    /// <summary>
    /// Static, so every ConnectRevision instance shares the connection stored by the most recent
    /// Init call; it stays null until Init runs.
    /// </summary>
    private static baseConnect serverConnect;

    #region Resources

    // Resources
    public ConnectRevision()
    {

    }

    #endregion // Resources

    #region Public Methods

    // Public Methods
    public void Init()
    {
        // GetComponent returns null when no baseConnect is attached to this GameObject, and every
        // later request would then throw.
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

	public void DoRename(JSONObject _json, System.Action<JSONObject> _callback)
	{
		// The lambda only forwards the reply, so _callback must not be null when the reply
		// arrives; each Do method below follows the same pattern with its own E_ConnectChoose
		// value.
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_Rename, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}

	public void DoTeamup(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_Teamup, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}

    public void RequestSaveTeamup(TeamsData inNewTeamData, System.Action<bool, ResponseSaveTeamup> inCallback)
    {
        RequestSaveTeamup requestSaveTeamup = new RequestSaveTeamup()
        {
            teams = inNewTeamData,
        };

        // The request body comes from the typed request object rather than from a JSONObject
        // supplied by the caller.
        JsonObject jsonObject = Util.JsonSerializer.s_JsonSerializer.SerializeToJson(requestSaveTeamup);

        serverConnect.JsonConnectNew("revision/teamup", E_ConnectType.Post, jsonObject, (inError, inResultJson) =>
        {
            var result = Util.JsonSerializer.s_JsonSerializer.Deserialize<ResponseSaveTeamup>(inResultJson);
            // The reply is deserialized before the error flag is read; a null result and a
            // reported error both lead to a false, null callback.
            if (result == null || inError.IsError)
            {
                inCallback?.Invoke(false, null);
                return;
            }

            // A reply without teams leaves the saved teams untouched but still reports success.
            if (result.teams != null)
            {
                ManagerSave.Player.PlayerTeams = result.teams;
                // Runs only after the new teams are stored, so the reset applies to the replaced
                // list.
                ManagerSave.Player.ReSetTeamIndex();
            }

            inCallback?.Invoke(true, result);
        }, true);
    }

    public void DoEquip(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_Equip, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}

	public void DoUnEquip(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_UnEquip, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}

	public void DoUseItem(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_UseItem, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}

	public void DoAchievement(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_Achievement, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}

	public void DoSkillTree(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_Skilltree, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}

	public void DoReplyMission(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_ReplyMission, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}

	public void DoGetAchiGift(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_GetAchiGift, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}

	public void DoAlbum(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_Album, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}

	public void DoSupporter(JSONObject _json, System.Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Revision, E_ConnectChoose.Revision_Supporter, E_ConnectType.Post, _json, 
			(JSONObject _value) =>
			{
				_callback(_value);
			}, true
			);
	}
    #endregion // Public Methods
}
