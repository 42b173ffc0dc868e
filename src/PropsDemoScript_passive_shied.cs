/*
 * Loops a staged demo on the grid of cells A1 to D5. It opens chuansongmen_blue objects on A3, B4,
 * C4 and C2, then adds a colored clock to each. Next it shows passive_shied on B4 while hiding
 * that cell's green clock. clear turns every one of these objects off, and play restarts itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PropsDemoScript_passive_shied : MonoBehaviour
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
                positionMap.Add(x+y,transform.Find("3D/"+ x+y));
            }
        }
        StartCoroutine(play());

    }

    IEnumerator play()
    {
        yield return new WaitForSeconds(0.8f);
        Transform A3;
        positionMap.TryGetValue("A3", out A3);
        A3.Find("chuansongmen_blue").gameObject.SetActive(true); 
        Transform B4;
        positionMap.TryGetValue("B4", out B4);
        B4.Find("chuansongmen_blue").gameObject.SetActive(true); 
        Transform C4;
        positionMap.TryGetValue("C4", out C4);
        C4.Find("chuansongmen_blue").gameObject.SetActive(true); 
        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("chuansongmen_blue").gameObject.SetActive(true); 
        // The waits add up to 0.8 + 0.5 + 0.5 + 1.5 = 3.3 seconds per pass.
        yield return new WaitForSeconds(0.5f);
        // Reuses the Transforms looked up above, so the clock on each cell matches its portal:
        // blue on A3 and C2, green on B4, red on C4.
        A3.Find("clock_blue").gameObject.SetActive(true);
        B4.Find("clock_green").gameObject.SetActive(true);
        C4.Find("clock_red").gameObject.SetActive(true);
        C2.Find("clock_blue").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        
        // Only B4 gets the passive_shied object, and its clock is hidden in the same step.
        B4.Find("passive_shied").gameObject.SetActive(true);
        B4.Find("clock_green").gameObject.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        clear();
        StartCoroutine(play());
    }
   
    void clear()
    {
        // The locals from play are not in scope here, so each cell is looked up again.
        Transform A3;
        positionMap.TryGetValue("A3", out A3);
        A3.Find("chuansongmen_blue").gameObject.SetActive(false);  
        Transform B4;
        positionMap.TryGetValue("B4", out B4);
        B4.Find("chuansongmen_blue").gameObject.SetActive(false);  
        Transform C4;
        positionMap.TryGetValue("C4", out C4);
        C4.Find("chuansongmen_blue").gameObject.SetActive(false);  
        Transform C2; 
        positionMap.TryGetValue("C2", out C2);
        C2.Find("chuansongmen_blue").gameObject.SetActive(false); 
        A3.Find("clock_blue").gameObject.SetActive(false);
        // B4's green clock is already off at this point, but turning it off again is harmless.
        B4.Find("clock_green").gameObject.SetActive(false);
        C4.Find("clock_red").gameObject.SetActive(false);
        C2.Find("clock_blue").gameObject.SetActive(false);
        B4.Find("passive_shied").gameObject.SetActive(false);
    }

}
