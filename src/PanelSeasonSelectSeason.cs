using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The division picker: one node a division in a snap scroll view; a tapped node goes to
/// onDivisionSelected.
/// </summary>
public class PanelSeasonSelectSeason : MonoBehaviour
{
    public GameEngineSnapScrollView scrollView;
    public PanelSeasonSelectSeasonNode prefabNode;

    public Action<PanelSeasonSelectSeasonNode> onDivisionSelected;

    List<PanelSeasonSelectSeasonNode> nodes = new List<PanelSeasonSelectSeasonNode>();

    public void SetDivisions(List<DivisionDefinition> divisionDefinitions)
    {
        // Old nodes are dropped, so each opening lists the current mode's divisions only.
        GameEngineMisc.DestroyChildGameObjects(scrollView.content, true, true, true);
        nodes.Clear();

        foreach (DivisionDefinition divisionDefinition in divisionDefinitions)
        {
            PanelSeasonSelectSeasonNode node = Instantiate(prefabNode.gameObject).GetComponent<PanelSeasonSelectSeasonNode>();
            node.transform.SetParent(scrollView.content, false);
            node.SetDivision(this, divisionDefinition);
            nodes.Add(node);
        }
        scrollView.RebuildContent();
    }

    public PanelSeasonSelectSeasonNode GetDivisionNode(DivisionDefinition divisionDefinition)
    {
        return nodes.Find(node => node.divisionDefinition == divisionDefinition);
    }

    public PanelSeasonSelectSeasonNode GetFirstDivisionNode()
    {
        return (nodes.Count > 0) ? nodes[0] : null;
    }
}
