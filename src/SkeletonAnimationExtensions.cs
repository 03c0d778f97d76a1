using System;
using System.Collections.Generic;
using Spine;
using UnityEngine;

/// <summary>
/// The game's own calls on Spine's SkeletonAnimation; they play on track 0. Hits are the animation's keyed events:
/// "Attack" deals the damage, "Projectile" launches a projectile (its String is the VFX code, its Float the
/// lifetime). An attack animation (named Atk... or Skill...) keyed with no attack gets one attack key at half its
/// length, so every attack lands once.
/// </summary>
public static class SkeletonAnimationExtensions
{
    const string AtkEvent = "Attack", ProjectileEvent = "Projectile";

    /// <summary>Loads the data asset with the skin and starts the animation; callbacks registered before are dropped
    /// with the old animation state.</summary>
    public static void Init(this SkeletonAnimation sa, SkeletonDataAsset data, string skin, string anim, bool loop)
    {
        sa.skeletonDataAsset = data;
        sa.initialSkinName = skin;
        sa.Initialize(true);
        Play(sa, anim, loop);
    }

    /// <summary>Stops every track and lets go of the skeleton data.</summary>
    public static void Clear(this SkeletonAnimation sa)
    {
        if (sa.valid) sa.state.ClearTracks();
        sa.skeletonDataAsset = null;
        sa.Initialize(true);
    }

    public static void PlayAnim(this SkeletonAnimation sa, string anim)
    {
        sa.PlayAnim(anim, 1f, true);
    }

    public static void PlayAnim(this SkeletonAnimation sa, string anim, float speed, bool loop = true)
    {
        sa.timeScale = speed;
        Play(sa, anim, loop);
    }

    /// <summary>onComplete runs each time the animation completes (once for a one-shot), not if it is replaced first.</summary>
    public static void PlayAnim(this SkeletonAnimation sa, string anim, float speed, Action onComplete, bool loop)
    {
        sa.timeScale = speed;
        TrackEntry entry = Play(sa, anim, loop);
        if (onComplete != null) entry.Complete += (state, track, loops) => onComplete();
    }

    /// <summary>Empties the tracks: nothing plays and no callback of the stopped animation runs.</summary>
    public static void StopAnim(this SkeletonAnimation sa)
    {
        sa.state.ClearTracks();
    }

    public static bool IsAnimationExist(this SkeletonAnimation sa, string anim)
    {
        return sa.skeleton.Data.FindAnimation(anim) != null;
    }

    public static float GetAnimationDuration(this SkeletonAnimation sa, string anim)
    {
        return Find(sa, anim).Duration;
    }

    public static int GetAttackEventCount(this SkeletonAnimation sa, string anim)
    {
        return Keys(Find(sa, anim), AtkEvent).Count;
    }

    /// <summary>Seconds into the animation of its first attack key (0 without one).</summary>
    public static float GetAttackEventTiming(this SkeletonAnimation sa, string anim)
    {
        List<float> atk = Keys(Find(sa, anim), AtkEvent);
        return atk.Count > 0 ? atk[0] : 0f;
    }

    /// <summary>Seconds from the first projectile key to the attack key after it (0 without them).</summary>
    public static float GetProjectileLifetime(this SkeletonAnimation sa, string anim)
    {
        Spine.Animation a = Find(sa, anim);
        List<float> shots = Keys(a, ProjectileEvent);
        if (shots.Count == 0) return 0f;
        foreach (float t in Keys(a, AtkEvent))
            if (t >= shots[0]) return t - shots[0];
        return 0f;
    }

    /// <summary>onAttack runs at every attack key of whatever the current animation state plays.</summary>
    public static void SetAtkEvent(this SkeletonAnimation sa, Action onAttack)
    {
        sa.state.Event += (state, track, e) => { if (e.Data.Name == AtkEvent) onAttack(); };
    }

    /// <summary>onProjectile gets the key's VFX code, the skeleton's position and rotation, and the key's lifetime.</summary>
    public static void SetProjectileEvent(this SkeletonAnimation sa, Action<string, Vector3, Vector3, float> onProjectile)
    {
        sa.state.Event += (state, track, e) =>
        {
            if (e.Data.Name == ProjectileEvent) onProjectile(e.String, sa.transform.position, sa.transform.eulerAngles, e.Float);
        };
    }

    static TrackEntry Play(SkeletonAnimation sa, string anim, bool loop)
    {
        Find(sa, anim);
        sa.loop = loop;
        return sa.state.SetAnimation(0, anim, loop);
    }

    /// <summary>The named animation of the skeleton's data, given its default attack key when it needs one.</summary>
    static Spine.Animation Find(SkeletonAnimation sa, string anim)
    {
        Spine.Animation a = sa.skeleton.Data.FindAnimation(anim);
        if ((anim.StartsWith("Atk", StringComparison.Ordinal) || anim.StartsWith("Skill", StringComparison.Ordinal))
            && Keys(a, AtkEvent).Count == 0)
        {
            var hit = new EventTimeline(1);
            hit.SetFrame(0, new Spine.Event(a.Duration / 2f, new EventData(AtkEvent)));
            a.Timelines.Add(hit);
        }
        return a;
    }

    /// <summary>Times of the animation's keys of that event, in order.</summary>
    static List<float> Keys(Spine.Animation a, string eventName)
    {
        var times = new List<float>();
        foreach (Timeline t in a.Timelines)
        {
            var events = t as EventTimeline;
            if (events == null) continue;
            for (int i = 0; i < events.Events.Length; i++)
                if (events.Events[i].Data.Name == eventName) times.Add(events.Frames[i]);
        }
        times.Sort();
        return times;
    }
}
