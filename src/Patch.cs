/*
 * Exposes the patch property list and the download flags by reading them from the GameEnginePatch
 * singleton on every access, so this class keeps no state of its own.
 */
using UnityEngine.Networking;
using UnityEngine;

public class Patch : GameEngineSingleton<Patch>
{
    public Patch()
    {
    }

    public GameEnginePropertyList plist
    {
        get
        {
            return GameEnginePatch.Instance.plist;
        }
    }

    public bool isDownloading
    {
        get
        {
            return GameEnginePatch.Instance.isDownloading;
        }
    }

    public bool hasDownloaded
    {
        get
        {
            return GameEnginePatch.Instance.hasDownloaded;
        }
    }
}
