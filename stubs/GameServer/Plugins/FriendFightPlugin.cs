// Stand-in for the friend match's Photon server plugin (the invite room of the friend list's online tab): the ranked match
// between the inviter and the invited friend, which does not count for the rank.
namespace GameServer
{
    public class FriendFightPlugin : RankingFightPlugin
    {
        protected override bool IsFriendRoom()
        {
            return true;
        }
    }
}
