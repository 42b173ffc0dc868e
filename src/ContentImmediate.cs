/*
 * Keeps a parent sized to this fitted content. Each time the content's rect changes, the parent
 * takes the same sizeDelta and the content's anchored Y becomes half its height. For example, a
 * height of 400 gives y = 200.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentImmediate : ContentSizeFitter {

    RectTransform rectTransform;

    protected override void Awake()
    {
        base.Awake();
        rectTransform = GetComponent<RectTransform>();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        transform.parent.GetComponent<RectTransform>().sizeDelta = rectTransform.sizeDelta;
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, (GetComponent<RectTransform>().sizeDelta.y) / 2);
    }
}
