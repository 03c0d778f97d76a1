using System;
using System.Collections.Generic;
using ZalviMex.NetworkData;
using Util;
using UGui;
using UnityEngine;
using UnityEngine.Events;

using SimpleJson;

/// <summary>
/// 影射伺服器Data到Local端
/// </summary>
public class ManagerSave : MonoBehaviour
{
	/// <summary>
	/// The single player record that every method here writes into. Being static, it outlives any
	/// one component instance and is shared with all callers of Player.
	/// </summary>
	static unitPlayer playerSave = new unitPlayer();
	/// <summary>
	/// Reachable only through Flags; no method in this class changes it.
	/// </summary>
	static unitFlags flags = new unitFlags();
	
	/// <summary>
	/// Assigned in Awake, so if more than one instance exists, the last one to wake is the one
	/// used.
	/// </summary>
	public static ManagerSave GameSave;
	public static bool IsReady = false;

	/// <summary>
	///	玩家的資料全在這邊
	/// </summary>
	public static unitPlayer Player
	{
		// Returns the shared reference itself, so callers change the live record directly rather
		// than a copy.
		get	{	return playerSave;	}
	}

	public static unitFlags Flags
	{
		get { return flags; }
	}

	void Awake()
	{
		// Registered in Awake so that GameSave is set before any Start method or server callback
		// can use it.
		GameSave = this;
	}

	void Start()
	{
		// Init runs on the static record, so a second instance's Start runs it again on the same
		// object.
		playerSave.Init();
	}

	/// <summary>
	/// 儲存玩家的JSONObject
	/// </summary>
	private JSONObject playerJson = new JSONObject();
	/// <summary>
	/// A plain get/set over playerJson; assigning replaces the stored reference.
	/// </summary>
	public JSONObject PlayerJosn
	{
		get { return playerJson; }
		set { playerJson = value; }
	}


	//---------------------------------------------------------------
	// 這邊是資料的呈現
	//---------------------------------------------------------------

    /// <summary>
    /// 重新取得玩家資料
    /// </summary>
	public void ReSetPlayer()
	{
		//訪問Scene，綁定回傳函數；接收到Server Json回復，調ManagerSave的SetPlayerInfo另存一份
		JSONObject json = new JSONObject();
        // Sends an empty request object. The lambda runs later, when the server replies: it
        // validates the reply, copies it into the record and then refreshes the inspect panel.
        ManagerConnect.Info.DoGetPlayerInfo(json, delegate (JSONObject _value) 
		{
			String szParam = "GetPlayerInfo";
			// A reply that fails the check returns before any state is changed, so the panel is
			// not refreshed either.
			if (!ManagerInfo.ServerCallbackCheck(szParam, _value))
			{
				return;
			}

            // Goes through the static GameSave rather than this. With one instance both are the
            // same object.
            ManagerSave.GameSave.SetPlayerInfo(_value); // 將整個PlayerInfo json post 進去      

			//訪問Scene，抄襲別人的DoGetPlayerInfo，然後把自己找出來，重設自己
			InspectPanel panel = CanvasControl.Instance.FindPanel<InspectPanel>();
			// The panel may not be open. A null result simply means there is nothing to redraw.
			if (panel != null)
			{
				panel.Refresh(true);
            }
        });

	}


    /// <summary>
    /// 應該是第一次的ReSetPlayer()
    /// </summary>
    /// <param name="_json"></param>
	public void SetPlayerInfo(JSONObject _json)
	{
        #region Data
        // Every field comes from the "playerinfo" node and is assigned in order. If a date string
        // fails to parse, DateTime.Parse throws, so fields assigned earlier in this method keep
        // their new values and later ones keep their old values.
        playerSave.PlayerName = _json["playerinfo"]["player_name"].str;
        playerSave.PlayerCoin = _json["playerinfo"]["player_coin"].IntNum;
        playerSave.PlayerCrystal = _json["playerinfo"]["player_crystal"].IntNum;
        playerSave.PlayerBiscuit = _json["playerinfo"]["player_biscuit"].IntNum;
        playerSave.PlayerCreative = _json["playerinfo"]["player_creative_points"].IntNum;
        // DateTime.Parse reads the string using the current culture's date rules.
        playerSave.PlayerBiscuitTime = DateTime.Parse(_json["playerinfo"]["player_biscuit_time"].str);
        // The force-update flag is raised on every full refresh, before the new lottery time is
        // stored.
        playerSave.EventLotteryForceUpdate = true;
        // Unlike the dates parsed above, this value is read as a string through GetStrValue and
        // converted with MsToDateTime.
        playerSave.EventLotteryTime = _json.GetStrValue("playerinfo", "player_eventlotteryscleartime").MsToDateTime();
        playerSave.CountCharacter = _json["playerinfo"]["player_charactercount"].IntNum;
        playerSave.CountEquip = _json["playerinfo"]["player_equipcount"].IntNum;
        playerSave.CountItem = _json["playerinfo"]["player_itemcount"].IntNum;
        playerSave.CountMaterial = _json["playerinfo"]["player_materialcount"].IntNum;
        playerSave.CountFriend = _json["playerinfo"]["player_friendcount"].IntNum;


        //--------------------------------------------------
        //--- Daily prizes
        playerSave.DailyTableID = _json["playerinfo"]["player_getdayilyid"].IntNum;  // 29                         
        // The daily-prize table ID, index and date come from three separate fields and are stored
        // independently.
        playerSave.DailyIndex = _json["playerinfo"]["player_getdayilynum"].IntNum;  //1
        playerSave.DailyDate = DateTime.Parse(_json["playerinfo"]["player_getdayilytime"].str);  // 1390-01-15 10:07:05

        //--------------------------------------------------
        // Interactive character
        playerSave.InteractiveData.SetData(_json);

        //--------------------------------------------------
        // Tutorial flag
        playerSave.TutorialData.TutorialFlags = _json.GetIntValue("playerinfo", "player_teaching_main");

        //--------------------------------------------------
        // Buffs
        playerSave.Buffs.SetData(_json);

        // Player Friends
        playerSave.PlayerFriendsDelRefTime = _json["playerinfo"]["player_friend_time"].str;
        playerSave.PlayerFriendsGiftRefTime = _json["playerinfo"]["player_friend_give_time"].str;
        // Reads the same player_friendcount field as CountFriend above, so after this call both
        // hold the same number.
        playerSave.PlayerFriendsExpansionCount = _json["playerinfo"]["player_friendcount"].IntNum;
        playerSave.PlayerFriendsDeleteCount = _json["playerinfo"]["player_friend_del_count"].IntNum;

        // cumulative login
        playerSave.TotalLoginDay = _json["playerinfo"]["player_getdayilydays"].IntNum;

        // Parsed like the other date fields. A bad string throws here, after everything above has
        // already been assigned.
        playerSave.MissionClearTime = DateTime.Parse(_json["playerinfo"]["player_missioncleartime"].str); //Data mission Update

        #endregion

        // Receives the whole reply, not the playerinfo node, so activity_battle_score is looked up
        // at the top level. Item supply info, in contrast, is read from inside playerinfo by the
        // next call.
        SetMyActivityRankingInfo(_json);

        #region Item supply
        // [Important] Parse item supply infos
        SetItemSupplyInfo(_json["playerinfo"]);
        #endregion
	}


