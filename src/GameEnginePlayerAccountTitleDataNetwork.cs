/*
 * Holds network settings from title data, with defaults used when fields are absent; the Photon
 * protocol entries are scoped by platform and version and default to UDP.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;

// Network
public class GameEnginePlayerAccountTitleDataNetworkPhotonProtocol : GameEnginePlayerAccountAppSpecificData<ConnectionProtocol>
{
    public GameEnginePlayerAccountTitleDataNetworkPhotonProtocol()
    {
        Value = ConnectionProtocol.Udp;
    }
}

public class GameEnginePlayerAccountTitleDataNetwork
{
    public List<GameEnginePlayerAccountAppSpecificData<ConnectionProtocol>> PhotonProtocol;
    /// <summary>
    /// Copied to PlayerAccount.loginSessionDurationInSeconds, so 14400 means four hours.
    /// </summary>
    public int ReLoginTimeout = 14400;
    public bool ShowPlayerCount = true;
    public CloudRegionCode PhotonCloudRegionCode = CloudRegionCode.none;
    public float PhotonBackgroundTimeout = 30;
    public int LeaderboardMaxAge = 5;
    public int EventsUpdateRate = 10;
    public int PhotonMaxResendsBeforeDisconnect = 10;
    public int PhotonQuickResends = 3;
}
