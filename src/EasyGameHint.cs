using UnityEngine;

/// <summary>
/// The HUD's hint panel.
/// </summary>
public class EasyGameHint : MonoBehaviour
{
}
