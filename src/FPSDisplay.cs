/*
    Visualizes the current and average FPS and offers test menus in debug builds
*/
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using System;

public class FPSDisplay : MonoBehaviour
{
    /// <summary>
    /// Smoothed frame time: each Update moves it 10% toward the latest delta, e.g. 0.020 with a
    /// 0.030 frame becomes 0.021.
    /// </summary>
    float deltaTime = 0.0f;
    Game game;
    /// <summary>
    /// Together with totalTime this gives the long-run average shown as "avg"; both are seeded with
    /// one frame so the average never starts from 0/0.
    /// </summary>
    int totalFrames = 0;
    float totalTime = 0.0f;
    /// <summary>
    /// A zero width means the window has not been placed yet; after that, the rect returned by
    /// GUILayout.Window is kept, so a dragged window stays where it was moved.
    /// </summary>
    private Rect testRect1;
    private Rect testRect2;
    public bool hideTestMenu = false;
    /// <summary>
    /// Chooses which of three ball set-ups the "Test Net" button uses next; it cycles 0, 1, 2, 0.
    /// </summary>
    int testNet = 0;

    private void Start()
    {
        // Destroy(this) removes only this component, not its GameObject; the return skips the
        // setup below.
        if (!GameProfile.Instance.isDebugBuild)
        { 
            Destroy(this);
            return;
        }
        game = Global.global.game;
        totalFrames = 1;
        totalTime = Time.deltaTime;
    }

    private void Update()
    {
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        totalFrames++;
        totalTime += Time.deltaTime;
    }

    public void ResetAvgFPSCounter()
    {
        totalFrames = 1;
        totalTime = Time.deltaTime;
    }

    private void OnGUI()
    {
        if (GameProfile.Instance.presentationMode) return;
        var w = Screen.width;
        var h = Screen.height;

        // Display fps
        GUIStyle style = new GUIStyle();
        Rect topRect = new Rect(0, 0, w, h);
        style.alignment = TextAnchor.LowerCenter;
        // Integer division, e.g. a height of 1080 gives a 36-pixel font.
        style.fontSize = h * 2 / 60;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        
        float fps = 1.0f / deltaTime;
        // Only the current value is capped at 99; the average is shown uncapped.
        if ( fps > 99)
        {
            fps = 99;
        }
        // The "0." format rounds the frame rates to whole numbers.
        string text = String.Format("{0:0.} fps, {1:0.} avg, getball: {2}, hasball: {3}, hadball: {4}, level: {5}, calcLevel: {6:0.000}, buttons: {7}/{8}", 
            fps, totalFrames/totalTime, Global.global.game.getBall, Global.global.game.hasBall, Global.global.game.hadBall,
            GameProfile.Instance.gameSettingDifficultyLevel, Global.global.game.calculatedDifficultyLevel, Global.global.game.joypad.button1, Global.global.game.joypad.button2);
        GUI.Label(topRect, text, style );

        // The status line above stays visible when this returns; hideTestMenu is set only by the
        // "Hide" button, and nothing here sets it back.
        if (hideTestMenu || !GameProfile.Instance.isDebugBuild || GameEngineDevice.Instance.IsAndroidTV()) return;

        GUIStyle bStyle;
        
        // Skin styles are GUIStyle objects, so setting fontSize on bStyle changes the skin's own
        // style; every button, toggle and label drawn afterwards uses height/35, e.g. 30 at 1050
        // pixels.
        bStyle = GUI.skin.button;
        bStyle.fontSize = (int)(h / 35f);
        GUI.skin.button = bStyle;
        bStyle = GUI.skin.toggle;
        bStyle.fontSize = (int)(h / 35f);
        GUI.skin.toggle = bStyle;
        bStyle = GUI.skin.label;
        bStyle.fontSize = (int)(h / 35f);
        GUI.skin.label = bStyle;
        // Sizes are scaled to a 600-pixel reference height: at 1200 pixels the ratio is 2, so each
        // window starts 320 wide and 80 high.
        float ratio = h / 600f;
        float width = 160;

        if (testRect1.width == 0) testRect1 = new Rect(0, 1 * ratio, width * ratio, 40 * ratio);
        // The second window starts flush with the right edge of the screen.
        if (testRect2.width == 0) testRect2 = new Rect(w - width * ratio, 60 * ratio, width * ratio, 40 * ratio);

        // Each window needs its own ID (101 and 102) so IMGUI can track its position separately.
        testRect1 = GUILayout.Window(101, testRect1, TestWindow1, "Testmenu1");
        testRect2 = GUILayout.Window(102, testRect2, TestWindow2, "Testmenu2");
    }

