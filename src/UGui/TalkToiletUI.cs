/*
 * Animates a group of avatar images that fade in and then travel one after another along a curved
 * path while spinning and shrinking. Awake caches the path points from the children of ToiletPath
 * and the Image transforms under ToiletAvatar. Play resets those transforms and loads one sprite
 * per image from MyAvatarID. It then shows the group, starts the coroutine and returns an
 * estimated length for the caller to wait on.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class TalkToiletUI : MonoBehaviour
    {
        public GameObject MyAvatarObj;
        public Transform ToiletPath;
        public Transform ToiletAvatar;
        public Vector3[] MyToiletPath;
        public Transform[] MyToiletAvatar;
        /// <summary>
        /// Indexed in step with the cached images, so it needs at least as many IDs as there are
        /// Image components under ToiletAvatar.
        /// </summary>
        public int[] MyAvatarID = { 12012, 13001, 11001, 14010, 13004, 12001, 10001 };
        public float duration = 3.0f;
        public float alphaTime = 0.5f;
        private float totalDuration;

        private Image[] MyAvatarSprite;

        void OnDestroy()
        {
            MyAvatarObj = null;
        }

        void Awake()
        {
            int _pathNumber = ToiletPath.childCount;
            MyToiletPath = new Vector3[_pathNumber];
            for (int i = 0; i < _pathNumber; i++)
            {
                // World positions are read once here, so moving the markers later does not change
                // the path.
                MyToiletPath[i] = ToiletPath.GetChild(i).transform.position;
            }

            MyAvatarObj = ToiletAvatar.gameObject;
            // GetComponentsInChildren also searches ToiletAvatar itself, so an Image on the root
            // joins the group.
            MyAvatarSprite = ToiletAvatar.GetComponentsInChildren<Image>();
            int _avatarNumber = MyAvatarSprite.Length;
            MyToiletAvatar = new Transform[_avatarNumber];
            for (int i = 0; i < _avatarNumber; i++)
            {
                MyToiletAvatar[i] = MyAvatarSprite[i].transform;
            }
        }

        void Start()
        {
            ShowAvatarObject(false);
            Reset();
        }

        private void Reset()
        {
            foreach (Transform go in MyToiletAvatar)
            {
                go.localPosition = Vector3.zero;
                go.localRotation = Quaternion.identity;
                go.localScale = Vector3.one;
            }
            SetAvatarAlpha(0, 0);
            // With duration 3 this gives 3 + 1 + 1 = 5 seconds, and it is also the length of each
            // spin tween.
            totalDuration = duration + (duration / 3f) + 1;
        }

        public float Play()
        {
            Reset();
            SetupAvatarAsset();
            ShowAvatarObject(true);

            StartCoroutine(ExecuteToiletEffect());
            // Returns at once; the coroutine and the tweens keep running after Play returns.
            return totalDuration;
        }

        public void ShowAvatarObject(bool bShow)
        {
            UIHelper.SetActive(MyAvatarObj, bShow);
        }

        private void SetAvatarAlpha(float alpha, float duration)
        {
            foreach (var image in MyAvatarSprite)
            {
                // Reset calls this with alpha and duration both 0, so the images start transparent
                // before the fade-in.
                image.DOFade(alpha, duration).SetAutoKill(true).SetEase(Ease.OutSine);
            }
        }

        private IEnumerator ExecuteToiletEffect()
        {
            SetAvatarAlpha(1, alphaTime);
            yield return new WaitForSeconds(alphaTime);
            float delay = 0;

            foreach (Transform tran in MyToiletAvatar)
            {
                // Each later avatar starts a random 0.05 to 0.2 seconds after the one before it.
                // Scaling starts a third of the way in: with duration 3, an image moves during
                // seconds 0 to 3 of its own timeline and shrinks during seconds 1 to 4.
                tran.DOPath(MyToiletPath, duration, PathType.CatmullRom, PathMode.Sidescroller2D, 10).SetEase(Ease.InQuad).SetDelay(delay).SetAutoKill(true);
                tran.DOScale(0, duration).SetEase(Ease.InQuad).SetDelay(delay + duration / 3f).SetAutoKill(true);
                // Blendable rotation of 1800 degrees, which is five full turns, over
                // totalDuration.
                tran.DOBlendableRotateBy(new Vector3(0, 0, 1800), totalDuration, RotateMode.FastBeyond360).SetEase(Ease.InQuad).SetDelay(delay).SetAutoKill(true);
                delay += Random.Range(0.05f, 0.2f);
            }
            // Waits only for the accumulated stagger, so the coroutine can end while the tweens
            // are still running.
            yield return new WaitForSeconds(delay);
        }

        private void SetupAvatarAsset()
        {
            for (int i = 0; i < MyToiletAvatar.Length; i++)
            {
                UIHelper.SetEnable(MyAvatarSprite[i], true);
                ManagerBundle.GameBundle.GetSpriteAsync(MyAvatarID[i].ToString(), E_BundleKind.Characters, MyAvatarSprite[i], true);
            }
        }
    }
}
