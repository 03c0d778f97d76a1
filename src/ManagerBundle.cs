/*
 * Central loader that other code reaches through the static GameBundle, where the first instance
 * registers itself and hands the bundle server URL to AssetBundleManager. Startup coroutines
 * initialise the manifest, fetch every non-map bundle, report download progress to a loading
 * panel, and then read the game data files. Sprite, texture and prefab requests all funnel into
 * LoadResource, which maps an E_BundleKind to a Resources folder and loads synchronously. Because
 * of that, the coroutine wrappers deliver their callback before StartCoroutine returns. Table text
 * files are read from Resources/Tables in the same synchronous way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AssetBundles;
using UGui;

public class ManagerBundle : MonoBehaviour
{
	public static ManagerBundle GameBundle;//单例对象
	public string BundleHttpPosition;
	
	/// <summary>
	/// UnLoadMap unloads this name when it is called with no map name.
	/// </summary>
	string mLastMapAsset = string.Empty;
	/// <summary>
	/// Used both as the substring test that keeps map bundles out of the bulk download and as the
	/// prefix of map bundle names in UnLoadMap.
	/// </summary>
	static string MapAssetName = "map";

    /// <summary>
    /// 預設圖示，避免抓圖不到
    /// </summary>
    public Sprite EmptySprite;

    /// <summary>
    /// 黑色圖示
    /// </summary>
    public Sprite BlackSprite;


	//构造函数启动 
	void Awake()
	{
		Init();
	}

	void Init()
	{
		// Only the first instance registers and sets the source URL. A later instance returns
		// here, so GameBundle keeps pointing at the first one and the URL is not set again.
		if(GameBundle != null)
		{
			return;
		}

		GameBundle = this;
		AssetBundleManager.SetSourceAssetBundleURL(BundleHttpPosition); 
	}

	public IEnumerator Initialize ()
	{
        // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
        var request = AssetBundleManager.Initialize ();
		// AssetBundleManager.Initialize can return null, in which case there is nothing to wait
		// for and setup continues at once.
		if (request != null)
			yield return StartCoroutine (request);

        // On a manifest error the coroutine stops here, so no variant is set, no data file is read
        // and battle parameters are not initialised.
        if (AssetBundleManager.bError)
        {
            yield break;
        }

        // The variant is set only after the manifest has loaded without error, and before the data
        // files are read.
        AssetBundleManager.ActiveVariants = new string[] { "zhtw"};
       
		//資料檔
		yield return StartCoroutine(ManagerData.GameData.ReadFile());
		// Runs only after ReadFile has completed, because that nested coroutine is awaited by the
		// yield above.
		ZalviMex.BattleHelper.InitParameter();
	}

	/// <summary>
	/// Shows the loading panel and queues every bundle except map bundles. It then feeds the bar
	/// until the manager's download table is empty, reads the data files and initialises the
	/// tutorial table.
	/// </summary>
	IEnumerator DownloadAssetBundles()
	{        		
		LoadingPanel panel = CanvasControl.Instance.ShowPanel<LoadingPanel>("UGuiPrefabs/LoadingPanel");
		panel.Refresh(LoadingParam.AssetBundleParam);
		panel.HideBar();
		panel.SetDescription("Download asset...");
		// Yields until the end of the frame before any bundle load is started.
		yield return new WaitForEndOfFrame();		

		//抓ASSET 除了MAP
		foreach (string bundleName in AssetBundleManager.AssetBundleManifestObject.GetAllAssetBundles())
		{
			// Contains is a substring test, so any bundle with "map" anywhere in its name, such as
			// "map01" or "worldmap", is skipped, not only names that start with it.
			if(bundleName.Contains(MapAssetName) == true)
			{
				continue;
			}

			AssetBundleManager.LoadAssetBundleAll(bundleName);
		}

		// Snapshot of the keys in DownloadingWWW taken right after queueing. It fixes the bar's
		// total, e.g. 4 pending entries give a bar running from 0 to 4.
		List<string> downloadList = GameBundle.GetAllDownloadMap();
		if(downloadList.Count > 0)
		{
			panel.SetDescription("Downloading, please wait...");
			panel.ShowBar();
			panel.ReSetBar(downloadList.Count, eLoadingPercent.Percent);

			// The do-while updates the bar at least once even if everything has already finished,
			// and the loop ends when DownloadingWWW is empty.
			do
			{
				panel.UpdateBar(GameBundle.GetDownloadProgress(downloadList));
				yield return new WaitForEndOfFrame();
			}while(!GameBundle.IsAllDownloadDone());

			// Forces the bar to its full count, since the last progress reading may have been
			// taken before the final entry left the table.
			panel.UpdateBar(downloadList.Count);
			panel.SetDescription("Download finished!");
			yield return new WaitForEndOfFrame();
		}

		//資料檔
		yield return StartCoroutine(ManagerData.GameData.ReadFile());
		// Runs after ReadFile finishes, since that coroutine is awaited just above.
		TutorialTableData.Init();
	}

	public void LoadMap(string mapName)
	{
	}

	public void ClearTempLastMap()
	{
		// After clearing, a later UnLoadMap call with no name does nothing.
		mLastMapAsset = string.Empty;
	}

	public void UnLoadMap(string mapName)
	{
		string asset = string.Empty;
		// With a null or empty name the last map asset is used, and if that is also empty nothing
		// is unloaded. Otherwise the bundle name is MapAssetName plus mapName, e.g. "01" gives
		// "map01".
		if(string.IsNullOrEmpty(mapName))
		{
			asset = mLastMapAsset;
		}
		else
		{
			asset = MapAssetName + mapName;
		}

		if(string.IsNullOrEmpty(asset) == false)
		{
			AssetBundleManager.UnloadAssetBundle(asset);
		}
	}

    #region Prefab

    /// <summary>
    /// Fire and forget; the callback gets null when the name is empty or nothing is found.
    /// </summary>
    public void InstantiatePrefabAsync(E_BundleKind assetKind, string assetName, Action<GameObject> inCallback)
    {
        // The coroutine has no yield before its callback, so the callback runs before this method
        // returns.
        StartCoroutine(InstantiateGameObjectAsync(assetKind,  assetName, inCallback));
    }

    /// <summary>
    /// Instantiates the game object async.
    /// </summary>
    protected IEnumerator InstantiateGameObjectAsync(E_BundleKind assetKind, string assetName, Action<GameObject> inCallback)
	{
		GameObject newObject = null;

        // An empty name skips loading but still invokes the callback with null, so a caller that
        // passed a callback is answered in every case.
        if (string.IsNullOrEmpty(assetName))
        {
            if(inCallback != null)
            {
                inCallback.Invoke(newObject);
            }
            yield break;
        }

        newObject = LoadResource<GameObject>(assetKind, assetName);
        // Instantiate is skipped when no resource was found at that path; the callback gets null.
        if (newObject != null)
        {
            // Instantiate clones the loaded prefab, so this method never hands the Resources asset
            // itself to the callback.
            newObject = Instantiate(newObject);
        }

        if(inCallback != null)
        {
            inCallback.Invoke(newObject);
        }
    }

    #endregion

    #region Sprite

    /// <summary>
    /// Asynchronous Loading Sprite Object
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="assetKind"></param>
    /// <param name="_sprite"></param>
    /// <returns></returns>
    public IEnumerator BundleSetSprite(string assetName, E_BundleKind assetKind, UI2DSprite _sprite)
    {
        Sprite _file = null;

        //在新撰寫讀取圖檔時，這個若傳入null，會卡死
        if (string.IsNullOrEmpty(assetName))
        {
            _sprite.sprite2D = _file;
            yield break;
        }

        // LoadResource returns null for a missing asset or an unmapped kind, and that null is
        // assigned as is, which clears any previous sprite.
        _file = LoadResource<Sprite>(assetKind, assetName);
        _sprite.sprite2D = _file;		
	}

    /// <summary>
    /// Asynchronous Loading Sprite Call Back
    /// </summary>
    /// <param name="_sprite"></param>
    /// <returns></returns>
    public IEnumerator BundleSetSprite(string assetName, E_BundleKind assetKind, Sprite inTargetSprite, Action<Sprite, Sprite> _function)
    {
        Sprite _file = null;

        //在新撰寫讀取圖檔時，這個若傳入null，會卡死
        if (string.IsNullOrEmpty(assetName))
        {
            _function(inTargetSprite, _file);
            yield break;
        }

        // inTargetSprite is passed through untouched, letting the callback pair the loaded sprite
        // (or null) with its target.
        _file = LoadResource<Sprite>(assetKind, assetName);
        _function(inTargetSprite, _file);
    }

    /// <summary>
    /// Asynchronous Loading Sprite Call Back
    /// </summary>
    /// <param name="_sprite"></param>
    /// <returns></returns>
    public IEnumerator BundleSetSprite(string assetName, E_BundleKind assetKind, Action<Sprite> _function)
    {
        Sprite _file = null;

        //在新撰寫讀取圖檔時，這個若傳入null，會卡死
        if (string.IsNullOrEmpty(assetName))
        {
            _function(_file);
            yield break;
        }

        _file = LoadResource<Sprite>(assetKind, assetName);
        _function(_file);
    }

    /// <summary>
    /// Asynchronous Loading Sprite Texture 2D
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="assetKind"></param>
    /// <param name="_sprite"></param>
    /// <returns></returns>
    public IEnumerator BundleSetSprite(string assetName, E_BundleKind assetKind, Action<Texture2D> _sprite)
    {
        Sprite _file = null;

        //在新撰寫讀取圖檔時，這個若傳入null，會卡死
        if (string.IsNullOrEmpty(assetName))
        {
            _sprite(_file != null ? _file.texture : null);
            yield break;
        }

        // Loads a Sprite rather than a Texture2D and passes on its texture. An empty name or a
        // failed load passes null.
        _file = LoadResource<Sprite>(assetKind, assetName);
        _sprite(_file != null ? _file.texture : null);
    }

    /// <summary>
    /// Asynchronous Loading Sprite Texture
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="assetKind"></param>
    /// <param name="_sprite"></param>
    /// <returns></returns>
    public IEnumerator BundleSetSprite(string assetName, E_BundleKind assetKind, Action<Texture> _sprite)
    {
        Texture _file = null;

        //在新撰寫讀取圖檔時，這個若傳入null，會卡死
        if (string.IsNullOrEmpty(assetName))
        {
            _sprite(_file);
            yield break;
        }

        // Loads the asset as a Texture directly, unlike the Texture2D overload, which goes through
        // a Sprite.
        _file = LoadResource<Texture>(assetKind, assetName);
        _sprite(_file);
    }

    /// <summary>
    /// 異步讀取貼圖
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="assetKind"></param>
    /// <param name="_tex"></param>
    /// <returns></returns>
    public IEnumerator GetTexture(string assetName, E_BundleKind assetKind, Action<Texture> _tex)
    {
        // Yields on the inner coroutine, so a caller that yields on GetTexture resumes only after
        // the callback has run.
        yield return StartCoroutine(BundleSetSprite(assetName , assetKind , _tex));
    }

    /// <summary>
    /// 非同步取得圖片
    /// </summary>
    /// <param name="inSpriteName"></param>
    /// <param name="inKind"></param>
    /// <param name="inCallback"></param>
    public void GetSpriteAsync(string inSpriteName, E_BundleKind inKind, Action<Sprite> inCallback)
    {
        StartCoroutine(BundleSetSprite(inSpriteName, inKind, inCallback));
    }

    /// <summary>
    /// 異步讀取Sprite
    /// </summary>
    /// <param name="assetName"></param>
    /// <param name="assetKind"></param>
    /// <param name="_sprite"></param>
    /// <returns></returns>
    public IEnumerator GetSprite(string assetName, E_BundleKind assetKind, Action<Sprite> _sprite)
    {
        yield return StartCoroutine(BundleSetSprite(assetName, assetKind, _sprite));
    }

    /// <summary>
    /// 讀取獨立資源
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="inType"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public static T LoadResource<T>(E_BundleKind inType, string assetName) where T : UnityEngine.Object
    {
        // Kinds without a case, such as Data, Tables or Models, skip the switch and return null
        // without touching Resources.
        T newFile = null;

        switch (inType)
        {
            //icon图片开始
            case E_BundleKind.Icon_Chapters://关卡
                newFile = Resources.Load<T>("icons/chapters/" + assetName);
                break;
            case E_BundleKind.Icon_Characters://人物
                newFile = Resources.Load<T>("icons/characters/" + assetName);
                break;
            case E_BundleKind.Icon_Equips://装备
                newFile = Resources.Load<T>("icons/equips/" + assetName);
                break;
            // Paths are relative to a Resources folder, e.g. Icon_Items with "potion" loads
            // "icons/items/potion".
            case E_BundleKind.Icon_Items://道具
                newFile = Resources.Load<T>("icons/items/" + assetName);
                break;
            case E_BundleKind.Icon_Materials://材料
                newFile = Resources.Load<T>("icons/materials/" + assetName);
                break;
            case E_BundleKind.Icon_ShopItem://商店物品
                newFile = Resources.Load<T>("icons/shopitems/" + assetName);
                break;
            case E_BundleKind.Icon_Others:
                newFile = Resources.Load<T>("icons/others/" + assetName);
                break;

            //原图开始
            case E_BundleKind.Chapters:
                newFile = Resources.Load<T>("pictures/chapters/" + assetName);
                break;
            case E_BundleKind.Characters:
                newFile = Resources.Load<T>("pictures/characters/" + assetName);
                break;
            case E_BundleKind.Equips:
                newFile = Resources.Load<T>("pictures/equips/" + assetName);
                break;
            case E_BundleKind.Items:
                newFile = Resources.Load<T>("pictures/items/" + assetName);
                break;
            case E_BundleKind.Materials:
                newFile = Resources.Load<T>("pictures/materials/" + assetName);
                break;
            case E_BundleKind.ShopItems:
                newFile = Resources.Load<T>("pictures/shopitems/" + assetName);
                break;
            case E_BundleKind.Shops:
                // Shops uses the folder name "shop", in the singular, unlike the other picture
                // folders.
                newFile = Resources.Load<T>("pictures/shop/" + assetName);
                break;
            case E_BundleKind.ArtNickName:
                // These two kinds take their folder prefix from ManagerInfo instead of a literal
                // path.
                newFile = Resources.Load<T>(ManagerInfo.NickNamePicture + assetName);
                break;
            case E_BundleKind.ScenePhotograph:
                newFile = Resources.Load<T>(ManagerInfo.SceneryPath + assetName);
                break;
        }

        return newFile;
    }

    /// <summary>
    /// 取得資源資料夾路徑
    /// </summary>
    /// <param name="inType"></param>
    /// <returns></returns>
    public static string GetAssetBundleTypeName(E_BundleKind inType)
    {
        // Lower-cases the enum name, e.g. Icon_Chapters gives "icon_chapters" and BGM gives "bgm".
        return inType.ToString().ToLower();
    }

    /// <summary>
    /// Gets the sprite async.
    /// </summary>
    /// <param name="inSpriteName">In sprite name.</param>
    /// <param name="inKind">In kind.</param>
    /// <param name="inSprite">In sprite.</param>
    /// <param name="bDefaultEmpty">If set to <c>true</c> b default empty.</param>
    public void GetSpriteAsync(string inSpriteName, E_BundleKind inKind, UnityEngine.UI.Image inSprite, bool bDefaultEmpty = true)
    {
        if (inSprite == null)
        {
            return;
        }

        // The placeholder is set first, so the image never keeps an older sprite. It stays in
        // place if the load returns null, because the callback only replaces it with a non-null
        // result.
        inSprite.sprite = bDefaultEmpty ? EmptySprite : BlackSprite;

        StartCoroutine(BundleSetSprite(inSpriteName, inKind, (Sprite outSprite) =>
        {
            if (outSprite != null)
            {
                inSprite.sprite = outSprite;
            }
        }));
    }

    /// <summary>
    /// 設定圖片
    /// </summary>
    /// <param name="inSpriteName"></param>
    /// <param name="inKind"></param>
    /// <param name="inSprite"></param>
    public void GetSpriteAsync(string inSpriteName, E_BundleKind inKind, UI2DSprite inSprite, bool bDefaultEmpty = true)
    {
        if (inSprite == null)
        {
            return;
        }

        // Uses the same placeholder-then-replace order as the Image overload, applied to sprite2D.
        inSprite.sprite2D = bDefaultEmpty ? EmptySprite : BlackSprite;

        StartCoroutine(BundleSetSprite(inSpriteName, inKind, (Sprite outSprite) =>
        {
            if (outSprite != null)
            {
                inSprite.sprite2D = outSprite;
            }
        }));		
    }
	
    /// <summary>
    /// 異步讀取spriteRenderer
    /// </summary>
    /// <param name="inSpriteName"></param>
    /// <param name="inKind"></param>
    /// <param name="inRenderer"></param>
    public void GetSpriteAsync(string inSpriteName, E_BundleKind inKind, SpriteRenderer inRenderer, bool bDefaultEmpty = true)
    {
        if(inRenderer == null)
        {
            return;
        }

        // Uses the same placeholder-then-replace order, applied to the renderer's sprite.
        inRenderer.sprite = bDefaultEmpty ? EmptySprite : BlackSprite;

        StartCoroutine(BundleSetSprite(inSpriteName, inKind, (Sprite outSprite) =>
        {
            if(outSprite != null)
            {
                inRenderer.sprite = outSprite;
            }
        }));        
    }

    /// <summary>
    /// 异步
    /// </summary>
    /// <param name="inSpriteName"></param>
    /// <param name="inKind"></param>
    /// <param name="inSprite"></param>
    public void GetSpriteAsync(string inSpriteName, E_BundleKind inKind, Sprite inSprite)
    {
        StartCoroutine(BundleSetSprite(inSpriteName, inKind, (Sprite outSprite) =>
        {
            if (outSprite != null)
            {
                inSprite = outSprite;
            }
        }));
    }

    /// <summary>
    /// 讀取圖片，載入結束一次調用完成執行
    /// </summary>
    /// <param name="spriteList"></param>
    /// <param name="inKind"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator ProcessLoadSprite(List<string> spriteList, E_BundleKind inKind, Action callback)
    {
        // Loads each name in turn, waiting for one load's callback before starting the next, and
        // then calls callback once. An empty list calls it at once.
        bool bSuccess = false;

        for (int i = 0; i < spriteList.Count; i++)
        {
            // The flag is reset for each item so the wait below tracks only the current load. With
            // the synchronous loader the flag is already true when the loop is reached, so no
            // frame is spent.
            bSuccess = false;
            // The callback ignores the sprite and only records that this load has finished.
            StartCoroutine(this.BundleSetSprite(spriteList[i], inKind, (Sprite outSprite) =>
            {
                bSuccess = true;
            }));

            //loading
            while (!bSuccess)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        if (callback != null)
        {
            callback();        
        } 
    }

    /// <summary>
    /// Reas the assign shader.
    /// </summary>
    /// <param name="inGameObject">In game object.</param>
    public static void ReAssignShader(GameObject inGameObject)
    {
        // Null objects are ignored. Each child renderer's shader is looked up again by name and
        // reassigned on its shared material, which affects every renderer that uses that material.
        if (inGameObject != null)
        {
            Renderer[] newRenderers = inGameObject.GetComponentsInChildren<Renderer>();

            for (int i = 0; i < newRenderers.Length; i++)
            {
                // Renderers without a material are logged and skipped rather than dereferenced.
                if(newRenderers[i].sharedMaterial == null)
                {
                    Debug.LogWarning("Renderer have no material: " + newRenderers[i].name);
                    continue;
                }

                string shaderName = newRenderers[i].sharedMaterial.shader.name;
                Shader s = Shader.Find(shaderName);
                // If Shader.Find cannot resolve the name, the material keeps its current shader
                // and a warning is logged.
                if (s != null)
                    newRenderers[i].sharedMaterial.shader = s;
                else
                    Debug.LogWarning("unable to refresh shader: " + shaderName + " in material " + newRenderers[i].name);
            }
        }
    }

    #endregion

    #region Async Get Resource

    /// <summary>
    /// Gets all download map.
    /// </summary>
    /// <returns>The all download map.</returns>
    public List<string> GetAllDownloadMap()
    {
        // Returns the keys of the bundles still in DownloadingWWW at this moment, so an empty list
        // means nothing is pending.
        return AssetBundleManager.DownloadingWWW.Select(x => x.Key).ToList();
    }

    /// <summary>
    /// Gets the download progress.
    /// </summary>
    /// <returns>The download progress.</returns>
    public float GetDownloadProgress(List<string> inList)
    {
        // Returns a sum, not a fraction. Each listed bundle adds its WWW progress (0 to 1), and
        // one that has left the table or has a null entry adds 1. For example, three bundles, one
        // finished, one at 0.5 and one at 0.25, give 2.75 of 3.
        float newPercent = 0f;
        Dictionary<string, WWW> newDownload = AssetBundleManager.DownloadingWWW;

        for (int i = 0; i < inList.Count; i++)
        {
            if(newDownload.ContainsKey(inList[i]) == true)
            {
                WWW newWWW = newDownload[inList[i]];
                newPercent += newWWW == null ? 1f : newWWW.progress;
            }
            else
            {
                newPercent += 1f;
            }
        }
         
        return newPercent;
    }

    /// <summary>
    /// Determines whether this instance is all download done.
    /// </summary>
    /// <returns><c>true</c> if this instance is all download done; otherwise, <c>false</c>.</returns>
    public bool IsAllDownloadDone()
    {
        // True once AssetBundleManager has removed every entry, which is what ends the wait loop
        // in DownloadAssetBundles.
        return AssetBundleManager.DownloadingWWW.Count == 0;
    }

    #endregion

    #region Table

    /// <summary>
    /// 同步載入資料，讀取文字檔案
    /// </summary>
    /// <param name="inFileName"></param>
    /// <returns></returns>
    public void GetTableDatasAsync(string[] inFileNames, Action<List<TextAsset>> inCallback)
    {
        // Loads synchronously from Resources under "Tables/" and invokes the callback before
        // returning. Names that do not resolve to a TextAsset are dropped, so the list can be
        // shorter than inFileNames and positions need not line up.
        List<TextAsset> newFileDatas = new List<TextAsset>();

        for (int i = 0; i < inFileNames.Length; i++)
        {
            string newAssetName = "Tables/" + inFileNames[i];

            //讀取本地文字檔
            TextAsset newData = Resources.Load(newAssetName) as TextAsset;

            if (newData != null)
            {
                newFileDatas.Add(newData);
            }
        }

        if (inCallback != null)
        {
            inCallback(newFileDatas);
        }
    }

    /// <summary>
    /// 同步載入資料，讀取文字檔案
    /// </summary>
    /// <param name="inFileName"></param>
    /// <returns></returns>
    public void GetTableDataAsync(string inFileName, Action<TextAsset> inCallback)
    {
        // The callback receives null when the file is missing or is not a TextAsset, since the as
        // cast yields null.
        TextAsset newFile = null;
        string newAssetName = "Tables/" + inFileName;

        //讀取本地文字檔
        newFile = Resources.Load(newAssetName) as TextAsset;

        if (inCallback != null)
        {
            inCallback(newFile);
        }
    }

    #endregion
}
