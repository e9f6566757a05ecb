// Stand-in for Photon PUN classic's view side: Photon.MonoBehaviour, PhotonView (RPCs), IPunObservable,
// PhotonStream and PhotonMessageInfo. The local player owns every view. An RPC whose targets include the local
// player runs on the view's GameObject (at once, or next frame when it goes via the server); no other player
// exists to receive the rest, and no view is serialized since nobody observes it.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public class PhotonStream
{
    readonly Queue<object> data = new Queue<object>();

    public bool isWriting { get; private set; }

    public bool isReading
    {
        get { return !isWriting; }
    }

    public int Count
    {
        get { return data.Count; }
    }

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        if (incomingData != null)
        {
            foreach (object item in incomingData)
                data.Enqueue(item);
        }
    }

    public void SendNext(object obj)
    {
        data.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        return data.Dequeue();
    }
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        sender = player;
        this.timestamp = timestamp;
        photonView = view;
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    public List<Component> ObservedComponents = new List<Component>();

    public PhotonPlayer owner
    {
        get { return PhotonNetwork.player; }
    }

    public bool isMine
    {
        get { return true; }
    }

    public static PhotonView Get(Component component)
    {
        return component.GetComponent<PhotonView>();
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("PhotonView: RPC " + methodName + " can only be sent in rooms.");
            return;
        }

        switch (target)
        {
            case PhotonTargets.All:
            case PhotonTargets.AllBuffered:
            case PhotonTargets.MasterClient:
                Execute(methodName, parameters);
                break;
            case PhotonTargets.AllViaServer:
            case PhotonTargets.AllBufferedViaServer:
                EngineHost.Post(() => Execute(methodName, parameters));
                break;
        }
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (PhotonNetwork.inRoom && targetPlayer != null && targetPlayer.IsLocal)
            Execute(methodName, parameters);
    }

    // Calls the [PunRPC] method of that name on every script of this GameObject, adding the PhotonMessageInfo
    // when the method takes it as its last parameter.
    void Execute(string methodName, object[] parameters)
    {
        if (this == null)
            return;
        parameters = parameters ?? new object[0];
        PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.player, Time.realtimeSinceStartup, this);
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            foreach (MethodInfo method in behaviour.GetType().GetMethods(flags))
            {
                if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true))
                    continue;
                ParameterInfo[] formal = method.GetParameters();
                if (formal.Length == parameters.Length)
                {
                    method.Invoke(behaviour, parameters);
                }
                else if (formal.Length == parameters.Length + 1 && formal[formal.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                {
                    object[] withInfo = new object[formal.Length];
                    parameters.CopyTo(withInfo, 0);
                    withInfo[parameters.Length] = info;
                    method.Invoke(behaviour, withInfo);
                }
            }
        }
    }
}
