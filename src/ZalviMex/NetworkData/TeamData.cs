/*
 * Team layout from the server, with a converter to jagged arrays.
 */
using System.Collections.Generic;

namespace ZalviMex.NetworkData
{
    public class TeamData
    {
        public const int MemberCount = 4;
        public const int BattleTeamCount = 3;

        public int team_index;
        public List<List<int>> team_info;

        public int[][] ToTeamsArray()
        {
            int[][] teams = new int[][]{
                team_info[0].ToArray(),
                team_info[1].ToArray(),
                team_info[2].ToArray(),
                team_info[3].ToArray()
            };

            
            // Only the first three teams are resized to four slots, padding with zeros or cutting
            // extras. The fourth keeps its length, and fewer than four lists throws.
            for (int i = 0; i < BattleTeamCount; i++)
            {
                System.Array.Resize(ref teams[i], MemberCount);
            }
            return teams;
        }
    }

}
