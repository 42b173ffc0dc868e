using System.Collections.Generic;

/// <summary>
/// Reply of user/login. firstLogin means the profile must still be registered.
/// </summary>
public class LoginMsgInfo {
    public bool success;
    public string msg;
    public bool firstLogin;
    public bool exists;
    public UserInfo userInfo;
    public List<UserBag> bagList = new List<UserBag>();
}
