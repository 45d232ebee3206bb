// Stand-in for DOTween (DG.Tweening): the settings (SetEase, SetDelay, SetUpdate, OnComplete) and the controls (Kill,
// WaitForCompletion, WaitForPosition) of a tween. Kill stays an extension method, so it may be called on null.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // complete: jump to the end value and fire OnComplete; otherwise stop where it is.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.dead) return;
            if (complete) t.Complete();
            else t.dead = true;
        }

        // A coroutine on the updater that ends when the tween completes or dies.
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return TweenRunner.Wait(t, -1f);
        }

        // ... or once the time past its delay reaches position.
        public static YieldInstruction WaitForPosition(this Tween t, float position)
        {
            return TweenRunner.Wait(t, position < 0f ? 0f : position);
        }
    }
}