	// 於更改名字時，執行set reName
	public void SetPlayerName(JSONObject _json)
	{
		// Changes only the name and reads it from the same playerinfo path that SetPlayerInfo
		// uses.
		playerSave.PlayerName = _json["playerinfo"]["player_name"].str;
    }

    /// <summary>
    /// 登入的時候會用到
    /// </summary>
    /// <param name="_json"></param>
	public void SetTeams(JSONObject _json)
	{
		try
		{
            // Converts the teams node into the serializer's own JSON type first, because
            // Deserialize takes that type and not a JSONObject.
            var jsonObj = Util.JsonHelper.JSONObjectToJsonObject(_json["teams"]);
			var teamsData = Util.JsonSerializer.s_JsonSerializer.Deserialize<ZalviMex.NetworkData.TeamsData>(jsonObj);
			// Assigned only after deserialization succeeds, so a failure inside the try leaves the
			// previous teams in place.
			playerSave.PlayerTeams = teamsData;
			// Runs after the new teams are stored, so the team index is reset against the new
			// data. If this call throws, the teams have already been replaced.
			playerSave.ReSetTeamIndex();
		}
		catch (Exception ex)
		{
			// Any exception is logged and swallowed. Callers are not told that the update failed.
			Debug.LogError("SetTeams Json Deserialize failed.\n" + ex);
		}
	}

    /// <summary>
    /// 登入的時候會用到
    /// </summary>
    /// <param name="_json"></param>
	public void SetCharacters(JSONObject _json)
	{
		unitCharacter temp;
		JSONObject data;
		// Appends every entry without clearing the list or checking for duplicates, so it expects
		// Characters to start empty. SetMail, SetMix and SetShopItems clear their lists first.
		for (int i = 0; i < _json["characters"].Count; i++)
		{
			data = _json["characters"][i];
            temp = new unitCharacter();
            temp.SetData(data);
            playerSave.Characters.Add(temp);
		}
	}

    /// <summary>
    /// 登入的時候會用到
    /// </summary>
    /// <param name="_json"></param>
	public void SetEquips(JSONObject _json)
	{
		// The object created here is replaced on the first pass of the loop; each equip gets its
		// own new instance.
		unitEquip temp = new unitEquip();
		for (int i = 0; i < _json["equips"].Count; i++)
		{
			temp = new unitEquip();

			// Equip_SetInfo runs first, so the server values assigned after it are the last ones
			// written. AllExp is filled here but not by AddEquip or AddEquips.
			temp.Equip_SetInfo(_json["equips"][i]["equip_id"].IntNum);
			temp.UUID = _json["equips"][i]["equip_uuid"].str;
			temp.CharacterID = _json["equips"][i]["equip_characterid"].IntNum;
			temp.Level = _json["equips"][i]["equip_level"].IntNum;
			temp.Exp = _json["equips"][i]["equip_exp"].IntNum;
			temp.AllExp = _json["equips"][i]["equip_allexp"].IntNum;

			playerSave.Equips.Add(temp);
		}
	}

    /// <summary>
    /// 登入的時候會用到
    /// </summary>
    /// <param name="_json"></param>
	public void SetItems(JSONObject _json)
	{
		// Appends without clearing or a UUID check, like SetEquips.
		unitItem temp = new unitItem();

		for (int i = 0; i < _json["items"].Count; i++)
		{
			temp = new unitItem();
			temp.Item_SetInfo(_json["items"][i]["item_id"].IntNum);
			temp.UUID = _json["items"][i]["item_uuid"].str;
			temp.OwnerCount = _json["items"][i]["item_count"].IntNum;

			playerSave.Items.Add(temp);
		}
	}


    /// <summary>
    /// 登入的時候會用到
    /// </summary>
    /// <param name="_json"></param>
	public void SetMaterials(JSONObject _json)
	{
		// Appends without clearing or a UUID check, like SetItems.
		unitMaterial temp = new unitMaterial();

		for (int i = 0; i < _json["materials"].Count; i++)
		{
			temp = new unitMaterial();
			temp.Material_SetInfo(_json["materials"][i]["material_id"].IntNum);
			temp.UUID = _json["materials"][i]["material_uuid"].str;
			temp.Count = _json["materials"][i]["material_count"].IntNum;

			playerSave.Materials.Add(temp);
		}
	}

