/*
 * Shows the current team's members. For each slot in CurrentTeam it looks up the character and
 * sets its property colour and icon. An empty slot gets a playing tween. The leader slot gets its
 * marker, and that character is passed to the leader-skill display.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalviMex;
using ZalviMex.NetworkData;
namespace UGui
{
    public class BattleTeamInfo : MonoBehaviour
    {
        public EnumColor FriendMemberAttrColor;
        public EnumColor LeaderAttrColor;
        public EnumColor Member1AttrColor;
        public EnumColor Member2AttrColor;
        public EnumColor Member3AttrColor;
        public Image FriendMemberIcon;
        public Image LeaderIcon;
        public Image Member1Icon;
        public Image Member2Icon;
        public Image Member3Icon;

        /// <summary>
        /// These arrays are indexed by team slot and need at least as many entries as the team has
        /// members.
        /// </summary>
        public EnumColor[] TeamEnum;
        public Image[] TeamImage;
        public DG.Tweening.DOTweenAnimation[] TeamTween;
        public Image[] LeaderImage;

        public LeaderSkillInfoUI LeaderUI;
        public void Refresh()
        {
            // Hides the five single-image fields; the loop below updates only the arrays.
            Reset();
            BattleTeamData data = ManagerSave.Player.PlayerTeams.CurrentTeam;

            for (int i = 0; i < data.members.Count; ++i)
            {
                unitCharacter character = ManagerSave.Player.FindCharacter(data.members[i]);

                int CharacterProperty = 0;
                // A missing character or one with DataID 0 counts as empty: property 0 is used and
                // the slot's tween plays.
                if (character != null && character.DataID != 0)
                {
                    CharacterProperty = (int)character.Property;

                    ManagerBundle.GameBundle.GetSpriteAsync(character.Icon, E_BundleKind.Icon_Characters, TeamImage[i]);
                    TeamTween[i].DOPause();
                }
                else
                {
                    TeamTween[i].DOPlay();
                }
                UIHelper.SetEnum(TeamEnum[i], CharacterProperty);
                // Visibility depends only on the character not being null, so a character with
                // DataID 0 still shows the image, without loading a new sprite.
                UIHelper.SetActive(TeamImage[i], character != null ? true : false);
                UIHelper.SetActive(LeaderImage[i], data.leader == i ? true : false);


                // data.leader is a slot index; the character passed on may be null.
                if (data.leader == i)
                {
                    LeaderUI.Refresh(character);
                }
            }
        }

        void Reset()
        {
            UIHelper.SetActive(FriendMemberIcon, false);
            UIHelper.SetActive(LeaderIcon, false);
            UIHelper.SetActive(Member1Icon, false);
            UIHelper.SetActive(Member2Icon, false);
            UIHelper.SetActive(Member3Icon, false);
        }
    }
}
