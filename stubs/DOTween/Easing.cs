// Stand-in for DOTween's ease curves: the standard easing formulas, t and result in 0..1.
using System;

namespace DG.Tweening
{
    internal static class Easing
    {
        const float C1 = 1.70158f;
        const float C2 = C1 * 1.525f;
        const float C3 = C1 + 1f;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - Pow(1f - t, 3);
                case Ease.InQuart: return Pow(t, 4);
                case Ease.InOutQuart: return t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(-2f * t + 2f, 4) / 2f;
                case Ease.InQuint: return Pow(t, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16f * Pow(t, 5) : 1f - Pow(-2f * t + 2f, 5) / 2f;
                case Ease.InBack: return C3 * t * t * t - C1 * t * t;
                case Ease.OutBack: return 1f + C3 * Pow(t - 1f, 3) + C1 * Pow(t - 1f, 2);
                case Ease.InOutBack:
                    return t < 0.5f
                        ? Pow(2f * t, 2) * ((C2 + 1f) * 2f * t - C2) / 2f
                        : (Pow(2f * t - 2f, 2) * ((C2 + 1f) * (2f * t - 2f) + C2) + 2f) / 2f;
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                // Any other value runs at linear time here. DOTween's Ease enum also holds sine,
                // expo, circ and other curves, and DOTween works out each of them by its own
                // formula.
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        static float Pow(float x, int n)
        {
            float r = 1f;
            for (int i = 0; i < n; i++) r *= x;
            return r;
        }
    }
}