    /// <summary>
    /// 登入的時候會用到
    /// </summary>
    /// <param name="_json"></param>
	public void SetShopItems(JSONObject _json)
	{
        // The list is cleared before the field check, so a reply without "shopitems" leaves the
        // list empty rather than holding old entries.
        playerSave.ShopItems.Clear();
		if(!_json.HasField("shopitems"))
		{
			return;
		}

		for (int i = 0; i < _json["shopitems"].Count; i++)
		{
			var item = new unitShopItem();
			item.SetInfo(_json["shopitems"][i]["shopitem_id"].IntNum);
			item.UUID = _json["shopitems"][i]["shopitem_uuid"].str;
			item.Count = _json["shopitems"][i]["shopitem_count"].IntNum;

			playerSave.ShopItems.Add(item);
		}
    }
    /// <summary>
    /// 登入的時候會用到
    /// </summary>
    /// <param name="_json"></param>
	public void SetUseItem(JSONObject _json)
	{
		// Writes by position into UsingItems instead of appending, so UsingItems must already have
		// at least as many slots as the array. A 0 becomes an empty string and any other ID
		// becomes its decimal text. Example: [0, 3012] gives slot 0 = "" and slot 1 = "3012".
		for(int i = 0; i < _json["useitems"].Count; ++i)
		{
			int itemID = _json["useitems"][i].IntNum;
			if (itemID == 0)
			{
				playerSave.UsingItems[i] = string.Empty;
				
			}
			else
			{
				playerSave.UsingItems[i] = itemID.ToString();
			}
		}

		// Cleared because the local slots now match what the server sent.
		playerSave.IsUsingItemDirty = false;
    }
    /// <summary>
    /// 登入的時候會用到
    /// </summary>
    /// <param name="_json"></param>
	public void SetSkillTree(JSONObject _json)
	{
		unitSkilltree skilltree;
		// Appends each skill tree without clearing or an ID check.
		for (int i = 0; i < _json["skilltree"].Count; ++i)
		{
			skilltree = new unitSkilltree();
			skilltree.SetInfo(_json["skilltree"][i]);

			playerSave.Skilltrees.Add(skilltree);
		}
	}

    /// <summary>
    /// 登入的時候會用到
    /// </summary>
    /// <param name="_json"></param>
	public void SetMail(JSONObject _json)
	{
		// Cleared first, so the mail list always matches exactly the array just received.
		playerSave.Mails.Clear();

		baseMail temp;

		for (int i = 0; i < _json["mails"].Count; i++)
		{
			temp = new baseMail();
			temp.Init(_json["mails"][i]);

			playerSave.Mails.Add(temp);
		}
	}

    /// <summary>
    /// 登入的時候會用到
    /// </summary>
    /// <param name="_json"></param>
	public void SetMix(JSONObject _json)
	{
		// Cleared first, so the mixes always match exactly the array just received.
		playerSave.Mixs.Clear();

		unitMix temp;

		for (int i = 0; i < _json["mixs"].Count; i++)
		{
			temp = new unitMix();
			temp.SetInfo(_json["mixs"][i]);

			playerSave.Mixs.Add(temp);
		}
	}

	
	//--新角通知
	public void AddCharacter(JSONObject _json)
	{
		// Expects "characters" to hold one object, not an array. It fills the fields one by one
		// instead of calling SetData, and it does not mark the character as new, unlike
		// AddCharacters.
		unitCharacter temp = new unitCharacter();
		JSONObject data = _json["characters"];

		temp.Character_SetInfo(data["character_id"].IntNum);
		temp.Level = data["character_level"].IntNum;
		temp.Exp = data["character_exp"].IntNum;
		temp.TotalExp = data["character_allexp"].IntNum;
		temp.EquipUUID = data["character_equip"].str;

		// A DataID that is already present is logged and dropped, so the list never gains a second
		// copy of the same character through this path.
		if (!playerSave.CheckCharacter(temp.DataID))
		{
			playerSave.Characters.Add(temp);
		}
		else
		{
			// The duplicate is only logged; the existing entry keeps its old values.
			ManagerInfo.BuhoLog("AddCharacters", "Character " + temp.DataID + " 重覆", ManagerInfo.LogType.Error);
		}
	}

	//--新角通知
	public void AddCharacters(JSONObject _json)
	{
		unitCharacter temp;
		JSONObject data;
		// Each entry that is not a duplicate is added and marked as new.
		for (int i = 0; i < _json["characters"].Count; i++)
		{
			data = _json["characters"][i];
			temp = new unitCharacter();
			temp.SetData(data);
			if (!playerSave.CheckCharacter(temp.DataID))
			{
				playerSave.Characters.Add(temp);
				playerSave.SetNewCharacter(temp.DataID);
			}
			else
			{
				ManagerInfo.BuhoLog("AddCharacters", "Character " + temp.DataID + " 重覆", ManagerInfo.LogType.Error);
			}

			// This save and the panel refresh run inside the loop, once per entry, duplicates
			// included.
			playerSave.SaveNewCharacter();
            
            // Looked up again on every pass; when the panel is closed, the refresh is skipped.
            InspectPanel panel = CanvasControl.Instance.FindPanel<InspectPanel>();
            if (panel != null)
            {
                panel.RefreshNewCharacter();
            }
		}
	}

	//--取得經驗值算升級
	public void AddCharactersExp(JSONObject _json, out int oldlevel, out int newlevel, out int oldexp, out int newexp)
	{
		// These defaults are what the caller gets when "characters_exp" is empty. With several
		// entries, the out values describe only the last one processed.
		oldlevel = 1;
		newlevel = 1;
		oldexp = 0;
		newexp = 0;

		unitCharacter temp;
		for (int i = 0; i < _json["characters_exp"].Count; i++)
		{
			// The stored character is changed in place. Each old value is captured just before it
			// is overwritten. Example: level 3→4 and exp 50→10 give oldlevel 3, newlevel 4, oldexp
			// 50 and newexp 10.
			temp = playerSave.FindCharacter(_json["characters_exp"][i]["character_id"].IntNum);
			oldlevel = temp.Level;
			temp.Level = _json["characters_exp"][i]["character_level"].IntNum;
			newlevel = temp.Level;
			oldexp = temp.Exp;
			temp.Exp = _json["characters_exp"][i]["character_exp"].IntNum;
			newexp = temp.Exp;
			temp.TotalExp = _json["characters_exp"][i]["character_allexp"].IntNum;
			temp.EquipUUID = _json["characters_exp"][i]["character_equip"].str;
		}
	}

