/*
 * Requires a PhotonView and implements Photon's serialize callback, which sends and receives
 * nothing.
 */
using UnityEngine;
using ExitGames.Client.Photon;

[ RequireComponent( typeof( PhotonView ) ) ]
public class PlayerDataView : MonoBehaviour, IPunObservable {
	public void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info ) {
	}
}//EOC
