/*
 * Bounces a pointer endlessly along one axis. It tweens 20 units from its start position in the
 * chosen direction over 0.2 s, eases out and yoyos back forever. A dir outside the four handled
 * cases starts no tween.
 */
using UnityEngine;
using DG.Tweening;

public class FingerTipEffect : MonoBehaviour
{
    [SerializeField]
    public FingerDir dir;

    void Start()
    {
        if(dir == FingerDir.Top){
            transform.DOLocalMoveY(transform.localPosition.y + 20, 0.2f).SetEase(Ease.OutQuad).SetLoops(-1,LoopType.Yoyo);
        }else if(dir == FingerDir.Bottom){
            transform.DOLocalMoveY(transform.localPosition.y - 20, 0.2f).SetEase(Ease.OutQuad).SetLoops(-1,LoopType.Yoyo);            
        }else if(dir == FingerDir.Left){
            transform.DOLocalMoveX(transform.localPosition.x - 20, 0.2f).SetEase(Ease.OutQuad).SetLoops(-1,LoopType.Yoyo);
        }else if(dir == FingerDir.Right){
            transform.DOLocalMoveX(transform.localPosition.x + 20, 0.2f).SetEase(Ease.OutQuad).SetLoops(-1,LoopType.Yoyo); 
        }
    }


}
