// Stand-in for DOTween (DG.Tweening): the Transform shortcuts and DOKill. Each tween's target is the component it was
// made on; DOLocalJump's Sequence moves x and z linearly and y linearly plus an arc of jumpPower per jump.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Kills the live tweens made on target; returns how many.
        public static int DOKill(this Component target, bool complete)
        {
            // DOTween's DOKill lets complete default to false, but in this stub every caller must
            // pass it.
            int n = 0;
            foreach (Tween t in TweenRunner.Live.ToArray())
            {
                if (t.dead || !ReferenceEquals(t.target, target)) continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }

        /// <summary>
        /// DOTween's DOMoveX and DOLocalMoveX also take an optional snapping flag, but these stubs
        /// lack it and never round.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return TweenRunner.Float(target, () => target.position.x,
                x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Vector(target, () => target.localPosition,
                v => target.localPosition = snapping ? TweenRunner.Snap(v) : v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return TweenRunner.Float(target, () => target.localPosition.x,
                x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Float(target, () => target.localPosition.y,
                y => { Vector3 p = target.localPosition; p.y = snapping ? MathF.Round(y) : y; target.localPosition = p; },
                endValue, duration);
        }

        // Fast: each axis turns the short way; the end angles are set exactly at the end.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = default;
            Vector3 turn = default;
            var tw = new PlainTweener(target, duration);
            tw.begin = () =>
            {
                start = target.eulerAngles;
                turn = new Vector3(Short(endValue.x - start.x), Short(endValue.y - start.y), Short(endValue.z - start.z));
            };
            tw.apply = t => target.eulerAngles = t >= 1f ? endValue : start + turn * t;
            return TweenRunner.Add(tw);
        }

        static float Short(float degrees)
        {
            float d = degrees % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = numJumps < 1 ? 1 : numJumps;
            Vector3 start = default;
            var s = new Sequence(target, duration);
            s.begin = () => start = target.localPosition;
            s.apply = t =>
            {
                Vector3 p = TweenRunner.L(start, endValue, t);
                if (t < 1f)
                {
                    float f = t * jumps;
                    f -= MathF.Floor(f);
                    p.y += jumpPower * 4f * f * (1f - f);
                }
                target.localPosition = snapping ? TweenRunner.Snap(p) : p;
            };
            return TweenRunner.Add(s);
        }
    }
}
