using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match options before a season starts: the difficulty, which the player steps through, and
/// the match time panel. onOptionsChanged is the menu's handler for a changed option.
/// </summary>
public class PanelOptions : MonoBehaviour
{
    public RectTransform panelMatchTime;
    public Text labelDifficulty;

    public Action onOptionsChanged;

    public void UpdateOptions()
    {
        labelDifficulty.text = "DIFFICULTY " + GameEngineSingleton<GameProfile>.Instance.GetSelectedDifficultyStringRepresentation().ToUpper();
    }

    public void OnDifficultyClicked()
    {
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
        profile.gameSettingDifficultyLevel = (profile.gameSettingDifficultyLevel + 1) % 3;
        UpdateOptions();
        onOptionsChanged();
    }
}
