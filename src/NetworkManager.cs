/*
 * Ties the generic network manager base to this type as a chat listener.
 */
using UnityEngine;
using System.Security.Cryptography;
using ExitGames.Client.Photon.Chat;
using UnityEngine.Networking;


public class NetworkManager : GameEngineNetworkManager<NetworkManager>, IChatClientListener
{
}