    void TestWindow1( int windowId )
    {
        GameProfile profile = GameProfile.Instance;
        Game game = Global.global.game;

        if (GUILayout.Button("Hide"))
        {
            hideTestMenu = true;
        }
        if (GUILayout.Button("Restart"))
        {
            // Delegates are removed before the active scene is reloaded.
            Global.global.game.RemoveDelegates();
            SceneManager.LoadScene(SceneManagerHelper.ActiveSceneName);
        }
        if (GUILayout.Button("Recorder"))
        {
            game.hud.ShowRecordMenu();
        }
        if (GUILayout.Button("Demo (" + (profile.demo ? "o" : " ") + ")"))
        {
            profile.demo = !profile.demo;
            // Demo mode sets zero players and team value 0 for the first player slot; turning it
            // off sets one player on team value 1.
            profile.players = profile.demo ? 0 : 1;
            profile.playersTeam[0] = (Game.Team)(profile.demo ? 0 : 1);
        }
        // Deactivates eight sticks: indices 1–4 and 12–15.
        if (GUILayout.Button("Remove 8"))
        {
            game.stick[1].active = false;
            game.stick[2].active = false;
            game.stick[3].active = false;
            game.stick[4].active = false;
            game.stick[12].active = false;
            game.stick[13].active = false;
            game.stick[14].active = false;
            game.stick[15].active = false;
        }

        if (GUILayout.Button("Overtime (" + (game.overtime ? "o" : " ") + ")"))
        {
            game.overtime = !game.overtime;
        }
        if (GUILayout.Button("End Period"))
        {
            game.timeAdd = 1;
            // Sets timeAdd to 1 and moves time to (timeTable[period] + 0.9) × 3600.
            game.time = ((game.timeTable[game.period] + 0.9f) * 3600);
        }
        if (GUILayout.Button("Flitzer"))
        {
            // Sets the score to 3:0 for Team1 and then makes the same time jump as "End Period".
            profile.matchResults.score[(int)Game.Team.Team1] = 3;
            profile.matchResults.score[(int)Game.Team.Team2] = 0;
            game.timeAdd = 1;
            game.time = ((game.timeTable[game.period] + 0.9f) * 3600);
        }
        if (GUILayout.Button("Sim Win"))
        {
            game.timeAdd = 1;
            game.period = 2;
            // Random.Range on ints excludes the upper bound, so Team2 gets 0–4 and Team1 gets that
            // plus 1–4, which means Team1 always wins, by 1 to 4.
            profile.matchResults.score[(int)Game.Team.Team2] = UnityEngine.Random.Range(0, 5);
            profile.matchResults.score[(int)Game.Team.Team1] = profile.matchResults.score[(int)Game.Team.Team2] + UnityEngine.Random.Range(1, 5);
            game.time = ((game.timeTable[game.period] * 2 + 0.9f) * 3600);
            // Gives each of the 22 player results a random score from 0 to 9.
            for (int i = 0; i < 22; i++)
            {
                GameProfile.Instance.matchResults.playerResult[i].score = UnityEngine.Random.Range(0, 10);
            }
        }
        if (GUILayout.Button("Sim Loose"))
        {
            game.timeAdd = 1;
            game.period = 2;
            profile.matchResults.score[(int)Game.Team.Team1] = UnityEngine.Random.Range(0, 5);
            // The mirror of "Sim Win": Team2 always wins, by 1 to 4.
            profile.matchResults.score[(int)Game.Team.Team2] = profile.matchResults.score[(int)Game.Team.Team1] + UnityEngine.Random.Range(1, 5);
            game.time = ((game.timeTable[game.period] * 2 + 0.9f) * 3600);
            for (int i = 0; i < 22; i++)
            {
                GameProfile.Instance.matchResults.playerResult[i].score = UnityEngine.Random.Range(0, 10);
            }
        }
    }
    void TestWindow2( int windowId )
    {
        GameProfile profile = GameProfile.Instance;
        Game game = Global.global.game;
        Ball ball = game.ball;

        if (GUILayout.Button("Shoot Out"))
        {
            // Each button does nothing unless hadBall holds a stick index; it then kicks from that
            // stick and updates the ball-state fields the way a real shot would.
            if (game.hadBall == -1) return;
            Stick shooter, keeper;
            shooter = game.stick[game.hadBall];
            // The target is stick 11 for a Team1 shooter and stick 0 otherwise.
            keeper = game.stick[shooter.team == Game.Team.Team1 ? 11 : 0];
            shooter.doKick(false, false);
            ball.ShotTo(keeper.pos3d.x, 19.5f, 2.5f, false, true);
            game.getBall = keeper.KI;
            game.hadBall = shooter.KI;
            game.lastShot = shooter.KI;
            game.hasBall = -1;
        }
        if (GUILayout.Button("Corner"))
        {
            if (game.hadBall == -1) return;
            Stick shooter, keeper;
            shooter = game.stick[game.hadBall];
            // Unlike the shoot-out, this aims at the stick on the shooter's own side (0 for Team1,
            // 11 otherwise), with height 2 and a false last flag.
            keeper = game.stick[shooter.team == Game.Team.Team1 ? 0 : 11];
            shooter.doKick(false, false);
            ball.ShotTo(keeper.pos3d.x, 19.5f, 2f, false, false);
            game.getBall = keeper.KI;
            game.hadBall = shooter.KI;
            game.lastShot = shooter.KI;
            game.hasBall = -1;
        }
        if (GUILayout.Button("Shoot Goal"))
        {
            if (game.hadBall == -1) return;
            Stick shooter, keeper;
            shooter = game.stick[game.hadBall];
            keeper = game.stick[shooter.team == Game.Team.Team1 ? 11 : 0];
            shooter.doKick(false, false);
            // The second coordinate is randomly −3.72 or 3.72; the last flag is true when the ball
            // and the target stick have x positions of opposite sign.
            ball.ShotTo(keeper.pos3d.x, UnityEngine.Random.value < 0.5f ? -3.72f : 3.72f, 2f, 
            false, !(Mathf.Sign(ball.x) == Mathf.Sign(keeper.pos3d.x)));
            game.getBall = keeper.KI;
            game.hadBall = shooter.KI;
            game.lastShot = shooter.KI;
            game.hasBall = -1;
            // The target stick is sent to z = 24 and made to jump, and goalieDelay is set to 1.
            keeper.runTo.Set(keeper.pos3d.x, 0, 24);
            keeper.doGoalJump(0.72f);
            game.goalieDelay = 1f;
        }
        if (GUILayout.Button("Test Net"))
        {
            if (game.hadBall == -1) return;
            Stick shooter, keeper;
            float dir;
            shooter = game.stick[game.hadBall];
            keeper = game.stick[shooter.team == Game.Team.Team1 ? 11 : 0];
            // dir is always 1, so every set-up aims toward positive x.
            dir = 1;
            shooter.doKick(false, false);
            if (testNet == 0)
            {
                ball.Reset(54, 5.3999996f, 0);
                // Applies the new ball position to the physics scene before the shot starts.
                Physics.SyncTransforms();
                // Set-up 0 starts at (54, 5.4, 0) and aims at x 57 with height 0.1; set-up 1
                // starts at (48, 0, −18) and aims at x 57.6; set-up 2 starts near the origin and
                // aims at x 60 with its last flag true.
                ball.ShotTo(54 + 3 * dir, 0, 0.1f, false, false);
                testNet++;
            }
            else if (testNet == 1)
            {
                ball.Reset(48 * dir, 0, -18);
                Physics.SyncTransforms();
                ball.ShotTo(54 + 3.6000001f * dir, 0, 1.5f, false, false);
                testNet++;
            }
            else if (testNet == 2)
            {
                ball.Reset(0, 0.5f, 0);
                Physics.SyncTransforms();
                ball.ShotTo(54 + 6 * dir, 0, 1.9f, false, true);
                testNet = 0;
            }
            game.getBall = keeper.KI;
            game.hadBall = shooter.KI;
            game.lastShot = shooter.KI;
            game.hasBall = -1;
            keeper.runTo.Set(keeper.pos3d.x, 0, 24);
            keeper.doGoalJump(0.72f);
            game.goalieDelay = 1f;
        }
        if (GUILayout.Button("Faint"))
        {

            Stick stick;
            if (game.hadBall == -1) return;
            stick = game.stick[game.hadBall];
            stick.doFaint();
            game.getBall = -1;
            // The previous holder, if any, moves into hadBall and nobody is marked as holding or
            // fetching the ball.
            game.hadBall = game.hasBall;
            game.hasBall = -1;
            game.timer = 0;

        }
        if (GUILayout.Button("Foul"))
        {
            Stick stick;
            if (game.hadBall == -1) return;
            stick = game.stick[game.hadBall];
            stick.doFaint();
            // The foul goes to the team that the fainting stick is not on, and is placed at the
            // ball's current position.
            game.foul = stick.team == Game.Team.Team1 ? (int)Game.Team.Team2 : (int)Game.Team.Team1;
            // This preliminary value is overwritten once the loop below has run.
            game.foulStick = stick.team == Game.Team.Team1 ? 13 : 2;
            game.foulPos = ball.transform.position;
            game.timer = 0;
            int foulStick = 0;
            // Scans the ten sticks starting at index 1 when the foul goes to Team1 and at index 12
            // otherwise, and picks the active one nearest the ball.
            int fromstick = game.foul == (int)Game.Team.Team1 ? 1 : 12;
            // Sticks farther than 999 from the ball are never chosen; if none qualifies, foulStick
            // stays 0.
            float fouldistance = 999;
            for (int i = fromstick; i < fromstick + 10; i++)
            {
                if (!game.stick[i].active) continue;
                float dist = game.distToBall(i);
                if (dist < fouldistance)
                {
                    fouldistance = dist;
                    foulStick = i;
                }
            }
            game.foulStick = foulStick;
        }
    }

}
