// Stand-in for Photon PUN classic's PhotonNetwork (global namespace): a plain game server with no other player.
// The game only sets the connection settings and disconnects; it never connects to the game server (only the
// chat connects, see ChatClient.cs), so there is nothing to disconnect from.
public static class PhotonNetwork
{
    public static int MaxResendsBeforeDisconnect { get; set; } = 5;
    public static int QuickResends { get; set; }

    public static void Disconnect()
    {
    }
}
