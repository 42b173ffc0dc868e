/// <summary>
/// A task's progress (user/dayTaskMatchGames, user/weekTask).
/// </summary>
public class PeriodTaskInfoResult {
    public string taskContent;
    public int finishTimes;
    public int totalTimes;
    public int reward;
    public bool finished;
}
