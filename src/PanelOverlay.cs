using UnityEngine;

/// <summary>
/// The HUD's overlay panel.
/// </summary>
public class PanelOverlay : MonoBehaviour
{
}
