using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZalviMex;

namespace UGui
{
    /// <summary>
    /// First page after a won battle: the stars met, what the battle paid (coin, crystal, creative
    /// points, exp) and each fighter with its new level. A tap goes on to the panel's next step.
    /// The save still holds the levels from before the battle here (BattleVictoryPanel saves the
    /// new ones when it leaves), so level-ups and talent unlocks are read against it.
    /// </summary>
    public class VictoryPage : MonoBehaviour
    {
        public EnumIcon[] StarList;
        public Text CoinText;
        public Text CrystalText;
        public Text PointText;
        public Text ExpText;
        public CharacterIcon[] FighterIcons;
        public Text[] LevelTexts;
        public GameObject[] LevelUpObjects;

        private List<int> talentUnlockList = new List<int>();
        private bool bNextDone;

        /// <summary>
        /// inJson is the Battle_End reply (null in standalone mode), inStar the conditions met.
        /// </summary>
        public void Show(List<FighterCommander> inFighter, JSONObject inJson, bool[] inStar)
        {
            bNextDone = false;
            for (int i = 0; i < StarList.Length; i++)
            {
                bool star = inStar != null && i < inStar.Length && inStar[i];
                if (StarList[i] != null)
                    StarList[i].SetImage(star ? 1 : 0);
            }

            UIHelper.SetText(CoinText, GetInt(inJson, "coin").ToString());
            UIHelper.SetText(CrystalText, GetInt(inJson, "starreward").ToString());
            UIHelper.SetText(PointText, GetInt(inJson, "player_creative_point").ToString());
            UIHelper.SetText(ExpText, ManagerData.GameData.GetBattle(ManagerTempInfo.Temp.NewBattleCache.BattleID).Exp.ToString());

            JSONObject characters = (inJson != null && inJson.HasField("characters")) ? inJson["characters"] : null;
            talentUnlockList.Clear();
            int slot = 0;
            for (int i = 0; inFighter != null && i < inFighter.Count; i++)
            {
                FighterCommander fighter = inFighter[i];
                if (fighter == null || fighter.BaseInfo == null || fighter.IsEmpty)
                    continue;
                int id = fighter.BaseInfo.DataID;
                // The helper friend is not the player's: it keeps its own level.
                int oldLevel = fighter.IsFriend ? fighter.BaseInfo.Level : GetSavedLevel(id, fighter.BaseInfo.Level);
                int newLevel = oldLevel;
                for (int j = 0; !fighter.IsFriend && characters != null && j < characters.Count; j++)
                {
                    if (characters[j]["character_id"].IntNum == id)
                        newLevel = characters[j]["character_level"].IntNum;
                }
                AddTalentUnlock(id, oldLevel, newLevel);

                if (FighterIcons != null && slot < FighterIcons.Length && FighterIcons[slot] != null)
                    FighterIcons[slot].Refresh(fighter.BaseInfo);
                if (LevelTexts != null && slot < LevelTexts.Length)
                    UIHelper.SetText(LevelTexts[slot], "Lv." + newLevel);
                if (LevelUpObjects != null && slot < LevelUpObjects.Length)
                    UIHelper.SetActive(LevelUpObjects[slot], newLevel > oldLevel);
                slot++;
            }
            // Slots without a fighter are hidden.
            for (int i = slot; FighterIcons != null && i < FighterIcons.Length; i++)
                UIHelper.SetActive(FighterIcons[i], false);
        }

        /// <summary>
        /// Talent skill IDs whose required level was passed in this battle (a talent with level
        /// 10 unlocks when a fighter goes from 9 to 10 or beyond).
        /// </summary>
        public List<int> GetTalentUnlockList()
        {
            return talentUnlockList;
        }

        /// <summary>
        /// The tap on the page; only the first one goes on.
        /// </summary>
        public void OnNextClick()
        {
            if (bNextDone)
                return;
            bNextDone = true;
            UIAudioHelper.Play(eAudioType.Enter);
            BattleVictoryPanel panel = GetComponentInParent<BattleVictoryPanel>();
            if (panel != null)
                panel.ShowNext();
        }

        void AddTalentUnlock(int inCharacterID, int inOldLevel, int inNewLevel)
        {
            if (inNewLevel <= inOldLevel)
                return;
            baseCharacter info = ManagerData.GameData.GetCharacter(inCharacterID);
            for (int i = 0; info.TalentID != null && i < info.TalentID.Length; i++)
            {
                if (info.TalentID[i] != 0 && info.TalentLevel[i] > inOldLevel && info.TalentLevel[i] <= inNewLevel)
                    talentUnlockList.Add(info.TalentID[i]);
            }
        }

        static int GetSavedLevel(int inCharacterID, int inDefault)
        {
            unitCharacter saved = ManagerSave.Player.FindCharacter(inCharacterID);
            return saved != null ? saved.Level : inDefault;
        }

        static int GetInt(JSONObject inJson, string inKey)
        {
            return inJson == null ? 0 : inJson.GetIntValue(inKey);
        }
    }
}
