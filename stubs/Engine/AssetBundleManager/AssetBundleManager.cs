// Stand-in for the AssetBundleManager script (namespace AssetBundles): loads nothing and reports every download done.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleManager : MonoBehaviour
    {
        public static AssetBundleManager Instance { get; set; }
        public static bool bError;
        public static string[] ActiveVariants { get; set; } = new string[0];
        /// <summary>The manifest lists no bundles.</summary>
        public static AssetBundleManifest AssetBundleManifestObject { get; } = new AssetBundleManifest { name = "AssetBundleManifest" };
        /// <summary>Nothing is ever downloading.</summary>
        public static Dictionary<string, WWW> DownloadingWWW { get; } = new Dictionary<string, WWW>();

        public static void SetSourceAssetBundleURL(string absolutePath) { }

        /// <summary>Makes the manager object, as the real one does, and returns the manifest load, already finished.</summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            if (Instance == null)
            {
                Instance = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
                DontDestroyOnLoad(Instance.gameObject);
            }
            return new AssetBundleLoadManifestOperation();
        }

        public static void LoadAssetBundleAll(string assetBundleName) { }
        public static void UnloadAssetBundle(string assetBundleName) { }
    }

    /// <summary>A load that is already done: as a coroutine it ends at once.</summary>
    public class AssetBundleLoadManifestOperation : IEnumerator
    {
        public object Current { get { return null; } }
        public bool MoveNext() { return false; }
        public void Reset() { }
    }
}
