using UnityEngine;

/// <summary>
/// The hint that the top player cards of the match result can be swiped.
/// </summary>
public class PanelTeachSwipe : MonoBehaviour
{
}
