/*
 * Lets a battle scene start from inspector data alone. When enabled, Start activates a manager
 * object, waits for the game bundle to initialize, and launches Setup. Setup writes the battle
 * cache, characters, teams, equips, items, friend, event flags and support list into the shared
 * ManagerTempInfo and ManagerSave stores, then sets ManagerMain.IsReady last. SetupAvatar and
 * SetupEvent both read every MyAvatar entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ZalviMex;
using ClientServerCommunication;


namespace ZalviMex
{
	public class BattleStandaloneSetting : MonoBehaviour
	{
		[Serializable]
		public class AvatarSetting
		{
			public int ID;
			public int EquipID;
			public int Level = 1;
			public int EquipLevel = 1;
			public int FriendShipRank = 3;
		}

		[Serializable]
		public class ItemSetting
		{
			public int ID;
			public int Count = 99;
		}

		public GameObject MyManager = null;
		public bool EnableStandalone = false;
		public int BattleID = 911011;
		public AvatarSetting[] MyAvatar = new AvatarSetting[4];
		public AvatarSetting MyFriend = new AvatarSetting();
		public ItemSetting[] MyItem = new ItemSetting[5];
		public SupportItem[] Support = null;

		void OnDestroy()
		{
			this.MyAvatar = null;
			this.MyItem = null;
		}

		IEnumerator Start()
		{
			if(!this.EnableStandalone)
				yield break;

			if (this.MyManager != null)
			{
				this.MyManager.SetActive(true);
			}

			// Waits one frame after activating the manager, then blocks until the bundle coroutine
			// finishes.
			yield return 0;
			yield return StartCoroutine(ManagerBundle.GameBundle.Initialize());

			// Setup is started, not awaited, so Start can end before the data is written.
			StartCoroutine(this.Setup());

			yield return null;
		}
		
		IEnumerator Setup()
		{
			yield return new WaitForEndOfFrame();
			this.SetupBattle();
			this.SetupAvatar();
			this.SetupItem();
			this.SetupFriend();
			this.SetupEvent();
			this.SetupSupport();
			// Set only after every setup step, so readers waiting on it see complete data.
			ManagerMain.IsReady = true;
		}

		void SetupBattle()
		{
			// The cache is reset before BattleID and the reward data are written into it.
			ManagerTempInfo.Temp.NewBattleCache.Init();
			ManagerTempInfo.Temp.NewBattleCache.BattleID = this.BattleID;
			baseBattle battle = ManagerData.GameData.GetBattle(this.BattleID);

			JSONObject jsonBattle = new JSONObject();

			JSONObject giveInfo = new JSONObject(JSONObject.Type.ARRAY);
			int rewardCount = 0;

			// Only gifts with positive chances are listed, each as a [kind, id] pair, and
			// reward_count equals the number listed.
			for(int i=0; i<battle.Gift.Length; i++)
			{
				if (battle.Gift[i].Chances > 0)
				{
					JSONObject info = new JSONObject(JSONObject.Type.ARRAY);
					info.Add((int)battle.Gift[i].GiftKind);
					info.Add(battle.Gift[i].GiftID);
					giveInfo.Add(info);
					rewardCount += 1;
				}
			}

			jsonBattle.AddField("reward_count", rewardCount);
			jsonBattle.AddField("give_info", giveInfo);

			ManagerTempInfo.Temp.NewBattleCache.BattleBeginCache(jsonBattle);
		}

		void SetupAvatar()
		{
			JSONObject myChara = new JSONObject();

			myChara.AddField("characters", new JSONObject(JSONObject.Type.ARRAY));
			myChara.AddField("teams", new JSONObject(JSONObject.Type.ARRAY));
			myChara.AddField("equips", new JSONObject(JSONObject.Type.ARRAY));

			// Three team arrays, each filled with every avatar ID in MyAvatar order.
			myChara["teams"].Add(new JSONObject(JSONObject.Type.ARRAY));
			myChara["teams"].Add(new JSONObject(JSONObject.Type.ARRAY));
			myChara["teams"].Add(new JSONObject(JSONObject.Type.ARRAY));

			NetworkData.TeamsData teamData = new NetworkData.TeamsData();

			for(int i=0; i<this.MyAvatar.Length; i++)
			{
				JSONObject chara = new JSONObject();
				chara.AddField("character_id", this.MyAvatar[i].ID);
				chara.AddField("character_level", this.MyAvatar[i].Level);
				chara.AddField("character_exp", 0);
				// The equip ID's string also serves as its uuid in the equips list below.
				chara.AddField("character_equip", this.MyAvatar[i].EquipID.ToString());
				int lvMood = this.MyAvatar[i].FriendShipRank;
				// Rank 2 or more gives mood 21, rank 1 gives 20, anything lower gives 10. The
				// default rank 3 gives 21.
				int mood = (lvMood >= 2) ? 21 : (lvMood >= 1) ? 20 : 10;
				chara.AddField("character_mood", mood);
				myChara["characters"].Add(chara);

				for(int j=0; j<3; j++)
				{
					myChara["teams"][j].Add(this.MyAvatar[i].ID);
				}

				// Avatars with EquipID 0 or less get no equip record.
				if (this.MyAvatar[i].EquipID > 0)
				{
					JSONObject equip = new JSONObject();
					equip.AddField("equip_id", this.MyAvatar[i].EquipID);
					equip.AddField("equip_uuid", this.MyAvatar[i].EquipID.ToString());
					equip.AddField("equip_characterid", this.MyAvatar[i].ID);
					equip.AddField("equip_level", this.MyAvatar[i].EquipLevel);
					equip.AddField("equip_exp", 0);
					equip.AddField("equip_allexp", 0);
					myChara["equips"].Add(equip);
				}

				// Avatar i goes into slot i of the first battle team.
				teamData.battle_teams[0].members[i] = this.MyAvatar[i].ID;
			}

			// The same JSON object feeds the character, team and equip setters.
			ManagerSave.Player.PlayerTeams.SetValue(teamData);
			ManagerSave.GameSave.SetCharacters(myChara);
			ManagerSave.GameSave.SetTeams(myChara);
			ManagerSave.GameSave.SetEquips(myChara);
		}

		void SetupItem()
		{
			JSONObject myItem = new JSONObject();

			String[] battleItem = new String[this.MyItem.Length];

			myItem.AddField("items", new JSONObject(JSONObject.Type.ARRAY));

			for(int i=0; i<this.MyItem.Length; i++)
			{
				// Entries with ID 0 are skipped, and their battleItem slot stays null, which keeps
				// positions aligned with MyItem.
				if (this.MyItem[i].ID == 0)
					continue;

				JSONObject item = new JSONObject();
				item.AddField("item_id", this.MyItem[i].ID);
				item.AddField("item_uuid", this.MyItem[i].ID.ToString());
				item.AddField("item_count", this.MyItem[i].Count);
				myItem["items"].Add(item);
				battleItem[i] = this.MyItem[i].ID.ToString();
			}

			ManagerSave.GameSave.SetItems(myItem);
			ManagerSave.Player.UsingItems= battleItem;
		}

		void SetupFriend()
		{
			ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsID = this.MyFriend.ID;
			ManagerTempInfo.Temp.NewBattleCache.FriendCache.ItsLevel = this.MyFriend.Level;
			ManagerTempInfo.Temp.NewBattleCache.FriendCache.EquipID = this.MyFriend.EquipID;
			ManagerTempInfo.Temp.NewBattleCache.FriendCache.EquipLevel = this.MyFriend.EquipLevel;
			int lvMood = this.MyFriend.FriendShipRank;
			// Same rank-to-mood mapping as SetupAvatar.
			int mood = (lvMood >= 2) ? 21 : (lvMood >= 1) ? 20 : 10;
			ManagerTempInfo.Temp.NewBattleCache.FriendCache.FriendShip = mood;
		}

		void SetupEvent()
		{
			// Appends straight to the saved flag list: every non-zero talent event ID of every
			// avatar, with no duplicate check.
			List<EventFlag> eventFlags = ManagerSave.Flags.EventFlags;

			for(int i=0; i<this.MyAvatar.Length; i++)
			{
				baseCharacter chara = ManagerData.GameData.GetCharacter(this.MyAvatar[i].ID);

				for(int j=0; j<chara.TalentEvent.Length; j++)
				{
					for(int k=0; k<chara.TalentEvent[j].Length; k++)
					{
						int evID = chara.TalentEvent[j][k];

						if (evID == 0)
							continue;

						EventFlag ev = new EventFlag();
						ev.EventID = evID;

						eventFlags.Add(ev);
					}
				}
			}
		}

		void SetupSupport()
		{
			List<SupportItem> s1 = ManagerTempInfo.Temp.NewBattleCache.SupportList;

			// Replaces any earlier support list with the inspector entries in order.
			s1.Clear();

			for(int i=0; i<this.Support.Length; i++)
			{
				s1.Add(this.Support[i]);
			}
		}

		public bool IsStandaloneMode()
		{
			return this.EnableStandalone;
		}
	}
}
