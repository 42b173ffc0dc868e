/*
 * Loops a demo in which a passive_resurgence object appears at the "3D/center" child. At the same
 * moment, colored blocks vanish from columns 2 and 3 of rows A to D: yellow or green in column 2,
 * red in column 3. After 2 seconds clear shows the effect's end state by hiding the effect and
 * bringing all eight blocks back. Start must set both positionMap and center before play runs,
 * because play reads both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PropsDemoScript_passive_resurgence : MonoBehaviour
{
    private Dictionary<string, Transform> positionMap;
    /// <summary>
    /// Cached once in Start from "3D/center", so play and clear do not search for it again on every
    /// pass.
    /// </summary>
    private Transform center;

    // Start is called before the first frame update
    void Start()
    {
        positionMap = new Dictionary<string, Transform>();
        string[] xy = { "A", "B", "C","D" };
        foreach (string x in xy)
        {
            for (int y = 1; y < 6; y++)
            {
                positionMap.Add(x+y,transform.Find("3D/"+ x+y));
            }
        }
        center = transform.Find("3D/center");
        StartCoroutine(play());

    }

    IEnumerator play()
    {
        yield return new WaitForSeconds(0.8f);
        // The effect is turned on before the blocks are hidden, and both happen in the same frame
        // after the 0.8 second wait.
        center.Find("passive_resurgence").gameObject.SetActive(true);
        Transform A2;
        positionMap.TryGetValue("A2", out A2);
        A2.Find("fangkuai_yellow").gameObject.SetActive(false); 
        Transform A3;
        positionMap.TryGetValue("A3", out A3);
        A3.Find("fangkuai_red").gameObject.SetActive(false); 
        Transform B2;
        positionMap.TryGetValue("B2", out B2);
        B2.Find("fangkuai_green").gameObject.SetActive(false); 
        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("fangkuai_red").gameObject.SetActive(false);
        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("fangkuai_yellow").gameObject.SetActive(false);
        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("fangkuai_red").gameObject.SetActive(false);
        Transform D2;
        positionMap.TryGetValue("D2", out D2);
        D2.Find("fangkuai_green").gameObject.SetActive(false);
        Transform D3;
        positionMap.TryGetValue("D3", out D3);
        D3.Find("fangkuai_red").gameObject.SetActive(false);
        // Holds the cleared board for 2 seconds, so a full pass lasts about 2.8 seconds before
        // play restarts itself.
        yield return new WaitForSeconds(2f);
        clear();
        StartCoroutine(play());
    }
   
    /// <summary>
    /// Reactivates the same eight blocks play hid, each with the color it had there. Any change to
    /// the cell list in play has to be made here too.
    /// </summary>
    void clear()
    {
        center.Find("passive_resurgence").gameObject.SetActive(false);
        Transform A2;
        positionMap.TryGetValue("A2", out A2);
        A2.Find("fangkuai_yellow").gameObject.SetActive(true); 
        Transform A3;
        positionMap.TryGetValue("A3", out A3);
        A3.Find("fangkuai_red").gameObject.SetActive(true); 
        Transform B2;
        positionMap.TryGetValue("B2", out B2);
        B2.Find("fangkuai_green").gameObject.SetActive(true); 
        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("fangkuai_red").gameObject.SetActive(true);
        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("fangkuai_yellow").gameObject.SetActive(true);
        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("fangkuai_red").gameObject.SetActive(true);
        Transform D2;
        positionMap.TryGetValue("D2", out D2);
        D2.Find("fangkuai_green").gameObject.SetActive(true);
        Transform D3;
        positionMap.TryGetValue("D3", out D3);
        D3.Find("fangkuai_red").gameObject.SetActive(true);
    }

}
