using UnityEngine;

/// <summary>
/// One shared MonoBehaviour of type T (AudioSingleton, GoogleAnalyticsSingleton,
/// VisualEffectSingleton). Instance finds the one already loaded, or makes it on a new object
/// that survives scene loads. Subclasses keep a protected constructor so nobody "new"s them.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
            }
            return _instance;
        }
    }
}
