using UnityEngine;

/// <summary>
/// One player figure on the pitch.
/// </summary>
public class Stick : MonoBehaviour
{
}
