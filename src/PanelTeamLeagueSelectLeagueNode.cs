using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A league in the league picker; a click selects it.
/// </summary>
public class PanelTeamLeagueSelectLeagueNode : MonoBehaviour
{
    public Text labelName;
    public RectTransform panelSelected;
    [HideInInspector]
    public DivisionDefinition divisionDefinition;
    [HideInInspector]
    public PanelLeagueSelect panelLeagueSelect;

    public void SetLeague(DivisionDefinition division, PanelLeagueSelect owner)
    {
        divisionDefinition = division;
        panelLeagueSelect = owner;
        // Named after the division, so the node is found by it in the hierarchy.
        name = division.itemID;
        labelName.text = division.seasonName;
        SetSelected(false);
    }

    public void SetSelected(bool selected)
    {
        panelSelected.gameObject.SetActive(selected);
    }

    public void OnClicked()
    {
        if (panelLeagueSelect.onLeagueSelected != null)
        {
            panelLeagueSelect.onLeagueSelected(this);
        }
    }
}
