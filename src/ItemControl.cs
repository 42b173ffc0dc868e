/*
 * Shows a string in the first Text found under this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemControl : MonoBehaviour
{
    private Text labText;

    public void setItem(string str)
    {
        labText = transform.GetComponentInChildren<Text>();
        labText.text = str;
    }
}
