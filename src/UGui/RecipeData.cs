/*
 * Wraps one skill-tree entry as a recipe node. It resolves the mix and the item that mix produces,
 * holds the parent and child links that RecipesDataManager fills, and answers learn-state
 * questions from the save flags. Level, width and the on-screen icon are written later by the
 * manager and by RecipeIcon. The recursive counts measure how many paths fan out below or above a
 * node. RecipeHierarchyLevel places one icon per recipe of a tree level and gives each icon a
 * name.
 */
using System.Collections.Generic;
using UGui;

    public class RecipeData
    {
        /// <summary>
        /// Filled by RecipesDataManager.Relink and kept unique by skill-tree ID. Parents are this
        /// recipe's prerequisites, and Childs are the recipes that list it as one.
        /// </summary>
        public List<RecipeData> Parents = new List<RecipeData>();
        public List<RecipeData> Childs = new List<RecipeData>();
        //----------------------------------------
        // Constructor
        //----------------------------------------
        public RecipeData(baseSkilltree inSkillTree)
        {
            Info = inSkillTree;
            // An empty mix gets a blank item, so ItemData is set even without a mix. Otherwise the
            // shown item is the mix's first finished product.
            MixData = ManagerData.GameData.GetMix(Info.MixId);
            if (MixData.IsEmpty) ItemData = new baseItem(); // 空白データ格納
            else                 ItemData = ManagerData.GameData.GetItem(MixData.Finisheds[0].DataID);
        }
        //----------------------------------------
        // Properties
        //----------------------------------------
        public baseSkilltree Info { get; protected set; }
        public E_Property Property { get { return Info.Property; } }
        public int MixId { get { return Info.MixId; } }
        public int Cp { get { return Info.Cp; } }
        public baseMix MixData { get; protected set; }
        public baseItem ItemData { get; protected set; }
        public bool IsRoot { get { return Parents.Count <= 0; } }
        public bool IsTail { get { return Childs.Count <= 0; } }
        /// <summary>
        /// Read from the save flags on every access, so it changes as soon as the mix ID is added
        /// there.
        /// </summary>
        public bool Learned
        {
            get 
            {
                return ManagerSave.Flags.MixtableFlags.Contains(MixId);
            }
        }
        //----------------------------------------
        // Methods
        //----------------------------------------
        public bool CheckCanLearn()
        {
            // A root is learnable as soon as it is unlearned, before any event check. A non-root
            // needs every parent's mix learned and, when RequestEventID is nonzero, that event
            // done. Example: with parent X learned and parent Y not, the result is false.
            if (Learned) return false; // 既に習得している
            if (Parents.Count <= 0) return true; // 親技なし
            var inTable = true;
            foreach (var eachParent in Parents)
            {
                inTable &= ManagerSave.Flags.MixtableFlags.Contains(eachParent.MixId);
            }
            if (Info.RequestEventID != 0) inTable &= Util.EventHelper.CheckEventHasDone(Info.RequestEventID);
            return inTable;
        }
        //----------------------------------------
        // Control
        //----------------------------------------
        public RecipeIcon Icon { get; set; }
        public int HierarchyLevel { get; set; } // 階層は根からの距離に相当する
        public int HierarchyWdith { get; set; } // 子孫と先祖の閉路の頂点数の大きい方を幅とする
        /// <summary>
        /// child
        /// </summary>
        public void AddChild(RecipeData inData)
        {
            // Rejects null, empty entries and an ID already among the children, so linking the
            // same pair twice adds nothing.
            if (inData == null) return;
            if (inData.Info.IsEmpty) return; // 空レシピデータはアタッチ不可
            if (Childs.Exists(x => x.Info.ID == inData.Info.ID)) return; // 既に登録済みの場合はアタッチ不可
            Childs.Add(inData);
        }
        /// <summary>
        /// parent
        /// </summary>
        public void AddParent(RecipeData inData)
        {
            if (inData == null) return;
            if (inData.Info.IsEmpty) return; // 空レシピデータはアタッチ不可
            if (Parents.Exists(x => x.Info.ID == inData.Info.ID)) return; // 既に登録済みの場合はアタッチ不可
            Parents.Add(inData);
        }
        /// <summary>
        /// 子孫の閉路の頂点数を求める
        /// </summary>
        public int GetChildCountRecursive()
        {
            // Counts the leaf paths below this node: a leaf is 1, and any other node sums its
            // children. Example: children B (a leaf) and C (with two leaf children) give 1 + 2 =
            // 3. A node reached by two paths is counted once per path.
            if (Childs.Count == 0) return 1; // 最も最下層が1
            var childCount = 0;
            foreach (var each in Childs) childCount += each.GetChildCountRecursive();
            return childCount;
        }
        /// <summary>
        /// 先祖の閉路の頂点数を求める
        /// </summary>
        public int GetParentCountRecursive()
        {
            // The same count upward: a node whose two parents are both roots gives 2.
            if (Parents.Count == 0) return 1; // 根が1
            var parentCnt = 0;
            foreach (var each in Parents) parentCnt += each.GetParentCountRecursive();
            return parentCnt;
        }
    }
namespace UGui
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// One row of the recipe tree, holding an icon for each recipe at one level.
    /// </summary>
    public class RecipeHierarchyLevel : MonoBehaviour
    {
        public RecipeIcon IconPrefab;
        public List<RecipeIcon> Icons;
        private string _prefabName = string.Empty;

        private void Awake()
        {
            // The prefab name is cached here and used to name icons in Refresh, so Awake must run
            // before Refresh.
            this._prefabName = this.IconPrefab.name;
        }

        public void Refresh(List<RecipeData> inDatas, List<RecipeIcon> inTreeIconsList, ref int outIconId)
        {
            // The list from this GetComponentsInChildren overload is indexed up to inDatas.Count -
            // 1, so it must hold at least that many icons.
            this.Icons = base.gameObject.GetComponentsInChildren<RecipeIcon>(this.IconPrefab, inDatas.Count);
            for (int i = 0; i < inDatas.Count; i++)
            {
                RecipeIcon item = this.Icons[i];
                RecipeData inData = inDatas[i];
                item.Refresh(inData);
                // Icons are appended to the tree-wide list in level order, and outIconId keeps
                // counting across levels. Example: two icons on level 0 are named _0 and _1, and
                // level 1 starts at _2.
                inTreeIconsList.Add(item);
                item.name = this._prefabName + "_" + outIconId++;
            }
        }
    }
}
