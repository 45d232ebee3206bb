// Stand-in for DOTween (DG.Tweening): DOTween.To, a float tween through a getter and a setter, with no target.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            Tweener tween = TweenRunner.Float(null, () => getter(), v => setter(v), endValue, duration);
            tween.hasTarget = false;
            return tween;
        }
    }
}
