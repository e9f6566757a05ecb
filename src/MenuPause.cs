/*
 * Pause screen during a match: shows the score, team abbreviations and logos, and per-team
 * statistics from matchResults, with buttons to resume, leave the match, restart, show or hide the
 * touch controls, and swap the button layout. Opening disables the HUD pause button, and closing
 * enables it again and resumes the game. Team 1 values are read at index 1 and team 2 at index 2,
 * feeding the left and right labels. Restart and leave both reset the time scale and unhook HUD
 * callbacks and game delegates before loading a scene.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuPause : Menu
{
    private const string kGiveUp = "* GIVE UP";

    public Button buttonBack;

    public Button buttonHide;

    public Button buttonSwap;

    public Button buttonResume;

    public Text labelPause;

    public Text labelBack;

    public Text labelAbortHint;

    public TextMeshProUGUI labelTeamAbbrLeft;

    public TextMeshProUGUI labelTeamAbbrRight;

    public TextMeshProUGUI labelScore;

    public Image imageTeamLogoLeft;

    public Image imageTeamLogoRight;

    /// <summary>
    /// Each stats array holds the left team's label at element 0 and the right team's at element 1.
    /// </summary>
    public Text[] labelStatsGoals;

    public Text[] labelStatsBallPossession;

    public Text[] labelStatsShotsOnGoal;

    public Text[] labelStatsPasses;

    public Text[] labelStatsPassesCompleted;

    public Text[] labelStatsCorners;

    public Text[] labelStatsPenalties;

    public MenuPause()
    {
    }

    public override void Start()
    {
        base.Start();
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
        this.UpdateControls();
        // Stops the pause button from reopening this menu while it is open; OnMenuClosing enables
        // it again.
        Global.global.hud.buttonPause.interactable = false;
        // matchResults arrays are indexed by team number, 1 and 2, not from 0.
        this.labelScore.text = string.Concat(new object[] { string.Empty, GameEngineSingleton<GameProfile>.Instance.matchResults.score[1], " - ", GameEngineSingleton<GameProfile>.Instance.matchResults.score[2] });
        this.labelTeamAbbrLeft.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameShort;
        this.labelTeamAbbrRight.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameShort;
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1.SetTeamLogo(this.imageTeamLogoLeft.GetComponent<GameEngineSpriteResource>());
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2.SetTeamLogo(this.imageTeamLogoRight.GetComponent<GameEngineSpriteResource>());
        this.SetPosessionStatsInPercent();
        this.labelStatsGoals[0].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1];
        this.labelStatsGoals[1].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];
        this.labelStatsShotsOnGoal[0].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[1];
        this.labelStatsShotsOnGoal[1].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[2];
        this.labelStatsPasses[0].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passes[1];
        this.labelStatsPasses[1].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passes[2];
        this.labelStatsPassesCompleted[0].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[1];
        this.labelStatsPassesCompleted[1].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[2];
        this.labelStatsCorners[0].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.corners[1];
        this.labelStatsCorners[1].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.corners[2];
        this.labelStatsPenalties[0].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.penalties[1];
        this.labelStatsPenalties[1].text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.penalties[2];
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Random input for autoplay: each call has a 1 in 500 chance to disconnect, then a roll of 0
    /// to 299 where 1 leaves to the menu, 0 or 2 to 9 resumes (9 values in 300), and anything else
    /// does nothing.
    /// </summary>
    public override void UpdateAutoplay()
    {
        base.UpdateAutoplay();
        if (UnityEngine.Random.Range(0, 500) == 1)
        {
            GameEngineSingleton<NetworkManager>.Instance.Disconnect();
        }
        int roll = UnityEngine.Random.Range(0, 300);
        if (roll != 1)
        {
            if (roll < 10)
            {
                this.OnResumeClicked();
            }
        }
        else
        {
            this.OnBackToMenuClicked();
        }
    }

    public void OnBackToMenuClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
        this.CancelInvoke();
        // Counts as giving up only while endMatch is zero.
        GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp = Global.global.game.endMatch == 0;
        // The coroutine waits one frame before loading the menu scene.
        base.StartCoroutine(this.LoadMenu());
    }

    public void OnResumeClicked()
    {
        // IsActive checks whether the pause button is enabled and active, not its interactable
        // flag, which OnMenuOpen set false.
        if (!Global.global.hud.buttonPause.IsActive())
        {
            return;
        }
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
        this.CancelInvoke();
        // The game itself is resumed in OnMenuClosed, not here.
        Global.global.menuManager.PopMenu(false);
    }

    public override void OnMenuClosing()
    {
        base.OnMenuClosing();
        Global.global.hud.buttonPause.interactable = true;
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();
        Global.global.Resume();
    }

    public void OnRestartClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
        // Time.timeScale carries across scene loads, so it is reset before reloading.
        Time.timeScale = 1f;
        Global.global.hud.UnregisterCallbacks();
        Global.global.game.RemoveDelegates();
        // Restart reloads the current scene by name.
        SceneManager.LoadScene(SceneManagerHelper.ActiveSceneName);
    }

    private IEnumerator LoadMenu()
    {
        yield return null;
        Time.timeScale = 1f;
        Global.global.hud.UnregisterCallbacks();
        Global.global.game.RemoveDelegates();
        GameEngineSingleton<GameProfile>.Instance.startedLevelScene = false;
        SceneManager.LoadScene("Menu");
    }

    private void SetPosessionStatsInPercent()
    {
        int possessionLeft = GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[1];
        int possessionRight = GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[2];
        // Shares are cut down to whole percent and the shortfall goes to the larger side, or to
        // the right on a tie. With 1 and 2, 33 and 66 leave 1, giving 33 % and 67 %. With both
        // zero, the whole 100 goes to the right.
        int percentLeft = (possessionLeft == 0 ? 0 : (int)(100f / (possessionLeft + possessionRight) * possessionLeft));
        int percentRight = (possessionRight == 0 ? 0 : (int)(100f / (possessionLeft + possessionRight) * possessionRight));
        int remainder = 100 - (percentLeft + percentRight);
        if (remainder > 0)
        {
            if (percentLeft <= percentRight)
            {
                percentRight += remainder;
            }
            else
            {
                percentLeft += remainder;
            }
        }
        this.labelStatsBallPossession[0].text = string.Concat(new object[] { string.Empty, percentLeft, " %" });
        this.labelStatsBallPossession[1].text = string.Concat(new object[] { string.Empty, percentRight, " %" });
    }

    public void OnShowControlsClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // Flips the stored ShowControls flag, which defaults to whether the device has touch, and
        // saves it at once.
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("ShowControls", !GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ShowControls", GameEngineSingleton<GameEngineInput>.Instance.hasTouch));
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        this.UpdateControls();
    }

    public void UpdateControls()
    {
        bool showControls = GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("ShowControls", GameEngineSingleton<GameEngineInput>.Instance.hasTouch);
        if (showControls)
        {
            this.buttonHide.GetComponentInChildren<Text>().text = "HIDE CONTROLS";
        }
        else
        {
            this.buttonHide.GetComponentInChildren<Text>().text = "SHOW CONTROLS";
        }
        // The swap button appears only when the joypad shows buttons 2 and 3 and the controls are
        // visible.
        this.buttonSwap.gameObject.SetActive(Global.global.game.joypad.showButtons2and3 && showControls);
        Global.global.game.joypad.UpdateControls();
    }

    public void OnButtonSwapClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        Global.global.hud.SwapButtonLayout();
    }
}
