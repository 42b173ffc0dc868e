// Stand-in for DOTween's enums and callback type (DG.Tweening: Ease, LoopType, RotateMode, TweenCallback).
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InQuart,
        InOutQuart,
        InQuint,
        InOutQuint,
        InBack,
        OutBack,
        InOutBack,
        OutElastic,
        InBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        // Takes the shortest way to the end angles.
        Fast,
        // Turns by the literal difference, so 360 is a full turn.
        FastBeyond360
    }
}
