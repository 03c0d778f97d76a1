/*
 * Plays a short walking scene over a scrolling background. A fixed lead figure and either the
 * given character or a default pet walk, stop, dig and then react to whether rewards were found,
 * after which the panel closes. Refresh picks a random street, stores the character, the reward
 * list and the close callback, and starts ProcessShow. ProcessShow drives the whole timeline with
 * coroutine waits and passes the callback to ClosePanel at the end. AddSortOrder stacks the two
 * spine renderers and the cut-scene canvas above the panel canvas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Util;
using Obrivel;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class WalkShowPanel : BaseUiPanel
    {
        public const string Name = "UGuiPrefabs/WalkShowPanel";
        /// <summary>
        /// Spine data and name for the lead figure, loaded on every run whatever character is
        /// given.
        /// </summary>
        public const string AndyModuleData = "10001 SData(R)";
        public const string AndyModuleName = "10001";
        /// <summary>
        /// PetModuleName holds no "(R)", so the default pet is always turned 180 degrees about Y in
        /// ProcessShow.
        /// </summary>
        public const string PetModuleData = "11001 SData";
        public const string PetModuleName = "11001";

        public SourceLoader AndyLoader;
        public MeshRenderer AndyRenderer;
        public SkeletonAnimation AndySkeletion;
        public SourceLoader CharacterLoader;
        public MeshRenderer CharacterRenderer;
        public SkeletonAnimation CharacterSkeletion;

        public Image ImageBg;
        public ImageBackground Background;
        public float BackgroundSpeed;

        public Image ImageFound;
        public Image ImageGet;
        public Image ImageNone;

        public GameObject SfxFound;
        public GameObject SfxGet;
        public GameObject SfxNone;

        public FloatTextCache FloatTextCache;

        public Canvas CutSceneCanvas;
        public Color CutSceneColor1;
        public Color CutSceneColor2;
        public Image ImageCutScene;

        public float CutSceneSeconds;
        public float ShowRewardSeconds;

        public unitCharacter Character { get; protected set; }

        /// <summary>
        /// Includes inactive children; Refresh picks one of them as Background.
        /// </summary>
        protected ImageBackground[] Streets;

        private Action _closeCallback;
        private List<string> _rewards;

        private void Awake()
        {
            Streets = GetComponentsInChildren<ImageBackground>(true);
        }

        public override int AddSortOrder(int inLastOrder)
        {
            // Each element takes the next order. With inLastOrder 10, the panel gets 11, the lead
            // 12, the character 13 and the cut-scene canvas 14, and 14 is returned for the next
            // panel.
            PanelCanvas.sortingOrder = ++inLastOrder;
            AndyRenderer.sortingLayerID = PanelCanvas.sortingLayerID;
            AndyRenderer.sortingOrder = ++inLastOrder;
            CharacterRenderer.sortingLayerID = PanelCanvas.sortingLayerID;
            CharacterRenderer.sortingOrder = ++inLastOrder;
            CutSceneCanvas.sortingLayerID = PanelCanvas.sortingLayerID;
            CutSceneCanvas.sortingOrder = ++inLastOrder;
            return inLastOrder;
        }

        private void OnEnable()
        {
        }

        public void Refresh(unitCharacter inCharacter, List<string> inRewards, Action inCloseCallback)
        {
            // Must run before ProcessShow, which uses Background; with no streets, the Background
            // already assigned is kept.
            RandomStreet();

            Character = inCharacter;
            _closeCallback = inCloseCallback;
            _rewards = inRewards;

            StartCoroutine(ProcessShow());
        }

        private void RandomStreet()
        {
            if (Streets == null || Streets.Length == 0)
            {
                return;
            }
            // The integer Range excludes its maximum, so _index is always a valid index.
            int _index = UnityEngine.Random.Range(0, Streets.Length);
            for (int i = 0; i < Streets.Length; ++i)
            {
                // All streets are hidden here; ProcessShow activates only the chosen one.
                Streets[i].gameObject.SetActive(false);
            }
            Background = Streets[_index];
        }

        /// <summary>
        /// Shows the cut-scene image, tweens its colour from inFrom to inTo over inSeconds, and
        /// hides the image when the wait ends.
        /// </summary>
        private IEnumerator ProcessFade(Color inFrom, Color inTo, float inSeconds)
        {
            ImageCutScene.gameObject.SetActive(true);
            ImageCutScene.color = inFrom;

            ImageCutScene.DOColor(inTo, inSeconds);
            yield return new WaitForSeconds(inSeconds);
            ImageCutScene.gameObject.SetActive(false);
        }

        private void ShowImage(Image inTarget, float inDuration)
        {
            // Runs as its own coroutine so ProcessShow carries on without waiting for the image to
            // hide.
            StartCoroutine(ProcessShowImage(inTarget, inDuration));
        }

        private IEnumerator ProcessShowImage(Image inTarget, float inDuration)
        {
            inTarget.gameObject.SetActive(true);
            // Punch scale with vibrato 10 and elasticity 0; the image is hidden after the same
            // duration.
            inTarget.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.2f), inDuration, 10, 0);
            yield return new WaitForSeconds(inDuration);
            inTarget.gameObject.SetActive(false);
        }

        private IEnumerator ProcessShow()
        {
            // Everything is hidden first, which clears any result image left over from a previous
            // run. The scene pieces are then activated again.
            ImageFound.gameObject.SetActive(false);
            ImageGet.gameObject.SetActive(false);
            ImageNone.gameObject.SetActive(false);
            AndySkeletion.gameObject.SetActive(false);
            CharacterSkeletion.gameObject.SetActive(false);
            Background.gameObject.SetActive(false);
            ImageBg.gameObject.SetActive(false);

            ImageBg.gameObject.SetActive(true);
            AndySkeletion.gameObject.SetActive(true);
            CharacterSkeletion.gameObject.SetActive(true);
            Background.gameObject.SetActive(true);

            Background.MoveSpeed = BackgroundSpeed;
            AndyLoader.SetLoader(SourceLoader.E_SourceType.SpineData, AndyModuleData, AndyModuleName);
            AndyLoader.SetLoaderAnim(E_Anim.Walk);
            // The lead always faces its default way: Y rotation 0 and a positive X scale.
            Vector3 _rotate = AndyLoader.transform.localEulerAngles;
            _rotate.y = 0;
            AndyLoader.transform.localEulerAngles = _rotate;
            Vector3 _scale = AndyLoader.transform.localScale;
            _scale.x = Mathf.Abs(_scale.x);
            AndyLoader.transform.localScale = _scale;
            if (Character != null)
            {
                CharacterLoader.SetLoader(SourceLoader.E_SourceType.SpineData, Character.Module.sData, Character.Module.sName);
                _rotate = CharacterLoader.transform.localEulerAngles;
                // A module name containing "(R)" keeps Y rotation 0; any other name is flipped 180
                // degrees. Character.Module must be set.
                _rotate.y = Character.Module.sName.Contains("(R)") ? 0 : 180;
                CharacterLoader.transform.localEulerAngles = _rotate;
            }
            else
            {
                CharacterLoader.SetLoader(SourceLoader.E_SourceType.SpineData, PetModuleData, PetModuleName);
                _rotate = CharacterLoader.transform.localEulerAngles;
                _rotate.y = PetModuleName.Contains("(R)") ? 0 : 180;
                CharacterLoader.transform.localEulerAngles = _rotate;
            }
            _scale = CharacterLoader.transform.localScale;
            _scale.x = Mathf.Abs(_scale.x);
            CharacterLoader.transform.localScale = _scale;
            CharacterLoader.SetLoaderAnim(E_Anim.Walk);

            // Both figures walk for ShowRewardSeconds, and then the background stops scrolling.
            yield return new WaitForSeconds(ShowRewardSeconds);

            Background.MoveSpeed = 0;

            // Found
            ShowImage(ImageFound, 0.5f);
            Singleton<AudioSingleton>.Instance.PlayPool(SfxFound);
            AndySkeletion.PlayAnim(E_Anim.Idle.ToString(), 1, true);
            CharacterSkeletion.PlayAnim(E_Anim.Idle.ToString(), 1, true);
            yield return new WaitForSeconds(0.5f);
            // Only the character plays the dig animation; the lead stays idle.
            yield return StartCoroutine(AnimatorHelper.WaitForSkeletionPlay(CharacterSkeletion, E_Anim.Dig.ToString()));

            // Get Or None
            bool _get = _rewards.Count > 0;
            // _rewards must not be null; an empty list counts as nothing found and shows
            // ImageNone.
            ShowImage(_get ? ImageGet : ImageNone, 0.5f);

            if (_get)
            {
                Singleton<AudioSingleton>.Instance.PlayPool(SfxGet);
            }
            else
            {
                Singleton<AudioSingleton>.Instance.PlayPool(SfxNone);
            }

            // A dog character uses Daze1; other characters and the default pet use Daze2.
            string _dazeAni = Character == null ? E_Anim.Daze2.ToString() :
                Character.CreatureType == eCreatureType.Dog ? E_Anim.Daze1.ToString() : E_Anim.Daze2.ToString();
            yield return StartCoroutine(
                AnimatorHelper.WaitForSkeletionPlay(CharacterSkeletion, _get ? E_Anim.Win.ToString() : _dazeAni));

            CharacterSkeletion.PlayAnim(E_Anim.Idle.ToString(), 1, true);
            yield return new WaitForSeconds(0.5f);
            // The stored close callback goes to ClosePanel, so the panel closes itself when the
            // timeline ends.
            ClosePanel(_closeCallback);
        }
    }
}
