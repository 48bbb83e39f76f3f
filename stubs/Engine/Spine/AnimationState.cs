// Stand-in for the Spine runtime's animation state: tracks, each with a current entry and entries queued
// after it. Every animation lasts one second. Complete fires at the end of each loop (once for an entry
// that does not loop), End when it is replaced or cleared.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        /// <summary>The one length every animation has, in seconds.</summary>
        public const float Length = 1f;
        internal const string EmptyName = "<empty>";

        public string Name { get; }
        public float Duration { get; }

        internal Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float timeScale { get => TimeScale; set => TimeScale = value; }
        /// <summary>Seconds played on this entry, scaled by its TimeScale.</summary>
        public float TrackTime { get; set; }
        public event AnimationState.TrackEntryDelegate End, Complete;

        /// <summary>While current: seconds to wait before it plays. While queued: the previous entry's TrackTime at which it starts.</summary>
        internal float m_delay;
        internal TrackEntry m_next;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        internal void FireEnd() => End?.Invoke(this);
        internal void FireComplete() => Complete?.Invoke(this);
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        const float Epsilon = 1e-4f;
        readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

        public float TimeScale { get; set; } = 1f;

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;

        /// <summary>Plays the animation now on the track, dropping the entries queued there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry old = GetCurrent(trackIndex);
            if (old != null) old.m_next = null;
            TrackEntry entry = new TrackEntry(new Animation(animationName, Animation.Length), loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>Queues the animation after the track's last entry: `delay` seconds of that entry's time
        /// after it starts, or, for delay &lt;= 0, at its end (the end of its current loop) plus delay.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(new Animation(animationName, Animation.Length), loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.m_delay = Math.Max(delay, 0f);
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.m_next != null) last = last.m_next;
            if (delay <= 0f)
            {
                float length = last.Animation.Duration;
                if (length <= 0f) delay += last.TrackTime;
                else if (last.Loop) delay += length * (1 + (int)(last.TrackTime / length));
                else delay += Math.Max(length, last.TrackTime);
            }
            entry.m_delay = delay;
            last.m_next = entry;
            return entry;
        }

        /// <summary>Empties the track (its entry ends); the returned entry holds the empty animation.</summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            ClearTrack(trackIndex);
            return new TrackEntry(new Animation(Animation.EmptyName, 0f), false);
        }

        public void ClearTracks()
        {
            for (int i = 0; i < m_tracks.Count; i++) ClearTrack(i);
        }

        void ClearTrack(int trackIndex)
        {
            TrackEntry old = GetCurrent(trackIndex);
            if (old == null) return;
            m_tracks[trackIndex] = null;
            old.m_next = null;
            old.FireEnd();
        }

        /// <summary>Advances every track by delta seconds (scaled by TimeScale and each entry's TimeScale).</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0, count = m_tracks.Count; i < count; i++)
            {
                TrackEntry e = m_tracks[i];
                if (e == null) continue;
                float d = delta;
                if (e.m_delay > 0f)
                {
                    e.m_delay -= d;
                    if (e.m_delay > 0f) continue;
                    d = -e.m_delay;
                    e.m_delay = 0f;
                }
                // The tolerance keeps a 1 s loop to 60 frames despite the float sum of frame times.
                float before = e.TrackTime + Epsilon;
                e.TrackTime += d * e.TimeScale;
                float after = e.TrackTime + Epsilon, length = e.Animation.Duration;
                int completes = e.Loop ? (int)(after / length) - (int)(before / length)
                    : (before < length && after >= length ? 1 : 0);
                for (int k = 0; k < completes && m_tracks[i] == e; k++) e.FireComplete();

                TrackEntry next = e.m_next;
                if (next != null && m_tracks[i] == e && after >= next.m_delay)
                {
                    e.m_next = null;
                    next.m_delay = 0f;
                    SetCurrent(i, next);
                }
            }
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (m_tracks.Count <= trackIndex) m_tracks.Add(null);
            TrackEntry old = m_tracks[trackIndex];
            m_tracks[trackIndex] = entry;
            if (old != null) old.FireEnd();
        }
    }
}
