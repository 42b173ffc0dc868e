/*
 * Runs one step of a tutorial whose steps are transforms named "1", "2", ... nested under
 * stepParent, so a step's place reads as a dash path such as "3-2". On start the step aims the
 * hollow mask at its target on CanvasMain and waits for a click, either on a target found by path
 * or on its own "next" child. toNext then picks the first child, the next sibling or an ancestor's
 * next step, unless the saved progress is further ahead. The chosen step's stepInit saves progress
 * through TutorialsInfo, hides the other branches and raises an event. When no step follows, the
 * tutorial is marked finished and the tutorial root is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StepScript : MonoBehaviour {
    //高亮路径
    public string hollowPath;
    //点击事件路径
    public string clickTurnPath;
    //完成教学名称
    public string overTutorialName;
    //是否有个子节点
    public bool hasChild;
    //是否点击路径触发
    public bool clickPath = false;
    //非跳转执行方法
    public bool clickPathSpecialEvent = false;
    //是否是第一层级
    public bool isFirstLevel = true;
    //当前步骤
    public int currentStep;
    //关闭教学
    public bool closeTutorial;
    //裁切板
    public HollowOutMask hollowOutMask;
    //裁剪板父节点
    public Transform stepParent;

    void Start() {
        StartCoroutine(startWait());
    }

    IEnumerator startWait() {
        yield return new WaitForEndOfFrame();
        // A blank hollowPath, or one not found on CanvasMain, leaves the mask on its previous
        // target.
        if (hollowPath != null && !string.Empty.Equals(hollowPath.Trim()) && GameMethod.CanvasMain.Find(hollowPath) != null) {
            hollowOutMask.SetTarget(GameMethod.CanvasMain.Find(hollowPath).GetComponent<RectTransform>());
        }
        if (clickPath) {
            var tr = GameMethod.CanvasMain.Find(this.clickTurnPath);
            if (tr != null) {
                // In special mode the target's click handler is replaced, and the
                // ClickPathSpecialEvent on this object handles the click; the step advances only
                // when closeTutorial is set.
                if (clickPathSpecialEvent) {
                    EventTriggerListener.Get(tr.gameObject).onClick = SpecialEvent;
                } else {
                    EventTriggerListener listener = EventTriggerListener.Get(tr.gameObject);
                    // Otherwise this step is added to any handler the target already has, so the
                    // target's own action still runs; hollowTransformClick removes it again after
                    // one click.
                    if (listener.onClick == null) {
                        listener.onClick = hollowTransformClick;
                    } else {
                        listener.onClick += hollowTransformClick;
                    }
                }
            }
        } else {
            EventTriggerListener.Get(transform.Find("next").gameObject).onClick = nextBtn => {
                toNext();
            };
        }
    }

    void SpecialEvent(GameObject obj) {
        transform.GetComponent<ClickPathSpecialEvent>().specialEvent(obj);
        if (closeTutorial) {
            toNext();
        }
    }

    void hollowTransformClick(GameObject obj) {
        toNext();
        EventTriggerListener.Get(obj).onClick -= hollowTransformClick;
    }

    /// <summary>
    /// Joins currentStep values from the first-level ancestor down; e.g. step 2 inside step 3 gives
    /// "3-2". Every ancestor up to a first-level step must carry a StepScript.
    /// </summary>
    public string getStepStr() {
        if (isFirstLevel) {
            return currentStep + string.Empty;
        } else {
            return transform.parent.GetComponent<StepScript>().getStepStr() + "-" + currentStep;
        }
    }

    //返回上一级的下一步
    public Transform returnParentNext() {
        if (isFirstLevel) {
            return null;
        }
        Transform parentTr = transform.parent;
        string tempNextStr = parentTr.GetComponent<StepScript>().currentStep + 1 + string.Empty;
        if (parentTr.parent.Find(tempNextStr) != null) {
            return parentTr.parent.Find(tempNextStr);
        } else {
            return parentTr.GetComponent<StepScript>().returnParentNext();
        }
    }

    public void stepInit() {
        Debug.Log("-----------------------stepInit-----------------------");
        // Progress is written only when the saved step is not further ahead, so reaching an
        // earlier step never moves the saved step back.
        if (!isNewThanCurrent()) {
            TutorialsInfo.setStep(getStepStr());
        }

        setParentOtherHidden(transform.name);

        // The tutorial root becomes the last sibling, which draws it over the rest of its parent's
        // UI.
        stepParent.parent.SetAsLastSibling();
        
        Dictionary<string, string> eventArg = new Dictionary<string, string>();
        eventArg.Add("进度", getStepStr());
        EventTrigger.trigger(EventTrigger.Tutorials, eventArg);
    }

    /// <summary>
    /// True only when the saved step is strictly later than this one. Segments are compared as
    /// integers from the left; when all shared segments match, the longer path is later. E.g. saved
    /// "3-2" against "3" is later, and "2-5" against "3" is not. An empty store is first set to
    /// this step, and the result is false.
    /// </summary>
    private bool isNewThanCurrent() {
        string current = TutorialsInfo.getStep();
        string thisStep = getStepStr();
        if (current == null || string.Empty.Equals(current)) {
            TutorialsInfo.setStep(thisStep);
            return false;
        }
        string[] currentArr = current.Split('-');
        string[] thisArr = thisStep.Split('-');

        string big = null;
        for (int i = 0; i < (currentArr.Length < thisArr.Length ? currentArr.Length : thisArr.Length); i++) {
            if (int.Parse(currentArr[i]) > int.Parse(thisArr[i])) {
                big = "bigger";
                break;
            } else if (int.Parse(currentArr[i]) < int.Parse(thisArr[i])) {
                big = "smaller";
                break;
            } else if (int.Parse(currentArr[i]) == int.Parse(thisArr[i])) {
                continue;
            }
        }
        if (big == null) {
            if (currentArr.Length > thisArr.Length) {
                big = "bigger";
            } else if (currentArr.Length < thisArr.Length) {
                big = "smaller";
            } else {
                big = "same";
            }
        }
        if ("bigger".Equals(big)) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// 如果存储的步骤比当前节点所在步骤更大，则返回服务器步骤对应的节点对象
    /// </summary>
    /// <returns></returns>
    private Transform getNewThanCurrent() {
        // When stored progress is ahead, returns the step it names. "3-2" is looked up as "3/2"
        // under stepParent, then climbs to the nearest ancestor whose highlight target exists.
        // A missing step, or reaching a node that is not a step, gives null.
        string current = TutorialsInfo.getStep();
        if (current == null || string.Empty.Equals(current)) {
            return null;
        }
        if (isNewThanCurrent()) {
            Transform scriptTr = stepParent.Find(current.Replace('-', '/'));
            bool over = false;
            while (!over) {
                if (scriptTr != null && scriptTr.GetComponent<StepScript>() != null) {
                    if (GameMethod.CanvasMain.Find(scriptTr.GetComponent<StepScript>().hollowPath) == null) {
                        scriptTr = scriptTr.parent;
                    } else {
                        return scriptTr;
                    }
                } else {
                    over = true;
                }
            }
            return null;
        } else {
            return null;
        }
    }

    void toNext() {
        Debug.Log("toNext");
        Transform tr = null;
        if (hasChild) {
            tr = transform.Find("1");
        } else {
            tr = transform.parent.Find(currentStep + 1 + string.Empty);
            if (tr == null) {
                tr = returnParentNext();
            }
        }
        // A saved step ahead of this one replaces the natural next step, so steps already passed
        // are skipped.
        var newTr = getNewThanCurrent();
        if (newTr != null) {
            tr = newTr;
        }
        if (tr != null) {
            // With overTutorialName set, or with no next step, this branch is skipped:
            // overTutorialName is marked finished and the tutorial root is destroyed.
            if (overTutorialName == null || string.Empty.Equals(overTutorialName.Trim()) ) {
                // closeTutorial ends the tutorial here but saves the next step, so a later start
                // resumes from it.
                if (this.closeTutorial) {
                    TutorialsInfo.setStep(tr.GetComponent<StepScript>().getStepStr());
                    Destroy(stepParent.parent.gameObject);
                    return;
                }
                if (GameMethod.CanvasMain.Find(tr.GetComponent<StepScript>().hollowPath) != null) {
                    hollowOutMask.SetTarget(GameMethod.CanvasMain.Find(tr.GetComponent<StepScript>().hollowPath).GetComponent<RectTransform>());
                }
                // If tr is still hidden after this, its parent is switched on too; only that one
                // level is handled.
                tr.gameObject.SetActive(true);
                Transform activeTr = tr;
                if (!tr.gameObject.activeInHierarchy) {
                    activeTr = activeTr.parent;
                    activeTr.gameObject.SetActive(true);
                }
                tr.GetComponent<StepScript>().stepInit();
                return;
            }
        }
        TutorialsInfo.setOver(overTutorialName);
        Destroy(stepParent.parent.gameObject);
    }

    /// <summary>
    /// Deactivates every sibling not named name, then repeats one level up while the parent is a
    /// step, so only the active chain of steps stays visible.
    /// </summary>
    public void setParentOtherHidden(string name) {
        for (int i = 0; i < transform.parent.childCount; i++) {
            var tran = transform.parent.GetChild(i);
            if (!name.Equals(tran.name)) {
                tran.gameObject.SetActive(false);
            }
        }
        if (transform.parent.GetComponent<StepScript>() != null) {
            transform.parent.GetComponent<StepScript>().setParentOtherHidden(transform.parent.name);
        }
    }
}
