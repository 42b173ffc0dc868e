// Stand-in for DOTween's shortcut extensions (ShortcutExtensions for Transform/Component, ShortcutExtensions46 for uGUI).
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp.Vec3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, Lerp.Vec3);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp.Vec3);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.localPosition.x, v =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(v, p.y, p.z);
            }, endValue, duration, Lerp.Float);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, v, p.z);
            }, endValue, duration, Lerp.Float);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Lerp.Angles(mode));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, Lerp.Angles(RotateMode.Fast));
        }

        // Swings the scale by punch around its start value and comes back to it.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3[] path = Lerp.PunchPath(punch, vibrato, elasticity);
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, punch, duration, Lerp.AlongPath(path, new VectorOptions()));
        }

        // Shakes the position randomly around its start value and comes back to it.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping)
        {
            // Every shake fades out here. DOTween's DOShakePosition also takes a fadeOut flag,
            // true by default, that can keep full strength to the end. It gives strength, vibrato,
            // randomness and snapping default values, which this stub requires.
            Vector3[] path = Lerp.ShakePath(duration, strength, vibrato, randomness);
            VectorOptions options = new VectorOptions { snapping = snapping };
            return new ValueTweener<Vector3>(target, () => target.position, v => target.position = v, target.position, duration, Lerp.AlongPath(path, options));
        }

        // Kills the tweens started on this target; complete = true jumps them to their end first.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, Lerp.Col);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a, v =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, v);
            }, endValue, duration, Lerp.Float);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerp.Float);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            VectorOptions options = new VectorOptions { snapping = snapping };
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Lerp.Vec2(options));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            VectorOptions options = new VectorOptions { snapping = snapping };
            return new ValueTweener<float>(target, () => target.anchoredPosition.x, v =>
            {
                Vector2 p = target.anchoredPosition;
                target.anchoredPosition = new Vector2(v, p.y);
            }, endValue, duration, Lerp.Float(options));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            VectorOptions options = new VectorOptions { snapping = snapping };
            return new ValueTweener<float>(target, () => target.anchoredPosition.y, v =>
            {
                Vector2 p = target.anchoredPosition;
                target.anchoredPosition = new Vector2(p.x, v);
            }, endValue, duration, Lerp.Float(options));
        }
    }
}
