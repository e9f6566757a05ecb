//-----------------------------------------------------------------------------

using UnityEngine;
using UnityEngine.UI;

//-----------------------------------------------------------------------------

public class HUDPanelBallSwitch : MonoBehaviour
{
    //-------------------------------------------------------------------------

    public Material  sourceMaterial;
    /// <summary>
    /// Offset accumulates without bound; how values beyond 1 look depends on the texture's wrap
    /// mode.
    /// </summary>
    public Vector2   offset;
    /// <summary>
    /// Offset change per second; for example, (0.5, 0) moves the offset by (1, 0) every 2 seconds.
    /// </summary>
    public Vector2   offsetSpeed;

    //-------------------------------------------------------------------------

    private void Start()
    {
        // Whatever was assigned in the Inspector is replaced here by the Image's material.
        sourceMaterial = GetComponent<Image>().material;
    }

    //-------------------------------------------------------------------------

    private void Update()
    {
        // Scaled by frame time, so the scroll speed does not depend on frame rate and stops while
        // `Time.timeScale` is 0.
        offset             += offsetSpeed * Time.deltaTime;
        sourceMaterial.mainTextureOffset = offset;
    }

    //-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
}

//-----------------------------------------------------------------------------