	//--新裝通知
	public unitEquip AddEquip(JSONObject _json)
	{
		// Reads the equip fields straight from the top of _json, not from an array. Returns the
		// new equip, or null if its UUID is already present.
		unitEquip temp = new unitEquip();
		temp.Equip_SetInfo(_json["equip_id"].IntNum);
		temp.UUID = _json["equip_uuid"].str;
		temp.CharacterID = _json["equip_characterid"].IntNum;
		temp.Level = _json["equip_level"].IntNum;
		temp.Exp = _json["equip_exp"].IntNum;
		
		// A CharacterID of 0 means the equip is not worn, so no character is linked.
		if(temp.CharacterID != 0)
		{
			unitCharacter chr = playerSave.FindCharacter(temp.CharacterID);
			// A found character with DataID 0 is treated as not found and left unchanged.
			if(chr.DataID != 0)
			{
                chr.EquipUUID = temp.UUID;
			}
		}
		
		// The character link above is made before this duplicate check, so it is updated even when
		// the equip itself is rejected.
		if (!playerSave.CheckEquip(temp.UUID))
		{
			playerSave.Equips.Add(temp);
			return temp;
		}
		else
		{
			ManagerInfo.BuhoLog("AddEquip", "", ManagerInfo.LogType.Error);
		}
		return null;
	}

	//--新裝通知
	public void AddEquips(JSONObject _json)
	{
		// Unlike AddEquip, this also copies the HP, attack and defense force values. It has no
		// duplicate check, and it marks each equip as new.
		unitEquip temp = new unitEquip();
		for (int i = 0; i < _json["equips"].Count; i++)
		{
			temp = new unitEquip();
			temp.Equip_SetInfo(_json["equips"][i]["equip_id"].IntNum);
			temp.UUID = _json["equips"][i]["equip_uuid"].str;
			temp.CharacterID = _json["equips"][i]["equip_characterid"].IntNum;
			temp.HPForce = _json["equips"][i]["equip_hp_force"].IntNum;
			temp.AtkForce = _json["equips"][i]["equip_atk_force"].IntNum;
			temp.DefForce = _json["equips"][i]["equip_def_force"].IntNum;
			temp.Level = _json["equips"][i]["equip_level"].IntNum;
			temp.Exp = _json["equips"][i]["equip_exp"].IntNum;

			Player.SetNewEquip(temp.UUID);
			playerSave.Equips.Add(temp);
		}

		// The list of new equips is saved once, after the whole batch.
		Player.SaveNewEquips();
	}

    public void AddFinishedEquips(JSONObject _json)
    {
		unitEquip temp = new unitEquip();
        // The same steps as AddEquips, but the array is read from reward.equips.
        for (int i = 0; i < _json["reward"]["equips"].Count; i++)
        {
            temp = new unitEquip();
            temp.Equip_SetInfo(_json["reward"]["equips"][i]["equip_id"].IntNum);
            temp.UUID = _json["reward"]["equips"][i]["equip_uuid"].str;
            temp.CharacterID = _json["reward"]["equips"][i]["equip_characterid"].IntNum;
            temp.HPForce = _json["reward"]["equips"][i]["equip_hp_force"].IntNum;
            temp.AtkForce = _json["reward"]["equips"][i]["equip_atk_force"].IntNum;
            temp.DefForce = _json["reward"]["equips"][i]["equip_def_force"].IntNum;
            temp.Level = _json["reward"]["equips"][i]["equip_level"].IntNum;
            temp.Exp = _json["reward"]["equips"][i]["equip_exp"].IntNum;

            Player.SetNewEquip(temp.UUID);
            playerSave.Equips.Add(temp);
        }

        Player.SaveNewEquips();
    }

	//--新道具
	public void AddItem(JSONObject _json)
	{
		// Appends a single item with no UUID check and no new-item mark.
		unitItem temp = new unitItem();
		temp.Item_SetInfo(_json["item_id"].IntNum);
		temp.UUID = _json["item_uuid"].str;
		temp.OwnerCount = _json["item_count"].IntNum;

		playerSave.Items.Add(temp);
	}

	//--舊新道具
	public void AddItems(JSONObject _json)
	{
		// Adds or updates by UUID. For an existing item, the count is replaced, not added to: 5
		// held and 8 received gives 8. Both cases mark the UUID as new.
		unitItem temp;
		for (int i = 0; i < _json["items"].Count; i++)
		{
			temp = playerSave.FindItem(_json["items"][i]["item_uuid"].str);
			if (temp == null)
			{
				temp = new unitItem();
				temp.Item_SetInfo(_json["items"][i]["item_id"].IntNum);
				temp.UUID = _json["items"][i]["item_uuid"].str;
				temp.OwnerCount = _json["items"][i]["item_count"].IntNum;

				playerSave.Items.Add(temp);
			}
			else
            {
				temp.OwnerCount = _json["items"][i]["item_count"].IntNum;
			}
			Player.SetNewItem(temp.UUID);
		}
		// The list of new items is saved once, after the loop.
		Player.SaveNewItems();
	}

	/// <summary> Add new finished items </summary>
	public void AddFinishedItems(JSONObject _json)
	{
		unitItem temp;
		// The same add-or-update logic as AddItems, but the array is read from reward.items.
		for (int i = 0; i < _json["reward"]["items"].Count; i++)
		{
			temp = playerSave.FindItem(_json["reward"]["items"][i]["item_uuid"].str);
			if (temp == null)
			{
				temp = new unitItem();
				temp.Item_SetInfo(_json["reward"]["items"][i]["item_id"].IntNum);
				temp.UUID = _json["reward"]["items"][i]["item_uuid"].str;
				temp.OwnerCount = _json["reward"]["items"][i]["item_count"].IntNum;

				playerSave.Items.Add(temp);
			}
			else
			{
				temp.OwnerCount = _json["reward"]["items"][i]["item_count"].IntNum;
			}
			Player.SetNewItem(temp.UUID);
		}
		Player.SaveNewItems();
	}

