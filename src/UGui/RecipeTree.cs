/*
 * Builds the on-screen recipe tree for one page from its level lists, with one
 * RecipeHierarchyLevel per level, and keeps a flat list of all icons in level order. Connector
 * links are drawn once per Refresh, at the end of a frame. The tree also tracks which icon has
 * focus.
 */
namespace UGui
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class RecipeTree : MonoBehaviour
    {
        public RecipeHierarchyLevel LevelPrefab;

        public List<RecipeIcon> TreeIcons { get; protected set; }

        public List<RecipeHierarchyLevel> HierarchyLevels { get; protected set; }

        public RecipeIcon FocusIcon { get; protected set; }

        public bool IsFirstTime { get; protected set; }

        public void Refresh(RecipeHierarchyData inData)
        {
            // Re-arms RefreshLink, so the first call after this Refresh draws the links and later
            // calls do nothing.
            this.IsFirstTime = true;
            this.HierarchyLevels = base.gameObject.GetComponentsInChildren<RecipeHierarchyLevel>(this.LevelPrefab, inData.HierarchyDatas.Length);
            this.TreeIcons = new List<RecipeIcon>();
            int inIconId = 0;
            for (int i = 0; i < inData.HierarchyDatas.Length; i++)
            {
                List<RecipeData> inDatas = inData.HierarchyDatas[i];
                RecipeHierarchyLevel level = this.HierarchyLevels[i];
                level.name = "RecipeHierarchyLevel_" + i;
                level.Refresh(inDatas, this.TreeIcons, ref inIconId);
            }
        }

        public RecipeIcon FindFirstCanLearn()
        {
            // Returns the first learnable icon in level order, or null when there is none.
            return this.TreeIcons.Find(x => x.CanLearn);
        }

        public void RefreshLink()
        {
            if (this.IsFirstTime)
            {
                this.IsFirstTime = false;
                base.StartCoroutine(this.ProcessDelayRefreshLink());
            }
        }

        protected IEnumerator ProcessDelayRefreshLink()
        {
            // Waits until the end of the frame, so the icon positions that the child links read
            // come from this frame's layout.
            yield return new WaitForEndOfFrame();
            foreach (RecipeIcon icon in this.TreeIcons)
            {
                icon.RefreshLink();
            }
        }

        public void SetFocus(RecipeIcon inIcon)
        {
            foreach (RecipeIcon icon in this.TreeIcons)
            {
                // Only the given icon stays focused; passing null clears focus on every icon.
                icon.Focus = icon == inIcon;
            }
            this.FocusIcon = inIcon;
        }
    }
}
