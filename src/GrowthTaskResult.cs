/// <summary>
/// Reply of user/growthTask: the three growth tasks.
/// </summary>
public class GrowthTaskResult {
    public GrowthTaskItem taskFirst;
    public GrowthTaskItem taskSecond;
    public GrowthTaskItem taskThird;
}
