/*
 * Replays a clock animation demo on a grid of cells found under the child "3D". Start maps cell
 * names A1 to D5 to their Transforms and launches play. play waits 0.2 seconds, restarts "Take
 * 001" on the clocks in A2, B2, B4 and C3, waits 4 seconds and then starts a fresh copy of itself,
 * so the clocks restart every 4.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class JidouDemoScript_freezeFangKuai : MonoBehaviour
{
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
        yield return new WaitForSeconds(0.2f);

        Transform A2;
        positionMap.TryGetValue("A2", out A2);
        // Layer 0 and normalized time 0 make each call restart the state from its first frame.
        A2.Find("clock_blue").GetComponent<Animator>().Play("Take 001", 0, 0f);

        Transform B2;
        positionMap.TryGetValue("B2", out B2);
        B2.Find("clock_blue").GetComponent<Animator>().Play("Take 001", 0, 0f);

        Transform B4;
        positionMap.TryGetValue("B4", out B4);
        B4.Find("clock_red").GetComponent<Animator>().Play("Take 001", 0, 0f);

        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("clock_yellow").GetComponent<Animator>().Play("Take 001", 0, 0f);

        yield return new WaitForSeconds(4f);
        StartCoroutine(play());
    }
}