	//--再補貨道具
	public void SupplyReloadItem(JSONObject inJson)
	{
		// Here inJson is the array itself, not an object that holds it. A null argument does
		// nothing.
		if (inJson == null)
        {
			return;
        }

		unitItem item = null;
		for (int i = 0; i < inJson.Count; ++i)
        {
			var uuid = inJson[i]["item_uuid"].str;
			var itemId = inJson[i]["item_id"].IntNum;
			var count = inJson[i]["item_count"].IntNum;

			// Adds or updates by UUID like AddItems, but without marking anything as new or saving
			// the new-item list.
			item = playerSave.FindItem(uuid);
			if (item == null)
            {
				item = new unitItem();

				item.Item_SetInfo(itemId);
				item.UUID = uuid;
				item.OwnerCount = count;

				playerSave.Items.Add(item);
			}
			else
            {
				item.OwnerCount = count;
			}
		}
    }

	//--新材料
	public void AddMaterial(JSONObject _json)
	{
		// Appends a single material with no UUID check and no new mark.
		unitMaterial temp = new unitMaterial();
		temp.Material_SetInfo(_json["material_id"].IntNum);
		temp.UUID = _json["material_uuid"].str;
		temp.Count = _json["material_count"].IntNum;

		playerSave.Materials.Add(temp);
	}

	//--舊材料
	public void AddMaterials(JSONObject _json)
	{
		unitMaterial temp;
		// Adds or updates by UUID. For an existing material, the count is replaced, and every
		// entry is marked as new.
		for (int i = 0; i < _json["materials"].Count; i++)
		{
			temp = playerSave.FindMaterial(_json["materials"][i]["material_uuid"].str);

			if(temp == null)
			{
				temp = new unitMaterial();
				temp.Material_SetInfo(_json["materials"][i]["material_id"].IntNum);
				temp.UUID = _json["materials"][i]["material_uuid"].str;
				temp.Count = _json["materials"][i]["material_count"].IntNum;

				playerSave.Materials.Add(temp);
			}
			else
			{
				temp.Count = _json["materials"][i]["material_count"].IntNum;
			}
			Player.SetNewMaterial(temp.UUID);
		}
		Player.SaveNewMaterials();
	}

    /// <summary>
    /// 當有新的式樣商店道具時
    /// </summary>
    /// <param name="_json"></param>
    public void AddShopItems(JSONObject _json)
	{
		// Unlike most handlers, a reply without the field is accepted and ignored.
		if (!_json.HasField("shopitems"))
		{
			return;
		}

		unitShopItem temp;
		// Adds or updates by UUID, marks each entry as new, then saves the new-shop-item list
		// once.
		for (int i = 0; i < _json["shopitems"].Count; i++)
		{
			temp = playerSave.FindShopItem(_json["shopitems"][i]["shopitem_uuid"].str);

			if (temp == null)
			{
				temp = new unitShopItem();
				temp.SetInfo(_json["shopitems"][i]["shopitem_id"].IntNum);
				temp.UUID = _json["shopitems"][i]["shopitem_uuid"].str;
				temp.Count = _json["shopitems"][i]["shopitem_count"].IntNum;

				playerSave.ShopItems.Add(temp);
			}
			else
			{
				temp.Count = _json["shopitems"][i]["shopitem_count"].IntNum;
			}
			Player.SetNewShopItem(temp.UUID);
		}
		Player.SaveNewShopItems();
	}


    /// <summary> Add new finished materials </summary>
	public void AddFinsihedMaterials(JSONObject _json)
	{
		unitMaterial temp;
		// The same add-or-update logic as AddMaterials, but the array is read from
		// reward.materials.
		for (int i = 0; i < _json["reward"]["materials"].Count; i++)
		{
			temp = playerSave.FindMaterial(_json["reward"]["materials"][i]["material_uuid"].str);

			if (temp == null)
			{
				temp = new unitMaterial();
				temp.Material_SetInfo(_json["reward"]["materials"][i]["material_id"].IntNum);
				temp.UUID = _json["reward"]["materials"][i]["material_uuid"].str;
				temp.Count = _json["reward"]["materials"][i]["material_count"].IntNum;

				playerSave.Materials.Add(temp);
			}
			else
			{
				temp.Count = _json["reward"]["materials"][i]["material_count"].IntNum;
			}
			Player.SetNewMaterial(temp.UUID);
		}
		Player.SaveNewMaterials();
	}
	
	//--減角色
	public void DecCharacter(int _dataID)
	{
	}

	//--減裝備
	public void DecEquip(string _uuid)
	{
		unitEquip temp = playerSave.FindEquip(_uuid);
		playerSave.Equips.Remove(temp);
	}

	//--減道具
	public void DecItem(string _uuid)
	{
		// The favorite entry is dropped before the item is removed, so FavoriteItems does not keep
		// the UUID of an item that is gone.
		unitItem temp = playerSave.FindItem(_uuid);

		// ref recipe
		if (playerSave.FavoriteItems.Contains(temp.UUID))
		{
			playerSave.RemoveFavoriteItem(temp.UUID);
        }

		playerSave.Items.Remove(temp);
	}

	public void DecItemByDataID(string _dataid)
	{
		// int.Parse throws FormatException on an empty or non-numeric string, so the argument must
		// hold a numeric data ID.
		int _dataID = int.Parse(_dataid);
		unitItem temp;

		temp = playerSave.FindItem(_dataID);
		// ref recipe
		if (playerSave.FavoriteItems.Contains(temp.UUID))
		{
			playerSave.RemoveFavoriteItem(temp.UUID);
        }

		playerSave.Items.Remove(temp);
	}

    public void DecItemByDataID(int inID)
    {
        // The only Dec* overload that checks for a missing item: it logs a warning and returns.
        unitItem temp = playerSave.FindItem(inID);
		if (temp == null)
        {
			UnityEngine.Debug.LogWarning("Remove item failed by given id: " + inID.ToString());
			return;
        }

        // ref recipe
        if (playerSave.FavoriteItems.Contains(temp.UUID))
        {
            playerSave.RemoveFavoriteItem(temp.UUID);
        }

        playerSave.Items.Remove(temp);
    }

