/*
 * Creates one node per division in the snap scroll view and keeps them in a list, so a rebuild can
 * destroy them, the lookups can find a division's node and SelectLeague can mark one. Each node
 * gets this panel through SetLeague, and its button calls the node's own OnClicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picker of the leagues: one node a division in the scroll view; a click on a node is handed to
/// onLeagueSelected, and SelectLeague marks the chosen one.
/// </summary>
public class PanelLeagueSelect : MonoBehaviour
{
    public GameEngineSnapScrollView scrollView;
    public PanelTeamLeagueSelectLeagueNode prefabLeagueNode;
    public Action<PanelTeamLeagueSelectLeagueNode> onLeagueSelected;

    /// <summary>
    /// Holds only the nodes SetLeagues made, so a rebuild destroys those and leaves other children
    /// of the content alone.
    /// </summary>
    List<PanelTeamLeagueSelectLeagueNode> nodes = new List<PanelTeamLeagueSelectLeagueNode>();

    public void SetLeagues(List<DivisionDefinition> divisions)
    {
        foreach (PanelTeamLeagueSelectLeagueNode node in nodes)
        {
            Destroy(node.gameObject);
        }
        nodes.Clear();

        foreach (DivisionDefinition division in divisions)
        {
            PanelTeamLeagueSelectLeagueNode node = Instantiate(prefabLeagueNode.gameObject, scrollView.content).GetComponent<PanelTeamLeagueSelectLeagueNode>();
            node.gameObject.SetActive(true);
            node.SetLeague(division, this);
            node.GetComponent<Button>().onClick.AddListener(node.OnClicked);
            nodes.Add(node);
        }
    }

    public PanelTeamLeagueSelectLeagueNode GetLeagueNode(DivisionDefinition division)
    {
        // Matches divisions by reference and returns null when no node shows the division.
        return nodes.Find(node => node.divisionDefinition == division);
    }

    public PanelTeamLeagueSelectLeagueNode GetFirstLeagueNode()
    {
        // Returns null for an empty list instead of throwing.
        return (nodes.Count > 0) ? nodes[0] : null;
    }

    public void SelectLeague(PanelTeamLeagueSelectLeagueNode selected)
    {
        foreach (PanelTeamLeagueSelectLeagueNode node in nodes)
        {
            // Unmarks every other node, so passing null clears all marks.
            node.SetSelected(node == selected);
        }
    }
}
