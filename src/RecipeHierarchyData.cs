/*
 * Holds one page's recipes grouped into lists, where each list's index is its tree level.
 */
using System.Collections.Generic;

    public class RecipeHierarchyData
    {
        public List<RecipeData>[] HierarchyDatas;
    }
