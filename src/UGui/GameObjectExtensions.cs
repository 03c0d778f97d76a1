/*
 * Extension methods that treat the components of type T under a GameObject as a reusable pool of
 * UI children. Every search includes inactive objects, so hidden children are reused before new
 * ones are cloned from a prefab and parented here. RefreshChildrenComponentsInChildren uses
 * GetComponentsInChildren to size the pool to a data list and passes each item to SetData.
 * SortChilds later reorders those same children by reflected properties of their Data.
 * AddComponentInChildren takes a single child from the pool, and SetLayer copies a layer down the
 * hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UGui
{
    /// <summary>
    /// GameObject擴充方法
    /// </summary>
    public static class GameObjectExtensions
    {
        /// <summary>
        /// 隱藏GameObject下的所有指定元件
        /// </summary>
        /// <typeparam name="T">指定元件類型</typeparam>
        /// <param name="inGameObject">來源物件</param>
        /// <param name="inChildRes">單個子物件preFab</param>
        public static void HideComponentsInChildren<T>(this GameObject inGameObject, T inChildRes) where T : MonoBehaviour
        {
            // Passing true includes inactive objects, so children that are already hidden are
            // found too; each one is then deactivated.
            T[] childs = inGameObject.GetComponentsInChildren<T>(true);
            foreach (var child in childs)
            {
                child.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 取得並隱藏GameObject下的所有指定元件，數量不足時自動添加物件
        /// </summary>
        /// <typeparam name="T">指定元件類型</typeparam>
        /// <param name="inGameObject">來源物件</param>
        /// <param name="inChildRes">單個子物件preFab</param>
        /// <param name="inCount">子物件數量</param>
        public static List<T> GetComponentsInChildren<T>(this GameObject inGameObject, T inChildRes, int inCount) where T : MonoBehaviour
        {
            List<T> tlist = new List<T>();
            T[] childs = inGameObject.GetComponentsInChildren<T>(true);
            // Enough children exist: the first inCount in search order are activated, returned and
            // moved to the end of their sibling list in that order, and the rest are hidden. With
            // 5 children and inCount 3, entries 0 to 2 come back active and 3 and 4 are hidden;
            // with inCount 0 or below every child is hidden and the list is empty.
            if (childs.Length >= inCount)
            {
                for (int i = 0; i < childs.Length; i++)
                {
                    T child = childs[i];
                    if (i >= inCount)
                        child.gameObject.SetActive(false);
                    else
                    {
                        tlist.Add(child);
                        child.gameObject.SetActive(true);
                        child.transform.SetAsLastSibling();
                    }
                }
            }
            else if (childs.Length < inCount)
            {
                for (int j = 0; j < inCount; j++)
                {
                    if (j < childs.Length)
                    {
                        T child = childs[j];
                        tlist.Add(child);
                        child.gameObject.SetActive(true);
                        child.transform.SetAsLastSibling();
                    }
                    else
                    {
                        T child = Object.Instantiate(inChildRes);
                        if (child == null)
                        {
                            Debug.LogError("Instantiate " + typeof(T).Name + " failed.");
                            // A failed clone is logged and skipped, so the returned list can hold
                            // fewer than inCount entries.
                            continue;
                        }
                        tlist.Add(child);
                        child.gameObject.SetActive(true);
                        // Passing false keeps the clone's local position, rotation and scale from
                        // the prefab instead of preserving its world placement.
                        child.transform.SetParent(inGameObject.transform, false);
                        child.transform.SetAsLastSibling();
                    }
                }
            }
            return tlist;
        }

        /// <summary>
        /// 清單資料更新子物件清單，數量不足時自動添加物件
        /// </summary>
        /// <typeparam name="TChild">指定元件類型</typeparam>
        /// <typeparam name="TSource">來源清單類型</typeparam>
        /// <param name="inGameObject">來源物件</param>
        /// <param name="inChildPrefab">單個子物件preFab</param>
        /// <param name="inDataSoucre">資料來源</param>
        public static List<TChild> RefreshChildrenComponentsInChildren<TChild, TSource>(
            this GameObject inGameObject,
            TChild inChildPrefab,
            List<TSource> inDataSoucre
            )
            where TChild : BaseChildComponent
        {
            // A null list hides every child and returns an empty list; an empty list reaches the
            // same result through GetComponentsInChildren with a count of 0.
            if (inDataSoucre == null)
            {
                HideComponentsInChildren(inGameObject, inChildPrefab);
                return new List<TChild>();
            }
            int sourceCount = inDataSoucre.Count;
            List<TChild> childList = GetComponentsInChildren(inGameObject, inChildPrefab, sourceCount);
            var childName = typeof(TChild).ToString();
            // Child i receives data item i, so the child order follows the list order.
            for (int i = 0; i < sourceCount; i++)
            {
                TChild childData = childList[i];
                TSource source = inDataSoucre[i];
                childData.SetData(source);
                // The name is the full type name plus the index, so the third child's name ends in
                // _2.
                childData.name = childName + "_" + i;
            }
            return childList;
        }

        //若出現任何錯誤，則不作任何排序
        /// <summary>
        /// 依照SortOption指定的Field設定的隨序排序，若出現任何錯誤，則不作任何排序
        /// </summary>
        /// <typeparam name="TChild">指定元件類型</typeparam>
        /// <typeparam name="TSource">來源清單類型</typeparam>
        /// <param name="inGameObject">來源物件</param>
        /// <param name="inOption">冒泡排序規則，使用BaseSortOption子類</param>
        /// <param name="inDir">排序方向</param>
        /// <param name="inIncludeInactive">是否包含隱藏物件</param>
        public static List<TChild> SortChilds<TChild, TSource>(
            this GameObject inGameObject,
            SortOption inOption, 
            ESortDirection inDir, 
            bool inIncludeInactive = false
            ) where TChild : BaseChildComponent
        {
            TChild[] childs = inGameObject.GetComponentsInChildren<TChild>(inIncludeInactive);
            if (childs == null)
                return new List<TChild>();
            // With zero or one child, or no field names, the children come back in search order
            // and their sibling order is left unchanged.
            if (childs.Length <= 1)
                return childs.ToList();
            if (inOption == null || inOption.FieldNames == null || inOption.FieldNames.Length == 0)
                return childs.ToList();
            try
            {
                var type = typeof(TSource);
                // GetProperty(string) looks up a public property by exact name on the data type;
                // if the first property is missing, the error is logged and the children come back
                // unsorted.
                var propInfo = type.GetProperty(inOption.FieldNames[0]);
                if (propInfo == null)
                {
                    Debug.LogError(type.Name + " Property[" + inOption.FieldNames[0] + "] not found");
                    return childs.ToList();
                }
                // Each key selector runs later, when ToList evaluates the deferred ordering, so it
                // captures its own local; capturing propInfo, which the loop below reassigns,
                // would make every key read the last property.
                var info = propInfo;
                IOrderedEnumerable<TChild> order1;
                // Children with null Data get the boxed int 0 as their key and the rest get the
                // property value; keys are compared through the default object comparer, so values
                // of mismatched types throw and end in the catch below.
                if (inDir == ESortDirection.Ascending)
                    order1 = childs.OrderBy(x => x.Data == null ? 0 : info.GetValue(x.Data, null));
                else
                    order1 = childs.OrderByDescending(x => x.Data == null ? 0 : info.GetValue(x.Data, null));
                // Later field names break ties left by earlier ones, all in the same direction:
                // FieldNames Level then Id, ascending, sorts by Level and orders equal Levels by
                // Id.
                for (int i = 1; i < inOption.FieldNames.Length; i++)
                {
                    var fieldName = inOption.FieldNames[i];
                    propInfo = type.GetProperty(fieldName);
                    if (propInfo == null)
                    {
                        Debug.LogError(typeof(TSource).Name + " Property[" + fieldName + "] not found");
                        // A missing later property returns the ordering built so far, but the
                        // sibling indexes and IconIndex below are not written.
                        return order1.ToList();
                    }
                    var theInfo = propInfo;
                    IOrderedEnumerable<TChild> order2;
                    if (inDir == ESortDirection.Ascending)
                        order2 = order1.ThenBy(x => x.Data == null ? 0 : theInfo.GetValue(x.Data, null));
                    else
                        order2 = order1.ThenByDescending(x => x.Data == null ? 0 : theInfo.GetValue(x.Data, null));
                    order1 = order2;
                }
                var list = order1.ToList();
                for (int i = 0; i < list.Count; i++)
                {
                    var child = list[i];
                    // SetSiblingIndex applies within each child's own parent, and IconIndex
                    // records the same sorted position i.
                    child.transform.SetSiblingIndex(i);
                    child.IconIndex = i;
                }
                //遊戲物件顯示狀態改變時才能刷新顯示順序
                inGameObject.SetActive(false);
                // Turning it off and on again also runs OnDisable and OnEnable on the GameObject
                // and its active children.
                inGameObject.SetActive(true);
                return list;
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
                return childs.ToList();
            }
        }

        /// <summary>
        /// 取得元件，若沒有自動添加
        /// 屬性GameObject內所有子物件不可以含有一組以上的相同元件
        /// </summary>
        /// <typeparam name="T">指定元件類型</typeparam>
        /// <param name="inGameObject">來源物件</param>
        /// <param name="inChildRes">單個子物件preFab</param>
        public static T AddComponentInChildren<T>(
            this GameObject inGameObject, T inChildRes) where T : MonoBehaviour
        {
            T[] compArray = inGameObject.GetComponentsInChildren<T>(true);
            T childData;
            for (int i = 0; i < compArray.Length; i++)
            {
                // activeSelf reads the object's own flag, so only a child deactivated itself
                // counts as free, not one hidden by an inactive parent; the first free one found
                // is reactivated and moved last.
                if (!compArray[i].gameObject.activeSelf)
                {
                    childData = compArray[i];
                    childData.gameObject.SetActive(true);
                    childData.transform.SetAsLastSibling();
                    return childData;
                }
            }
            {
                // No free child: a clone of the prefab is parented here with its local layout
                // kept; if the clone is null the error is logged and null is returned.
                childData = Object.Instantiate(inChildRes);
                if (childData == null)
                {
                    Debug.LogError("Instantiate " + typeof(T).Name + " failed.");
                    return childData;
                }
                childData.gameObject.SetActive(true);
                childData.transform.SetParent(inGameObject.transform, false);
                childData.transform.SetAsLastSibling();
            }
            return childData;
        }

        /// <summary>
        /// 遞迴切換GameObject子物件層級
        /// </summary>
        /// <param name="inGameObject">來源物件</param>
        /// <param name="layer">指定層級</param>
        /// <param name="inRecursive">是否遞迴所有子物件, 預設為直接子物件</param>
        public static void SetLayer(this GameObject inGameObject, int layer, bool inRecursive = false)
        {
            inGameObject.layer = layer;
            // Enumerating a Transform yields only its direct children; with inRecursive the call
            // repeats on each child so every descendant gets the layer, otherwise only one level
            // below the root changes.
            foreach (Transform child in inGameObject.transform)
            {
                if (inRecursive)
                    child.gameObject.SetLayer(layer, inRecursive);
                else
                    child.gameObject.layer = layer;
            }
        }
    }
}
