/// <summary>
/// A player's profile as the server sends it (user/getUserInfo, login, friends, ranks).
/// </summary>
public class UserInfo {
    public string pin;
    public string userId;
    public string nickName;
    public int headImg;
    public int integral;
    public int square;
    public int country;
    public int skinCode;
    public int liansheng;
    public int danGrading;
}
