using System.Collections.Generic;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Keeps one RecycleableCache per prefab path, so objects shown again and again (message
    /// boxes) are reused instead of loaded each time.
    /// </summary>
    public class RecycleableFramework : Framework
    {
        private readonly Dictionary<string, object> _caches = new Dictionary<string, object>();

        public RecycleableCache<T> GetCache<T>(string inPath) where T : Component
        {
            object cache;
            if (!_caches.TryGetValue(inPath, out cache))
            {
                _caches[inPath] = cache = new RecycleableCache<T>(inPath);
            }
            return (RecycleableCache<T>)cache;
        }
    }

    /// <summary>
    /// A pool of instances of the prefab at one Resources path.
    /// </summary>
    public class RecycleableCache<T> where T : Component
    {
        private readonly string _path;
        private readonly Stack<T> _pool = new Stack<T>();

        public RecycleableCache(string inPath)
        {
            _path = inPath;
        }

        /// <summary>
        /// A recycled instance, or a new one from the prefab; instances destroyed meanwhile (with
        /// their scene) are skipped.
        /// </summary>
        public T Generator()
        {
            while (_pool.Count > 0)
            {
                T item = _pool.Pop();
                if (item != null) return item;
            }
            GameObject prefab = Resources.Load<GameObject>(_path);
            if (prefab == null)
            {
                Debug.LogError("Recycleable prefab not found: " + _path);
                return null;
            }
            return Object.Instantiate(prefab).GetComponent<T>();
        }

        /// <summary>
        /// Hides the instance and keeps it for the next Generator call.
        /// </summary>
        public void Recycle(T inItem)
        {
            if (inItem == null || _pool.Contains(inItem)) return;
            inItem.gameObject.SetActive(false);
            _pool.Push(inItem);
        }
    }
}
