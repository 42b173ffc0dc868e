/// <summary>
/// Reply of friend/approve; userInfo is the new friend.
/// </summary>
public class FriendApproveMsg {
    public bool success;
    public string msg;
    public UserInfo userInfo;
}
