// Stand-in for DOTween (DG.Tweening): the UI, Audio, TextMesh Pro and 2D Toolkit shortcut modules.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        /// <summary>
        /// DOTween's DOAnchorPos and DOAnchorPosY take an optional snapping flag, but these stubs
        /// have none, so positions are never rounded.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return TweenRunner.Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return TweenRunner.Float(target, () => ((Vector3)target.anchoredPosition).y,
                y => { Vector3 p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Colour(target, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOFade((Graphic)target, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return TweenRunner.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // The colour tween of any UI graphic (Image, TextMesh Pro text).
        internal static Tweener Colour(Graphic target, Color endValue, float duration)
        {
            return TweenRunner.Colour(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return TweenRunner.Float(target, () => target.volume, v => target.volume = v, endValue, duration);
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
        {
            return DOTweenModuleUI.Colour(target, endValue, duration);
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return DOTweenModuleUI.DOFade((Graphic)target, endValue, duration);
        }
    }

    public static class ShortcutExtensionsTk2d
    {
        public static Tweener DOColor(this tk2dBaseSprite target, Color endValue, float duration)
        {
            return TweenRunner.Colour(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
