/*
 * Binds one team to a picker node: SetTeam keeps the picker and team, names the object after the
 * team, fills the label and logo, and OnClicked hands the node to onTeamSelected.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One team in the team picker; tapping it tells the picker.
/// </summary>
public class PanelSeasonSelectTeamNode : MonoBehaviour
{
    public Text labelName;
    public Image imageLogo;

    [HideInInspector]
    public TeamDefinition teamDefinition;
    [HideInInspector]
    public PanelSeasonSelectTeam panel;

    public void SetTeam(PanelSeasonSelectTeam panel_, TeamDefinition teamDefinition_)
    {
        panel = panel_;
        teamDefinition = teamDefinition_;
        name = teamDefinition.uniqueID;
        labelName.text = teamDefinition.nameTeam.ToUpper();
        // The logo goes through the GameEngineSpriteResource on the logo image, not through the
        // Image itself.
        teamDefinition.SetTeamLogo(imageLogo.GetComponent<GameEngineSpriteResource>());
    }

    public void OnClicked()
    {
        panel.onTeamSelected(this);
    }
}
