/// <summary>
/// Reply of friend/apply and friend/delete.
/// </summary>
public class FriendApplyMsg {
    public bool success;
    public string msg;
}
