/*
 * Loops a chain demo on the grid under "3D" and a "center" object. After 0.8 seconds play shows
 * critical_strike_1 on center and replaces qiu_green in C3 with qiu_baozha_green. Then, 0.14
 * seconds apart, it swaps fangkuai_green for fangkuai_baozha_green in B3, B4, B2, B1 and A1, and
 * in the frame of the last swap it hides critical_strike_1. Half a second later clear restores
 * every cell and play starts again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PropsDemoScript_critical_strike : MonoBehaviour
{
    private Dictionary<string, Transform> positionMap;
    /// <summary>
    /// Found once in Start as the child 3D/center; play switches critical_strike_1 under it on and
    /// off.
    /// </summary>
    private Transform center;

    // Start is called before the first frame update
    void Start()
    {
        positionMap = new Dictionary<string, Transform> { };
        // The row letters combined with columns 1 to 5 give the keys A1 to D5.
        string[] rowIds = new string[] { "A", "B", "C", "D" };
        foreach (string rowId in rowIds)
        {
            for (var i = 1; i < 6; i++)
            {
                positionMap.Add(rowId + i, transform.Find("3D/" + rowId + i));
            }
        }

        // Must be set before StartCoroutine, although play first reads it only after its 0.8
        // second wait.
        center = transform.Find("3D/center");
        StartCoroutine(play());

    }

    IEnumerator play()
    {
        yield return new WaitForSeconds(0.8f);
        center.Find("critical_strike_1").gameObject.SetActive(true);

        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("qiu_green").gameObject.SetActive(false);
        C3.Find("qiu_baozha_green").gameObject.SetActive(true);

        // Worked timing from the cycle start: C3 at 0.8 s, B3 at 0.94, B4 at 1.08, B2 at 1.22, B1
        // at 1.36 and A1 at 1.50, with clear at 2.0 s.
        yield return new WaitForSeconds(0.14f);

        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("fangkuai_green").gameObject.SetActive(false);
        B3.Find("fangkuai_baozha_green").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.14f);

        Transform B4;
        positionMap.TryGetValue("B4", out B4);
        B4.Find("fangkuai_green").gameObject.SetActive(false);
        B4.Find("fangkuai_baozha_green").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.14f);

        Transform B2;
        positionMap.TryGetValue("B2", out B2);
        B2.Find("fangkuai_green").gameObject.SetActive(false);
        B2.Find("fangkuai_baozha_green").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.14f);

        Transform B1;
        positionMap.TryGetValue("B1", out B1);
        B1.Find("fangkuai_green").gameObject.SetActive(false);
        B1.Find("fangkuai_baozha_green").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.14f);

        Transform A1;
        positionMap.TryGetValue("A1", out A1);
        A1.Find("fangkuai_green").gameObject.SetActive(false);
        A1.Find("fangkuai_baozha_green").gameObject.SetActive(true);

        // Hidden here rather than in clear, so clear does not need to touch center.
        center.Find("critical_strike_1").gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        clear();
        StartCoroutine(play());

    }

    /// <summary>
    /// Reverses each cell's swap from play; the C3 pair is qiu rather than fangkuai, unlike the
    /// others.
    /// </summary>
    void clear()
    {
        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("qiu_green").gameObject.SetActive(true);
        C3.Find("qiu_baozha_green").gameObject.SetActive(false);

        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("fangkuai_green").gameObject.SetActive(true);
        B3.Find("fangkuai_baozha_green").gameObject.SetActive(false);

        Transform B4;
        positionMap.TryGetValue("B4", out B4);
        B4.Find("fangkuai_green").gameObject.SetActive(true);
        B4.Find("fangkuai_baozha_green").gameObject.SetActive(false);

        Transform B2;
        positionMap.TryGetValue("B2", out B2);
        B2.Find("fangkuai_green").gameObject.SetActive(true);
        B2.Find("fangkuai_baozha_green").gameObject.SetActive(false);


        Transform B1;
        positionMap.TryGetValue("B1", out B1);
        B1.Find("fangkuai_green").gameObject.SetActive(true);
        B1.Find("fangkuai_baozha_green").gameObject.SetActive(false);


        Transform A1;
        positionMap.TryGetValue("A1", out A1);
        A1.Find("fangkuai_green").gameObject.SetActive(true);
        A1.Find("fangkuai_baozha_green").gameObject.SetActive(false);
    }
}
