/*
 * Plays a looping chain of swaps on a grid of cells under the child 3D. Start maps cells A1 to D5
 * to their transforms and starts play. Each pass hides one object in a cell and shows its paired
 * baozha object, first in C3, then in B3, B4, B2, B1 and A1, one cell every 0.14 seconds. clear
 * then reverses every swap, so the next pass, which play starts itself, begins from the same
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JidouDemoScript_Ball : MonoBehaviour
{
    /// <summary>
    /// Keys are a column letter and a row number such as "C3". The value is whatever Find returned
    /// for 3D/C3, which may be null.
    /// </summary>
    private Dictionary<string, Transform> positionMap;

    private void Start()
    {
        positionMap = new Dictionary<string, Transform>();
        var list = new[] {"A", "B", "C", "D"};
        // Letters A to D times rows 1 to 5 give 20 distinct keys, so Add cannot meet a duplicate
        // key.
        foreach (var pos in list)
            for (var i = 1; i < 6; i++)
                positionMap.Add(pos + i, transform.Find("3D/" + pos + i));
        StartCoroutine(play());
    }

    /// <summary>
    /// Each pass runs a 0.8 s lead-in, then five 0.14 s steps (0.7 s), then a 0.5 s hold, about 2.0
    /// s of scaled time before clear runs.
    /// </summary>
    private IEnumerator play()
    {
        yield return new WaitForSeconds(.8f);
        positionMap.TryGetValue("C3", out var tempTransformC3);
        // If a cell or child is missing from the scene, this line throws, since Find then returns
        // null.
        tempTransformC3.Find("qiu_green").gameObject.SetActive(false);
        tempTransformC3.Find("qiu_baozha_green").gameObject.SetActive(true);
        yield return new WaitForSeconds(.14f);
        positionMap.TryGetValue("B3", out var tempTransformB3);
        tempTransformB3.Find("fangkuai_green").gameObject.SetActive(false);
        tempTransformB3.Find("fangkuai_baozha_green").gameObject.SetActive(true);
        yield return new WaitForSeconds(.14f);
        positionMap.TryGetValue("B4", out var tempTransformB4);
        tempTransformB4.Find("fangkuai_green").gameObject.SetActive(false);
        tempTransformB4.Find("fangkuai_baozha_green").gameObject.SetActive(true);
        yield return new WaitForSeconds(.14f);
        positionMap.TryGetValue("B2", out var tempTransformB2);
        tempTransformB2.Find("fangkuai_green").gameObject.SetActive(false);
        tempTransformB2.Find("fangkuai_baozha_green").gameObject.SetActive(true);
        yield return new WaitForSeconds(.14f);
        positionMap.TryGetValue("B1", out var tempTransformB1);
        tempTransformB1.Find("fangkuai_green").gameObject.SetActive(false);
        tempTransformB1.Find("fangkuai_baozha_green").gameObject.SetActive(true);
        yield return new WaitForSeconds(.14f);
        positionMap.TryGetValue("A1", out var tempTransformA1);
        tempTransformA1.Find("fangkuai_green").gameObject.SetActive(false);
        tempTransformA1.Find("fangkuai_baozha_green").gameObject.SetActive(true);
        yield return new WaitForSeconds(.5f);
        clear();
        // The old coroutine ends right after starting the new one, so only one pass runs at a
        // time.
        StartCoroutine(play());
    }

    private void clear()
    {
        positionMap.TryGetValue("C3", out var tempTransformC3);
        tempTransformC3.Find("qiu_green").gameObject.SetActive(true);
        tempTransformC3.Find("qiu_baozha_green").gameObject.SetActive(false);
        positionMap.TryGetValue("B3", out var tempTransformB3);
        tempTransformB3.Find("fangkuai_green").gameObject.SetActive(true);
        tempTransformB3.Find("fangkuai_baozha_green").gameObject.SetActive(false);
        positionMap.TryGetValue("B4", out var tempTransformB4);
        tempTransformB4.Find("fangkuai_green").gameObject.SetActive(true);
        tempTransformB4.Find("fangkuai_baozha_green").gameObject.SetActive(false);
        positionMap.TryGetValue("B2", out var tempTransformB2);
        tempTransformB2.Find("fangkuai_green").gameObject.SetActive(true);
        tempTransformB2.Find("fangkuai_baozha_green").gameObject.SetActive(false);
        positionMap.TryGetValue("B1", out var tempTransformB1);
        tempTransformB1.Find("fangkuai_green").gameObject.SetActive(true);
        tempTransformB1.Find("fangkuai_baozha_green").gameObject.SetActive(false);
        positionMap.TryGetValue("A1", out var tempTransformA1);
        tempTransformA1.Find("fangkuai_green").gameObject.SetActive(true);
        tempTransformA1.Find("fangkuai_baozha_green").gameObject.SetActive(false);
    }
}
