// Stand-in for the rest of PUN classic that the game names: Photon.MonoBehaviour, IPunTurnManagerCallbacks, PhotonStream, PhotonMessageInfo.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

public interface IPunTurnManagerCallbacks
{
    void OnTurnBegins(int turn);
    void OnTurnCompleted(int turn);
    void OnPlayerMove(PhotonPlayer player, int turn, object move);
    void OnPlayerFinished(PhotonPlayer player, int turn, object move);
    void OnTurnTimeEnds(int turn);
}

public class PhotonStream
{
}

public struct PhotonMessageInfo
{
}
