/*
 * Lets a child that receives drag events still scroll an enclosing list. Each drag phase is passed
 * straight to the linked ScrollRect, which is skipped while unset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class GridControl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public ScrollRect scrollRect;

    /// <summary>
    /// This object implements the drag handlers, so it takes the drag events itself; forwarding all
    /// three phases keeps the ScrollRect's drag state consistent.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (scrollRect != null)
            scrollRect.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (scrollRect != null)
            scrollRect.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (scrollRect != null)
            scrollRect.OnEndDrag(eventData);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
