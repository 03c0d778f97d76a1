using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses effect and HUD objects: DestroyPooled hides an object and keeps it for the next
/// CreatePooled of the same prefab, instead of destroying it. Objects lost with a scene are
/// skipped.
/// </summary>
public static class ObjectPoolManager
{
    private static Dictionary<GameObject, Stack<GameObject>> _pools = new Dictionary<GameObject, Stack<GameObject>>();
    private static Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

    public static GameObject CreatePooled(GameObject inPrefab, Vector3 inPosition, Quaternion inRotation)
    {
        Stack<GameObject> pool;
        if (_pools.TryGetValue(inPrefab, out pool))
        {
            while (pool.Count > 0)
            {
                GameObject reused = pool.Pop();
                if (reused != null)
                {
                    reused.transform.position = inPosition;
                    reused.transform.rotation = inRotation;
                    reused.SetActive(true);
                    return reused;
                }
            }
        }
        GameObject created = Object.Instantiate(inPrefab, inPosition, inRotation);
        created.SetActive(true);
        _prefabOf[created] = inPrefab;
        return created;
    }

    /// <summary>
    /// An object that did not come from CreatePooled is destroyed.
    /// </summary>
    public static void DestroyPooled(GameObject inObject)
    {
        GameObject prefab;
        if (!_prefabOf.TryGetValue(inObject, out prefab))
        {
            Object.Destroy(inObject);
            return;
        }
        inObject.SetActive(false);
        Stack<GameObject> pool;
        if (!_pools.TryGetValue(prefab, out pool))
        {
            _pools[prefab] = pool = new Stack<GameObject>();
        }
        if (!pool.Contains(inObject))
        {
            pool.Push(inObject);
        }
    }
}
