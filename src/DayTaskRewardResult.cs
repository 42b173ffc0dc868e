/// <summary>
/// Reply of user/getIsReward and of the task reward claims.
/// </summary>
public class DayTaskRewardResult {
    public bool result;
}
