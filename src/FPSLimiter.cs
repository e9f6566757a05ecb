/*
 * Removes itself at startup unless the game profile reports a debug build.
 */
using UnityEngine;

public class FPSLimiter : MonoBehaviour
{
    public string machineName;
    public int desiredFPS;
    public bool physicsAutoSimOff;

    void Start()
    {
        if (!GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
        {
            Destroy(this);
            return;
        }
    }

    void Update()
    {

    }
}
