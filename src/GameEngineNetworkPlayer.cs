/*
 * Plain record tying a Photon player to its PlayFab id, display name, locality and connection
 * state.
 */
using UnityEngine;

public class GameEngineNetworkPlayer
{
	public enum ConnectionState
	{
		Connected,
		Disconnected
	};

	public int              id;
	public PhotonPlayer     photonPlayer;
	public string           playFabId;
	public string           name;
	public bool             isLocal;
	public ConnectionState  connectionState;
}
