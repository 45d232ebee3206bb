/*
 * Plays the same Spine animation on track 0 of a body skeleton and a hands skeleton. Animate
 * records the newest looping animation. When a one-shot animation ends on the body, onComplete
 * goes back to that loop on both skeletons. SetPause stops or resumes both skeletons by their time
 * scales.
 */
using Spine.Unity;
using UnityEngine;

public class Chef : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation bodySkeletonAnimation;

    [SerializeField]
    private SkeletonAnimation handsSkeletonAnimation;

    public AudioClip CharacterSelectClip;

    [SerializeField]
    public AudioClip FailClip;

    [SerializeField]
    public AudioClip GruntClip;

    [SerializeField]
    public AudioClip RunClip;

    [SerializeField]
    public AudioClip TossClip;

    private string lastLoopingAnimation;

    // Use this for initialization
    private void Start()
    {
        // Both skeletons trigger onComplete, but it checks only the body track.
        bodySkeletonAnimation.state.Complete += onComplete;
        handsSkeletonAnimation.state.Complete += onComplete;
    }

    private void onComplete(Spine.TrackEntry trackEntry)
    {
        // Looping tracks are skipped here, so only a finished one-shot returns to the stored loop.
        if (bodySkeletonAnimation.state.GetCurrent(0).IsComplete && !bodySkeletonAnimation.state.GetCurrent(0).Loop)
        {
            Animate(lastLoopingAnimation, true);
        }
    }

    public void Animate(string animation, bool loop, float speed = 1)
    {
        if (loop)
        {
            lastLoopingAnimation = animation;
        }

        // Asking for the animation already playing does nothing, so a loop is not restarted,
        // except "PrepStart", which is set again on every call.
        if (bodySkeletonAnimation.AnimationName != animation || animation == "PrepStart")
        {
            string previousAnimation = bodySkeletonAnimation.AnimationName;
            var bodyAnimation = bodySkeletonAnimation.state.SetAnimation(0, animation, loop);
            var handsAnimation = handsSkeletonAnimation.state.SetAnimation(0, animation, loop);
            bodyAnimation.TimeScale = speed;
            handsAnimation.TimeScale = speed;
            // A repeated "PrepStart" starts 0.1 seconds into its track instead of at 0.
            if (previousAnimation == animation && animation == "PrepStart")
            {
                bodyAnimation.trackTime = .1f;
                handsAnimation.trackTime = .1f;
            }
        }
    }

    public void SetPause(bool _paused)
    {
        // Has no effect while the component is inactive or disabled.
        if (isActiveAndEnabled)
        {
            bodySkeletonAnimation.state.TimeScale = _paused ? 0 : 1;
            handsSkeletonAnimation.state.TimeScale = _paused ? 0 : 1;
        }
    }
}
