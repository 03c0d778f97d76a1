/*
 * Shows a support item sliding in, then hands it to the battle's item bar. Refresh looks up the
 * item and character records and closes the panel at once if either is disabled. Otherwise it
 * resets the panel, slides it left, fades it in, fills in the name, a random background and both
 * icons, and schedules the trail. If a UIItemController exists, the item icon then flies to its
 * support slot, fills that slot and fades the panel out. If none exists, the panel simply closes
 * after StayDuration.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UGui
{
    public class SupportUI : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/SupportUI";

        public Image Background;
        public Text SupportName;
        public Text HintText;
        public Text SupportText;
        public Image SuportIcon;
        public Image MailImage;
        public Image SupportBgImage;
        public EnumIcon SupportBg;
        public Image ItemIcon;
        public GameObject TrailObject;

        Transform MyTransform;
        /// <summary>
        /// Captured once in Awake so every Refresh can put the panel and item icon back where they
        /// started before tweening them again.
        /// </summary>
        Vector3 OrigiTweenPos;
        Vector3 OrigiItemPos;

        public float StayDuration = 3;
        public float ItemStayDuration = 0.5f;
        public float ItemFadeDuration = 1;
        public float MoveDuration = 0.7f;
        public float UiFadeDuration = 0.3f;

        void Awake()
        {
            MyTransform = transform;
            OrigiTweenPos = MyTransform.localPosition;
            OrigiItemPos = ItemIcon.transform.localPosition;
        }

        public void Refresh(ZalviMex.SupportItem inItem)
        {
            baseItem itemData = ManagerData.GameData.GetItem(inItem.item_id);
            baseCharacter charaData = ManagerData.GameData.GetCharacter(inItem.character_id);
            if (!itemData.Enable || !charaData.Enable)
            {
                CanvasControl.Instance.HidePanel<SupportUI>();
                return;
            }

            // MoveTween moves by a relative amount, so without this reset each new Refresh would
            // start 900 units further left than the last one.
            MyTransform.localPosition = OrigiTweenPos;
            MoveTween();
            // A zero-length fade restores full alpha on every graphic, undoing the fade-out from
            // the previous showing.
            DoFade(true, 0);

            ItemIcon.transform.localPosition = OrigiItemPos;
            ItemIcon.DOFade(1, 0);

            UIHelper.SetText(SupportName, inItem.player_name);
            // The integer overload of Random.Range excludes its upper bound, so the background
            // enum gets a value from 1 to 5.
            UIHelper.SetEnum(SupportBg, UnityEngine.Random.Range(1, 6));
            UIHelper.SetActive(TrailObject, true);
            // The trail is switched on only while its sort helper is added if absent and matched
            // to this panel's sorting layer, order and layer. It is switched off again until
            // ShowTrail runs.
            Obrivel.VFXSortHelper sortHelper = TrailObject.GetComponent<Obrivel.VFXSortHelper>();
            if (sortHelper == null)
            {
                sortHelper = TrailObject.AddComponent<Obrivel.VFXSortHelper>();
            }
            sortHelper.UpdateSortingLayer(GetSortName(), GetSortOrder(), gameObject.layer);
            UIHelper.SetActive(TrailObject, false);
            // Fires when the slide ends, after MoveDuration, which is 0.7 s by default.
            Invoke("ShowTrail", MoveDuration);
            ManagerBundle.GameBundle.GetSpriteAsync(itemData.IconID, E_BundleKind.Icon_Items, ItemIcon);
            ManagerBundle.GameBundle.GetSpriteAsync(charaData.IconID, E_BundleKind.Icon_Characters, SuportIcon);

            ZalviMex.UIItemController itemController = FindObjectOfType<ZalviMex.UIItemController>();
            if (itemController != null)
            { 
                // The support slot is activated but its item is hidden, so the flying icon lands
                // on an empty slot that is filled only when the flight completes.
                itemController.ActiveSupportItem(true);
                itemController.ShowSupportItem(false);

                Transform faceUITransform = itemController.GetSupportIconTransform();
                if (faceUITransform != null)
                {
                    // With the defaults, the flight starts after 0.7 + 0.5 = 1.2 s and lasts 1 s,
                    // so it arrives at about 2.2 s.
                    ItemIcon.transform.DOMove(faceUITransform.position, ItemFadeDuration)
                                      .SetDelay(MoveDuration + ItemStayDuration)
                                      .SetEase(Ease.InBack)
                                      .OnComplete(() =>
                    {
                        // On arrival the panel fades out, the icon vanishes instantly, and the
                        // controller stores the item and count in its support slot and shows it.
                        DoFade(false, UiFadeDuration);
                        ItemIcon.DOFade(0, 0);
                        itemController.SetSupportItem(inItem.item_id, inItem.count);
                        itemController.ShowSupportItem(true);
                        UIHelper.SetActive(TrailObject, false);

                        // Closes the panel once the fade has had UiFadeDuration to finish, at
                        // about 2.5 s with the defaults.
                        Invoke("LateHideUI", UiFadeDuration);
                    });
                }
            }
            else
            {
                // With no item bar to fly to, the panel stays for StayDuration, 3 s by default,
                // and then closes.
                Invoke("LateHideUI", StayDuration);
            }
        }

        void ShowTrail()
        {
            UIHelper.SetActive(TrailObject, true);
        }

        void LateHideUI()
        {
            CanvasControl.Instance.HidePanel<SupportUI>();
        }

        void MoveTween()
        {
            // SetRelative makes -900 an offset from the current local X, which is why Refresh
            // resets the position first.
            MyTransform.DOLocalMoveX(-900, MoveDuration)
                       .SetEase(Ease.OutCubic)
                       .SetRelative(true);
        }

        void DoFade(bool bShow, float inDuration)
        {
            // bShow selects full or zero alpha, and the same value and ease are applied to all
            // seven graphics. A duration of 0 makes the change immediate.
            float fadeValue = bShow ? 1 : 0;
            Background.DOFade(fadeValue, inDuration).SetEase(Ease.OutSine);
            SupportName.DOFade(fadeValue, inDuration).SetEase(Ease.OutSine);
            HintText.DOFade(fadeValue, inDuration).SetEase(Ease.OutSine);
            SupportBgImage.DOFade(fadeValue, inDuration).SetEase(Ease.OutSine);
            MailImage.DOFade(fadeValue, inDuration).SetEase(Ease.OutSine);
            ItemIcon.DOFade(fadeValue, inDuration).SetEase(Ease.OutSine);
            SupportText.DOFade(fadeValue, inDuration).SetEase(Ease.OutSine);
        }

        /// <summary>
        /// Overridden with an empty body, so this panel does no particle renderer resorting through
        /// this method.
        /// </summary>
        protected override void ParticleRendererResort()
        { }
    }
}
