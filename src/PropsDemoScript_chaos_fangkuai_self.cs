/*
 * Loops a demo on the grid of cells under "3D" in which B4 shows chaos_fangkuai_green and four
 * cells, A3, A4, B3 and C3, switch from their own color to fangkuai_green. play waits 0.8 seconds
 * and applies every switch in one frame. It then holds for 1.5 seconds, calls clear to turn each
 * switch back and starts itself again, for a 2.3 second cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PropsDemoScript_chaos_fangkuai_self : MonoBehaviour
{
    /// <summary>
    /// Cell name mapped to its Transform for A1 to D5, built in Start before play first reads it.
    /// </summary>
    private Dictionary<string, Transform> positionMap;

    // Start is called before the first frame update
    void Start()
    {
        positionMap = new Dictionary<string, Transform> { };
        string[] rowIds = new string[] { "A", "B", "C", "D" };
        foreach (string rowId in rowIds)
        {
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

        Transform B4;
        positionMap.TryGetValue("B4", out B4);
        B4.Find("chaos_fangkuai_green").gameObject.SetActive(true);

        Transform A3;
        positionMap.TryGetValue("A3", out A3);
        // Each cell keeps one color hidden in play and shown in clear: A3 swaps blue for green, A4
        // swaps yellow, and B3 and C3 swap red.
        A3.Find("fangkuai_green").gameObject.SetActive(true);
        A3.Find("fangkuai_blue").gameObject.SetActive(false);

        Transform A4;
        positionMap.TryGetValue("A4", out A4);
        A4.Find("fangkuai_green").gameObject.SetActive(true);
        A4.Find("fangkuai_yellow").gameObject.SetActive(false);

        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("fangkuai_green").gameObject.SetActive(true);
        B3.Find("fangkuai_red").gameObject.SetActive(false);

        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("fangkuai_green").gameObject.SetActive(true);
        C3.Find("fangkuai_red").gameObject.SetActive(false);

        yield return new WaitForSeconds(1.5f);
        // clear must come before the restart so that the next play switches from the original
        // colors again.
        clear();
        StartCoroutine(play());
    }

    /// <summary>
    /// Mirror of play: every SetActive there has its opposite here, including hiding
    /// chaos_fangkuai_green on B4.
    /// </summary>
    void clear() {
        Transform B4;
        positionMap.TryGetValue("B4", out B4);
        B4.Find("chaos_fangkuai_green").gameObject.SetActive(false);

        Transform A3;
        positionMap.TryGetValue("A3", out A3);
        A3.Find("fangkuai_green").gameObject.SetActive(false);
        A3.Find("fangkuai_blue").gameObject.SetActive(true);

        Transform A4;
        positionMap.TryGetValue("A4", out A4);
        A4.Find("fangkuai_green").gameObject.SetActive(false);
        A4.Find("fangkuai_yellow").gameObject.SetActive(true);

        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("fangkuai_green").gameObject.SetActive(false);
        B3.Find("fangkuai_red").gameObject.SetActive(true);

        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("fangkuai_green").gameObject.SetActive(false);
        C3.Find("fangkuai_red").gameObject.SetActive(true);
    }
}
