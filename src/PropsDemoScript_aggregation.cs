/*
 * Loops a toggle demo on the grid of cells under "3D". After 0.8 seconds play hides fangkuai_red
 * in A4, B2, B3 and C3 and shows o_fangkuai_red and aggregation_red in B3. Two seconds later clear
 * reverses every one of those switches and play starts again, giving a 2.8 second cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PropsDemoScript_aggregation : MonoBehaviour
{
    /// <summary>
    /// Maps names A1 to D5, row letter then column, to the cells under 3D; it is filled once in
    /// Start and only read afterwards.
    /// </summary>
    private Dictionary<string, Transform> positionMap;

    // Start is called before the first frame update
    void Start()
    {
        positionMap = new Dictionary<string, Transform> { };
        string[] rowIds = new string[] { "A", "B", "C", "D" };
        foreach (string rowId in rowIds)
        {
            // i runs from 1 to 5, so each of the four rows gets five columns.
            for (var i = 1; i < 6; i++)
            {
                positionMap.Add(rowId + i, transform.Find("3D/" + rowId + i));
            }
        }

        StartCoroutine(play());
    }

    IEnumerator play()
    {
        yield return new WaitForSeconds(0.8f);

        Transform A4;
        positionMap.TryGetValue("A4", out A4);
        A4.Find("fangkuai_red").gameObject.SetActive(false);

        Transform B2;
        positionMap.TryGetValue("B2", out B2);
        B2.Find("fangkuai_red").gameObject.SetActive(false);

        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("fangkuai_red").gameObject.SetActive(false);
        B3.Find("o_fangkuai_red").gameObject.SetActive(true);
        B3.Find("aggregation_red").gameObject.SetActive(true);

        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("fangkuai_red").gameObject.SetActive(false);

        yield return new WaitForSeconds(2f);
        // play only ever sets the cycle's end state, so without clear every cycle after the first
        // would change nothing on screen.
        clear();
        StartCoroutine(play());
    }
    void clear() {
        Transform A4;
        positionMap.TryGetValue("A4", out A4);
        A4.Find("fangkuai_red").gameObject.SetActive(true);

        Transform B2;
        positionMap.TryGetValue("B2", out B2);
        B2.Find("fangkuai_red").gameObject.SetActive(true);

        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("fangkuai_red").gameObject.SetActive(true);
        B3.Find("o_fangkuai_red").gameObject.SetActive(false);
        B3.Find("aggregation_red").gameObject.SetActive(false);

        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("fangkuai_red").gameObject.SetActive(true);
    }
}
