/*
 * Resumes the tutorial from the step saved in TutorialsInfo once the first frame has ended. With
 * no saved step it shows the mask and step 1. Otherwise it activates the saved step, or its
 * nearest ancestor whose target exists, aims the hollow mask at that target and calls the step's
 * stepInit. The test flag clears the saved step first, which also sends the cleared value to the
 * server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialsMgr : MonoBehaviour {
    public bool test;
    public Transform stepParent;
    public HollowOutMask hollowOutMask;

    void Awake() {
        if(test) {
            TutorialsInfo.setStep(null);
        }
        StartCoroutine(startTutorial());
    }

    private IEnumerator startTutorial() {
        yield return new WaitForEndOfFrame();
        startTutorials();
    }

    public void startTutorials() {
        var key = TutorialsInfo.getStep();
        // PlayerPrefs returns an empty string for a missing key, so a player with no saved
        // progress takes this branch.
        if (key == null || string.Empty.Equals(key)) {
            transform.Find("Mask").gameObject.SetActive(true);
            transform.Find("Steps/1").gameObject.SetActive(true);
            return;
        }

        // "3-2" becomes the path "3/2". Climbs to the nearest ancestor whose highlight target
        // exists on CanvasMain. A missing step, or reaching a node that is not a step, falls back
        // to step 1.
        Transform scriptTr = stepParent.Find(key.Replace('-', '/'));
        bool over = false;
        Transform resultTr = null;
        while (!over) {
            if(scriptTr != null && scriptTr.GetComponent<StepScript>() != null) {
                if (GameMethod.CanvasMain.Find(scriptTr.GetComponent<StepScript>().hollowPath) != null) {
                    resultTr = scriptTr;
                    over = true;
                } else {
                    scriptTr = scriptTr.parent;
                }
            } else {
                over = true;
            }
        }

        if (resultTr != null) {
            string valPath = resultTr.GetComponent<StepScript>().hollowPath;
            if (GameMethod.CanvasMain.Find(valPath) != null && valPath != null && !string.Empty.Equals(valPath.Trim())) {
                RectTransform rectTr = GameMethod.CanvasMain.Find(valPath).GetComponent<RectTransform>();
                hollowOutMask.SetTarget(rectTr);
            }

            resultTr.gameObject.SetActive(true);
            Transform activeTr = resultTr;
            // Only one inactive ancestor level is switched on.
            if (!resultTr.gameObject.activeInHierarchy) {
                activeTr = activeTr.parent;
                activeTr.gameObject.SetActive(true);
            }

            resultTr.GetComponent<StepScript>().stepInit();
        } else {
            // The fallback only activates step 1; stepInit is not called for it here.
            transform.Find("Mask").gameObject.SetActive(true);
            transform.Find("Steps/1").gameObject.SetActive(true);
        }
    }
}
