using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The division's name and description at the top of the season menus.
/// </summary>
public class PanelSeasonInfo : MonoBehaviour
{
    public Text labelName;
    public Text labelInfo;

    public void SetDivision(DivisionDefinition divisionDefinition)
    {
        labelName.text = divisionDefinition.seasonName.ToUpper();
        labelInfo.text = divisionDefinition.seasonInfo;
    }
}
