/*
 * Sends the game's server requests for player data, flags, friends, buffs and toys, all through
 * the baseConnect component that Init stores. The older methods pass a JSONObject to JsonConnect
 * with an E_ConnectKind and E_ConnectChoose pair, log the reply with ManagerInfo.BuhoLog and hand
 * the raw JSONObject back. The newer methods serialize a typed request with JsonSerializer and
 * post it to a path string through JsonConnectNew. They then deserialize a typed response, write
 * its values into ManagerSave.Player and refresh any open panels before reporting success or
 * failure through a bool callback. Init must run before any request, because every method uses the
 * static serverConnect.
 */
using UnityEngine;
using System;
using Obrivel;
using Obrivel.Singleton;
using UGui;
using ZalviMex.NetworkData;
using SimpleJson;
using Util;

//各家連線managet
public class ConnectInfo : MonoBehaviour
{
	/// <summary>
	/// Static, so every ConnectInfo instance shares it, and the instance that ran Init last decides
	/// which component they all send through; it stays null until Init runs.
	/// </summary>
	static baseConnect serverConnect;
	public ConnectInfo()
	{

	}

	public void Init()
	{
		// GetComponent returns null when the GameObject has no baseConnect, and every later
		// request would then fail on this field.
		serverConnect = gameObject.GetComponent<baseConnect>();
	}

    /// <summary>
    /// Posts the tutorial flags held in ManagerSave.Player to revision/teaching and reports true or
    /// false to the optional callback; the response body is never read and no local state changes.
    /// </summary>
    public void RequestSaveTutorial(Action<bool> inCallback)
    {
        RequestSaveTutorial request = new RequestSaveTutorial()
        {
            main = ManagerSave.Player.TutorialData.TutorialFlags
        };
        JsonObject requestJson = JsonSerializer.s_JsonSerializer.SerializeToJson(request);

        serverConnect.JsonConnectNew("revision/teaching", E_ConnectType.Post, requestJson, (inError, inResultJson) =>
        {
            // A null error object counts as success; only an error whose IsError is set reports
            // false.
            if(inError != null && inError.IsError)
            {
                if (null != inCallback)
                {
                    inCallback(false);
                }
                return;
            }


            if (null != inCallback)
            {
                inCallback(true);
            }
        }, true);
    }

	//Player info
	public void DoGetPlayerInfo(JSONObject _json, Action<JSONObject> _callback)
	{
		// The fetchers below share this shape: a GET for one E_ConnectChoose, the reply logged
		// under that enum's name, then passed unchanged to _callback, which is called without a
		// null check.
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_PlayierInfo, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_PlayierInfo.ToString(), _value);

