/*
 * Loops a short demo on cell C2 under "3D". play shows passive_attack_1 at 0.8 seconds and
 * fangkuai_green 0.3 seconds later, then holds for 1.5 seconds. clear then hides both and play
 * starts again, for a 2.6 second cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PropsDemoScript_passive_attack : MonoBehaviour
{
    /// <summary>
    /// Cell names A1 to D5 mapped to the children of 3D.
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

        // The coroutine restarts itself at its end, so this single call keeps the loop going.
        StartCoroutine(play());
    }

    IEnumerator play()
    {
        yield return new WaitForSeconds(0.8f);

        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("passive_attack_1").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.3f);

        C2.Find("fangkuai_green").gameObject.SetActive(true);

        yield return new WaitForSeconds(1.5f);
        clear();
        StartCoroutine(play());
    }

    void clear()
    {
        Transform C2;
        positionMap.TryGetValue("C2", out C2);
        C2.Find("passive_attack_1").gameObject.SetActive(false);
        C2.Find("fangkuai_green").gameObject.SetActive(false);
    }
}
