using UnityEngine;

namespace UGui
{
    /// <summary>
    /// Base of the list items that GameObjectExtensions fills from a data list: each item holds
    /// one untyped data entry and redraws itself from it in OnRefresh.
    /// </summary>
    public class BaseChildComponent : MonoBehaviour
    {
        /// <summary>
        /// The entry shown; subclasses cast it to their own data type.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// Position of the item in its list, set when the list is filled or sorted.
        /// </summary>
        public int IconIndex { get; set; }

        public void SetData(object inData)
        {
            Data = inData;
            OnRefresh();
        }

        public virtual void OnRefresh()
        {
        }
    }
}
