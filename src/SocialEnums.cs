/// <summary>
/// Enums for friend approval, presence, rank scope, login type and a remove button; FriendApprove
/// and LoginType start at 1, leaving 0 unnamed.
/// </summary>
public enum FriendApprove
{
    AGREE = 1,
    DISAGREE = 2,
}

public enum FriendStatus
{
    OFFLINE = 0,
    BUSY = 1,
    ONLINE = 2,
}

public enum RankType
{
    ALL = 0,
    FRIEND = 1,
}

public enum LoginType
{
    DEVICE = 1,
    WECHAT = 2,
    QQ = 3,
}

public enum RemoveBtnStatus
{
    Remove,
    NotRemove,
}
