// Stand-in for Photon PUN classic's PhotonPlayer (global namespace). With no other player and no connection to
// the game server, the game only holds a reference to one.
public class PhotonPlayer
{
}
