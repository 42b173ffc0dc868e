/*
 * Static fields shared program-wide: flags for the day, week and growth task data, and each
 * category's stored result.
 */
using UnityEngine;


public static class TaskInfo
{
	public static bool initInfo = false;

	public static bool initDayTask;
	public static bool initWeekTask;
	public static bool initGrowthTask;

	public static PeriodTaskInfoResult dayTaskInfo;
	public static PeriodTaskInfoResult weekTaskInfo;
	public static GrowthTaskResult growthTask;
}
