using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picker of the teams of one league: one node a team; a click on a node is handed to
/// onTeamSelected, and SelectTeam marks the chosen one.
/// </summary>
public class PanelTeamSelect : MonoBehaviour
{
    public RectTransform content;
    public PanelTeamLeagueSelectTeamNode prefabTeamNode;
    public Action<PanelTeamLeagueSelectTeamNode> onTeamSelected;

    List<PanelTeamLeagueSelectTeamNode> nodes = new List<PanelTeamLeagueSelectTeamNode>();

    public void SetTeams(List<TeamDefinition> teams)
    {
        foreach (PanelTeamLeagueSelectTeamNode node in nodes)
        {
            Destroy(node.gameObject);
        }
        nodes.Clear();

        foreach (TeamDefinition team in teams)
        {
            PanelTeamLeagueSelectTeamNode node = Instantiate(prefabTeamNode.gameObject, content).GetComponent<PanelTeamLeagueSelectTeamNode>();
            node.gameObject.SetActive(true);
            // Named after the team, so the node is found by it in the hierarchy.
            node.name = team.uniqueID;
            node.panelTeamSelect = this;
            node.SetTeam(team);
            node.SetSelected(false);
            node.GetComponent<Button>().onClick.AddListener(node.OnClicked);
            nodes.Add(node);
        }
    }

    public PanelTeamLeagueSelectTeamNode GetTeamNode(TeamDefinition team)
    {
        return nodes.Find(node => node.teamDefinition == team);
    }

    public PanelTeamLeagueSelectTeamNode GetTeamNode(int index)
    {
        return nodes[index];
    }

    public PanelTeamLeagueSelectTeamNode GetFirstTeamNode()
    {
        return (nodes.Count > 0) ? nodes[0] : null;
    }

    public void SelectTeam(PanelTeamLeagueSelectTeamNode selected)
    {
        foreach (PanelTeamLeagueSelectTeamNode node in nodes)
        {
            node.SetSelected(node == selected);
        }
    }
}
