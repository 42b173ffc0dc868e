using System.Collections.Generic;

/// <summary>
/// Reply of friend/list: pending requests and friends.
/// </summary>
public class FriendShipMsg {
    public List<UserInfo> applyList = new List<UserInfo>();
    public List<UserInfo> friendList = new List<UserInfo>();
}
