/*
 * Shows a short-lived result card for a skill tree entry. It looks up the entry, then its recipe,
 * then the recipe's first finished item, and fills the icon, stars, name, attribute, point cost
 * and the player's creative points. It then restarts the tween and closes itself after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

namespace UGui
{
    public class MixItemResultPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/MixItemResultPanel";

        public Image MixItemIconImage;
        public StarUI StarUi;
        public Text MixItemNameText;
        public EnumIcon MixItemAttrIcon;
        public Text CostPointNumberText;
        public Text NowPointNumberText;

        public DOTweenAnimation tweencontrol;

        float delaytime = 0.1f;

        /// <summary>
        /// Returns early when the skill tree or recipe lookup has ID 0. Nothing is filled and no
        /// timed close is scheduled.
        /// </summary>
        public void Refresh(int skilltreeid, float fshowtimecount = 0.1f)
        {
            var showskill = ManagerData.GameData.GetSkillTree(skilltreeid);
            if(showskill.ID == 0)
                return;

            var showmix = ManagerData.GameData.GetMix(showskill.MixId);
            if(showmix.ID == 0)
                return;
            baseItem showitem = ManagerData.GameData.GetItem(showmix.Finisheds[0].DataID);
            ManagerBundle.GameBundle.GetSpriteAsync(showitem.IconID, E_BundleKind.Icon_Items, MixItemIconImage, true);
            StarUi.SetStar(showitem.Star);
            UIHelper.SetText(MixItemNameText, showitem.Name);
            UIHelper.SetEnum(MixItemAttrIcon, (int)showitem.Property);
            UIHelper.SetText(CostPointNumberText, showskill.Cp.ToString());
            UIHelper.SetText(NowPointNumberText, ManagerSave.Player.PlayerCreative.ToString());

            delaytime = fshowtimecount;
            StartCoroutine(DelayClosePanel());
        }

        /// <summary>
        /// Restarts the tween, waits delaytime seconds, then closes. The close button can close the
        /// panel sooner.
        /// </summary>
        IEnumerator DelayClosePanel()
        {
            tweencontrol.DORestart();
            yield return new WaitForSeconds(delaytime);
            OnClosePanel();
        }

        public void OnButtonCloseClicked()
        {
            OnClosePanel();
        }

        void OnClosePanel()
        {
            ClosePanel( null );
        }
    }
}