    //--多重減道具
    public void DecItems(JSONObject _json)
	{
		// Reads the "materials" array but acts on Items. surplusNum is the count left after use: 0
		// removes the item and its favorite entry, and any other value replaces the count.
		// Example: surplusNum 2 on an item with 5 leaves 2. Unknown UUIDs are skipped.
		int _num;
		unitItem temp;
		for (int i = 0; i < _json["materials"].Count; i++)
		{
			_num = _json["materials"][i]["surplusNum"].IntNum;
			temp = playerSave.FindItem(_json["materials"][i]["uuid"].str);
			if(temp != null)
			{
				if(_num == 0)
				{
					//--不付費道具歸零從頭移除+(結晶物歸零也移除)
					if (playerSave.FavoriteItems.Contains(temp.UUID))
					{
						playerSave.RemoveFavoriteItem(temp.UUID);
                    }

					playerSave.Items.Remove(temp);
				}
				else
				{
					temp.OwnerCount = _json["materials"][i]["surplusNum"].IntNum;
				}
			}

		}
    }

    //--多重減道具
    public void FinishDecItems(JSONObject _json)
	{
		// The same rule as DecItems, applied to the "take" array.
		int _num;
		unitItem temp;
		for (int i = 0; i < _json["take"].Count; i++)
		{
			_num = _json["take"][i]["surplusNum"].IntNum;
			temp = playerSave.FindItem(_json["take"][i]["uuid"].str);
			if(temp != null)
			{
				if(_num == 0)
				{
					//--不付費道具歸零從頭移除+(結晶物歸零也移除)
					if (playerSave.FavoriteItems.Contains(temp.UUID))
					{
						playerSave.RemoveFavoriteItem(temp.UUID);
                    }

					playerSave.Items.Remove(temp);
				}
				else
				{
					temp.OwnerCount = _json["take"][i]["surplusNum"].IntNum;
				}
			}
		}
	}


	//--多重減材料
	public void DecMaterials(JSONObject _json)
	{
		// The same remaining-count rule as DecItems, applied to Materials, with no favorites to
		// clean up.
		int _num;
		unitMaterial temp;
		for (int i = 0; i < _json["materials"].Count; i++)
		{
			_num = _json["materials"][i]["surplusNum"].IntNum;
			temp = playerSave.FindMaterial(_json["materials"][i]["uuid"].str);
			if(temp != null)
			{
				if(_num == 0)
				{
					//--不付費道具歸零從頭移除+(結晶物歸零也移除)
					playerSave.Materials.Remove(temp);
				}
				else
				{
					temp.Count = _json["materials"][i]["surplusNum"].IntNum;
				}
			}
		}
    }

    //--多重減商店道具
    public void DecShopItems(JSONObject _json)
	{
		// A reply without the field is ignored. Otherwise, 0 remaining removes the shop item and
		// any other value sets its count.
		if (!_json.HasField("shopitems"))
		{
			return;
		}

		for(int i=0; i < _json["shopitems"].Count; ++i)
		{
			var num = _json["shopitems"][i]["surplusNum"].IntNum;
            var temp = playerSave.FindShopItem(_json["shopitems"][i]["uuid"].str);
			if (temp != null)
			{
				if (num == 0)
				{
					playerSave.ShopItems.Remove(temp);
				}
				else
				{
					temp.Count = _json["shopitems"][i]["surplusNum"].IntNum;
				}
			}
		}
	}

	/// <summary>
	/// The same rule as DecMaterials, applied to the "take" array.
	/// </summary>
	public void FinishDecMaterials(JSONObject _json)
	{
		int _num;
		unitMaterial temp;
		for (int i = 0; i < _json["take"].Count; i++)
		{
			_num = _json["take"][i]["surplusNum"].IntNum;
			temp = playerSave.FindMaterial(_json["take"][i]["uuid"].str);
			if (temp != null)
			{
				if (_num == 0)
				{
					//--不付費道具歸零從頭移除+(結晶物歸零也移除)
					playerSave.Materials.Remove(temp);
				}
				else
				{
					temp.Count = _json["take"][i]["surplusNum"].IntNum;
				}
			}
		}
    }

    public void DecMaterial(string _uuid)
	{
		// Removes whatever FindMaterial returns for the UUID, with no extra checks.
		unitMaterial temp = playerSave.FindMaterial(_uuid);
		playerSave.Materials.Remove(temp);
	}

	public void DecShopItem(string _uuid)
	{
		// Removes whatever FindShopItem returns for the UUID, with no extra checks.
		var temp = playerSave.FindShopItem(_uuid);
		playerSave.ShopItems.Remove(temp);
	}
    //--減郵件
    public void DecMail(string _uuid)
    {
		// Removes only when the mail found has a non-empty UUID; other results are left alone.
		baseMail temp = playerSave.FindMail(_uuid);
		if (!string.IsNullOrEmpty(temp.UUID))
		{
			playerSave.Mails.Remove(temp);
		}
    }
    public void DecMix(int _dataID)
	{
		// FindIndex returns -1 when no mix matches, so an unknown ID does nothing. Only the first
		// match is removed.
		int i = playerSave.Mixs.FindIndex(x => x.ID == _dataID);
		if (i >= 0)
		{
			playerSave.Mixs.RemoveAt(i);
		}
    }


	//--更改玩家資料
	public void UpdatePlayerInfo(JSONObject _json)
	{
		// Refreshes only currencies, the biscuit time and the counters. The name, creative points,
		// daily data and friend settings keep the values from SetPlayerInfo.
		playerSave.PlayerCoin = _json["playerinfo"]["player_coin"].IntNum;
		playerSave.PlayerCrystal = _json["playerinfo"]["player_crystal"].IntNum;
		playerSave.PlayerBiscuit = _json["playerinfo"]["player_biscuit"].IntNum;
		playerSave.PlayerBiscuitTime = DateTime.Parse(_json["playerinfo"]["player_biscuit_time"].str);

		playerSave.CountCharacter = _json["playerinfo"]["player_charactercount"].IntNum;
		playerSave.CountEquip = _json["playerinfo"]["player_equipcount"].IntNum;
		playerSave.CountItem = _json["playerinfo"]["player_itemcount"].IntNum;
		playerSave.CountMaterial = _json["playerinfo"]["player_materialcount"].IntNum;
		playerSave.CountFriend = _json["playerinfo"]["player_friendcount"].IntNum;
	}

