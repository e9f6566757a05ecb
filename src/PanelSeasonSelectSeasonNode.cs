/*
 * Binds one division to a picker node: SetDivision keeps the picker and division and fills the
 * label, and OnClicked hands the node back to the picker's onDivisionSelected.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One division in the division picker; tapping it tells the picker.
/// </summary>
public class PanelSeasonSelectSeasonNode : MonoBehaviour
{
    public Text labelName;

    [HideInInspector]
    public DivisionDefinition divisionDefinition;
    [HideInInspector]
    public PanelSeasonSelectSeason panel;

    public void SetDivision(PanelSeasonSelectSeason panel_, DivisionDefinition divisionDefinition_)
    {
        panel = panel_;
        divisionDefinition = divisionDefinition_;
        name = divisionDefinition.seasonID;
        labelName.text = divisionDefinition.seasonName.ToUpper();
    }

    public void OnClicked()
    {
        // Needs SetDivision to have run first, since that sets panel.
        panel.onDivisionSelected(this);
    }
}
