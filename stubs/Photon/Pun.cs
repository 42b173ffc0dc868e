// Stand-in for the rest of PUN classic that the game names: Photon.MonoBehaviour, IPunTurnManagerCallbacks, PhotonStream, PhotonMessageInfo.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

public interface IPunTurnManagerCallbacks
{
}

public class PhotonStream
{
}

public struct PhotonMessageInfo
{
}
