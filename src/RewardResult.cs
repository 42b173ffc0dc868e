/// <summary>
/// Reply of an ad reward claim.
/// </summary>
public class RewardResult {
    public bool result;
}
