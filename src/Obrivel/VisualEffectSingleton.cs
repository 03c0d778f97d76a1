using UnityEngine;

namespace Obrivel
{
    /// <summary>
    /// Spawns effect prefabs. How long an effect lives is up to the prefab (a PlayVfxObject on it
    /// returns it to the pool after one play) or to the caller.
    /// </summary>
    public class VisualEffectSingleton : Singleton<VisualEffectSingleton>
    {
        protected VisualEffectSingleton() { }

        /// <summary>
        /// inPath is the effect's name under ManagerInfo.NewEffectPath; null when there is none.
        /// </summary>
        public GameObject Play(string inPath, Vector3 inPosition, Vector3 inRotation, bool inPooled = false)
        {
            GameObject prefab = Resources.Load<GameObject>(ManagerInfo.NewEffectPath + inPath);
            if (prefab == null)
            {
                Debug.LogWarning("VisualEffectSingleton Play() path not found:" + inPath);
                return null;
            }
            return Play(prefab, inPosition, inRotation, inPooled);
        }

        /// <summary>
        /// inRotation is in Euler angles. Pooled effects reuse a hidden earlier copy when there is one.
        /// </summary>
        public GameObject Play(GameObject inObj, Vector3 inPosition, Vector3 inRotation, bool inPooled = false)
        {
            Quaternion rotation = Quaternion.Euler(inRotation);
            return inPooled ? ObjectPoolManager.CreatePooled(inObj, inPosition, rotation)
                : Instantiate(inObj, inPosition, rotation);
        }
    }
}