	//--更改角色
	public void UpdateCharacter(JSONObject _json)
	{
		// A null reply, or one without characters, is logged and ignored.
		if (_json == null || !_json.HasField("characters"))
		{
			Debug.LogWarning("UpdateCharacter failed by given null data.");
			return;
		}

		unitCharacter temp;
		JSONObject data;
		
		for (int i = 0; i < _json["characters"].Count; i++)
		{
			data = _json["characters"][i];
			temp = new unitCharacter();
			// The fields below are written to the object that FindCharacter returns, so the stored
			// character is updated in place.
			temp = playerSave.FindCharacter(data["character_id"].IntNum);

			temp.Level = data["character_level"].IntNum;
			temp.Exp = data["character_exp"].IntNum;
			temp.TotalExp = data["character_allexp"].IntNum;
			temp.EquipUUID = data["character_equip"].str;
		}
	}


	//--更改裝備
	public void UpdateEquip(JSONObject _json)
	{
		unitEquip temp = new unitEquip();

		// Only the level and exp of the stored equip are updated.
		temp = playerSave.FindEquip(_json["equip_uuid"].str);
		temp.Level = _json["equip_level"].IntNum;
		temp.Exp = _json["equip_exp"].IntNum;
	}


	//--更改道具
	public void UpdateItem(JSONObject _json)
	{
		unitItem temp;
		for (int i = 0; i < _json["items"].Count; i++)
		{
			temp = new unitItem();
			// Only overwrites counts. This overload never adds or removes items.
			temp = playerSave.FindItem(_json["items"][i]["item_uuid"].str);

			temp.OwnerCount = _json["items"][i]["item_count"].IntNum;
		}
	}

	//--更改道具
	public void UpdateItem(string _uuid, int _count)
	{
		unitItem temp = new unitItem();
		// Sets the count as given. A count of 0 is stored, not treated as removal.
		temp = playerSave.FindItem(_uuid);

		temp.OwnerCount = _count;
	}

	//--更改道具
	public void UpdateItem(int _dataID, int _count)
	{
		unitItem temp = new unitItem();
		// Found by data ID. Any nonzero count, negative included, is stored; only exactly 0
		// removes the item and its favorite entry.
		temp = playerSave.FindItem(_dataID);

		//--小於要歸0則消除, 用這個NewItem就可以消除選取框
		if (_count != 0)
		{
			temp.OwnerCount = _count;
		}
		else
		{
			// ref recipe
			if (playerSave.FavoriteItems.Contains(temp.UUID))
			{
				playerSave.RemoveFavoriteItem(temp.UUID);
            }

			playerSave.Items.Remove(temp);
		}
	}

    /// <summary>
    /// Update item from json data. These items are using items.
    /// This data is comes from message pack.
    /// </summary>
    /// <param name="inJson">Json data</param>
	public void UpdateItemJson(JSONObject inJson)
    {
		// The usingitem array lines up by position with Player.UsingItems. Each element is a count
		// for the item in that slot: below 0 means leave it, 0 means remove the item, and above 0
		// means set its count.
		if (inJson == null || !inJson.HasField("usingitem"))
        {
			return;
        }

		// Update the using item infos.
		for(int i = 0; i < inJson["usingitem"].Count; ++i)
        {
			var item = inJson["usingitem"][i];
			if (item.IntNum < 0)
			{
				// Message pack leave this item unchanged.
				continue;
			}
			else if (item.IntNum == 0)
            {
				// no item, clear this slot
				DecItemByDataID(Player.UsingItems[i]);
			}
			else
            {
				// The slot holds the data ID as text, so int.Parse turns it back into the number
				// that UpdateItem looks up.
				var itemID = int.Parse(Player.UsingItems[i]);
				UpdateItem(itemID, item.IntNum);
			}
		}

		// Cleared after the pass, because the local counts now match the server.
		Player.IsUsingItemDirty = false;
	}


	//--更改材料
	public void UpdateMaterial(JSONObject _json)
	{
	}

	//--更改材料
	public void UpdateMaterial(string _uuid, int _count)
	{
		unitMaterial temp = new unitMaterial();
		// Sets the count as given; 0 does not remove the material.
		temp = playerSave.FindMaterial(_uuid);

		temp.Count = _count;
	}

	//--更改材料
	public void UpdateMaterial(int _dataID, int _count)
	{
		unitMaterial temp = new unitMaterial();
		// A nonzero count is stored; exactly 0 removes the material.
		temp = playerSave.FindMaterial(_dataID);

		if (_count != 0)
		{
			temp.Count = _count;
		}
		else
		{
			playerSave.Materials.Remove(temp);
		}
	}

	//--更改商店道具
	public void UpdateShopItem(int inDataId, int inCount)
	{
		// An unknown data ID is ignored.
		var temp = playerSave.FindShopItem(inDataId);
        if (temp == null)
        {
			return;
        }

		// Here any count of 0 or below removes the shop item, while the item and material
		// overloads remove only on exactly 0.
		if (inCount > 0)
		{
			temp.Count = inCount;
		}
		else
		{
			playerSave.ShopItems.Remove(temp);
		}
	}



	//--更改天賦
	public void UpdateSkillTree(JSONObject _json)
	{
		int j = -1;
		// Looks up each skill tree by ID. Only IDs not already present are added, and existing
		// trees are left as they are.
		for (int i = 0; i < _json["skilltrees"].Count; i++)
		{
			j = playerSave.Skilltrees.FindIndex(x => x.DataID == _json["skilltrees"][i]["skilltree_id"].IntNum);

			if (j < 0)
			{
				unitSkilltree temp = new unitSkilltree();
				temp.SetInfo(_json["skilltrees"][i]);

				playerSave.Skilltrees.Add(temp);

				return;
			}
        }
	}


