/*
 * Drives an options menu that shows and changes sound muting and graphics quality through shared
 * engine singletons. Opening the menu and each change handler call UpdateOptions, which repaints
 * the buttons from the singletons' current state, so the highlights follow the engine rather than
 * the button last pressed. Each handler plays a click sound first, then sets quality, toggles mute
 * and background music, restores purchases or switches to a game-mode menu through the menu
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOptions : Menu
{
    public Image imageQualityLow;
    public Image imageQualityMedium;
    public Image imageQualityHigh;

    public Image imageSoundOn;
    public Image imageSoundOff;

    /// <summary>
    /// Every button gets the inactive tint at the start of UpdateOptions, and the active tint then
    /// marks only the current setting.
    /// </summary>
    public Color colorInactiveSettingsButton;
    public Color colorActiveSettingsButton;

    public Transform panelRestorePurchases;

    public Dialog prefabDialog;


    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Refreshing on each open shows settings that were changed elsewhere while the menu was
    /// closed.
    /// </summary>
    public override void OnMenuOpen() {
        base.OnMenuOpen ();
        UpdateOptions();

        if (GameEngineSingleton<GameEngineInAppPurchase>.Instance.ShouldShowInApps() &&
            !GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.getBool("Pricing/RemoveAdsInAppDisabled", false))
        {
            panelRestorePurchases.gameObject.SetActive(true);
        }
        else
        {
            panelRestorePurchases.gameObject.SetActive(false);
        }
        panelRestorePurchases.gameObject.SetActive(false);
    }

    public override void OnMenuClosed()
	{
		base.OnMenuClosed();
	}

    public Menu menuGameMode;

    public void UpdateOptions()
    {
        // Resetting all five first means exactly one sound button is highlighted, and at most one
        // quality button: a level other than Low, Medium or High leaves all three inactive.
        imageQualityLow.color = colorInactiveSettingsButton;
        imageQualityMedium.color = colorInactiveSettingsButton;
        imageQualityHigh.color = colorInactiveSettingsButton;

        imageSoundOn.color = colorInactiveSettingsButton;
        imageSoundOff.color = colorInactiveSettingsButton;

        if (GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio == true)
        {
        imageSoundOff.color = colorActiveSettingsButton;

        }
        else
        {
        imageSoundOn.color = colorActiveSettingsButton;
        }

        // Quality
        if (GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.Low)
        {
            imageQualityLow.color = colorActiveSettingsButton;
        }
        else if (GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.Medium)
        {
            imageQualityMedium.color = colorActiveSettingsButton;
        }
        else if (GameEngineSingleton<GameEngineQuality>.Instance.GetQualityLevelEnum() == GameEngineQuality.QualityLevel.High)
        {
            imageQualityHigh.color = colorActiveSettingsButton;
        }


    }

    /// <summary>
    /// The index goes to the quality singleton unchanged, and the highlight then reflects whatever
    /// level that singleton reports back.
    /// </summary>
    public void OnQualityChanged(int quality)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameEngineQuality>.Instance.SetQualityLevel(quality);
        UpdateOptions();
    }

    public void OnAudioChanged(bool muted)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio = muted;
        UpdateOptions();
        // Music follows the flag as read back from the audio singleton after it was set.
        if (GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio)
        {
            GameEngineSingleton<GameEngineAudio>.Instance.StopBackgroundMusic();
        }
        else
        {
            GameEngineSingleton<GameEngineAudio>.Instance.PlayBackgroundMusic();
        }
    }

    public void OnRestorePurchases()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameEngineInAppPurchase>.Instance.RestorePurchases();
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // Goes to this menu's own assigned game-mode menu, while OnHomeClicked uses the menu
        // manager's.
        menuManager.ShowMenu(menuGameMode, null, null, null, null);
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuManager.menuGameMode, null, null, null, null);
    }

    public void ResetGameProgress()
    {
            GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

    }

}
