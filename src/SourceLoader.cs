/*
 * Loads a sprite texture, a Spine skeleton or a particle effect from Resources onto this object,
 * swapping the renderer components to match the chosen type. Start loads the configured SourcePath
 * once. SetLoader changes the type, path and skin at runtime and reloads at once. IsInited stays
 * true after the first load, while IsReady drops during SetLoader and returns once loading ends.
 */
using UnityEngine;
using Spine;
using Util;

[AddComponentMenu("valvatec/SourceLoader")]
[System.Serializable]
public class SourceLoader : MonoBehaviour
{
    public enum E_SourceType { None, Sprite, SpineData, VFX }
    public E_SourceType SourceType = E_SourceType.Sprite;
    public string SourcePath = string.Empty;
    public string SortingLayer = "Default";
    public int OrderInLayer;
    
    [HideInInspector]
    public string SkinName = string.Empty;

    public bool AutoResetLayer = true;
    public bool AutoResetTransfrom = true;

    public bool IsInited { get; private set; }
    public bool IsReady { get; private set; }

    [HideInInspector]
    public bool IsReverse { get; private set; }
    [HideInInspector]
    public string _tempSKPath = string.Empty;
    [HideInInspector]
    public string[] _skinNames = new string[] { };
    [HideInInspector]
    public int _skinIndex = 0;

    private bool _setting;

    void Start()
    {
        IsReverse = false;
        if (string.IsNullOrEmpty(SourcePath)) return;

        // Skips when SetLoader is loading or has already loaded, so the source is not loaded
        // twice.
        if (_setting || IsReady) return;

        LoadSource();
    }

    public void LoadSource()
    {
        switch (SourceType)
        {
            case E_SourceType.Sprite:
                PrepareComponent(SourceType);

                SpriteRenderer _spr = GetComponent<SpriteRenderer>();
                Texture2D _texture = Resources.Load<Texture2D>(SourcePath);
                _spr.sprite = GeneralUtility.CreateSprite(_texture, Vector2.zero);
                // Any exception while naming the sprite is logged with the object name instead of
                // stopping the load.
                try
                {
                    _spr.sprite.name = _texture.name;
                }
                catch (System.Exception _ex)
                {
                    Debug.Log(_spr.name + "____" + _ex);
                }

                break;
            case E_SourceType.SpineData:
                PrepareComponent(SourceType);

                SkeletonAnimation _skeleton = GetComponent<SkeletonAnimation>();
                SkeletonDataAsset _skeletonDataAsset = Resources.Load<SkeletonDataAsset>(SourcePath);

                // Set default skin = pick first
                if (string.IsNullOrEmpty(SkinName))
                {
                    // An empty skin name takes the first skin in the skeleton data.
                    SkinName = PickDefaultSkin(_skeletonDataAsset);
                }

                _skeleton.Clear();

                _skeleton.Init(_skeletonDataAsset, SkinName, "Idle", true);
                if (AutoResetTransfrom)
                    transform.position = new Vector3(transform.position.x, transform.position.y - (!IsInited ? 0.5f : 0f), transform.position.z);

                // A file name containing "(R)" marks a mirrored character, e.g. "character/Cat(R)"
                // sets IsReverse; using the absolute x scale keeps repeated loads from flipping it
                // back.
                IsReverse = SourcePath.Substring(SourcePath.LastIndexOf('/') + 1).Contains("(R)");
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * (IsReverse ? -1 : 1), transform.localScale.y, transform.localScale.z);
                break;

            case E_SourceType.VFX:
                PrepareComponent(SourceType);

                GameObject _vfxPrefab = Resources.Load<GameObject>(SourcePath);
                // The effect is created at this object's position, given the configured sorting,
                // parented here and started.
                GameObject _vfx = Instantiate(_vfxPrefab, transform.position, Quaternion.identity) as GameObject;
                VFXSorter _vfxSorter = _vfx.GetComponent<VFXSorter>();
                _vfxSorter.sortingLayer = SortingLayer;
                _vfxSorter.sortingOrder = OrderInLayer;
                _vfx.transform.SetParent(transform);
                _vfx.GetComponent<ParticleSystem>().Play();
                break;

        }

        // Set for every type, including None, which loads nothing.
        IsInited = true;
        IsReady = true;
        if (_setting) _setting = false;
    }

    void PrepareComponent(E_SourceType _type)
    {
        switch (_type)
        {
            case E_SourceType.Sprite:
                if (GetComponent<SkeletonAnimation>())
                {
                    // DestroyImmediate removes the Spine parts at once, since a GameObject cannot
                    // hold a SpriteRenderer beside a MeshRenderer and the AddComponent below would
                    // fail otherwise.
                    DestroyImmediate(GetComponent<SkeletonAnimation>());
                    if (GetComponent<MeshRenderer>()) DestroyImmediate(GetComponent<MeshRenderer>());
                    if (GetComponent<MeshFilter>()) DestroyImmediate(GetComponent<MeshFilter>());
                }
                if (!GetComponent<SpriteRenderer>())
                {
                    SpriteRenderer _spr = gameObject.AddComponent<SpriteRenderer>();
                    // Sorting is set only when the renderer is created; an existing SpriteRenderer
                    // keeps its own.
                    _spr.sortingLayerName = SortingLayer;
                    _spr.sortingOrder = OrderInLayer;
                }
                break;

            case E_SourceType.SpineData:
                if (GetComponent<SpriteRenderer>()) DestroyImmediate(GetComponent<SpriteRenderer>());
                if (!GetComponent<SkeletonAnimation>())
                {
                    gameObject.AddComponent<SkeletonAnimation>();

                    Renderer _render = GetComponent<Renderer>();
                    if (AutoResetLayer)
                    {
                        // The renderer that came with the new skeleton component gets the
                        // configured sorting only when AutoResetLayer is on.
                        _render.sortingLayerName = SortingLayer;
                        _render.sortingOrder = OrderInLayer;
                    }
                }
                break;

            case E_SourceType.VFX:
                break;
        }
    }

    public void SetLoader(E_SourceType _type, string _path, string _skin = "")
    {
        // _setting makes a pending Start skip its own load; LoadSource clears it when done.
        _setting = true;
        IsReady = false;
        SourceType = _type;
        // Spine paths are rooted under character/, e.g. "Cat01" becomes "character/Cat01"; other
        // types use the path as given.
        SourcePath = _type == E_SourceType.SpineData ? "character/" + _path : _path;
        if (!string.IsNullOrEmpty(_skin))
        {
            SkinName = _skin;
        }
        else
        {
            // Clearing the skin lets LoadSource pick the first skin again instead of keeping the
            // previous one.
            SkinName = string.Empty;
        }

        ReLoad();
    }

    public void SetLoaderAnim(E_Anim _anim = E_Anim.Idle)
    {
        SkeletonAnimation _skAnimation = GetComponent<SkeletonAnimation>();
        // Plays the animation named after the enum value, e.g. E_Anim.Idle plays "Idle".
        _skAnimation.PlayAnim(_anim.ToString());
    }

    public void ReLoad()
    {
        LoadSource();
    }

    private string PickDefaultSkin(SkeletonDataAsset _skData)
    {
        // Returns null when a skin is already set; LoadSource calls this only for an empty name.
        if (!string.IsNullOrEmpty(this.SkinName)) return null;

        return _skData.GetSkeletonData(false).skins.Items[0].ToString();
    }
}
