/*
 * Gives a UI element pressed feedback. On press it tweens the scale to 95% over 0.2 s. On release
 * it ends that tween, snaps the scale back to one and plays the button tap sound.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ButtonEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.DOScale(new Vector3(0.95f, 0.95f), 0.2f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // DOKill(true) completes the press tween, which would leave the scale at 0.95. The next
        // line resets it to one, so a quick release never leaves the button shrunk.
        transform.DOKill(true);
        transform.localScale = Vector3.one;

        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.btn_tap, AudioManagerSingleton.AudioType.SFX, false, 0.7f);
    }
}
