/// <summary>
/// Marks a game object that the network manager may call back (menus and network screens).
/// </summary>
public interface INetworkManagerListener
{
}
