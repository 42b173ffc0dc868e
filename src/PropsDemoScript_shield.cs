/*
 * Loops a two-step demo on the "3D/center" child. shield_1 appears after 0.8 seconds and shield_2
 * joins it 1.5 seconds later. Both are hidden 0.5 seconds after that, then play restarts. Start
 * caches center before starting play, which depends on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropsDemoScript_shield : MonoBehaviour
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
        center.Find("shield_1").gameObject.SetActive(true);
        // In this trace shield_1 shows at 0.8 s, shield_2 at 2.3 s, and both clear at 2.8 s.
        yield return new WaitForSeconds(1.5f);
        center.Find("shield_2").gameObject.SetActive(true);
        
        yield return new WaitForSeconds(0.5f);
        clear();
        StartCoroutine(play());
    }
   
    void clear()
    {
        center.Find("shield_1").gameObject.SetActive(false);
        center.Find("shield_2").gameObject.SetActive(false);
    }
}
