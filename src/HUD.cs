//-----------------------------------------------------------------------------

using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//-----------------------------------------------------------------------------

public class HUD : MonoBehaviour
{
    //-------------------------------------------------------------------------
    // Private Variables

    Global              global;

    /// <summary>
    /// -1 differs from any non-negative score sum, so the first `Update` always writes the score
    /// label.
    /// </summary>
    int                 lastScoreUpdated = -1;
    /// <summary>
    /// Same sentinel for minutes, which range 0–59, so the first `Update` always writes the time
    /// label.
    /// </summary>
    int                 lastTimeUpdated = -1;

    /// <summary>
    /// Half-transparent white given to the three action buttons while the pause menu is open.
    /// </summary>
    Color               transparentColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);

    /// <summary>
    /// Time templates rewritten in place by character index; their fixed lengths make each index a
    /// digit slot. The "v" variants carry a " +N" suffix for added time.
    /// </summary>
    StringBuilder       time0  = new StringBuilder("0:00");
    StringBuilder       time1  = new StringBuilder("00:00");
    StringBuilder       time2  = new StringBuilder("000:00");
    StringBuilder       time1v = new StringBuilder("00:00 +0");
    StringBuilder       time2v = new StringBuilder("000:00 +0");

    //-------------------------------------------------------------------------

    public GameObject   panelTopBar;
    public GameObject   zendatorTV;

    public Button       buttonPause;
    public Button       buttonRecord;

    public MenuPause    menuPause;
    public MenuRecord   menuRecord;
    public Dialog       prefabDialog;

    /// <summary>
    /// Only `UpdateGameControlBlocking` sets this, and it only ever sets it to true.
    /// </summary>
    public bool         isGameControlAllowed = false;

    //-------------------------------------------------------------------------

    public Image           LogoLeft;
    public Image           LogoRight;
    public TextMeshProUGUI labelTeamLeft;
    public TextMeshProUGUI labelTeamRight;
    public TextMeshProUGUI labelMatchInfo;
    public TextMeshProUGUI labelScore;
    public TextMeshProUGUI labelTime;

    //-------------------------------------------------------------------------

    public PanelOverlay    panelOverlay;

    //-------------------------------------------------------------------------

    public Transform  hudPenalties;
    public Image[]    hudPenaltiesResult1;
    public Image[]    hudPenaltiesResult2;
    public Sprite     resultGoal;
    public Sprite     resultMiss;

    //-------------------------------------------------------------------------


    Vector3           playerSprintBarOrgScaleLeft;
    Vector3           playerSprintBarOrgScaleRight;

    public Image           playerSprintBarLeft;
    public Image           playerSprintBarRight;
    public TextMeshProUGUI labelPlayerLeft;
    public TextMeshProUGUI labelPlayerRight;

    //-------------------------------------------------------------------------

    Vector3 buttonBottomLeftPosition;
    Vector3 buttonBottomRightPosition;

    public Sprite buttonDefend;
    public Sprite buttonPass;
    public Sprite buttonShoot;
    public Sprite buttonSlide;
    public Sprite buttonSkip;

    public Image button1;
    public Image button2;
    public Image button3;

    // 0 -> right down, 1 -> left down

    int buttonLayout = 0;

    //-------------------------------------------------------------------------

    public EasyGameHint panelEasyGameHint;

    public GameObject   panelTurnPlay;
    public GameObject   panelTurnWait;

    public GameEngineSpriteResource spriteResourceTeamFlagLeft;
    public GameEngineSpriteResource spriteResourceTeamFlagRight;

    //-------------------------------------------------------------------------

    void Awake()
    {
        // Caches the shared instance for the pause, menu and dialog calls below.
        global = Global.global;

        // Removal in `UnregisterCallbacks` works with a fresh delegate, because delegates compare
        // equal by target and method.
        GameEngineSingleton<Items>.Instance.onItemUnlockedByReward +=
        new System.Action<GameEngineItemDefinition>(OnRewardItemUnlocked);

        // Counts a played game toward rewards for every mode except the tutorial.
        if (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode != GameMode.Tutorial) {
            GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.GamesPlayed, null);
        }

        panelTurnPlay.gameObject.SetActive(false);
        panelTurnWait.gameObject.SetActive(false);
    }

    //-------------------------------------------------------------------------

    void Start()
    {
        GameEngineSingleton<GameEngine>.Initialize();

        zendatorTV.SetActive(false);

        playerSprintBarOrgScaleLeft = playerSprintBarLeft .GetComponent<RectTransform>().localScale;
        playerSprintBarOrgScaleRight= playerSprintBarRight.GetComponent<RectTransform>().localScale;

        // `button3` starts bottom-left and `button1` bottom-right; `UpdateButtons` swaps them
        // according to `buttonLayout`.
        buttonBottomLeftPosition  = button3.transform.localPosition;
        buttonBottomRightPosition = button1.transform.localPosition;

        // Restores the layout saved by `SwapButtonLayout`, defaulting to 0.
        buttonLayout = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("ButtonLayout", 0);
    }

    //-------------------------------------------------------------------------

    public void InitInfo()
    {
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1.SetTeamLogo(LogoLeft. GetComponent<GameEngineSpriteResource>());
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2.SetTeamLogo(LogoRight.GetComponent<GameEngineSpriteResource>());

        string nameTeamLeft  = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameShort;
        string nameTeamRight = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameShort;

        labelTeamLeft. text = nameTeamLeft;
        labelTeamRight.text = nameTeamRight;

        labelMatchInfo.text = GameEngineSingleton<GameProfile>.Instance.GetSelectedDifficultyStringRepresentation().ToUpper();

        labelScore.text = "0 : 0"; 
        labelTime. text = "0:00";
    
        // A tutorial match shows "TRAINING" in place of the difficulty text.
        if (Global.global.game.isTutor) {
            labelMatchInfo.text = "TRAINING";
        }

        // In online games the label stays blank, because `UpdateTimeDisplay` returns early there.
        if (Global.global.game.isOnline) {
            labelTime.text = " ";
        }
    }

    //-------------------------------------------------------------------------

    public void UnregisterCallbacks()
    {
        GameEngineSingleton<Items>.Instance.onItemUnlockedByReward -= 
        new System.Action<GameEngineItemDefinition>(OnRewardItemUnlocked);
    }

    //-------------------------------------------------------------------------

    public void Update()
    {
        UpdateScoreDisplay();
        UpdateTimeDisplay();
        UpdateButtons();

        // Blocks joypad input every frame the pause menu is open and frees it again once the menu
        // closes.
        Global.global.game.joypad.ignoreInput = menuPause.IsOpen;
    }

    //-------------------------------------------------------------------------

    void UpdateScoreDisplay()
    {
        var profile = GameEngineSingleton<GameProfile>.Instance;

        // Change detection runs on the sum of both scores, which moves whenever either team scores
        // a goal.
        int score = profile.matchResults.score[(int)Game.Team.Team1] + 
                    profile.matchResults.score[(int)Game.Team.Team2];

        if (score != lastScoreUpdated) {
            labelScore.text = profile.matchResults.score[(int)Game.Team.Team1].ToString() + " - " +
                              profile.matchResults.score[(int)Game.Team.Team2].ToString();
            lastScoreUpdated = score;
        }
    }

    //-------------------------------------------------------------------------

    void UpdateTimeDisplay()
    {
        Game game = Global.global.game;
        if (game.isOnline) {
            return;
        }

        // Example: `time` 3725 gives 1 hour and 2 minutes, shown as "1:02".
        int hours = (int)game.time / 3600;
        int mins  = (int)game.time % 3600 / 60;

        // Labels are rebuilt only when the minute value changes, so most frames allocate no
        // string.
        if (mins != lastTimeUpdated) {
            // text display
            bool showTimeAdded = (game.timeAdd > 0);
            // Splits minutes into tens and units; for example, 47 gives `m1` = 4 and `m0` = 7.
            int m1 = (int)((mins) / 10.0f);
            int m0 =   (mins) % 10;

            // Below 10 hours the "H:MM" template is used; it has no suffix, so added time is not
            // shown here.
            if (hours < 10) {
                time0[0] = (char)('0' + hours);
                time0[2] = (char)('0' + m1);
                time0[3] = (char)('0' + m0);
                labelTime.text = time0.ToString();
            } else if (hours < 100) {
                // Example: 12 hours 5 minutes gives "12:05", or "12:05 +3" when `timeAdd` is 3.
                StringBuilder time = showTimeAdded ? time1v : time1;
                int h1 = (int)((hours) / 10.0f);
                int h0 =   (hours) % 10;
                time[0] = (char)('0' + h1);
                time[1] = (char)('0' + h0);
                time[3] = (char)('0' + m1);
                time[4] = (char)('0' + m0);
                if (showTimeAdded) {
                    // Index 7 is the character after "+". Only one character is written, so only
                    // `timeAdd` values 0–9 come out as a digit.
                    time[7] = (char)('0' + game.timeAdd);
                }
                labelTime.text = time.ToString();
            } else {
                StringBuilder time = showTimeAdded ? time2v : time2;
                // Example: 123 hours gives `hh` = 1, `h1` = 2 and `h0` = 3, written as "123:MM".
                int hh = (int)((hours) / 100.0f);
                int h1 = (int)((hours) / 10.0f) % 10;
                int h0 =   (hours) % 10;
                time[0] = (char)('0' + hh);
                time[1] = (char)('0' + h1);
                time[2] = (char)('0' + h0);
                time[4] = (char)('0' + m1);
                time[5] = (char)('0' + m0);
                if (showTimeAdded) {
                    time[8] = (char)('0' + game.timeAdd);
                }
                labelTime.text = time.ToString();
            }

            lastTimeUpdated = mins;
        }
    }

    //-------------------------------------------------------------------------

    void UpdateButtons()
    {
        // In demo mode the button look is left as it is.
        if (GameEngineSingleton<GameProfile>.Instance.demo) return;

        if (menuPause.IsOpen) {
            button1.color = transparentColor;
            button2.color = transparentColor;
            button3.color = transparentColor;
        } else {
            button1.color = Color.white;
            button2.color = Color.white;
            button3.color = Color.white;
        }

        var game = Global.global.game;
        // With only one button shown, `button1` becomes the skip button in the bottom-right slot,
        // whatever the layout.
        if (!game.joypad.showButtons2and3) {
            button1.sprite = buttonSkip;
            button1.transform.localPosition = buttonBottomRightPosition;
            return;
        }

        // Layout 0 puts `button1` bottom-right and `button3` bottom-left; layout 1 mirrors them.
        button1.transform.localPosition = (buttonLayout == 0) ? buttonBottomRightPosition : buttonBottomLeftPosition;
        button3.transform.localPosition = (buttonLayout == 0) ? buttonBottomLeftPosition  : buttonBottomRightPosition;

        // When no stick has the ball, the sprites and tutorial mode keep their last state.
        var stick = Global.global.game.HasBall();
        if (stick != null) {
            // When Team1 has the ball, the buttons show pass and shoot; otherwise they show defend
            // and slide. Tutorial mode follows the same split, and this runs every frame.
            if (stick.team == Game.Team.Team1) {
                game.tutorial.SetMode(true);
                button1.sprite = buttonPass;
                button2.sprite = buttonShoot;
            } else {
                game.tutorial.SetMode(false);
                button1.sprite = buttonDefend;
                button2.sprite = buttonSlide;
            }
        }
    }

    //-------------------------------------------------------------------------

    public void SetVisibilityForTutorial()
    {
    }

    //-------------------------------------------------------------------------

    public void OnRewardItemUnlocked(GameEngineItemDefinition rewardItem)
    {
    }

    //-------------------------------------------------------------------------

    public void ShowPauseButton(bool show)
    {
        buttonPause.gameObject.SetActive(show);
    }

    /// <summary>
    /// The menu is set up before the guard, so its buttons and label match the match state even if
    /// it is already open.
    /// </summary>
    public void OnPauseClicked()
    {
        Game game = Global.global.game;
			
        // Resume, hide and swap are offered only while `endMatch` is 0.
        menuPause.buttonResume.gameObject.SetActive(game.endMatch == 0);
        menuPause.buttonHide.gameObject.SetActive(game.endMatch == 0);
        menuPause.buttonSwap.gameObject.SetActive(game.endMatch == 0);

        // "GIVE UP" appears only during a running match that is not a tutorial; otherwise the
        // label reads "MENU".
        menuPause.labelBack.text = (game.endMatch == 0 && !game.isTutor) ? "GIVE UP" : "MENU";

        // Prevents a second pause, which would push the menu twice.
        if (global.isPaused || menuPause.IsOpen) return;

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        // Time is frozen before the menu is pushed.
        global.Pause();

        global.menuManager.PushMenu(menuPause);
    }

    /// <summary>
    /// Sets up the pause menu the same way as `OnPauseClicked`, but plays no click and does not
    /// call `Pause`. It also hides the top bar and penalty panel.
    /// </summary>
    public void ShowStatsAfterGame ()
    {
        Game game = Global.global.game;

        menuPause.buttonResume.gameObject.SetActive(game.endMatch == 0);
        menuPause.buttonHide.gameObject.SetActive(game.endMatch == 0);
        menuPause.buttonSwap.gameObject.SetActive(game.endMatch == 0);

        menuPause.labelBack.text = (game.endMatch == 0 && !game.isTutor) ? "GIVE UP" : "MENU";

        if (global.isPaused || menuPause.IsOpen) return;

        global.menuManager.PushMenu(menuPause);
        panelTopBar.SetActive(false);

        ShowPenaltyScore (false);
    }

    public void ShowPanelTopBar (bool show)
    {
        panelTopBar.SetActive(show);
    }

    /// <summary>
    /// Toggles the record menu. The button is ignored while the pause menu is current.
    /// </summary>
    public void OnRecordClicked()
    {
        if (global.menuManager.CurrentMenu == menuPause) {
            return;
        }

        if (global.menuManager.CurrentMenu == menuRecord) {

            // Playback stops before the menu is cleared, and the engine location returns to
            // "Game".
            menuRecord.OnPlayback(false);
            global.menuManager.ShowMenu((GameEngineMenu)null);

            GameEngineSingleton<GameEngine>.Instance.location = "Game";

        } else {
            ShowRecordMenu();
        }
    }

    //-------------------------------------------------------------------------

    public void ShowRecordMenu()
    {
        // Returns early when already open, so playback is not restarted.
        if (menuRecord.IsOpen) return;

        menuRecord.OnPlayback(true);
        menuRecord.controls.SetActive(true);

        global.menuManager.ShowMenu(menuRecord);
    }

    //-------------------------------------------------------------------------

    public void StartRecordMenuWithoutControls()
    {
        // Order matters: `ShowRecordMenu` turns the controls on, so they are hidden afterwards.
        // This also hides them when the menu was already open.
        ShowRecordMenu();
        menuRecord.controls.SetActive(false);
    }

    //-------------------------------------------------------------------------

    public void OnRestartClicked()
    {
        global.Restart();
    }

    //-------------------------------------------------------------------------

    public void UpdateGameControlBlocking()
    {
        isGameControlAllowed = true;

        var input = GameEngineSingleton<GameEngineInput>.Instance;

        // Switches the "Default" input category on.
        input.SetCategoryActive("Default", true, -1);
    }

    //-------------------------------------------------------------------------

    public void HidePlayerInfo(bool left, bool right)
    {
        if (left) {
            playerSprintBarLeft.gameObject.SetActive(false);
            labelPlayerLeft.text = string.Empty;
        }
        if (right) {
            playerSprintBarRight.gameObject.SetActive(false);
            labelPlayerRight.text = string.Empty;
        }
    }

    //-------------------------------------------------------------------------

    public void ShowPlayerInfo(Stick stickLeft, Stick stickRight)
    {
        if (stickLeft != null) {
            playerSprintBarLeft.gameObject.SetActive(true);
            // Colour runs from red at sprint 0 to green at 1; for example, 0.5 gives the midpoint.
            playerSprintBarLeft.color = Color.Lerp(Color.red, Color.green, stickLeft.sprint);
            // Width is the original width times sprint, kept at least 0.01. For example, sprint 0
            // gives 0.01 and 0.5 gives half width.
            playerSprintBarLeft.GetComponent<RectTransform>().localScale = 
                new Vector3(Mathf.Max(0.01f, playerSprintBarOrgScaleLeft.x * stickLeft.sprint),
                                             playerSprintBarOrgScaleLeft.y,
                                             playerSprintBarOrgScaleLeft.z);
            labelPlayerLeft.text = stickLeft.playerName;
        }
        if (stickRight != null) {
            playerSprintBarRight.gameObject.SetActive(true);
            playerSprintBarRight.color = Color.Lerp(Color.red, Color.green, stickRight.sprint);
            playerSprintBarRight.GetComponent<RectTransform>().localScale = 
                new Vector3(Mathf.Max(0.01f, playerSprintBarOrgScaleRight.x * stickRight.sprint),
                                             playerSprintBarOrgScaleRight.y,
                                             playerSprintBarOrgScaleRight.z);
            labelPlayerRight.text = stickRight.playerName;
        }
    }

    //-------------------------------------------------------------------------

    public void ShowPenaltyScore (bool show)
    {
        hudPenalties.gameObject.SetActive(show);        
    }

    //-------------------------------------------------------------------------

    public void SetPenaltyResult (int team, bool goal, int shot)
    {
        // Any result shows the penalty panel.
        hudPenalties.gameObject.SetActive(true);

        // Shots above 5 reuse slot 5. For team 1, for example, shot 7 becomes 5, team 2's slot 5
        // is cleared, and then team 1's slot 5 is set. Both arrays need at least six entries.
        if (shot > 5) {
            shot = 5;
            if (team == 1) {
                hudPenaltiesResult2[shot].overrideSprite = null;
            }
        }

        // Team 1 writes the first row; any other value writes the second row.
        if (team == 1) {
            hudPenaltiesResult1[shot].overrideSprite = goal ? resultGoal : resultMiss;
        } else {
            hudPenaltiesResult2[shot].overrideSprite = goal ? resultGoal : resultMiss;
        }		
    }

    //-------------------------------------------------------------------------

    public void SwapButtonLayout ()
    {
        // The toggle reads the stored value rather than the field, flips it, saves it and rereads
        // it, so the field ends up holding the flipped value.
        buttonLayout = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("ButtonLayout", 0);

        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("ButtonLayout", (buttonLayout == 0) ? 1 : 0);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        buttonLayout = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("ButtonLayout", 0);
    }

    //-------------------------------------------------------------------------

    public void ShowDialog (string title, string info)
    {
        // Each call hands its own texts to the dialog shown in the next frame.
        StartCoroutine(DialogDelayed(title, info));
    }

    //-------------------------------------------------------------------------

    IEnumerator DialogDelayed (string title, string info)
    {
        // Waits one frame before building the dialog.
        yield return null;

        // Every call creates its own dialog instance from the prefab.
        var dialog = Instantiate(prefabDialog.gameObject).GetComponent<Dialog>();

        dialog.labelButtonLeft.text = "OK";

        dialog.labelHeader.text = title;
        dialog.labelTitle.text  = info;

        // `OnDialogOK` reverses the steps below by showing the pause button again and calling
        // `Resume`.
        dialog.onLeftButton = OnDialogOK;

        dialog.initialSelectedGameObject = dialog.panelButtonLeft;
        dialog.onCloseIsLeft = true;

        // The dialog is pushed, the pause button hidden and time frozen, in that order.
        global.menuManager.PushMenu(dialog);

        ShowPauseButton(false);

        global.Pause();
    }

    public void OnDialogOK (Dialog dialog)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        ShowPauseButton(true);

        global.Resume();
    }

    //-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
}

//-----------------------------------------------------------------------------
