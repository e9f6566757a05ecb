/*
 * End-of-match menu with restart and back-to-menu actions. Both actions unregister HUD callbacks
 * and game delegates before loading a scene; the back path also waits one frame and resets
 * Time.timeScale first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class MenuSummary : Menu
{
    // Buttons
    public Button     buttonRestart;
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
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
    }

    /// <summary>
    /// Range(0, 100) yields 0–99, so each roll is 5%; the second roll runs only when the first
    /// fails, so about 9.75% of calls act (0.05 + 0.95 × 0.05).
    /// </summary>
    public override void UpdateAutoplay()
    {
        base.UpdateAutoplay();
 
        // Random play
        if (UnityEngine.Random.Range(0, 100) < 5)
        {
            OnBackToMenuClicked();
        }
        else if (UnityEngine.Random.Range(0, 100) < 5)
        {
            OnRestartClicked();
        }        
    }

    public void OnRestartClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);

        Global.global.hud.UnregisterCallbacks();
        Global.global.game.RemoveDelegates();
        // Reloads the current scene by the name SceneManagerHelper reports.
        SceneManager.LoadScene(SceneManagerHelper.ActiveSceneName);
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

        // Time.timeScale is global and survives scene loads, so it is set back to 1 before the
        // menu scene loads.
        Time.timeScale = 1f;
        Global.global.hud.UnregisterCallbacks();
        Global.global.game.RemoveDelegates();
        SceneManager.LoadScene("Menu");
    }
}
