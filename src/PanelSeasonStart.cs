using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A division that has no running season: its description, or how many videos still unlock it.
/// </summary>
public class PanelSeasonStart : MonoBehaviour
{
    public Text labelName;
    public Text labelInfo;
    public Button buttonVideo;

    public DivisionDefinition divisionDefinition;

    public void SetDivisionDefinition(DivisionDefinition divisionDefinition_)
    {
        divisionDefinition = divisionDefinition_;
        UpdatePanel();
    }

    public void UpdatePanel()
    {
        SeasonManager seasonManager = GameEngineSingleton<SeasonManager>.Instance;
        labelName.text = divisionDefinition.seasonName.ToUpper();
        bool locked = seasonManager.isSeasonLocked(divisionDefinition);
        labelInfo.text = locked ? seasonManager.getUnlockString(divisionDefinition) : divisionDefinition.seasonInfo;
        buttonVideo.gameObject.SetActive(locked);
    }
}
