/*
 * Loops a short demo on a grid of cells under the child 3D. Start maps cells A1 to D5 and starts
 * play. play shows named children in cells A3, B4 and C4, waits, hides them with clear and then
 * restarts itself, taking about 2.3 seconds per pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JidouDemoScript_AttackSkill : MonoBehaviour
{
    /// <summary>
    /// Keyed by column letter plus row number, so "B4" maps to the transform found at 3D/B4, or to
    /// null if that cell is absent.
    /// </summary>
    private Dictionary<string, Transform> positionMap;

    private void Start()
    {
        positionMap = new Dictionary<string, Transform>();
        var list = new[] {"A", "B", "C", "D"};
        // Four letters times rows 1 to 5 give 20 distinct keys, so Add never meets a duplicate.
        foreach (var pos in list)
            for (var i = 1; i < 6; i++)
                positionMap.Add(pos + i, transform.Find("3D/" + pos + i));
        StartCoroutine(play());
    }

    private IEnumerator play()
    {
        yield return new WaitForSeconds(0.8f);
        // The keys always exist, but each cell and named child must exist as well, because Find
        // returns null and reading gameObject then throws, which ends the loop.
        positionMap.TryGetValue("A3", out var tempTransformA3);
        tempTransformA3.Find("chuansongmen_blue").gameObject.SetActive(true);
        positionMap.TryGetValue("B4", out var tempTransformB4);
        tempTransformB4.Find("chuansongmen_blue").gameObject.SetActive(true);
        positionMap.TryGetValue("C4", out var tempTransformC4);
        tempTransformC4.Find("chuansongmen_blue").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        tempTransformA3.Find("clock_blue").gameObject.SetActive(true);
        tempTransformB4.Find("clock_green").gameObject.SetActive(true);
        tempTransformC4.Find("clock_red").gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        // play only switches these objects on, so clear must undo every change before the next
        // pass.
        clear();
        StartCoroutine(play());
    }

    private void clear()
    {
        positionMap.TryGetValue("A3", out var tempTransformA3);
        tempTransformA3.Find("chuansongmen_blue").gameObject.SetActive(false);
        positionMap.TryGetValue("B4", out var tempTransformB4);
        tempTransformB4.Find("chuansongmen_blue").gameObject.SetActive(false);
        positionMap.TryGetValue("C4", out var tempTransformC4);
        tempTransformC4.Find("chuansongmen_blue").gameObject.SetActive(false);
        tempTransformA3.Find("clock_blue").gameObject.SetActive(false);
        tempTransformB4.Find("clock_green").gameObject.SetActive(false);
        tempTransformC4.Find("clock_red").gameObject.SetActive(false);
    }
}
