/*
 * Static shared state for the daily task: progress counts, claim flag and reward.
 */
using UnityEngine;

public static class DayTaskInfo
{
    public static bool initInfo = false;
    public static int finishCount;
    public static int totalCount;
    public static bool receive;
    public static int reward;
}
