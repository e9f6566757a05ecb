/*
 * Multiplayer end-of-match menu that offers only a return to the main menu. The button is hidden
 * on open and shown four seconds later; leaving waits a frame, resets Time.timeScale and clears
 * HUD callbacks and game delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class MenuSummaryMultiplayer : Menu
{
    // Buttons
    public Button     buttonBack;
    public Text       labelWinner;

    public override void Start()
    {
        base.Start();
    }

    // First screen on the menu
    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        buttonBack.gameObject.SetActive(false);

        // Invoke calls the method by name and counts scaled time, so the 4 s delay stretches or
        // halts with Time.timeScale.
        Invoke("ShowBackToMenuButton", 4);
    }

    public void ShowBackToMenuButton()
    {
        buttonBack.gameObject.SetActive(true);
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
    }

    public override void UpdateAutoplay()
    {
        // After the base autoplay, each call has a 5% chance (0–99 below 5) of leaving to the
        // menu.
        base.UpdateAutoplay();
 
        // Random play
        if (UnityEngine.Random.Range(0, 100) < 5)
        {
            OnBackToMenuClicked();
        }        
    }

    public void OnBackToMenuClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);

        StartCoroutine(LoadMenu());
    }

    private IEnumerator LoadMenu()
    {
        // Wait 1 frame for things to clean up
        yield return null;

        Time.timeScale      = 1f;
        Global.global.hud.UnregisterCallbacks();
        Global.global.game.RemoveDelegates();
        SceneManager.LoadScene("Menu");
    }
}
