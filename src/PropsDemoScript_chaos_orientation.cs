/*
 * Loops a demo on the grid under "3D" plus a "center" object. After 0.8 seconds chaos_orientation
 * on center and a line in C4 appear. Half a second later B3's fangkuai_red is shown and tweened
 * with DOTween onto C4 in 0.2 seconds, and the line is hidden on arrival. After another second
 * clear hides everything and puts the object back over B3 before play restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PropsDemoScript_chaos_orientation : MonoBehaviour
{

    private Dictionary<string, Transform> positionMap;
    private Transform center;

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
        center = transform.Find("3D/center");
        StartCoroutine(play());
    }

    IEnumerator play()
    {
        yield return new WaitForSeconds(0.8f);

        // chaos_orientation on center is switched off in clear, so it plays again each cycle.
        center.Find("chaos_orientation").gameObject.SetActive(true);

        Transform C4;
        positionMap.TryGetValue("C4", out C4);
        C4.Find("chaos_orientation_line").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("fangkuai_red").gameObject.SetActive(true);
        // C4 is captured by the callback; the tween ends about 0.8 seconds before clear runs, so
        // the line is already hidden when clear hides it again.
        B3.Find("fangkuai_red").DOMove(C4.position, 0.2f).OnComplete(delegate ()
        {
            C4.Find("chaos_orientation_line").gameObject.SetActive(false);
        });

        yield return new WaitForSeconds(1f);
        clear();
        StartCoroutine(play());
    }

    void clear() {
        center.Find("chaos_orientation").gameObject.SetActive(false);

        Transform C4;
        positionMap.TryGetValue("C4", out C4);
        C4.Find("chaos_orientation_line").gameObject.SetActive(false);

        Transform B3;
        positionMap.TryGetValue("B3", out B3);
        B3.Find("fangkuai_red").gameObject.SetActive(false);
        // DOMove changed this child's world position; without moving it back over B3, the next
        // tween would start at C4 and not visibly move.
        B3.Find("fangkuai_red").position = B3.position;
    }
}
