/*
 * Loops a demo on a grid of cells A1 to D5 under "3D". After 0.8 seconds it shows passive_remove
 * on C5 and C2 and hides their green and yellow blocks. After 2 more seconds clear reverses
 * exactly those toggles, and play restarts itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PropsDemoScript_passive_remove : MonoBehaviour
{
    private Dictionary<string, Transform> positionMap;
    // Start is called before the first frame update
    void Start()
    {
        positionMap = new Dictionary<string, Transform>();
        string[] xy = { "A", "B", "C","D" };
        foreach (string x in xy)
        {
            for (int y = 1; y < 6; y++)
            {
                // Each key is a letter plus a number from 1 to 5, for 20 entries in all. A cell
                // missing from the scene is stored as null.
                positionMap.Add(x+y,transform.Find("3D/"+ x+y));
            }
        }
        StartCoroutine(play());

    }

    IEnumerator play()
    {
        yield return new WaitForSeconds(0.8f);
        Transform C5;
        positionMap.TryGetValue("C5", out C5);
        C5.Find("passive_remove").gameObject.SetActive(true);
        C5.Find("fangkuai_green").gameObject.SetActive(false); 
        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("passive_remove").gameObject.SetActive(true);
        C2.Find("fangkuai_yellow").gameObject.SetActive(false); 
        yield return new WaitForSeconds(2f);
        clear();
        // A new coroutine starts each pass, so about 2.8 seconds pass between successive shows.
        StartCoroutine(play());
    }
   
    void clear()
    {
        Transform C5;
        positionMap.TryGetValue("C5", out C5);
        C5.Find("passive_remove").gameObject.SetActive(false);
        C5.Find("fangkuai_green").gameObject.SetActive(true); 
        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("passive_remove").gameObject.SetActive(false);
        C2.Find("fangkuai_yellow").gameObject.SetActive(true);
    }

}
