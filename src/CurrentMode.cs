/// <summary>
/// Which mode panel is open in the lobby (FriendRankInfo.CurrentMode): none, ranked (Jidou) or
/// props.
/// </summary>
public enum CurrentMode
{
    None,
    Jidou,
    Prop,
}
