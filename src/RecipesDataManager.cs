/*
 * Builds a RecipeData for every skill tree in the game data, links each one to its prerequisites,
 * and groups the results per recipe page into level lists. Construction runs in a fixed order:
 * create all recipes, link parents and children, then assign levels and widths, because roots,
 * levels and widths are all read from the links. Levels are stored on the shared RecipeData
 * objects, so a recipe reached from several pages keeps the highest level any page gave it.
 * GetPageHierarchyData hands one page's level lists to the tree view.
 */
using System;
using System.Collections.Generic;
using UGui;
using UnityEngine;
using Util;

    public class RecipesDataManager : Framework
    {
        public List<RecipeData> RecipeDatas;
        public RecipeHierarchyData[] PropertyHierarchyDatas;
        //----------------------------------------
        // Constructor
        //----------------------------------------
        public RecipesDataManager()
        {
            Initial();
        }
        protected void Initial()
        {
            // Reads ManagerData.GameData.SkillTrees, so that data must be available when this
            // manager is constructed.
            RecipeDatas = new List<RecipeData>();
            // マスターのスキルツリーをベースに、主要なデータを抽出する
            var skillTreeList = ManagerData.GameData.SkillTrees;
            foreach (var skillTree in skillTreeList)
            {
                // 料理済みのデータを作る
                var recipeData = new RecipeData(skillTree);
                RecipeDatas.Add(recipeData);
            }
            // ツリーをリンクする
            Relink();
            // 属性を抽出してデータを作る
            MakeHierarchyDatas();
        }
        //----------------------------------------
        // Methods
        //----------------------------------------
        /// <summary>
        /// idから探す
        /// </summary>
        public RecipeData GetRecipe(int inId)
        {
            // Zero and negative IDs return null without searching, as does an ID with no recipe;
            // if IDs repeat, the first recipe in list order is returned.
            if (inId <= 0) return null;
            return RecipeDatas.Find(x => x.Info.ID == inId);
        }
        /// <summary>
        /// ツリーの再リンク
        /// </summary>
        protected void Relink()
        {
            // Links run both ways: each recipe gains its prerequisites as parents, and each
            // prerequisite gains the recipe as a child. Unknown IDs are skipped, and
            // AddParent/AddChild ignore empty entries and IDs already linked, so a prerequisite ID
            // listed twice still yields one link.
            foreach (var each in RecipeDatas)
            {
                // 先行スキルから接続する
                foreach (var eachPreId in each.Info.PreSkills)
                {
                    if (eachPreId <= 0) continue;
                    var preRecipe = GetRecipe(eachPreId);
                    if (preRecipe == null) continue;
                    each.AddParent(preRecipe);
                    preRecipe.AddChild(each);
                }
            }
        }
        /// <summary>
        /// 属性ページの階層のデータを作る
        /// </summary>
        protected void MakeHierarchyDatas()
        {
            // One page per name in RecipesPanel.ERecipesPage; index i is mapped to its property by
            // RecipesPanel.GetPageProperty, and the result is stored at the same index. After the
            // pages, every recipe's width is set to the larger of its descendant and ancestor path
            // counts.
            var pageCount = Enum.GetNames(typeof(RecipesPanel.ERecipesPage)).Length;
            PropertyHierarchyDatas = new RecipeHierarchyData[pageCount];
            for (int i = 0; i < pageCount; i++)
            {
                var property = RecipesPanel.GetPageProperty(i);
                PropertyHierarchyDatas[i] = MakePropertyHierarchyData(property);
            }
            // 閉路の頂点数を求める
            foreach (var each in RecipeDatas) each.HierarchyWdith = Mathf.Max(each.GetChildCountRecursive(), each.GetParentCountRecursive());
        }
        /// <summary>
        /// A page's roots are the recipes with this property and no parents; children of any
        /// property hang beneath them. Example: roots A and B with A→C and B→C→D give C level 1 and
        /// D level 2, so land is 3 and the lists are [A,B], [C], [D]. A page with no roots gets one
        /// empty list.
        /// </summary>
        protected RecipeHierarchyData MakePropertyHierarchyData(E_Property inProperty)
        {
            // 属性のデータ抽出
            var hierarchyData = new RecipeHierarchyData();
            var propertyDatas = RecipeDatas.FindAll(x => x.Property == inProperty && x.IsRoot);
            // 根の階層を決定する
            int maxLevel = 0;
            MakeHierarchyRecursive(propertyDatas, 0, ref maxLevel);
            // 広さを決める
            int land = maxLevel + 1;
            // 階層フィールドを決めて埋める
            hierarchyData.HierarchyDatas = new List<RecipeData>[land];
            FillHierarchyRecursive(hierarchyData, propertyDatas);
            // A level reached only through another element's page holds no node here; it is left empty, not null.
            for (int i = 0; i < land; i++) if (hierarchyData.HierarchyDatas[i] == null) hierarchyData.HierarchyDatas[i] = new List<RecipeData>();
            return hierarchyData;
        }
        /// <summary>
        /// Gives each node the longest distance from any root it is reached from, because a level
        /// is only ever raised. Example: root A has children B and C, and B is also C's parent; C
        /// ends at level 2 whichever path is walked first. outMaxLevel follows the stored levels,
        /// so it can include a level set while building an earlier page.
        /// </summary>
        protected void MakeHierarchyRecursive(List<RecipeData> inDatas, int inLevel, ref int outMaxLevel)
        {
            foreach (var each in inDatas)
            {
                // 大きい値を優先する
                if (inLevel > each.HierarchyLevel) each.HierarchyLevel = inLevel;
                // 全域の最大深度を更新する
                if (each.HierarchyLevel > outMaxLevel) outMaxLevel = each.HierarchyLevel;
                // 子の件数は複数であるために再帰
                MakeHierarchyRecursive(each.Childs, each.HierarchyLevel + 1, ref outMaxLevel);
            }
        }
        /// <summary>
        /// Puts each reached node into the list at its HierarchyLevel, creating that list on first
        /// use; the Contains check keeps a node reached along several paths in one slot.
        /// </summary>
        protected void FillHierarchyRecursive(RecipeHierarchyData inHierarchyData, List<RecipeData> inRecipes)
        {
            foreach (var each in inRecipes)
            {
                // Needs every reached node's level to be below land; land covers the stored level
                // of every reached node, including levels set by another element's page.
                var list = inHierarchyData.HierarchyDatas[each.HierarchyLevel];
                if (list == null)
                {
                    list = new List<RecipeData>();
                    inHierarchyData.HierarchyDatas[each.HierarchyLevel] = list;
                }
                if (!list.Contains(each)) list.Add(each);
                if (each.Childs.Count > 0) FillHierarchyRecursive(inHierarchyData, each.Childs);
            }
        }
        /// <summary>
        /// The index follows the ERecipesPage order used in MakeHierarchyDatas; an index outside 0
        /// to pageCount-1 throws.
        /// </summary>
        public RecipeHierarchyData GetPageHierarchyData(int inPageIndex)
        {
            return PropertyHierarchyDatas[inPageIndex];
        }
    }
