using DG.Tweening;
using UnityEngine;

public class GetRewardEffect : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

        RectTransform trans = GetComponent<RectTransform>();
        // From() makes the tween start at 1.05 and go to the current scale, pulsing forever.
        trans.DOScale(new Vector3(1.05f, 1.05f), .5f).SetEase(Ease.OutQuad).From().SetLoops(-1, LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
