/*
 * Loops a demo on a grid of child cells named A1 to D5 under "3D". After 0.8 seconds it shows a
 * passive_disturb object on cells A2, C5 and C2 and swaps which colored block is visible on each.
 * It holds that for 2 seconds and then undoes it. Start fills the cell lookup before the loop
 * begins. play and clear toggle the same children in opposite directions, so each pass starts from
 * the scene's original state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PropsDemoScript_passive_disturb : MonoBehaviour
{
    /// <summary>
    /// Maps keys such as "B3" to the Transform at "3D/B3". Transform.Find gives null for a missing
    /// child, and that null is stored as the value.
    /// </summary>
    private Dictionary<string, Transform> positionMap;
    // Start is called before the first frame update
    void Start()
    {
        positionMap = new Dictionary<string, Transform>();
        string[] xy = { "A", "B", "C","D" };
        foreach (string x in xy)
        {
            // y runs from 1 to 5, so the four letters give 20 keys, A1 through D5.
            for (int y = 1; y < 6; y++)
            {
                positionMap.Add(x+y,transform.Find("3D/"+ x+y));
            }
        }
        StartCoroutine(play());

    }

    IEnumerator play()
    {
        yield return new WaitForSeconds(0.8f);
        Transform A2;
        positionMap.TryGetValue("A2", out A2);
        A2.Find("passive_disturb").gameObject.SetActive(true);
        A2.Find("fangkuai_blue").gameObject.SetActive(true);
        A2.Find("fangkuai_yellow").gameObject.SetActive(false); 
        Transform C5;
        positionMap.TryGetValue("C5", out C5);
        C5.Find("passive_disturb").gameObject.SetActive(true);
        C5.Find("fangkuai_yellow").gameObject.SetActive(true);
        C5.Find("fangkuai_green").gameObject.SetActive(false); 
        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("passive_disturb").gameObject.SetActive(true);
        C2.Find("fangkuai_blue").gameObject.SetActive(true);
        C2.Find("fangkuai_yellow").gameObject.SetActive(false); 
        // clear runs only after the 2 second hold. play then restarts itself, so one pass lasts
        // about 2.8 seconds and the cycle repeats with no end.
        yield return new WaitForSeconds(2f);
        clear();
        StartCoroutine(play());
    }
   
    /// <summary>
    /// Puts back the block each cell showed before play changed it: yellow on A2 and C2, green on
    /// C5.
    /// </summary>
    void clear()
    {
        Transform A2;
        positionMap.TryGetValue("A2", out A2);   
        A2.Find("passive_disturb").gameObject.SetActive(false);
        A2.Find("fangkuai_blue").gameObject.SetActive(false);
        A2.Find("fangkuai_yellow").gameObject.SetActive(true); 
        Transform C5;
        positionMap.TryGetValue("C5", out C5);
        C5.Find("passive_disturb").gameObject.SetActive(false);
        C5.Find("fangkuai_yellow").gameObject.SetActive(false);
        C5.Find("fangkuai_green").gameObject.SetActive(true); 
        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("passive_disturb").gameObject.SetActive(false);
        C2.Find("fangkuai_blue").gameObject.SetActive(false);
        C2.Find("fangkuai_yellow").gameObject.SetActive(true);
    }

}
