// Stand-in for the Spine runtime (Spine, Spine.Unity): animation state and skins kept as state
// only, nothing is drawn.
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public float time;
        public float lastTime;
        public float timeScale = 1f;
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

        /// <summary>
        /// Name and loop are ignored, so any name succeeds; the Spine runtime throws for an unknown
        /// animation.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry();
            _tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return _tracks.TryGetValue(trackIndex, out var entry) ? entry : null;
        }

        public void ClearTracks()
        {
            _tracks.Clear();
        }
    }

    public class Skeleton
    {
        public void SetSkin(string skinName)
        {
            StandIn.Log("Spine", "SetSkin " + skinName);
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.AnimationState state = new Spine.AnimationState();
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public Skeleton Skeleton = new Skeleton();
    }
}
