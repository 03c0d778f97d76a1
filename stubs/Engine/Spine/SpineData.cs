// Stand-in for the Spine runtime's skeleton data (spine-csharp: SkeletonData, Skin, Animation, events, Skeleton): blank data, nothing is posed.
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>Spine's list with its backing array open to the caller.</summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[4];
        public int Count;
        public void Add(T item)
        {
            if (Count == Items.Length) System.Array.Resize(ref Items, Count * 2);
            Items[Count++] = item;
        }
        public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Skin
    {
        public string Name { get; }
        public Skin(string name) { Name = name; }
        public override string ToString() { return Name; }
    }

    public class EventData
    {
        public string Name { get; }
        public EventData(string name) { Name = name; }
        public override string ToString() { return Name; }
    }

    public class Event
    {
        public EventData Data { get; }
        public float Time { get; }
        public int Int;
        public float Float;
        public string String;
        public Event(float time, EventData data) { Time = time; Data = data; }
        public override string ToString() { return Data.Name; }
    }

    public interface Timeline { }

    /// <summary>The events keyed in an animation: Events[i] fires at Frames[i] seconds.</summary>
    public class EventTimeline : Timeline
    {
        public float[] Frames { get; }
        public Event[] Events { get; }
        public EventTimeline(int frameCount) { Frames = new float[frameCount]; Events = new Event[frameCount]; }
        public void SetFrame(int frameIndex, Event e) { Frames[frameIndex] = e.Time; Events[frameIndex] = e; }
    }

    public class Animation
    {
        public string Name { get; }
        public float Duration { get; }
        public ExposedList<Timeline> Timelines { get; }
        public Animation(string name, ExposedList<Timeline> timelines, float duration) { Name = name; Timelines = timelines; Duration = duration; }
        public override string ToString() { return Name; }
    }

    /// <summary>The data of a blank skeleton (no skeleton file is shipped): it lists the skin "default", and every skin or
    /// animation asked for by name exists, an animation lasting one simulated second with no events, made on first use.</summary>
    public class SkeletonData
    {
        public string Name;
        public ExposedList<Skin> skins = new ExposedList<Skin>();
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();
        public SkeletonData(string name) { Name = name; skins.Add(new Skin("default")); }

        public Skin FindSkin(string skinName)
        {
            foreach (Skin s in skins) if (s.Name == skinName) return s;
            skins.Add(new Skin(skinName));
            return skins.Items[skins.Count - 1];
        }

        public Animation FindAnimation(string animationName)
        {
            foreach (Animation a in Animations) if (a.Name == animationName) return a;
            Animations.Add(new Animation(animationName, new ExposedList<Timeline>(), 1f));
            return Animations.Items[Animations.Count - 1];
        }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }
        public Skeleton(SkeletonData data) { Data = data; }
        public void SetSkin(string skinName) { Skin = Data.FindSkin(skinName); }
    }
}
