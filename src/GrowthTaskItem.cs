/// <summary>
/// One growth task: a task's progress plus the integral the third task counts from.
/// </summary>
public class GrowthTaskItem : PeriodTaskInfoResult {
    public int beginIntegral;
}
