// Stand-in for the Spine runtime (namespace Spine): AnimationState, TrackEntry and Animation without skeleton data.
// Every animation lasts one placeholder length. Complete fires (the entry's, then the state's) at the end of each pass
// of a looping animation and once at the end of a non-looping one. Fields spelled in lower case as src/ spells them.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        // With no skeleton data, every animation lasts this long (seconds).
        internal const float PlaceholderLength = 1f;

        public string name;

        internal Animation(string name)
        {
            this.name = name;
        }

        internal float Duration => PlaceholderLength;
    }

    public class TrackEntry
    {
        public Animation animation;
        public float trackTime;
        internal bool loop;

        internal TrackEntry(Animation animation, bool loop)
        {
            this.animation = animation;
            this.loop = loop;
        }

        public bool Loop => loop;

        public bool IsComplete => trackTime >= animation.Duration;

        public float TimeScale { get; set; } = 1f;

        public event AnimationState.TrackEntryDelegate Complete;

        internal void FireComplete() => Complete?.Invoke(this);
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        public float TimeScale { get; set; } = 1f;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        internal AnimationState()
        {
        }

        // Any name is accepted (no skeleton data to look it up in); the new entry starts at trackTime 0.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (trackIndex < 0) throw new ArgumentOutOfRangeException(nameof(trackIndex));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            var entry = new TrackEntry(new Animation(animationName), loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        // Advances every track by delta (scaled by the state's and the entry's TimeScale). All entries move first; then
        // the Complete events fire, so a handler that calls SetAnimation starts its new entry from 0 untouched.
        internal void Update(float delta)
        {
            delta *= TimeScale;
            List<TrackEntry> completed = null;
            foreach (TrackEntry entry in tracks.ToArray())
            {
                if (entry == null) continue;
                float before = entry.trackTime;
                float after = before + delta * entry.TimeScale;
                entry.trackTime = after;
                float length = entry.animation.Duration;
                bool done = entry.loop
                    ? length > 0f && Math.Floor(after / length) > Math.Floor(before / length)
                    : before < length && after >= length;
                if (done) (completed ??= new List<TrackEntry>()).Add(entry);
            }
            if (completed == null) return;
            foreach (TrackEntry entry in completed)
            {
                entry.FireComplete();
                Complete?.Invoke(entry);
            }
        }
    }
}