	//--更改裝備角色
	public void EquipBack(JSONObject _json)
	{
		unitCharacter chr = new unitCharacter();        //--角色
		// Both sides of the link are set from the server: the character's EquipUUID and the
		// equip's CharacterID.
		chr = playerSave.FindCharacter(_json["character"]["character_id"].IntNum);
		chr.EquipUUID = _json["character"]["character_equip"].str; 
		unitEquip equip = new unitEquip();                 //--裝備
		equip = playerSave.FindEquip(_json["equip"]["equip_uuid"].str);
		equip.CharacterID = _json["equip"]["equip_characterid"].IntNum;

		if (!_json["oldequipuuid"].IsNull)              //--所裝備的舊的uuid(注意只有在有換過裝備而已)
		{
			// The equip that was worn before is unlinked after the new link is made, by setting
			// its CharacterID to 0.
			unitEquip oldequip = playerSave.FindEquip(_json["oldequipuuid"].str);
			oldequip.CharacterID = 0;
		}
	}
	//--取下裝備
	public void UnEquip(JSONObject _json)
	{
		unitCharacter chr = new unitCharacter();        //--角色
		chr = playerSave.FindCharacter(_json["character"]["character_id"].IntNum);
		unitEquip equip = new unitEquip();                 //--裝備
		// The equip is looked up through the character's EquipUUID before that field is cleared on
		// the next line; doing it the other way round would lose the UUID.
		equip = playerSave.FindEquip(chr.EquipUUID);
		chr.EquipUUID ="";
		equip.CharacterID = 0;
	}


	//--更改強化裝備
	public void ReinforceBack(JSONObject _json)
	{
		// Builds a fresh equip from the reply and swaps it in for the stored one. It then removes
		// the equips, items, materials and shop items used up, each listed as a plain UUID string.
		ManagerInfo.BuhoLog("ReinforceBack", _json, ManagerInfo.LogType.Normal);
		//--強化裝備
		unitEquip temp = new unitEquip();
		temp.Equip_SetInfo(_json["equip"]["equip_id"].IntNum);
		temp.UUID = _json["equip"]["equip_uuid"].str;
		temp.CharacterID = _json["equip"]["equip_characterid"].IntNum;
		temp.HPForce = _json["equip"]["equip_hp_force"].IntNum;
		temp.AtkForce = _json["equip"]["equip_atk_force"].IntNum;
		temp.DefForce = _json["equip"]["equip_def_force"].IntNum;

		// Remove followed by Add moves the equip to the end of the list. Any other reference to
		// the old object no longer points at the stored entry.
		unitEquip delequip = playerSave.FindEquip(temp.UUID);
		playerSave.Equips.Remove(delequip);
		playerSave.Equips.Add(temp);


		//--銷毀裝備
		unitEquip equip;
		for (int i = 0; i < _json["equips"].Count; i++)
		{
			// Each consumed entry is a bare UUID string, so it is read with .str and not from
			// named fields.
			equip = playerSave.FindEquip(_json["equips"][i].str);
			playerSave.Equips.Remove(equip);
		}

		//--銷毀道具
		unitItem item;
		for (int i = 0; i < _json["items"].Count; i++)
		{
			item = playerSave.FindItem(_json["items"][i].str);
			playerSave.Items.Remove(item);
		}

		//--銷毀材料
		unitMaterial material;
		for (int i = 0; i < _json["materials"].Count; i++)
		{
			material = playerSave.FindMaterial(_json["materials"][i].str);
			playerSave.Materials.Remove(material);
		}

		//--銷毀式樣商店道具
		if(_json.HasField("shopitems"))
		{
			for (int i = 0; i < _json["shopitems"].Count; ++i)
			{
				var shopItem = playerSave.FindShopItem(_json["shopitems"][i].str);
				// Shop items are removed only when the reply includes the field.
				playerSave.ShopItems.Remove(shopItem);
			}
		}
	}


	//--更新SUPPORTER
	public void UpdateSupporter()
	{

	}

    /// <summary>
    /// 第一次的ReSetPlayer()
    /// </summary>
    /// <param name="_json"></param>
    public void SetMyActivityRankingInfo(JSONObject _json)
    {
        //    <activity_battle_score score="350" rank="355" id="1001" begin="1389-11-20 00:00:00" close="1390-01-30 00:00:01"/>
        //    <activity_battle_score score="4" rank="4" id="1005" begin="1389-12-25 00:00:00" close="1390-02-04 00:00:01"/>

        if (!_json.HasField("activity_battle_score"))
        {
            // A reply without the tag is logged and leaves every stored ranking untouched.
            Debug.LogError("playerinfo json miss activity_battle_score tag!");
            return;
        }

        for (int i = 0; i < _json["activity_battle_score"].Count; i++)
        {
            // The ID arrives as a string and goes through int.Parse, while the score is read as a
            // number. The rank in the reply is not read; -1 is passed in its place.
            int actId = int.Parse(_json["activity_battle_score"][i]["id"].str);
            playerSave.SetRankingInfo(actId, _json["activity_battle_score"][i]["score"].IntNum, -1);
        }
    }

    public void SetItemSupplyInfo(JSONObject _json)
    {
        // Each supply field is optional. A field that is missing keeps its previous value.
        if (_json.HasField("player_supply_time"))
        {
			playerSave.SupplyItemTime = Util.DateTimeHelper.MsToDateTime(_json["player_supply_time"].str);
        }

		if (_json.HasField("player_supply_count"))
        {
			playerSave.SupplyReloadCount = _json["player_supply_count"].IntNum;
		}
    }

	public void SetBatteryInfo(JSONObject _json)
    {
        // Crystal and biscuit counts go into the player record, but the biscuit time is stored on
        // ManagerMain.GameMain, not in PlayerBiscuitTime.
        Player.PlayerCrystal = _json["crystal"].IntNum;
        Player.PlayerBiscuit = _json["biscuit"].IntNum;
		// The server's clock string becomes the reference time below, so later time checks use the
		// server's time and not the device's.
		ManagerMain.GameMain.BiscuitTime = DateTime.Parse(_json["biscuit_time"].str);

        // 2018/01/22 Get DateTime from local time caused bug.
        Util.DateTimeHelper.ServerTime = DateTime.Parse(_json["server_time"].str);
    }
}
