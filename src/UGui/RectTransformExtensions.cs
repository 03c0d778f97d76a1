using UnityEngine;

namespace UGui
{
    /// <summary>
    /// Size and position shortcuts for RectTransform.
    /// </summary>
    public static class RectTransformExtensions
    {
        public static float GetWidth(this RectTransform inRect)
        {
            return inRect.rect.width;
        }

        public static float GetHeight(this RectTransform inRect)
        {
            return inRect.rect.height;
        }

        public static void SetWidth(this RectTransform inRect, float inWidth)
        {
            inRect.sizeDelta = new Vector2(inWidth, inRect.sizeDelta.y);
        }

        public static void SetHeight(this RectTransform inRect, float inHeight)
        {
            inRect.sizeDelta = new Vector2(inRect.sizeDelta.x, inHeight);
        }

        /// <summary>
        /// Moves the rect so that its pivot sits on inPosition, in its parent's space.
        /// </summary>
        public static void SetPositionOfPivot(this RectTransform inRect, Vector2 inPosition)
        {
            inRect.localPosition = new Vector3(inPosition.x, inPosition.y, inRect.localPosition.z);
        }
    }
}
