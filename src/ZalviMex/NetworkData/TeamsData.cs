/*
 * Tracks three battle teams plus a selected index, and a separate eight-slot pet team, with dirty
 * flags that record local edits. Each team stores character ids in fixed slots where 0 means
 * empty. Adding an id to a slot clears it from every other slot, so an id appears only once. Copy
 * constructors and SetValue build new lists from the source and clear the dirty flags, while
 * TeamsData.IsDirty combines its own flag with those of the three teams. The request and response
 * classes carry a TeamsData to and from the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalviMex.NetworkData
{
    public class TeamsData
    {
        public const int BattleTeamCount = 3;
        public int team_index;
        public List<BattleTeamData> battle_teams;

        public TeamsData()
        {
            team_index = 0;
            battle_teams = new List<BattleTeamData>
            {
                new BattleTeamData(),
                new BattleTeamData(),
                new BattleTeamData()
            };
            SelfDirty = false;
        }

        public TeamsData(TeamsData inOther)
        {
            // SetValue reads battle_teams 0 to 2 of the source, so the source must hold at least
            // three teams.
            SetValue(inOther);
        }

        public bool SelfDirty { get; protected set; }

        public bool IsDirty
        {
            // Indexes the first three teams directly, so battle_teams needs three entries.
            get { return SelfDirty || battle_teams[0].SelfDirty || battle_teams[1].SelfDirty || battle_teams[2].SelfDirty; }
        }

        /// <summary>
        /// This does not set the object's own flag, but each team's Reset goes through the Leader
        /// setter, so IsDirty reads true afterwards.
        /// </summary>
        public void Reset()
        {
            team_index = 0;
            foreach (var item in battle_teams)
            {
                item.Reset();
            }
        }

        public BattleTeamData CurrentTeam
        {
            // team_index must not be negative; a value of 4 selects team 1.
            get { return battle_teams[team_index % BattleTeamCount]; }
        }

        public int CurrentTeamMemberCount  { get { return CurrentTeam.members.Count; } }

        public TeamsData Clone()
        {
            return new TeamsData(this);
        }

        public void SetValue(TeamsData inOther)
        {
            team_index = inOther.team_index;
            battle_teams = new List<BattleTeamData>()
            {
                new BattleTeamData(inOther.battle_teams[0]),
                new BattleTeamData(inOther.battle_teams[1]),
                new BattleTeamData(inOther.battle_teams[2])
            };
            SelfDirty = false;
        }

        public void SetCurrentTeam(int inIndex)
        {
            // The early return compares the raw argument. Otherwise the index is wrapped, so 5
            // stores 2 and marks this object dirty.
            if (team_index == inIndex)
                return;
            team_index = inIndex % BattleTeamCount;
            SelfDirty = true;
        }
    }

    public class BattleTeamData
    {
        public const int MemberCount = 4;
        public int leader;
        public List<int> members;


        public BattleTeamData()
        {
            members = new List<int> {0, 0, 0, 0};
            SelfDirty = false;
        }

        public BattleTeamData(BattleTeamData inOther)
        {
            leader = inOther.leader;
            members = new List<int>(inOther.members);
            SelfDirty = false;
        }

        public bool SelfDirty { get; protected set; }

        public void Reset()
        {
            Leader = 0;
            // Restores a fixed first member and three empty slots. Replacing the list does not
            // itself mark the team dirty; the Leader setter above does.
            members = new List<int>{11001,0,0,0};
        }

        public int Leader
        {
            get { return leader; }
            set
            {
                leader = value;
                SelfDirty = true;
            }
        }

        public int LeaderId
        {
            get
            {
                // Leader is a slot index, not a character id, so it must lie within members.
                return members[Leader];
            }
        }

        public bool Contains(int inId)
        {
            return members.Contains(inId);
        }

        public void Remove(int inId)
        {
            // Every matching slot is emptied, and dirty is set only if one matched.
            for (int i = 0; i < members.Count; i++)
            {
                if (members[i] == inId)
                {
                    members[i] = 0;
                    SelfDirty = true;
                }
            }
        }

        public bool IsFull
        {
            get
            {
                // Any empty or negative slot means not full; an empty list counts as full.
                foreach (var t in members)
                {
                    if (t <= 0)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Example: members {5,7,0,0} and Add(2,5) give {0,7,5,0}. A slot outside the list sets
        /// nothing but still clears the id elsewhere, and the team is marked dirty in every case.
        /// </summary>
        public void Add(int inSlot,int inId)
        {

            for (int i = 0; i < members.Count; i++)
            {
                if (i == inSlot)
                {
                    members[i] = inId;
                }
                else
                {
                    if (members[i] == inId)
                        members[i] = 0;
                }
            }
            SelfDirty = true;
        }

        public List<int> SelectedList
        {
            get
            {
                // Returns a copy without the empty slots, so callers can change it freely;
                // negative ids stay in.
                List<int> _list = members.ToList();
                _list.RemoveAll(x=>x==0);
                return _list;
            }
        }
    }

    public class PetTeamData
    {
        public List<int> pets;
        public PetTeamData()
        {
            pets = new List<int>() { 0,0, 0, 0, 0, 0, 0 ,0};
            SelfDirty = false;
        }

        public PetTeamData(PetTeamData inOther)
        {
            pets = new List<int>(inOther.pets);
            SelfDirty = false;
        }

        public bool SelfDirty { get; protected set; }

        public void Remove(int inId)
        {
            for (int i = 0; i < pets.Count; i++)
            {
                if (pets[i] == inId)
                {
                    pets[i] = 0;
                    SelfDirty = true;
                }
            }
            // Dirty is set even when no slot matched.
            SelfDirty = true;
        }

        public void Add(int inSlot,int inId)
        {

            for (int i = 0; i < pets.Count; i++)
            {
                if (i == inSlot)
                {
                    pets[i] = inId;
                }
                else
                {
                    if (pets[i] == inId)
                        pets[i] = 0;
                }
            }
            SelfDirty = true;
        }

        public int UsedCount
        {
            get
            {
                // Only positive ids count as used.
                int count = 0;
                foreach (var t in pets)
                {
                    if(t>0)
                        count++;
                }

                return count;
            }
        }

        public bool Contains(int inId)
        {
            return pets.Contains(inId);
        }

        public List<int> SelectedList
        {
            get
            {
                List<int> _list = pets.ToList();
                _list.RemoveAll(x=>x==0);
                return _list;
            }
        }
    }

    //請求報文
    public class RequestSaveTeamup
    {
        public TeamsData teams; // object	隊伍資訊
    }

    //回應封包
    public class ResponseSaveTeamup
    {
        public NetworkError error;// 	錯誤訊息
        public TeamsData teams; // object	隊伍資訊
    }
}