			_callback(_value);
		}, true);
	}
	//Characters(Heros)
	public void DoGetCharacters(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Characters, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Characters.ToString(), _value);

			_callback(_value);
		}, true);
	}
	//Equips
	public void DoGetEquips(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Equips, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Equips.ToString(), _value);

			_callback(_value);
		}, true);
	}
	//Items
	public void DoGetItems(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Items, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Items.ToString(), _value);

			_callback(_value);
		}, true);
	}
	//Materials
	public void DoGetMaterials(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Materials, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Materials.ToString(), _value);

			_callback(_value);
		}, true);
	}

	//Teams
	public void DoGetTeams(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Teams, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Teams.ToString(), _value);

			_callback(_value);
		}, true);
	}

	//Use Items
	public void DoGetUseItems(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_UseItems, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_UseItems.ToString(), _value);

			_callback(_value);
		}, true);
	}

	//Mails
	public void DoGetMails(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Mails, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Mails.ToString(), _value);

			_callback(_value);
		}, true);
	}

	//Servertime
	public void DoGetServerTime(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Servertime, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Servertime.ToString(), _value);

			_callback(_value);
		}, true);
	}

	//Skilltree(Resume)
	public void DoGetSkillTree(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Skilltree, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Skilltree.ToString(), _value);
			_callback(_value);
		}, true);
	}

	//確認地瓜
	public void DoCheckBiscuit(JSONObject _json, Action<JSONObject> _callback)
	{
		// Same as the fetchers above, except that the last JsonConnect argument is false instead
		// of true.
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_CheckBiscuit, E_ConnectType.Get, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_CheckBiscuit.ToString(), _value);
			_callback(_value);
		}, false);
	}

	//確認活動資訊
	public void GetEventLotteryAmount(Action<JSONObject> _callback)
	{
		// The request takes no caller parameters, so an empty JSONObject is sent as the body.
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_CheckLotteryAmount, E_ConnectType.Get, new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_CheckLotteryAmount.ToString(), _value);

			_callback(_value);
		}, true);
	}

	public void GetMakerMix(Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_MakerMix, E_ConnectType.Get, 
			new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_MakerMix.ToString(), _value);

			_callback(_value);
		}, true);
	}

	//朋友資訊
	public void GetFriend(FriendInfoPanel.eFriendInfoPage type, Action<JSONObject> _callback)
	{
		JSONObject tmp_json = new JSONObject();
		// Turns the page into the action code sent to the server: MyFriend sends 0, NoticeFriend 1
		// and SearchFriend 2. Any other page value adds no action field, so an empty object is
		// sent.
		switch(type)
		{
		case FriendInfoPanel.eFriendInfoPage.MyFriend:
			tmp_json.AddField("action", 0);
			break;
		case FriendInfoPanel.eFriendInfoPage.SearchFriend:
			tmp_json.AddField("action", 2);
			break;
		case FriendInfoPanel.eFriendInfoPage.NoticeFriend:
			tmp_json.AddField("action", 1);
			break;
		}

		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Friends, E_ConnectType.Get,
									tmp_json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Friends.ToString(), _value);

			_callback(_value);
		}, true);
	}

	/// <summary>
	/// GetAllFlags and each GetFlags method below fetch one flag set with an empty body and forward
	/// the logged reply.
	/// </summary>
	public void GetAllFlags(Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_AllFlags, E_ConnectType.Get,
			new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_AllFlags.ToString(), _value);

			_callback(_value);
		}, true);
	}
	public void GetFlagsEvent(Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_FlagEvent, E_ConnectType.Get,
			new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_FlagEvent.ToString(), _value);

			_callback(_value);
		}, true);
	}
	public void GetFlagsBattle(Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_FlagBattle, E_ConnectType.Get,
			new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_FlagBattle.ToString(), _value);

			_callback(_value);
		}, true);
	}
	public void GetFlagsAchievement(Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Flags_Achievement, E_ConnectType.Get,
			new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Flags_Achievement.ToString(), _value);

			_callback(_value);
		}, true);
	}
	public void GetFlagsMission(Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Flags_Mission, E_ConnectType.Get,
			new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Flags_Mission.ToString(), _value);

			_callback(_value);
		}, true);
	}
	public void GetFlagsAlbum(Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Flags_Album, E_ConnectType.Get,
			new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Flags_Album.ToString(), _value);

			_callback(_value);
		}, true);
	}
	public void GetFlagsMixTable(Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_Flags_MixTable, E_ConnectType.Get,
			new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_Flags_MixTable.ToString(), _value);

			_callback(_value);
		}, true);
	}
	/// <summary>
	/// Like DoCheckBiscuit, this passes false as the last JsonConnect argument.
	/// </summary>
	public void DoCheckNotifyTips( Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Info, E_ConnectChoose.Info_NotifyTips, E_ConnectType.Get, new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Info_NotifyTips.ToString(), _value);
			_callback(_value);
		}, false);
	}

    #region =======================Buff=========================

    /// <summary>
    /// Asks the server to settle a buff reward. On success, the buff named in the response is
    /// removed from the saved player and any returned reward is applied before the callback
    /// receives true.
    /// </summary>
    public void ReqeustBuffReward(E_BuffReceive inReceive, BuffData inBuff, unitCharacter inCharacter, bool inFinishNow, 
                                    Action<bool,ResponseBuffReward> inCallback)
    {
        // flag is 1 when inFinishNow is set and 0 otherwise, action is the E_BuffReceive value,
        // character_id falls back to 0 when no character is given, and buff_type comes from the
        // buff's EffectKind.
        RequestBuffReward request = new RequestBuffReward()
        {
            flag = inFinishNow ? 1: 0,
            action =(int) inReceive,
            character_id = inCharacter == null ? 0 : inCharacter.DataID,
            buff_type = (int)inBuff.Info.EffectKind
        };
        JsonObject requestJson = JsonSerializer.s_JsonSerializer.SerializeToJson(request);

        serverConnect.JsonConnectNew("buff/receiveBuffReward", E_ConnectType.Post, requestJson, (inError, inResultJson) =>
        {
            ResponseBuffReward result = JsonSerializer.s_JsonSerializer.Deserialize<ResponseBuffReward>(inResultJson);
            // CheckChanged runs on every response that parses, including one that is reported as
            // failed just below.
            if (result != null)
            {
                result.CheckChanged(inResultJson);
            }
            
            // A response that does not parse, or an error reply, reports false together with
            // whatever was parsed (possibly null), and the saved buffs stay as they were.
            if(result == null || inError.IsError)
            {
                if (null != inCallback)
                {
                    inCallback(false, result);
                }
                return;
            }
            
            // Removes the buff by the kind and type echoed in the response, not by inBuff, so
            // local state follows what the server settled.
            ManagerSave.Player.Buffs.Remove(result.buff_kind, result.buff_type);
            if (null != result.reward)
            {
                ManagerSave.Player.UpdateReward(result.reward, null);
            }

            if (null != inCallback)
            {
                inCallback( true, result);
            }
        }, true);
    }
    #endregion
    #region =======================Toy=========================

    /// <summary>
    /// Puts the given shop item into toy slot inPlaceId, or sends an empty id when inShopItem is
    /// null.
    /// </summary>
    public void RequestToyPlace(int inPlaceId, unitShopItem inShopItem, Action<bool, ResponseToyPlace> inCallback)
    {
        // The uuid is captured by the callback below and stored in the slot on success, so
        // clearing a slot records an empty string.
        string uuid = inShopItem == null? string.Empty : inShopItem.UUID;
        RequestToyPlace request = new RequestToyPlace
        {
            id = uuid,
            index = inPlaceId
        };
        JsonObject requestJson = JsonSerializer.s_JsonSerializer.SerializeToJson(request);

        serverConnect.JsonConnectNew("toy/setting", E_ConnectType.Post, requestJson, (inError, inResultJson) =>
        {
            ResponseToyPlace result = JsonSerializer.s_JsonSerializer.Deserialize<ResponseToyPlace>(inResultJson);

            if (result == null || inError.IsError)
            {
                if (null != inCallback)
                {
                    inCallback(false, result);
                }
                return;
            }

            // Both updates use result.index from the reply, not inPlaceId.
            ManagerSave.Player.Buffs.SetToyBuff(result.index, result.buff);
            ManagerSave.Player.InteractiveData.SetToySlot(result.index, uuid);

            if (null != inCallback)
            {
                inCallback(true, result);
            }
        }, true);
    }

    /// <summary>
    /// Wakes the toy in the placeholder's slot; a null placeholder returns at once and the callback
    /// is never called. On success, it stores the new buff and coin total, refreshes the
    /// InspectPanel counts if that panel is found, and logs a ToyRecharge analytics event with the
    /// toy's shop name and slot index.
    /// </summary>
    public void RequestToyActive(ToyPlaceHolder inPlaceHolder,Action<bool, ResponseToyActive> inCallback)
    {
        if(inPlaceHolder == null)
        {
            return;
        }

        RequestToyActive request = new RequestToyActive
        {
            index = inPlaceHolder.Index
        };
        JsonObject requestJson = JsonSerializer.s_JsonSerializer.SerializeToJson(request);

        serverConnect.JsonConnectNew("toy/wake", E_ConnectType.Post, requestJson, (inError, inResultJson) =>
        {
            ResponseToyActive result = JsonSerializer.s_JsonSerializer.Deserialize<ResponseToyActive>(inResultJson);

            if (result == null || inError.IsError)
            {
                if (null != inCallback)
                {
                    inCallback(false, result);
                }
                return;
            }

            ManagerSave.Player.Buffs.SetToyBuff(result.index, result.buff);
            // The coin balance is replaced by the server's total, not adjusted locally by a cost.
            ManagerSave.Player.PlayerCoin = result.coin;

            InspectPanel dockPanel = CanvasControl.Instance.FindPanel<InspectPanel>();
            if(dockPanel != null)
            {
                dockPanel.UpdateCount();
            }

            Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.ToyRecharge.ToString(),
                inPlaceHolder.ShopItem.Name, result.index);

            if (null != inCallback)
            {
                inCallback(true, result);
            }
        }, true);
    }

    /// <summary>
    /// Collects a toy's output from the placeholder's slot, sending flag 1 when inPayCollect is
    /// set. On success, it clears the slot's buff and syncs crystals. It then updates coins, feed
    /// count or award count according to result.type, plays that panel's effect from the toy icon
    /// and logs the gain.
    /// </summary>
    public void RequestToyCollect(ToyPlaceHolder inPlaceHolder,bool inPayCollect, Action<bool, ResponseToyCollect> inCallback)
    {
        RequestToyCollect request = new RequestToyCollect
        {
            index = inPlaceHolder.Index,
            flag =inPayCollect ? 1:0
        };
        JsonObject requestJson = JsonSerializer.s_JsonSerializer.SerializeToJson(request);

        serverConnect.JsonConnectNew("toy/receive", E_ConnectType.Post, requestJson, (inError, inResultJson) =>
        {
            ResponseToyCollect result = JsonSerializer.s_JsonSerializer.Deserialize<ResponseToyCollect>(inResultJson);

            if (result == null || inError.IsError)
            {
                if (null != inCallback)
                {
                    inCallback(false, result);
                }
                return;
            }

            Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.ToyCollect.ToString(),
                inPlaceHolder.ShopItem.Name, result.index);

            ManagerSave.Player.Buffs.SetToyBuff(result.index, null);
            // The difference has to be taken before the saved value is overwritten: with 100
            // crystals saved and 130 returned, CrystalDiff is 30 and the saved total becomes 130.
            result.CrystalDiff = result.crystal - ManagerSave.Player.PlayerCrystal;
            ManagerSave.Player.PlayerCrystal = result.crystal;

            InspectPanel inspectPanel = CanvasControl.Instance.FindPanel<InspectPanel>();
            DockPanel dockPanel = CanvasControl.Instance.FindPanel<DockPanel>();
            Vector3 position = inPlaceHolder.ToyStatus.ImageIcon.transform.position;

            // Type 1 updates coins, 2 the feed count and 3 the award count, each with the same
            // diff step (for example, 50 saved and 80 returned gives AmountDiff 30); the count
            // refresh is handed to Play as a callback instead of running here.
            switch (result.type)
            {
                case 1:
                    result.AmountDiff = result.amount - ManagerSave.Player.PlayerCoin;
                    ManagerSave.Player.PlayerCoin = result.amount;
                    inspectPanel.FocusEffectCoin.Play(position, ()=>inspectPanel.UpdateCount());
                    Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.GetToyCoin.ToString(),
                        inPlaceHolder.ShopItem.Name, result.AmountDiff);
                    break;
                case 2:
                    result.AmountDiff = result.amount - ManagerSave.Player.InteractiveData.FeedCount;
                    ManagerSave.Player.InteractiveData.FeedCount = result.amount;
                    dockPanel.FocusEffectFeed.Play(position, ()=>dockPanel.RefreshInteractive(true));
                    Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.GetToyFeed.ToString(),
                        inPlaceHolder.ShopItem.Name, result.AmountDiff);
                    break;
                case 3:
                    result.AmountDiff = result.amount - ManagerSave.Player.InteractiveData.AwardCount;
                    ManagerSave.Player.InteractiveData.AwardCount = result.amount;
                    dockPanel.FocusEffectAward.Play(position, () => dockPanel.RefreshInteractive(true));
                    Singleton<GoogleAnalyticsSingleton>.Instance.LogEvent(eTrackerEvent.Pet.ToString(), ePetAction.GetToyAward.ToString(),
                        inPlaceHolder.ShopItem.Name, result.AmountDiff);
                    break;
            }

            // Type 4 shows no floating number; every other type shows AmountDiff, which no switch
            // case sets for types other than 1, 2 and 3.
            if(result.type != 4)
            {
                inPlaceHolder.FloatText.ShowNumber(result.AmountDiff,result.type);
            }

            if (null != inCallback)
            {
                inCallback(true, result);
            }
        }, true);
    }

    #endregion
}
