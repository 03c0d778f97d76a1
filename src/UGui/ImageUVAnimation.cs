/*
 * Drifts this object's local position away from where it was at Awake by Speed per second,
 * wrapping the offset within the sprite's size so the motion loops.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// UV動畫捲動
    /// </summary>
    public class ImageUVAnimation : MonoBehaviour
    {
        public Vector2 Speed;
        public Image TargetImage;

        //每次累加移動量
        protected Vector2 _addPos = Vector2.zero;

        public Vector2 StartPos { get; protected set; }

        public Vector2 ImageSize { get; protected set; }

        private void Awake()
        {
            ImageSize = TargetImage.sprite.rect.size;
            StartPos = transform.localPosition;
        }

        /// <summary>
        /// 地板移動偏移用方法
        /// </summary>
        private void LateUpdate()
        {
            _addPos += Speed * Time.deltaTime;

            // With a sprite 256 wide, an x offset of 260 wraps to 4.
            _addPos.x %= ImageSize.x;
            _addPos.y %= ImageSize.y;
            transform.localPosition = StartPos + _addPos;
        }

        /// <summary>
        /// 重置累加量及起始點
        /// </summary>
        public void Reset()
        {
            // Unity also calls a method named Reset in the editor when the component is added or
            // reset; this check leaves the transform alone outside play mode.
            if (Application.isPlaying)
                transform.localPosition = StartPos;
            _addPos = Vector2.zero;
        }
    }
}
