// Stand-in for Photon PUN classic's PhotonPlayer, RoomInfo and Room (global namespace). With no other player,
// the local player is the only one there is and is master client of any room it is in.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public string UserId { get; internal set; }
    public bool IsLocal { get; private set; }
    public Hashtable CustomProperties { get; private set; }

    public bool IsMasterClient
    {
        get { return PhotonNetwork.inRoom && PhotonNetwork.masterClient == this; }
    }

    internal PhotonPlayer(bool isLocal, int id, string nickName)
    {
        IsLocal = isLocal;
        ID = id;
        NickName = nickName;
        CustomProperties = new Hashtable();
    }

    public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null)
            return false;
        foreach (var pair in propertiesToSet)
            CustomProperties[pair.Key] = pair.Value;
        if (PhotonNetwork.inRoom)
            PhotonNetwork.SendCallback("OnPhotonPlayerPropertiesChanged", this, propertiesToSet);
        return true;
    }

    public override string ToString()
    {
        return "#" + ID + " '" + NickName + "'";
    }
}

public class RoomInfo
{
    public string Name { get; protected set; }
    public bool IsOpen { get; set; }
    public bool IsVisible { get; set; }
    public int MaxPlayers { get; set; }
    public Hashtable CustomProperties { get; private set; }

    public virtual int PlayerCount
    {
        get { return 0; }
    }

    internal RoomInfo(string name)
    {
        Name = name;
        IsOpen = true;
        IsVisible = true;
        CustomProperties = new Hashtable();
    }
}

public class Room : RoomInfo
{
    internal Room(string name, RoomOptions options) : base(name)
    {
        if (options == null)
            return;
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
        MaxPlayers = options.MaxPlayers;
        if (options.CustomRoomProperties != null)
        {
            foreach (var pair in options.CustomRoomProperties)
                CustomProperties[pair.Key] = pair.Value;
        }
    }

    public override int PlayerCount
    {
        get { return PhotonNetwork.playerList.Length; }
    }

    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null)
            return;
        foreach (var pair in propertiesToSet)
            CustomProperties[pair.Key] = pair.Value;
        PhotonNetwork.SendCallback("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }
}
