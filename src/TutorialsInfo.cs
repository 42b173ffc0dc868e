/*
 * Keeps tutorial progress in PlayerPrefs under two keys: the current step as a dash path such as
 * "7-1", and the dash-joined names of finished tutorials. The step and status setters also send
 * the new values to the server through HttpHelper, while Init only copies server values into
 * PlayerPrefs. currentProcessIsDone and isPropOver read the values back, and isInBetween maps a
 * step to the tutorial it belongs to.
 */
using LitJson;
using System;
using UnityEngine;

public class TutorialsInfo
{
    private static string key = "tutorialsStep";
    private static string statusKey = "tutorialsStatus";

    /// <summary>
    /// Also sends the step to the server, with a null status.
    /// </summary>
    public static void setStep(string val) {
        PlayerPrefs.SetString(key, val);
        HttpHelper.Instance.putTutorialProcess(val, null);
    }

    public static string getStep() {
        return PlayerPrefs.GetString(key);
    }

    /// <summary>
    /// Appends name to the stored list with "-" and sends the whole list; e.g. "init" followed by
    /// "prop" stores and sends "init-prop".
    /// </summary>
    public static void setOver(string name) {
        string result = PlayerPrefs.GetString(statusKey);
        if (result == null || string.Empty.Equals(result.Trim())) {
            PlayerPrefs.SetString(statusKey, name);
            HttpHelper.Instance.putTutorialProcess(null, name);
        } else {
            PlayerPrefs.SetString(statusKey, result + "-" + name);
            HttpHelper.Instance.putTutorialProcess(null, result + "-" + name);
        }
    }

    /// <summary>
    /// Starts the prop tutorial at "7-1", which lies inside the 7 to 7-7 range that
    /// currentProcessIsDone checks.
    /// </summary>
    public static void setPropBegin() {
        PlayerPrefs.SetString(key, "7-1");
        HttpHelper.Instance.putTutorialProcess("7-1", null);
    }

    public static bool isPropOver() {
        return isOver("prop");
    }

    public static void Init(TutorialProcessResult tutorialProcess)
    {
        PlayerPrefs.SetString(key, tutorialProcess.tutorialsStep);
        PlayerPrefs.SetString(statusKey, tutorialProcess.tutorialsStatus);
    }

    /// <summary>
    /// Steps from 1 to 6-2 belong to "init" and steps from 7 to 7-7 belong to "prop"; such a step
    /// counts as done once that name is finished. An empty step, or one outside both ranges, counts
    /// as done.
    /// </summary>
    public static bool currentProcessIsDone()
    {
        string result = PlayerPrefs.GetString(key);
        if (result == null || string.Empty.Equals(result.Trim()))
        {
            return true;
        }
        // 初始化教学
        if(isInBetween(result, "1", "6-2"))
        {
            return isOver("init");
        }
        else if(isInBetween(result, "7", "7-7"))
        {
            return isOver("prop");
        }
        return true;
    }

    /// <summary>
    /// Matches whole dash-separated names, so "prop" is found in "init-prop".
    /// </summary>
    private static bool isOver(string tutorialsKey)
    {
        string result = PlayerPrefs.GetString(statusKey);
        if (result == null || string.Empty.Equals(result.Trim()))
        {
            return false;
        }
        string[] resultArr = result.Split('-');
        for (int i = 0; i < resultArr.Length; i++)
        {
            if (tutorialsKey.Equals(resultArr[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 如果process在begin和end之间(大于等于begin，小于等于end)，则返回true
    /// </summary>
    /// <param name="process"></param>
    /// <param name="begin"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    private static bool isInBetween(string process, string begin, string end)
    {
        // 与开始节点判断
        string[] processArr = process.Split('-');
        // Compares integer segments from the left, and when the shared segments match, the longer
        // path is later. For the range 1 to 6-2, "6" is inside because it is shorter than "6-2",
        // while "6-3" is past the end. A segment that is not an integer makes int.Parse throw.
        string[] beginArr = begin.Split('-');
        string[] endArr = end.Split('-');
        string big = null;
        for (int i = 0; i < (processArr.Length < beginArr.Length ? processArr.Length : beginArr.Length); i++)
        {
            if (int.Parse(processArr[i]) > int.Parse(beginArr[i]))
            {
                big = "bigger";
                break;
            }
            else if (int.Parse(processArr[i]) < int.Parse(beginArr[i]))
            {
                big = "smaller";
                break;
            }
            else if (int.Parse(processArr[i]) == int.Parse(beginArr[i]))
            {
                continue;
            }
        }
        if (big == null)
        {
            if (processArr.Length > beginArr.Length)
            {
                big = "bigger";
            }
            else if (processArr.Length < beginArr.Length)
            {
                big = "smaller";
            }
            else
            {
                big = "same";
                // A process equal to begin counts as inside without being checked against end.
                return true;
            }
        }
        if ("smaller".Equals(big))
        {
            return false;
        }

        // 与结束节点判断
        big = null;
        for (int i = 0; i < (processArr.Length < endArr.Length ? processArr.Length : endArr.Length); i++)
        {
            if (int.Parse(processArr[i]) > int.Parse(endArr[i]))
            {
                big = "bigger";
                break;
            }
            else if (int.Parse(processArr[i]) < int.Parse(endArr[i]))
            {
                big = "smaller";
                break;
            }
            else if (int.Parse(processArr[i]) == int.Parse(endArr[i]))
            {
                continue;
            }
        }
        if (big == null)
        {
            if (processArr.Length > endArr.Length)
            {
                big = "bigger";
            }
            else if (processArr.Length < endArr.Length)
            {
                big = "smaller";
            }
            else
            {
                big = "same";
                return true;
            }
        }
        if ("bigger".Equals(big))
        {
            return false;
        }

        return true;
    }
}
