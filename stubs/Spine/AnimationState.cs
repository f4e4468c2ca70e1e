// Stand-in for the Spine runtime (Spine): AnimationState plays named animations on tracks by time; a non-looping one raises Complete after its duration.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; }
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;

        private readonly Func<string, float> duration;
        private readonly List<TrackEntry> current = new List<TrackEntry>();
        private readonly List<Queue<TrackEntry>> queued = new List<Queue<TrackEntry>>();

        /// <summary>duration gives each animation's length by name (Spine.Unity uses the data asset).</summary>
        public AnimationState(Func<string, float> duration) { this.duration = duration; }

        public void ClearTracks()
        {
            current.Clear();
            queued.Clear();
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            queued[trackIndex].Clear();
            current[trackIndex] = entry;
            return entry;
        }

        /// <summary>Plays after the track's last entry; delay &lt;= 0 counts from that entry's end, as Spine does.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            Queue<TrackEntry> queue = queued[trackIndex];
            TrackEntry last = queue.Count > 0 ? queue.ToArray()[queue.Count - 1] : current[trackIndex];
            if (last == null)
            {
                entry.Delay = Math.Max(delay, 0f);
                current[trackIndex] = entry;
                return entry;
            }
            entry.Delay = delay <= 0 ? delay + last.Animation.Duration : delay;
            queue.Enqueue(entry);
            return entry;
        }

        /// <summary>Advances every track by delta seconds, raising Complete each time an entry reaches its end.</summary>
        public void Update(float delta)
        {
            if (delta <= 0)
            {
                return;
            }
            for (int i = 0; i < current.Count; i++)
            {
                TrackEntry entry = current[i];
                if (entry == null)
                {
                    continue;
                }
                float before = entry.TrackTime, end = entry.Animation.Duration;
                entry.TrackTime += delta;
                if (end > 0)
                {
                    // A looping entry raises Complete once per whole loop crossed, e.g. end 0.5 s
                    // and TrackTime going from 0.4 to 1.6 gives 3 - 0 = 3 passes; Spine raises it
                    // at most once per update.
                    int passes = entry.Loop ? (int)(entry.TrackTime / end) - (int)(before / end) : (before < end && entry.TrackTime >= end ? 1 : 0);
                    for (int n = 0; n < passes && current.Count > i && current[i] == entry; n++)
                    {
                        Complete?.Invoke(entry);
                    }
                }
                if (current.Count > i && current[i] == entry && queued[i].Count > 0 && entry.TrackTime >= queued[i].Peek().Delay)
                {
                    // The next entry starts at TrackTime 0 with the overshoot dropped, e.g. a 1 s
                    // delay reached at 1.2 s leaves it 0.2 s behind where Spine, which carries
                    // overshoot over, would have it.
                    current[i] = queued[i].Dequeue();
                }
            }
        }

        private TrackEntry NewEntry(int trackIndex, string name, bool loop)
        {
            while (current.Count <= trackIndex)
            {
                current.Add(null);
                queued.Add(new Queue<TrackEntry>());
            }
            return new TrackEntry { Animation = new Animation(name, duration(name)), Loop = loop };
        }
    }
}
