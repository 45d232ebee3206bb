// Stand-in for spine-unity's SkeletonAnimation (namespace Spine.Unity): a behaviour whose AnimationState (ready from
// creation) advances each frame by Time.deltaTime * timeScale. Nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.AnimationState state = new Spine.AnimationState();
        public float timeScale = 1f;

        // The name of the animation on track 0, or null.
        public string AnimationName
        {
            get
            {
                Spine.TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.animation.name;
            }
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
