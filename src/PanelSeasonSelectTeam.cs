using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team picker: one node a team in a snap scroll view; a tapped node goes to onTeamSelected.
/// </summary>
public class PanelSeasonSelectTeam : MonoBehaviour
{
    public GameEngineSnapScrollView scrollView;
    public PanelSeasonSelectTeamNode prefabNode;

    public Action<PanelSeasonSelectTeamNode> onTeamSelected;

    List<PanelSeasonSelectTeamNode> nodes = new List<PanelSeasonSelectTeamNode>();

    public void SetTeams(List<TeamDefinition> teamDefinitions)
    {
        // Old nodes are dropped, so each opening lists the current division's teams only.
        GameEngineMisc.DestroyChildGameObjects(scrollView.content, true, true, true);
        nodes.Clear();

        foreach (TeamDefinition teamDefinition in teamDefinitions)
        {
            PanelSeasonSelectTeamNode node = Instantiate(prefabNode.gameObject).GetComponent<PanelSeasonSelectTeamNode>();
            node.transform.SetParent(scrollView.content, false);
            node.SetTeam(this, teamDefinition);
            nodes.Add(node);
        }
        scrollView.RebuildContent();
    }

    public PanelSeasonSelectTeamNode GetTeamNode(TeamDefinition teamDefinition)
    {
        return nodes.Find(node => node.teamDefinition == teamDefinition);
    }

    public PanelSeasonSelectTeamNode GetFirstTeamNode()
    {
        return (nodes.Count > 0) ? nodes[0] : null;
    }
}
