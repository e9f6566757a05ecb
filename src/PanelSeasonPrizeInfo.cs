using UnityEngine;

/// <summary>
/// The prize panel of the team selection; the menu only holds it.
/// </summary>
public class PanelSeasonPrizeInfo : MonoBehaviour
{
}
