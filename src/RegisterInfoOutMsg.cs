using System.Collections.Generic;

/// <summary>
/// Reply of user/register.
/// </summary>
public class RegisterInfoOutMsg {
    public bool success;
    public string msg;
    public UserInfo userInfo;
    public List<UserBag> bagList = new List<UserBag>();
}
