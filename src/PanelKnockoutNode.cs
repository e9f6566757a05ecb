using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tie of the knockout tree: both teams' logos and names and the score; MenuSeason fills it.
/// </summary>
public class PanelKnockoutNode : MonoBehaviour
{
    public Image logoTeamLeft;
    public Text labelTeamLeft;
    public Image logoTeamRight;
    public Text labelTeamRight;
    public Text labelScore;
}
