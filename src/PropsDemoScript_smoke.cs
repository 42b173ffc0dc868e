/*
 * Loops a demo that turns on the smoke child of "3D/center" after 0.8 seconds. It keeps the smoke
 * on for 3 seconds, hides it, and then restarts play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropsDemoScript_smoke : MonoBehaviour
{
    private Dictionary<string, Transform> positionMap;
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
        center.Find("smoke").gameObject.SetActive(true);
        // A full pass takes 3.8 seconds, and the smoke is hidden for only the first 0.8 of them.
        yield return new WaitForSeconds(3f);
        clear();
        StartCoroutine(play());
    }
   
    void clear()
    {
        center.Find("smoke").gameObject.SetActive(false);
    }

}
