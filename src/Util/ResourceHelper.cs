using UnityEngine;

namespace Util
{
    public static class ResourceHelper
    {
        /// <summary>
        /// A new instance of the prefab at inPath under Resources (for a component type, that
        /// component on the new instance); null when there is no such resource.
        /// </summary>
        public static T Load<T>(string inPath) where T : Object
        {
            T prefab = Resources.Load<T>(inPath);
            return prefab == null ? null : Object.Instantiate(prefab);
        }
    }
}
