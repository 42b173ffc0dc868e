// Stand-in for DOTween's DG.Tweening.Core getter/setter delegates and DG.Tweening.Plugins.Options (snapping).
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    // Per-tween option of vector and float tweens: round every value to a whole number.
    public struct VectorOptions
    {
        public bool snapping;
    }
}
