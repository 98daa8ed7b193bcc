// Stand-in for the Spine animation runtime (spine-csharp and spine-unity) with no skeleton files:
// the state records the animations set per track, the skeleton's data holds the skins the host
// adds, and the host raises an animation's events by name, as the animation's data would.
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    /// <summary>
    /// An animation set on a track, and the one queued after it.
    /// </summary>
    public class TrackEntry
    {
        public string name;
        public TrackEntry next;
    }

    /// <summary>
    /// The current animation of each track.
    /// </summary>
    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryEventDelegate Event;

        /// <summary>
        /// Plays at once, dropping what was queued on the track.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { name = animationName };
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// Queues after the track's last animation; on an empty track it plays at once.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
                return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null)
                last = last.next;
            last.next = new TrackEntry { name = animationName };
            return last.next;
        }

        /// <summary>
        /// Host call: the track's current animation, or null.
        /// </summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            tracks.TryGetValue(trackIndex, out entry);
            return entry;
        }

        /// <summary>
        /// Host call: the track's current animation reached its end, so the queued one plays.
        /// </summary>
        public void Complete(int trackIndex)
        {
            TrackEntry entry = GetCurrent(trackIndex);
            if (entry != null && entry.next != null)
                tracks[trackIndex] = entry.next;
        }

        /// <summary>
        /// Host call: the current animation of track 0 raises the event of that name.
        /// </summary>
        public void RaiseEvent(string name)
        {
            if (Event != null)
                Event(GetCurrent(0), new Spine.Event(new EventData(name)));
        }
    }

    public class EventData
    {
        public readonly string name;

        public EventData(string name)
        {
            this.name = name;
        }
    }

    public class Event
    {
        public readonly EventData data;

        public Event(EventData data)
        {
            this.data = data;
        }
    }

    public class Skin
    {
        public readonly string name;

        public Skin(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// The skins a skeleton may wear; the host adds them.
    /// </summary>
    public class SkeletonData
    {
        public readonly List<Skin> skins = new List<Skin>();

        public Skin FindSkin(string skinName)
        {
            return skins.Find(s => s.name == skinName);
        }
    }

    public class Skeleton
    {
        public readonly SkeletonData data = new SkeletonData();

        public Skin Skin { get; private set; }

        public void SetSkin(Skin newSkin)
        {
            Skin = newSkin;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : UnityEngine.MonoBehaviour
    {
        public Skeleton Skeleton { get; } = new Skeleton();
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState state = new AnimationState();
        public bool loop;
        public float timeScale = 1f;

        /// <summary>
        /// The current animation of track 0.
        /// </summary>
        public string AnimationName
        {
            get { return state.GetCurrent(0)?.name; }
        }
    }

    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public AnimationState AnimationState { get; } = new AnimationState();

        public Skeleton Skeleton { get; } = new Skeleton();
    }
}
