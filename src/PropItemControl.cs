/*
 * Highlights a prop item by showing its Bg1, InfoBtn and UseBtn, punching the highlight and moving
 * the content 15 units down. It then scrolls the parent list so the item is in view, tweening the
 * parent's anchored position over 0.5 s.
 */
using UnityEngine;
using DG.Tweening;

public class PropItemControl : MonoBehaviour
{

    public Transform bg;
    private int skillId;

    public int SkillId
    {
        get
        {
            return skillId;
        }

        set
        {
            skillId = value;
        }
    }

    public void setPop()
    {

        transform.Find("Content/Bg1").gameObject.SetActive(true);
        transform.Find("Content/InfoBtn").gameObject.SetActive(true);
        transform.Find("Content/UseBtn").gameObject.SetActive(true);
        transform.Find("Content/Bg1").GetComponent<RectTransform>().DOPunchScale(new Vector3(0.04f, 0.05f), 0.2f, 10, 1);


        transform.Find("Content").localPosition = new Vector3(0, -15, 0);
        //设置ScrollView



        float itemAbs = Mathf.Abs(transform.GetComponent<RectTransform>().anchoredPosition.y - 310);
        float scrollViewHeight = transform.parent.parent.GetComponent<RectTransform>().rect.height;
        float currentY = transform.parent.GetComponent<RectTransform>().anchoredPosition.y;

        // Example: itemAbs 1200, height 800, currentY 100: 400 > 100, so currentY becomes 100 +
        // 1200 - 800 - 100 = 400.
        if (itemAbs - scrollViewHeight > Mathf.Abs(currentY))
        {
            currentY = currentY + itemAbs - scrollViewHeight - Mathf.Abs(currentY);
            float currentX = transform.parent.GetComponent<RectTransform>().anchoredPosition.x;
            transform.parent.GetComponent<RectTransform>().DOAnchorPos(
                new Vector2(currentX, currentY), 0.5f, false).SetEase(Ease.OutQuad);
        }
        else if (itemAbs - 450 < Mathf.Abs(currentY))
        {
            currentY = currentY - (Mathf.Abs(currentY) - (itemAbs - 450));
            float currentX = transform.parent.GetComponent<RectTransform>().anchoredPosition.x;
            transform.parent.GetComponent<RectTransform>().DOAnchorPos(
                new Vector2(currentX, currentY), 0.5f, false).SetEase(Ease.OutQuad);
        }

    }

}
