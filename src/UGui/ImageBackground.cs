/*
 * Scrolls a row of copies of ImageTarget sideways under ImageRoot so it looks endless. Initial,
 * run from Start, builds a row that covers this object's width plus two spare tiles. Each
 * LateUpdate then shifts ImageRoot by the scrolled distance, wrapped to one tile width.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// 底部場景橫向無限捲軸
    /// </summary>
    public class ImageBackground : MonoBehaviour
    {
        public RectTransform ImageRoot;
        public Image ImageTarget;
        public float MoveSpeed;
        public float Offset { get; protected set; }
        public List<RectTransform> Transforms { get; protected set; }
        public List<Image> Images { get; protected set; }
        public float ImageWidth { get; protected set; }
        public Vector2 ZeroPos { get; protected set; }
        public Vector2 Width { get; protected set; }
        public int ImageCounts { get; protected set; }
        private float _startX;

        private void Start()
        {
            Initial();
        }

        private void LateUpdate()
        {
            UpdateMove();
        }

        /// <summary>
        /// 初始化，以底板下方的Image當Prefab生成
        /// </summary>
        public void Initial()
        {
            var rectRoot = GetComponent<RectTransform>();
            var rectTarget = ImageTarget.GetComponent<RectTransform>();
            ImageRoot.anchoredPosition = new Vector2(0f, 0f);
            if (rectRoot == null || rectTarget == null)
            {
                Debug.LogError("ImageBackgorund only work under Canvas");
                return;
            }
            ImageWidth = rectTarget.rect.width;
            // With a root 1000 wide and tiles 300 wide, CeilToInt(3.33) is 4, plus 2 gives 6
            // tiles.
            ImageCounts = Mathf.CeilToInt(rectRoot.rect.width / rectTarget.rect.width) + 2;
            Images = ImageRoot.gameObject.GetComponentsInChildren(ImageTarget, ImageCounts);
            Transforms = new List<RectTransform>();
            // With the same sizes the first tile's x is -(300 + 1000) / 2 = -650, and tile i is
            // placed 300 × i to the right of it.
            ZeroPos = new Vector2(
                -(rectTarget.rect.width + rectRoot.rect.width) / 2f,
                rectTarget.anchoredPosition.y);
            Width = new Vector2(rectTarget.rect.width, 0f);
            for (int i = 0; i < ImageCounts; i++)
            {
                var image = Images[i];
                var rectChild = image.GetComponent<RectTransform>();
                rectChild.anchoredPosition = ZeroPos + Width * i;
                image.name = "bg_" + i;
                Transforms.Add(rectChild);
            }
        }

        /// <summary>
        /// 持續依照MoveSpeed移動背景Image
        /// </summary>
        private void UpdateMove()
        {
            Offset += Time.deltaTime * MoveSpeed;
            // The remainder wraps the shift back every tile width, so Offset 700 with width 300
            // places the root at 100; a negative MoveSpeed gives a negative remainder, since C#
            // keeps the dividend's sign.
            ImageRoot.anchoredPosition = new Vector2(Offset % ImageWidth, 0f);
        }
    }
}
