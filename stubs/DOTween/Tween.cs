// Stand-in for DOTween (DG.Tweening): the tween types, Ease, RotateMode and the callback and getter/setter delegates.
// A tween here is a duration, an optional delay and two internal hooks: `begin` reads the start value when the tween
// starts (after its delay) and `apply` writes the value for a linear progress 0..1. Ease is kept but not used.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, OutQuint, InBack, OutBack }

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal readonly Component target;   // the component the tween was made on
        internal bool hasTarget = true;       // false for DOTween.To; a null target stops the tween, as a destroyed one
        internal readonly float duration;
        internal float delay;
        internal bool unscaled;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;

        internal bool started;
        internal bool dead;
        internal float waited;    // delay time spent so far
        internal float position;  // time past the delay

        internal Tween(Component target, float duration)
        {
            this.target = target;
            this.duration = duration < 0f ? 0f : duration;
        }

        // Unity's rules: a destroyed component compares equal to null.
        internal bool TargetGone => hasTarget && target == null;

        void Start()
        {
            started = true;
            begin?.Invoke();
        }

        // One frame of `dt` seconds.
        internal void Advance(float dt)
        {
            if (dead) return;
            if (TargetGone) { dead = true; return; }
            if (!started)
            {
                waited += dt;
                if (waited < delay) return;
                dt = waited - delay;
                Start();
            }
            position += dt;
            if (position >= duration) { Complete(); return; }
            apply?.Invoke(position / duration);
        }

        // Jumps to the end value and fires OnComplete once.
        internal void Complete()
        {
            if (dead) return;
            if (TargetGone) { dead = true; return; }
            if (!started) Start();
            position = duration;
            dead = true;
            apply?.Invoke(1f);
            onComplete?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(Component target, float duration) : base(target, duration) { }
    }

    internal sealed class PlainTweener : Tweener
    {
        internal PlainTweener(Component target, float duration) : base(target, duration) { }
    }

    public sealed class Sequence : Tween
    {
        internal Sequence(Component target, float duration) : base(target, duration) { }
    }
}
