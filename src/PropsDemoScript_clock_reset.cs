/*
 * Loops a reset demo on the clocks in A2, B2, B4 and C3 under "3D". At 0.2 seconds play restarts
 * each clock's "Take 001" animation. At 2.2 seconds it shows clock_reset and clock_reset_buff in
 * those cells and restarts the clocks a second time from the start. Three seconds later clear
 * hides the two reset objects and play starts again, for a 5.2 second cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PropsDemoScript_clock_reset : MonoBehaviour
{
    /// <summary>
    /// Cell name mapped to its Transform, A1 to D5.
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
        yield return new WaitForSeconds(0.2f);

        Transform A2;
        positionMap.TryGetValue("A2", out A2);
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

        yield return new WaitForSeconds(2f);

        // The reset objects appear in the same frame as the restart below, so each clock returns
        // to its first frame in the frame the reset objects appear.
        A2.Find("clock_reset").gameObject.SetActive(true);
        A2.Find("clock_reset_buff").gameObject.SetActive(true);
        A2.Find("clock_blue").GetComponent<Animator>().Play("Take 001", 0, 0f);

        B2.Find("clock_reset").gameObject.SetActive(true);
        B2.Find("clock_reset_buff").gameObject.SetActive(true);
        B2.Find("clock_blue").GetComponent<Animator>().Play("Take 001", 0, 0f);

        B4.Find("clock_reset").gameObject.SetActive(true);
        B4.Find("clock_reset_buff").gameObject.SetActive(true);
        B4.Find("clock_red").GetComponent<Animator>().Play("Take 001", 0, 0f);

        C3.Find("clock_reset").gameObject.SetActive(true);
        C3.Find("clock_reset_buff").gameObject.SetActive(true);
        C3.Find("clock_yellow").GetComponent<Animator>().Play("Take 001", 0, 0f);

        // Both restarts go to normalized time 0 on layer 0; the 3 second hold lets the restarted
        // animation run before the next cycle restarts it once more.
        yield return new WaitForSeconds(3f);

        clear();
        StartCoroutine(play());
    }

    /// <summary>
    /// Only the reset objects are hidden: play never switches the clocks off, so they need no
    /// restoring and stay on across cycles.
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

        A2.Find("clock_reset").gameObject.SetActive(false);
        A2.Find("clock_reset_buff").gameObject.SetActive(false);

        B2.Find("clock_reset").gameObject.SetActive(false);
        B2.Find("clock_reset_buff").gameObject.SetActive(false);

        B4.Find("clock_reset").gameObject.SetActive(false);
        B4.Find("clock_reset_buff").gameObject.SetActive(false);

        C3.Find("clock_reset").gameObject.SetActive(false);
        C3.Find("clock_reset_buff").gameObject.SetActive(false);
    }
}
