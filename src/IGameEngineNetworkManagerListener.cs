/// <summary>
/// Marks an object that GameEngineNetworkManager may call back: it calls the listener methods
/// (OnChatConnected, OnChatOnlineStatusChanged, ...) that the listener's type declares.
/// </summary>
public interface IGameEngineNetworkManagerListener
{
}
