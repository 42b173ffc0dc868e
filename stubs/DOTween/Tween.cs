// Stand-in for DOTween's Tween, Tweener and Sequence: a tween's time line with delay, loops, ease and callbacks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;
        internal Sequence owner;
        internal bool killed;
        internal bool started;
        internal bool completed;
        internal float position;
        internal int completedLoops;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        internal bool TargetGone
        {
            get { return hasTarget && target == null; }
        }

        // Reads the start value when the tween first plays (after its delay).
        internal abstract void Startup();

        // Sets the animated value for an eased fraction of one loop.
        internal abstract void Apply(float eased);

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                Complete();
            }
            killed = true;
        }

        // Jumps to the end (infinite loops have none), firing the callbacks on the way.
        internal void Complete()
        {
            if (!killed && loops >= 0)
            {
                Goto(FullDuration);
            }
        }

        // Moves the tween to a time since its creation (delay included). Moving forward fires
        // OnStepComplete for each loop passed and OnComplete at the end; moving back fires nothing.
        internal void Goto(float to)
        {
            if (killed)
            {
                return;
            }
            if (TargetGone)
            {
                killed = true;
                return;
            }
            if (to > FullDuration) to = FullDuration;
            if (to < 0f) to = 0f;
            bool backward = to < position;
            position = to;
            if (!started)
            {
                if (to < delay || backward)
                {
                    return;
                }
                started = true;
                Startup();
            }

            float t = Math.Max(0f, to - delay);
            int done;
            int loop;
            float fraction;
            if (duration <= 0f)
            {
                done = loops < 0 ? 0 : loops;
                loop = Math.Max(0, done - 1);
                fraction = 1f;
            }
            else
            {
                loop = (int)(t / duration);
                fraction = (t - loop * duration) / duration;
                done = loop;
                if (loops >= 0 && loop >= loops)
                {
                    done = loops;
                    loop = loops - 1;
                    fraction = 1f;
                }
            }
            if (!backward && done > completedLoops && loop > completedLoops)
            {
                // A loop ended inside this step: show its end before the next loop starts.
                bool endMirrored = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
                Apply(Easing.Evaluate(ease, endMirrored ? 0f : 1f));
                if (killed) return;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            Apply(Easing.Evaluate(ease, fraction));

            if (backward)
            {
                completedLoops = done;
                completed = false;
                return;
            }
            while (completedLoops < done)
            {
                completedLoops++;
                if (onStepComplete != null) onStepComplete();
                if (killed) return;
            }
            if (loops >= 0 && done >= loops && !completed)
            {
                completed = true;
                if (onComplete != null) onComplete();
                if (autoKill && owner == null) killed = true;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        // Swaps start and end: the target jumps to the end value now and tweens back to where it was.
        internal abstract void SwapToFrom();
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        T startValue;
        T endValue;
        bool isFrom;

        public ValueTweener(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            if (!isFrom)
            {
                startValue = getter();
            }
        }

        internal override void Apply(float eased)
        {
            setter(lerp(startValue, endValue, eased));
        }

        internal override void SwapToFrom()
        {
            if (isFrom || started)
            {
                return;
            }
            isFrom = true;
            startValue = endValue;
            endValue = getter();
            setter(startValue);
        }
    }

    /// <summary>
    /// Only Append, AppendInterval and AppendCallback exist here. DOTween's Sequence also has
    /// Insert, Join and Prepend, and their interval and callback forms.
    /// </summary>
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        readonly List<bool> called = new List<bool>();
        float lastLocal;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween t)
        {
            if (t == null || t.owner != null || t.loops < 0)
            {
                return this;
            }
            t.owner = this;
            items.Add(new Item { time = duration, tween = t });
            called.Add(false);
            duration += t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { time = duration, callback = callback });
            called.Add(false);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float eased)
        {
            float local = eased * duration;
            if (local < lastLocal)
            {
                // A new loop: put every nested tween back at its start, last one first.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (items[i].tween != null && items[i].tween.started) items[i].tween.Goto(0f);
                    called[i] = false;
                }
            }
            lastLocal = local;
            for (int i = 0; i < items.Count && !killed; i++)
            {
                Item item = items[i];
                if (item.tween != null)
                {
                    if (local >= item.time) item.tween.Goto(local - item.time);
                }
                else if (!called[i] && local >= item.time)
                {
                    called[i] = true;
                    if (item.callback != null) item.callback();
                }
            }
        }
    }
}
