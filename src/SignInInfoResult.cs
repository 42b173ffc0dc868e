/// <summary>
/// Reply of user/checkinInfo and user/checkin.
/// </summary>
public class SignInInfoResult {
    public bool result;
    public int checkinDays;
    public bool checkined;
}
