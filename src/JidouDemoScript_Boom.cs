/*
 * Plays a looping burst on a grid of cells under the child 3D. Start maps cells A1 to D5 and
 * starts play, which swaps the zhadan object in B3 for zhadan_baozha. Then, 0.16 seconds later, it
 * swaps the fangkuai objects in six other cells for their baozha counterparts all at once. After a
 * one-second hold, clear reverses each swap and play starts itself again, so each pass takes about
 * 1.96 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     对战符怪：炸弹
/// </summary>
public class JidouDemoScript_Boom : MonoBehaviour
{
    /// <summary>
    /// Key "A2" maps to the transform found at 3D/A2. Find yields null when a cell is absent, and
    /// TryGetValue then hands out that null.
    /// </summary>
    private Dictionary<string, Transform> positionMap;

    private void Start()
    {
        positionMap = new Dictionary<string, Transform>();
        var list = new[] {"A", "B", "C", "D"};
        // 4 letters times 5 rows give 20 distinct keys, so Add never hits a duplicate.
        foreach (var pos in list)
            for (var i = 1; i < 6; i++)
                positionMap.Add(pos + i, transform.Find("3D/" + pos + i));
        StartCoroutine(play());
    }

    private IEnumerator play()
    {
        yield return new WaitForSeconds(.8f);
        positionMap.TryGetValue("B3", out var tempTransformB3);
        tempTransformB3.Find("zhadan").gameObject.SetActive(false);
        tempTransformB3.Find("zhadan_baozha").gameObject.SetActive(true);
        yield return new WaitForSeconds(.16f);
        // The six cells below all change in the same frame, and only the step in B3 is staggered
        // before them.
        positionMap.TryGetValue("A2", out var tempTransformA2);
        tempTransformA2.Find("fangkuai_red").gameObject.SetActive(false);
        tempTransformA2.Find("fangkuai_baozha_red").gameObject.SetActive(true);
        positionMap.TryGetValue("A3", out var tempTransformA3);
        tempTransformA3.Find("fangkuai_red").gameObject.SetActive(false);
        tempTransformA3.Find("fangkuai_baozha_red").gameObject.SetActive(true);
        positionMap.TryGetValue("A4", out var tempTransformA4);
        // Colours differ per cell, so each child name here must match the one clear restores for
        // that cell.
        tempTransformA4.Find("fangkuai_yellow").gameObject.SetActive(false);
        tempTransformA4.Find("fangkuai_baozha_yellow").gameObject.SetActive(true);
        positionMap.TryGetValue("B2", out var tempTransformB2);
        tempTransformB2.Find("fangkuai_blue").gameObject.SetActive(false);
        tempTransformB2.Find("fangkuai_baozha_blue").gameObject.SetActive(true);
        positionMap.TryGetValue("C3", out var tempTransformC3);
        tempTransformC3.Find("fangkuai_green").gameObject.SetActive(false);
        tempTransformC3.Find("fangkuai_baozha_green").gameObject.SetActive(true);
        positionMap.TryGetValue("C4", out var tempTransformC4);
        tempTransformC4.Find("fangkuai_red").gameObject.SetActive(false);
        tempTransformC4.Find("fangkuai_baozha_red").gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        // clear must run before the restart, or the next pass would begin with the baozha objects
        // already showing.
        clear();
        // The running coroutine ends right after this call, leaving one loop alive, which stops if
        // the object is deactivated or destroyed.
        StartCoroutine(play());
    }

    private void clear()
    {
        positionMap.TryGetValue("B3", out var tempTransformB3);
        tempTransformB3.Find("zhadan").gameObject.SetActive(true);
        tempTransformB3.Find("zhadan_baozha").gameObject.SetActive(false);
        positionMap.TryGetValue("A2", out var tempTransformA2);
        tempTransformA2.Find("fangkuai_red").gameObject.SetActive(true);
        tempTransformA2.Find("fangkuai_baozha_red").gameObject.SetActive(false);
        positionMap.TryGetValue("A3", out var tempTransformA3);
        tempTransformA3.Find("fangkuai_red").gameObject.SetActive(true);
        tempTransformA3.Find("fangkuai_baozha_red").gameObject.SetActive(false);
        positionMap.TryGetValue("A4", out var tempTransformA4);
        tempTransformA4.Find("fangkuai_yellow").gameObject.SetActive(true);
        tempTransformA4.Find("fangkuai_baozha_yellow").gameObject.SetActive(false);
        positionMap.TryGetValue("B2", out var tempTransformB2);
        tempTransformB2.Find("fangkuai_blue").gameObject.SetActive(true);
        tempTransformB2.Find("fangkuai_baozha_blue").gameObject.SetActive(false);
        positionMap.TryGetValue("C3", out var tempTransformC3);
        tempTransformC3.Find("fangkuai_green").gameObject.SetActive(true);
        tempTransformC3.Find("fangkuai_baozha_green").gameObject.SetActive(false);
        positionMap.TryGetValue("C4", out var tempTransformC4);
        tempTransformC4.Find("fangkuai_red").gameObject.SetActive(true);
        tempTransformC4.Find("fangkuai_baozha_red").gameObject.SetActive(false);
    }
}
