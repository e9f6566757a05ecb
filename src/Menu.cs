/*
 * Game engine menu that also implements both network manager listener interfaces.
 */
using UnityEngine;

public class Menu : GameEngineMenu, INetworkManagerListener, IGameEngineNetworkManagerListener {

}
