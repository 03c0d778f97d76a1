// Stand-in for the Spine runtime's AnimationState and TrackEntry (spine-csharp 3.x before 3.5): tracks run on the time they are given and raise their events.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>Each track plays its entry for the animation's duration. A looping entry raises Complete at the end of every
    /// loop; a one-shot entry raises Complete and then ends (End, the track becomes empty) unless another entry is queued
    /// after it. An entry that is replaced or cleared raises End. Keyed events are raised as their time is passed.</summary>
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public float TimeScale { get; set; } = 1f;
        public event StartEndDelegate End;
        public event CompleteDelegate Complete;
        public event EventDelegate Event;

        internal AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = data.FindAnimation(animationName), Loop = loop };
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>Queues an animation after the last entry of the track; a delay of zero or less counts from that
        /// entry's end. On an empty track it starts after the delay.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { Animation = data.FindAnimation(animationName), Loop = loop };
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null) { SetCurrent(trackIndex, entry); entry.Time = -System.Math.Max(delay, 0f); return entry; }
            while (last.Next != null) last = last.Next;
            last.Next = entry;
            entry.Delay = delay > 0 ? delay : delay + last.Animation.Duration;
            return entry;
        }

        public void ClearTracks() { for (int i = 0; i < tracks.Count; i++) ClearTrack(i); }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            RaiseEnd(trackIndex, current);
        }

        void SetCurrent(int index, TrackEntry entry)
        {
            while (tracks.Count <= index) tracks.Add(null);
            TrackEntry old = tracks[index];
            tracks[index] = entry;
            if (old != null) RaiseEnd(index, old);
        }

        void RaiseEnd(int index, TrackEntry entry) { entry.OnEnd(this, index); End?.Invoke(this, index); }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
                if (tracks[i] != null) Advance(i, tracks[i], delta * TimeScale * tracks[i].TimeScale);
        }

        void Advance(int i, TrackEntry e, float delta)
        {
            float from = e.Time, to = from + delta, d = e.Animation.Duration;
            e.Time = to;
            if (to <= 0f) return;
            from = System.Math.Max(from, 0f);
            int lastLoop = e.Loop && d > 0f ? (int)(to / d) : 0;
            int firstLoop = d > 0f ? (int)(from / d) : from > 0f ? 1 : 0;
            for (int loop = firstLoop; loop <= lastLoop && GetCurrent(i) == e; loop++)
            {
                foreach (Timeline t in e.Animation.Timelines)
                {
                    var events = t as EventTimeline;
                    if (events == null) continue;
                    for (int k = 0; k < events.Frames.Length; k++)
                    {
                        float at = loop * d + events.Frames[k];
                        if (at >= from && at < to) { e.OnEvent(this, i, events.Events[k]); Event?.Invoke(this, i, events.Events[k]); }
                    }
                }
                float end = (loop + 1) * d;
                if (end > from && end <= to || d <= 0f && from == 0f)
                {
                    e.OnComplete(this, i, loop + 1);
                    Complete?.Invoke(this, i, loop + 1);
                }
            }
            if (GetCurrent(i) != e) return;
            TrackEntry next = e.Next;
            if (next != null && to >= next.Delay)
            {
                e.Next = null;
                SetCurrent(i, next);
                if (GetCurrent(i) == next) Advance(i, next, to - next.Delay);
            }
            else if (next == null && !e.Loop && to >= d) ClearTrack(i);
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        /// <summary>Seconds played so far (negative while a delayed entry waits).</summary>
        public float Time { get; set; }
        /// <summary>For a queued entry: the time of the entry before it at which it starts.</summary>
        internal float Delay { get; set; }
        internal TrackEntry Next { get; set; }
        public event AnimationState.StartEndDelegate End;
        public event AnimationState.CompleteDelegate Complete;
        public event AnimationState.EventDelegate Event;

        internal void OnEnd(AnimationState state, int index) { End?.Invoke(state, index); }
        internal void OnComplete(AnimationState state, int index, int loopCount) { Complete?.Invoke(state, index, loopCount); }
        internal void OnEvent(AnimationState state, int index, Spine.Event e) { Event?.Invoke(state, index, e); }
        public override string ToString() { return Animation.Name; }
    }
}
