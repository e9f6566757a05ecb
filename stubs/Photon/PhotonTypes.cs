// Stand-in for the small types of Photon PUN classic (PUN 1) and its ExitGames client library: enums
// (ConnectionProtocol, DebugLevel, DisconnectCause, CloudRegionCode) and SceneManagerHelper.
using UnityEngine.SceneManagement;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp = 0
    }

    public enum DebugLevel : byte
    {
        ERROR = 1,
        WARNING = 2
    }
}

public enum DisconnectCause
{
}

public enum CloudRegionCode
{
    eu = 0,
    none = 4
}

public class SceneManagerHelper
{
    public static string ActiveSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }
}
