/*
 * Draws the connector images from a recipe icon to each of its children and tints them by learn
 * state. Refresh destroys the connectors from the previous call, then clones one of three hidden
 * template images per child. The template is chosen, and stretched, by the horizontal distance to
 * that child's icon in canvas space. RefreshLearnColor recolors the current connectors without
 * rebuilding them.
 */
namespace UGui
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class RecipeChildLinks : MonoBehaviour
    {
        public float WidthAdjust;
        public Image ImageLeft;
        public Image ImageRight;
        public Image ImageMiddle;
        public RecipeIcon Owner;

        public void Refresh(List<RecipeData> inChildDatas)
        {
            // The three templates stay hidden; only their clones are shown.
            UIHelper.SetActive(this.ImageLeft, false);
            UIHelper.SetActive(this.ImageRight, false);
            UIHelper.SetActive(this.ImageMiddle, false);
            if (this.Images == null)
            {
                this.Images = new List<Image>();
            }
            if (this.Images.Count > 0)
            {
                foreach (Image image in this.Images)
                {
                    UnityEngine.Object.Destroy(image.gameObject);
                }
                this.Images.Clear();
            }
            // Positions are converted to canvas space through CanvasControl, so each child's Icon
            // must already be set and laid out before this runs.
            Vector2 selfPoint = CanvasControl.Instance.WorldToCanvasPoint(base.transform.position);
            foreach (RecipeData data in inChildDatas)
            {
                Vector2 childPoint = CanvasControl.Instance.WorldToCanvasPoint(data.Icon.transform.position);
                Vector2 offset = selfPoint - childPoint;
                Image item = null;
                float distance = Mathf.Abs(offset.x);
                // Children within 20 units horizontally get the straight middle piece. Otherwise
                // the piece faces the child, and its width is the gap plus WidthAdjust. Example:
                // self at x 100 and child at x 40 give an offset of 60, so a left piece 60 +
                // WidthAdjust wide.
                if (distance < 20f)
                {
                    item = UnityEngine.Object.Instantiate<Image>(this.ImageMiddle);
                }
                else if (offset.x > 0f)
                {
                    item = UnityEngine.Object.Instantiate<Image>(this.ImageLeft);
                    item.rectTransform.SetWidth(distance + this.WidthAdjust);
                }
                else
                {
                    item = UnityEngine.Object.Instantiate<Image>(this.ImageRight);
                    item.rectTransform.SetWidth(distance + this.WidthAdjust);
                }
                item.transform.SetParent(base.transform, false);
                item.gameObject.SetActive(true);
                this.Images.Add(item);
            }
            this.RefreshLearnColor();
        }

        public void RefreshLearnColor()
        {
            // Images is null until the first Refresh, and RecipeIcon.RefreshLearn can call this
            // before any links are built.
            if (this.Images != null)
            {
                foreach (Image image in this.Images)
                {
                    // Every link uses the owner's property color once the owner is learned, and
                    // the None color before that.
                    image.color = ZalviMex.ColorSetting.Instance.GetPropertyColor(this.Owner.Learned ? this.Owner.Data.Property : E_Property.None);
                }
            }
        }

        public List<Image> Images { get; protected set; }
    }
}
