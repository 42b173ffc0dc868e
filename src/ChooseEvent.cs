/*
 * Swaps the shown demo when this entry is clicked. It writes its title and desc into the shared
 * text fields, destroys the demo holder's first child and instantiates the prefab at Prefab/Demo/
 * plus this GameObject's name under the holder.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ChooseEvent : MonoBehaviour,IPointerClickHandler
{
    public string title;
    public string desc;
    public GameObject demo;
    public Text titleText;
    public Text descText;

    public void OnPointerClick(PointerEventData eventData)
    {
        onClickChange();
    }

    public void onClickChange()
    {
        // Clicking an already-shown entry does nothing.
        if (titleText != null && title == titleText.text)
        {
            return;
        }
        if (titleText != null)
        {
            titleText.text = title;
        }
        if (descText != null)
        {
            descText.text = desc;
        }
        // Only the first child is removed, so the holder is expected to hold at most one demo at a
        // time.
        if (demo.transform.childCount > 0)
        {
            Destroy(demo.transform.GetChild(0).gameObject);
        }
        Instantiate(Resources.Load<GameObject>("Prefab/Demo/" + this.gameObject.name), demo.transform);
    }
}
