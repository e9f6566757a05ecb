// Stand-in for Photon PUN classic's view side: Photon.MonoBehaviour, PhotonView, IPunObservable, PhotonStream
// and PhotonMessageInfo. No view is serialized, since no other player observes it.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public class PhotonStream
{
}

public struct PhotonMessageInfo
{
}

public class PhotonView : Photon.MonoBehaviour
{
}
