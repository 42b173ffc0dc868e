// Stand-in for DOTween's static DOTween class and its tween manager, driven by a hidden MonoBehaviour each frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenDriver driver;
        static int lastFrame;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new ValueTweener<int>(null, getter, setter, endValue, duration, Lerp.Int);
        }

        internal static void Add(Tween tween)
        {
            // The engine stand-in's reset drops the scene (and this driver) without destroying it;
            // Time.frameCount going back shows it, and the old scene's tweens are dropped too.
            if (driver == null || Time.frameCount < lastFrame)
            {
                tweens.Clear();
                lastFrame = Time.frameCount;
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenDriver>();
            }
            tweens.Add(tween);
        }

        // Advances every playing tween by deltaTime; a tween whose target was destroyed dies.
        internal static void Update(float deltaTime)
        {
            lastFrame = Time.frameCount;
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween tween = tweens[i];
                if (tween.killed || tween.owner != null)
                {
                    continue;
                }
                if (tween.TargetGone)
                {
                    tween.killed = true;
                    continue;
                }
                if (tween.completed)
                {
                    continue;
                }
                try
                {
                    tween.Goto(tween.position + deltaTime);
                }
                catch (Exception e)
                {
                    tween.killed = true;
                    Debug.LogError("DOTween: tween stopped by an error: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed || t.owner != null);
        }

        // Kills the playing tweens of a target, completing them first if asked. Returns how many.
        internal static int KillTarget(object target, bool complete)
        {
            int killedCount = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed && tween.owner == null && ReferenceEquals(tween.target, target))
                {
                    tween.Kill(complete);
                    killedCount++;
                }
            }
            return killedCount;
        }
    }

    internal sealed class DOTweenDriver : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
