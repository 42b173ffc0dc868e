/*
 * Plays a finish flourish and then runs a callback. The element starts at 1.5× scale and spins a
 * full turn while shrinking to 1 over 0.6 s. When the shrink completes, a coroutine waits one more
 * second and then calls the stored delegate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FinishTaskEffect : MonoBehaviour
{

    /// <summary>
    /// Holds the callback until afterEffect runs; calling finishEffect again before then replaces
    /// it.
    /// </summary>
    private TaskFinishEvent finishEvent;
    public delegate void TaskFinishEvent();

    public void finishEffect(TaskFinishEvent finish)
    {
        RectTransform trans = GetComponent<RectTransform>();
        trans.localScale = new Vector3(1.5f, 1.5f);
        trans.DORotate(new Vector3(0, 0, -360), 0.6f,RotateMode.FastBeyond360).SetAutoKill(false).SetEase(Ease.Linear);
        finishEvent = finish;
        // The coroutine starts from the scale tween's completion, so the callback fires about 1.6
        // s after the call.
        trans.DOScale(new Vector3(1, 1), 0.6f).SetAutoKill(false).SetEase(Ease.InCubic).OnComplete(()=> {
            StartCoroutine(afterEffect());
        });
    }

    IEnumerator afterEffect()
    {
        yield return new WaitForSeconds(1f);
        if(finishEvent != null){
            finishEvent();
        }

    }

}
