// Stand-in for DOTween (DG.Tweening): the hidden updater. A MonoBehaviour on a DontDestroyOnLoad GameObject made on first
// use advances every live tween in its Update. When that object has been destroyed (Host.Reset between tests), the next
// tween forgets the old list and makes a new updater. Also the linear blends the shortcuts share.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class TweenUpdater : MonoBehaviour
    {
        void Update()
        {
            if (TweenRunner.updater == this) TweenRunner.Step();
        }
    }

    internal static class TweenRunner
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        internal static TweenUpdater updater;

        internal static TweenUpdater Updater
        {
            get
            {
                if (updater == null)
                {
                    ForgetOrphans();
                    GameObject go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    updater = go.AddComponent<TweenUpdater>();
                }
                return updater;
            }
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            _ = Updater;
            tweens.Add(tween);
            return tween;
        }

        // Live tweens, after dropping a list left from a destroyed updater.
        internal static List<Tween> Live
        {
            get
            {
                ForgetOrphans();
                return tweens;
            }
        }

        static void ForgetOrphans()
        {
            if (updater != null) return;
            foreach (Tween t in tweens) t.dead = true;
            tweens.Clear();
        }

        internal static void Step()
        {
            Tween[] now = tweens.ToArray();
            List<Exception> errors = null;
            foreach (Tween t in now)
            {
                try
                {
                    t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    t.dead = true;
                    (errors ??= new List<Exception>()).Add(e);
                }
            }
            tweens.RemoveAll(t => t.dead);
            if (errors != null)
            {
                if (errors.Count == 1) ExceptionDispatchInfo.Capture(errors[0]).Throw();
                throw new AggregateException(errors);
            }
        }

        internal static YieldInstruction Wait(Tween t, float position)
        {
            if (t == null) return null;
            return Updater.StartCoroutine(WaitRoutine(t, position));
        }

        static IEnumerator WaitRoutine(Tween t, float position)
        {
            while (!t.dead && !(position >= 0f && t.started && t.position >= position))
                yield return null;
        }

        // Blends: exact end value at t >= 1.
        internal static float L(float a, float b, float t) => t >= 1f ? b : a + (b - a) * t;

        internal static Vector3 L(Vector3 a, Vector3 b, float t) => new Vector3(L(a.x, b.x, t), L(a.y, b.y, t), L(a.z, b.z, t));

        internal static Color L(Color a, Color b, float t) => new Color(L(a.r, b.r, t), L(a.g, b.g, t), L(a.b, b.b, t), L(a.a, b.a, t));

        internal static Vector3 Snap(Vector3 v) => new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));

        // A tween from the value read when it starts to end, written through set at each linear progress.
        static Tweener Value<T>(Component target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> blend)
        {
            T start = default;
            var tw = new PlainTweener(target, duration);
            tw.begin = () => start = get();
            tw.apply = t => set(blend(start, end, t));
            return Add(tw);
        }

        internal static Tweener Float(Component target, Func<float> get, Action<float> set, float end, float duration) => Value(target, get, set, end, duration, L);

        internal static Tweener Vector(Component target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) => Value(target, get, set, end, duration, L);

        internal static Tweener Colour(Component target, Func<Color> get, Action<Color> set, Color end, float duration) => Value(target, get, set, end, duration, L);

        // Only the alpha moves; the other channels are read each frame so a colour set meanwhile is kept.
        internal static Tweener Alpha(Component target, Func<Color> get, Action<Color> set, float end, float duration)
        {
            return Float(target, () => get().a, a => { Color c = get(); c.a = a; set(c); }, end, duration);
        }
    }
}
