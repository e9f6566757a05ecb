using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the round table: logo, rank and name, games, wins, draws, losses and points, the rank
/// arrow and the highlight of the player's team and its next opponent; MenuSeason fills it.
/// </summary>
public class PanelRoundTableEntry : MonoBehaviour
{
    public Image imageLogo;
    public Image imageRank;
    public Text labelTeam;
    public Text labelGames;
    public Text labelWin;
    public Text labelLoss;
    public Text labelDraw;
    public Text labelPoints;
    public RectTransform panelHighlight;
}
