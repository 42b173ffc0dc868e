using System.Collections.Generic;

/// <summary>
/// Reply of rank/list: one page of players by integral and the player's own rank (0 = unranked).
/// </summary>
public class RankInfoResult {
    public bool result;
    public int currentPage;
    public int sumPage;
    public int rank;
    public List<UserInfo> users = new List<UserInfo>();
}
