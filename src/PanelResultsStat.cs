using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the match statistics: the left team's figure and the right team's.
/// </summary>
public class PanelResultsStat : MonoBehaviour
{
    public Text labelLeft;
    public Text labelRight;
}
