/*
 * Pops a marker in and out with a 1-second InOutBack scale tween. show first resets the scale to
 * zero.
 */
using UnityEngine;
using DG.Tweening;

public class TanhaoTip : MonoBehaviour
{

    public void show()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(new Vector3(1, 1), 1f).SetEase(Ease.InOutBack);
    }


    /// <summary>
    /// Shrinks from whatever scale the object has now.
    /// </summary>
    public void hidden()
    {
        transform.DOScale(new Vector3(0, 0), 1f).SetEase(Ease.InOutBack);
    }

}
