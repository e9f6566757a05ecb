using UnityEngine;

/// <summary>
/// The speech bubble of a player card (PlayerInfo).
/// </summary>
public class SpeechBubble : MonoBehaviour
{
}
