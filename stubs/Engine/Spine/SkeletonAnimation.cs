// Stand-in for spine-unity's SkeletonDataAsset, SkeletonRenderer and SkeletonAnimation (global namespace, as in older runtimes): blank skeleton, draws nothing.
using System;
using Spine;
using UnityEngine;

namespace Spine.Unity
{
    // Five scripts import this namespace (newer runtimes' home of the types below); a namespace exists only through a type.
    internal static class NamespaceMarker { }
}

/// <summary>A skeleton asset whose data is blank (see Spine.SkeletonData).</summary>
public class SkeletonDataAsset : UnityEngine.Object
{
    public float scale = 0.01f;
    [NonSerialized] SkeletonData data;
    public SkeletonData GetSkeletonData(bool quiet) { return data ?? (data = new SkeletonData(name)); }
}

/// <summary>Holds the skeleton made from its data asset; draws nothing. As in Unity, it brings a MeshRenderer and a
/// MeshFilter with it, and on a placeholder it holds a blank data asset, as the prefab's would.</summary>
[RequireComponent(typeof(MeshRenderer)), RequireComponent(typeof(MeshFilter))]
public class SkeletonRenderer : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    public string initialSkinName = "default";
    [NonSerialized] public Skeleton skeleton;
    [NonSerialized] public bool valid;

    void Awake()
    {
        if (skeletonDataAsset == null && gameObject.placeholder) skeletonDataAsset = new SkeletonDataAsset { name = name };
        Initialize(false);
    }

    public virtual void Initialize(bool overwrite)
    {
        if (valid && !overwrite) return;
        valid = false;
        skeleton = null;
        if (skeletonDataAsset == null) return;
        skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
        if (!string.IsNullOrEmpty(initialSkinName)) skeleton.SetSkin(initialSkinName);
        valid = true;
    }
}

/// <summary>Runs its animation state from Update on simulated time, scaled by timeScale.</summary>
public class SkeletonAnimation : SkeletonRenderer
{
    [NonSerialized] public Spine.AnimationState state;
    public bool loop;
    public float timeScale = 1f;
    [SerializeField] string _animationName;

    /// <summary>The animation on track 0 (null when the track is empty); setting it plays that animation, looping as
    /// <see cref="loop"/> says.</summary>
    public string AnimationName
    {
        get
        {
            if (!valid) return _animationName;
            TrackEntry entry = state.GetCurrent(0);
            return entry == null ? null : entry.Animation.Name;
        }
        set
        {
            if (_animationName == value) return;
            _animationName = value;
            if (!valid) return;
            if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
            else state.SetAnimation(0, value, loop);
        }
    }

    public override void Initialize(bool overwrite)
    {
        if (valid && !overwrite) return;
        base.Initialize(overwrite);
        if (!valid) return;
        state = new Spine.AnimationState(skeleton.Data);
        if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
    }

    void Update()
    {
        if (valid) state.Update(Time.deltaTime * timeScale);
    }
}
