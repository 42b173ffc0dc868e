/*
 * Loops a three-stage demo on four clock cells, A2, B2, B4 and C3, under "3D". At 0.2 seconds play
 * restarts each clock's "Take 001" animation. At 1.7 seconds it hides each clock and shows
 * clock_invalid plus a fangkuai of the clock's color. At 3.7 seconds clear undoes exactly the
 * switches of the second stage and play starts over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PropsDemoScript_clock_invalid : MonoBehaviour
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
        // Restarts the state from normalized time 0 on layer 0, so the clock animation begins
        // again each cycle.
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

        // The Transforms looked up above are locals of the coroutine and stay valid across this
        // wait, so they are reused below without another lookup.
        yield return new WaitForSeconds(1.5f);

        A2.Find("clock_invalid").gameObject.SetActive(true);
        A2.Find("clock_blue").gameObject.SetActive(false);
        A2.Find("fangkuai_blue").gameObject.SetActive(true);

        B2.Find("clock_invalid").gameObject.SetActive(true);
        B2.Find("clock_blue").gameObject.SetActive(false);
        B2.Find("fangkuai_blue").gameObject.SetActive(true);

        B4.Find("clock_invalid").gameObject.SetActive(true);
        B4.Find("clock_red").gameObject.SetActive(false);
        // Each cell shows the fangkuai matching its clock color: blue for A2 and B2, red for B4
        // and yellow for C3.
        B4.Find("fangkuai_red").gameObject.SetActive(true);

        C3.Find("clock_invalid").gameObject.SetActive(true);
        C3.Find("clock_yellow").gameObject.SetActive(false);
        C3.Find("fangkuai_yellow").gameObject.SetActive(true);

        yield return new WaitForSeconds(2f);

        clear();
        StartCoroutine(play());
    }

    /// <summary>
    /// Runs outside the coroutine, so it fetches the four cells from positionMap again; it re-shows
    /// each clock before the next play restarts its animation.
    /// </summary>
    void clear() {
        Transform A2;
        positionMap.TryGetValue("A2", out A2);

        Transform B2;
        positionMap.TryGetValue("B2", out B2);

        Transform B4;
        positionMap.TryGetValue("B4", out B4);

        Transform C3;
        positionMap.TryGetValue("C3", out C3);

        A2.Find("clock_invalid").gameObject.SetActive(false);
        A2.Find("clock_blue").gameObject.SetActive(true);
        A2.Find("fangkuai_blue").gameObject.SetActive(false);

        B2.Find("clock_invalid").gameObject.SetActive(false);
        B2.Find("clock_blue").gameObject.SetActive(true);
        B2.Find("fangkuai_blue").gameObject.SetActive(false);

        B4.Find("clock_invalid").gameObject.SetActive(false);
        B4.Find("clock_red").gameObject.SetActive(true);
        B4.Find("fangkuai_red").gameObject.SetActive(false);

        C3.Find("clock_invalid").gameObject.SetActive(false);
        C3.Find("clock_yellow").gameObject.SetActive(true);
        C3.Find("fangkuai_yellow").gameObject.SetActive(false);
    }
}
