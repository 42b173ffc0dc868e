/*
 * Loops a color-swap demo on the grid of cells under "3D". After 0.8 seconds play flips a pair of
 * colored children in each of nine cells, hiding one and showing another, and in B3 it also shows
 * chaos_fangkuai_more. After 1.5 more seconds clear flips every one of those pairs back and play
 * starts a fresh copy of itself. The two methods must stay mirror images: any switch added to play
 * needs its opposite in clear, or the object stays in its changed state from one cycle to the
 * next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PropsDemoScript_chaos_fangkuai_other : MonoBehaviour
{
    /// <summary>
    /// Cell name, such as "B3", mapped to its Transform under 3D; built once in Start and read by
    /// both play and clear.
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
                // Keys are the row letter plus the column, so "C" and 4 give "C4"; the 20 entries
                // are all unique, so Add never meets a duplicate.
                positionMap.Add(rowId + i, transform.Find("3D/" + rowId + i));
            }
        }

        StartCoroutine(play());
    }

    IEnumerator play()
    {
        // Every switch below happens in the same frame, 0.8 seconds into the cycle.
        yield return new WaitForSeconds(0.8f);

        Transform A2;
        positionMap.TryGetValue("A2", out A2);
        A2.Find("fangkuai_red").gameObject.SetActive(true);
        A2.Find("fangkuai_blue").gameObject.SetActive(false);

        Transform A3;
        positionMap.TryGetValue("A3", out A3);
        A3.Find("fangkuai_yellow").gameObject.SetActive(true);
        A3.Find("fangkuai_blue").gameObject.SetActive(false);

        Transform A4;
        positionMap.TryGetValue("A4", out A4);
        A4.Find("fangkuai_green").gameObject.SetActive(true);
        A4.Find("fangkuai_blue").gameObject.SetActive(false);

        Transform B2;
        positionMap.TryGetValue("B2", out B2);
        B2.Find("fangkuai_red").gameObject.SetActive(true);
        B2.Find("fangkuai_blue").gameObject.SetActive(false);

        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        // B3 differs from the other cells: it gains fangkuai_blue and loses fangkuai_red, the
        // reverse of the blue cells, and it also shows the extra chaos_fangkuai_more object.
        B3.Find("chaos_fangkuai_more").gameObject.SetActive(true);
        B3.Find("fangkuai_blue").gameObject.SetActive(true);
        B3.Find("fangkuai_red").gameObject.SetActive(false);

        Transform B4;
        positionMap.TryGetValue("B4", out B4);
        B4.Find("fangkuai_red").gameObject.SetActive(true);
        B4.Find("fangkuai_green").gameObject.SetActive(false);

        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("fangkuai_yellow").gameObject.SetActive(true);
        C2.Find("fangkuai_blue").gameObject.SetActive(false);

        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("fangkuai_green").gameObject.SetActive(true);
        C3.Find("fangkuai_red").gameObject.SetActive(false);

        Transform C4;
        positionMap.TryGetValue("C4", out C4);
        C4.Find("fangkuai_blue").gameObject.SetActive(true);
        C4.Find("fangkuai_green").gameObject.SetActive(false);

        // Holds the swapped colors for 1.5 seconds, so a full cycle lasts 2.3 seconds.
        yield return new WaitForSeconds(1.5f);
        clear();
        // Each cycle starts a new coroutine and lets the current one end, so the loop repeats for
        // as long as the GameObject stays active.
        StartCoroutine(play());
    }

    /// <summary>
    /// Restores the state each cell had before play: the color play showed is hidden again and the
    /// one it hid is shown.
    /// </summary>
    void clear() {
        Transform A2;
        positionMap.TryGetValue("A2", out A2);
        A2.Find("fangkuai_red").gameObject.SetActive(false);
        A2.Find("fangkuai_blue").gameObject.SetActive(true);

        Transform A3;
        positionMap.TryGetValue("A3", out A3);
        A3.Find("fangkuai_yellow").gameObject.SetActive(false);
        A3.Find("fangkuai_blue").gameObject.SetActive(true);

        Transform A4;
        positionMap.TryGetValue("A4", out A4);
        A4.Find("fangkuai_green").gameObject.SetActive(false);
        A4.Find("fangkuai_blue").gameObject.SetActive(true);

        Transform B2;
        positionMap.TryGetValue("B2", out B2);
        B2.Find("fangkuai_red").gameObject.SetActive(false);
        B2.Find("fangkuai_blue").gameObject.SetActive(true);

        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("chaos_fangkuai_more").gameObject.SetActive(false);
        B3.Find("fangkuai_blue").gameObject.SetActive(false);
        B3.Find("fangkuai_red").gameObject.SetActive(true);

        Transform B4;
        positionMap.TryGetValue("B4", out B4);
        B4.Find("fangkuai_red").gameObject.SetActive(false);
        B4.Find("fangkuai_green").gameObject.SetActive(true);

        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("fangkuai_yellow").gameObject.SetActive(false);
        C2.Find("fangkuai_blue").gameObject.SetActive(true);
       

        Transform C3;
        positionMap.TryGetValue("C3", out C3);
        C3.Find("fangkuai_green").gameObject.SetActive(false);
        C3.Find("fangkuai_red").gameObject.SetActive(true);

        Transform C4;
        positionMap.TryGetValue("C4", out C4);
        C4.Find("fangkuai_blue").gameObject.SetActive(false);
        C4.Find("fangkuai_green").gameObject.SetActive(true);
    }
}
