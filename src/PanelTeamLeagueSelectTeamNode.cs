using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A team in the team picker (a click selects it), and the team cards of the prepare-match menu.
/// </summary>
public class PanelTeamLeagueSelectTeamNode : MonoBehaviour
{
    public Text labelName;
    public RectTransform panelSelected;
    [HideInInspector]
    public TeamDefinition teamDefinition;
    [HideInInspector]
    public PanelTeamSelect panelTeamSelect;

    public void SetTeam(TeamDefinition team)
    {
        teamDefinition = team;
        labelName.text = team.nameTeam.ToUpper();
    }

    public void SetSelected(bool selected)
    {
        panelSelected.gameObject.SetActive(selected);
    }

    public void OnClicked()
    {
        // The picker marks the team itself; the menu is told after.
        panelTeamSelect.SelectTeam(this);
        if (panelTeamSelect.onTeamSelected != null)
        {
            panelTeamSelect.onTeamSelected(this);
        }
    }
}
