using UnityEngine;

/// <summary>
/// Game mode selection. The MenuButton children open the mode menus; each opening refreshes them
/// (offline locks, promotion badges, texts) and each closing tells them.
/// </summary>
public class MenuGameMode : Menu
{
    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        UpdateButtons();
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();

        foreach (MenuButton button in GetComponentsInChildren<MenuButton>(true))
        {
            button.OnClose();
        }
    }

    public void UpdateButtons()
    {
        // Hidden buttons are included, since a locked button hides itself and shows again here.
        foreach (MenuButton button in GetComponentsInChildren<MenuButton>(true))
        {
            button.OnUpdate();
        }
    }

    /// <summary>
    /// Picks one enabled button at random, weighted by autoPlayWeight, and presses it.
    /// </summary>
    public override void UpdateAutoplay()
    {
        base.UpdateAutoplay();

        MenuButton[] buttons = GetComponentsInChildren<MenuButton>();
        int totalWeight = 0;
        foreach (MenuButton button in buttons)
        {
            if (button.isEnabled)
            {
                totalWeight += button.autoPlayWeight;
            }
        }
        if (totalWeight <= 0)
        {
            return;
        }

        int roll = Random.Range(0, totalWeight);
        foreach (MenuButton button in buttons)
        {
            if (!button.isEnabled)
            {
                continue;
            }
            roll -= button.autoPlayWeight;
            if (roll < 0)
            {
                button.TryAutoplay();
                return;
            }
        }
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.BackMenu();
    }
}
