// Stand-in for Spine (a skeletal-animation renderer plug-in; not here, no registry serves it): the
// animation state, its track entries, animations and events. An animation lasts what the skeleton
// data says (a fixed short time where there is none); entries complete after it and fire Complete,
// and the events the data keys on an animation fire at their times.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string name;
        public float duration;
        // The events keyed on this animation, by time.
        internal readonly List<KeyValuePair<float, Event>> mEvents = new List<KeyValuePair<float, Event>>();

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public float Duration { get { return duration; } set { duration = value; } }
    }

    public class EventData
    {
        public string name;

        public string Name { get { return name; } }
    }

    // A keyed event of an animation, from the skeleton data.
    public class Event
    {
        public EventData data;
        public string stringValue;
        public int intValue;

        public EventData Data { get { return data; } }
        public string String { get { return stringValue; } set { stringValue = value; } }
    }

    // One animation playing, or queued, on a track.
    public class TrackEntry
    {
        public Animation animation;
        internal bool mLoop;
        // Before it plays: the wait (while current) or its start time after the previous entry's start (while queued).
        internal float mDelay;
        internal float mTime;
        internal int mLoopsDone;
        internal bool mCompleted;
        internal TrackEntry mNext;

        public event AnimationState.TrackEntryDelegate Complete;

        public Animation Animation { get { return animation; } }
        public float TimeScale { get; set; } = 1f;

        internal void RaiseComplete()
        {
            if (Complete != null)
            {
                Complete(this);
            }
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        readonly SkeletonData mData;
        readonly List<TrackEntry> mTracks = new List<TrackEntry>();

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        internal AnimationState(SkeletonData data)
        {
            mData = data;
        }

        public float TimeScale { get; set; } = 1f;

        // Replaces what the track plays (and its queue) with the named animation.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            while (mTracks.Count <= trackIndex)
            {
                mTracks.Add(null);
            }
            mTracks[trackIndex] = entry;
            return entry;
        }

        // Queues the animation after the track's last entry: it starts `delay` seconds after that
        // entry starts, or, for a delay of 0 or less, when that entry completes (plus the delay).
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.mDelay = Math.Max(delay, 0f);
                return first;
            }
            while (last.mNext != null)
            {
                last = last.mNext;
            }
            TrackEntry entry = NewEntry(animationName, loop);
            if (delay <= 0f)
            {
                float duration = last.animation.duration;
                delay += last.mLoop && duration > 0f ? duration * (1 + (int)(last.mTime / duration)) : duration;
            }
            entry.mDelay = delay;
            last.mNext = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < mTracks.Count ? mTracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            mTracks.Clear();
        }

        TrackEntry NewEntry(string animationName, bool loop)
        {
            Animation animation = mData.FindAnimation(animationName);
            return new TrackEntry { animation = animation, mLoop = loop };
        }

        // Advances every track by this much time: a looping entry completes at the end of each loop,
        // a single one once, then holds its last pose; a queued entry takes over at its start time.
        // Handlers may replace or clear the track, which ends the work on the old entry.
        internal void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < mTracks.Count; i++)
            {
                TrackEntry entry = mTracks[i];
                if (entry == null)
                {
                    continue;
                }
                float d = delta * entry.TimeScale;
                if (entry.mDelay > 0f)
                {
                    entry.mDelay -= d;
                    if (entry.mDelay > 0f)
                    {
                        continue;
                    }
                    d = -entry.mDelay;
                    entry.mDelay = 0f;
                }
                float before = entry.mTime;
                entry.mTime += d;
                if (!Events(i, entry, before) || !Completions(i, entry))
                {
                    continue;
                }
                TrackEntry next = entry.mNext;
                if (next != null && entry.mTime >= next.mDelay)
                {
                    next.mTime = entry.mTime - next.mDelay;
                    next.mDelay = 0f;
                    mTracks[i] = next;
                }
            }
        }

        // Fires the events keyed between the entry's two times (each loop's for a looping entry);
        // false when a handler took the entry off its track.
        bool Events(int track, TrackEntry entry, float before)
        {
            float duration = entry.animation.duration;
            if (entry.animation.mEvents.Count == 0 || duration <= 0f)
            {
                return true;
            }
            int last = entry.mLoop ? (int)(entry.mTime / duration) : 0;
            for (int loop = (int)(before / duration); loop <= last; loop++)
            {
                foreach (KeyValuePair<float, Event> e in entry.animation.mEvents)
                {
                    float at = loop * duration + e.Key;
                    if (at > before && at <= entry.mTime && (entry.mLoop || at <= duration))
                    {
                        if (Event != null)
                        {
                            Event(entry, e.Value);
                        }
                        if (GetCurrent(track) != entry)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        // Fires the entry's completions now due; false when a handler took the entry off its track.
        bool Completions(int track, TrackEntry entry)
        {
            float duration = entry.animation.duration;
            if (entry.mLoop)
            {
                int loops = duration > 0f ? (int)(entry.mTime / duration) : entry.mLoopsDone + 1;
                while (entry.mLoopsDone < loops)
                {
                    entry.mLoopsDone++;
                    if (!RaiseComplete(track, entry))
                    {
                        return false;
                    }
                }
            }
            else if (!entry.mCompleted && entry.mTime >= duration)
            {
                entry.mCompleted = true;
                return RaiseComplete(track, entry);
            }
            return true;
        }

        bool RaiseComplete(int track, TrackEntry entry)
        {
            entry.RaiseComplete();
            if (Complete != null)
            {
                Complete(entry);
            }
            return GetCurrent(track) == entry;
        }
    }
}
