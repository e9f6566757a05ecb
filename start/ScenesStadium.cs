// The stadium ("Level_Stadium1"): the pitch with its two goals and nets, the ball, the players of both teams,
// the camera, the crowd, the HUD and the match's menus (pause, replay, summary) with their buttons.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Creates the stadium's objects from code. BindStadium later reads fields that this method
    /// never assigns (hud.menuPause, camera.maxLeft, game.menuSummary, hud.prefabDialog), so it can
    /// only succeed once those hold objects.
    /// </summary>
    static void BuildStadium()
    {
        new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("MenuManager").AddComponent<GameEngineMenuManager>();
        var global = new GameObject("Global");
        global.AddComponent<Global>();
        global.AddComponent<FPSDisplay>();

        // The lawn's box is 130 long in x, 80 wide in z and 1 thick; centred at y = -0.5, its top
        // face lies at y = 0, the ground level on which the ball and goals below are placed.
        var lawn = new GameObject("LawnPhysic").AddComponent<BoxCollider>();
        lawn.transform.position = new Vector3(0, -0.5f, 0);
        lawn.size = new Vector3(130, 1, 80);

        // The ball's collider radius is 0.335 and it starts at y = 0.335, so it rests exactly on
        // the lawn's top at the centre spot.
        var ball = new GameObject("Ball", typeof(Rigidbody), typeof(SphereCollider), typeof(TrailRenderer)) { tag = "Ball" };
        ball.GetComponent<Rigidbody>().drag = 0.4f;
        ball.GetComponent<SphereCollider>().radius = 0.335f;
        ball.transform.position = new Vector3(0, 0.335f, 0);
        Ball b = ball.AddComponent<Ball>();
        b.ballMaterial = new Material();
        // One clip, loaded once, serves all six of the ball's sounds: this line gives it to three
        // of them and the next copies the kick clip to the other three.
        b.audioClipBallKick = b.audioClipBallBounce = b.audioClipBallPole = Resources.Load<AudioClip>("Audio/Ball");
        b.audioClipBallFence = b.audioClipBallStop = b.audioClipBallNet = b.audioClipBallKick;

        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        // The camera's base position is 15 up and 40 back on negative z, level with the lawn's
        // long edge (the lawn spans z from -40 to 40).
        camera.AddComponent<CameraMove>().basePos = new Vector3(0, 15, -40);
        var crowd = new GameObject("Crowd", typeof(AudioSource));
        crowd.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Crowd");
        crowd.GetComponent<AudioSource>().loop = true;
        GameEngineAudioSourceDistance distance = crowd.AddComponent<GameEngineAudioSourceDistance>();
        distance.volume = 1;
        distance.useMainCameraAsTarget = true;
        distance.minDistance = 20;
        distance.maxDistance = 80;

        Game game = new GameObject("Game").AddComponent<Game>();
        game.mainCamera = camera.GetComponent<Camera>();
        // Index 0 is the left goal (negative x) and index 1 the right one (positive x), as
        // MakeGoal takes the sign from the position.
        game.goals = new[] { MakeGoal(GoalPosition.Left), MakeGoal(GoalPosition.Right) };
        game.stick = new Stick[22];
        for (int i = 0; i < game.stick.Length; i++)
        {
            // The two-digit format names them Stick00 through Stick21.
            game.stick[i] = new GameObject("Stick" + i.ToString("00")).AddComponent<Stick>();
        }

        var hud = new GameObject("HUD", typeof(RectTransform)).AddComponent<HUD>();
        game.tutorial = new GameObject("Tutorial").AddComponent<Tutorial>();
        // Passing false keeps the tutorial's local position, rotation and scale, so it sits at the
        // HUD's origin instead of keeping a world position.
        game.tutorial.transform.SetParent(hud.transform, false);
        MakeMenu<MenuPause>();
        MakeMenu<MenuRecord>();
        MakeMenu<Dialog>();
        MakeMenu<MenuSummaryMultiplayer>();
        // Only the summary is kept, because the glitter below is parented under it; BindStadium
        // finds the other menus later.
        MenuSummary summary = MakeMenu<MenuSummary>();
        // Sparkles over the summary, from a template that the manager copies.
        var glitter = new GameObject("Glitter", typeof(RectTransform));
        glitter.transform.SetParent(summary.transform, false);
        var template = new GameObject("GlitterSpark", typeof(RectTransform), typeof(Glitter));
        template.transform.SetParent(glitter.transform, false);
        // The template stays inactive so that it does not show by itself.
        template.SetActive(false);
        glitter.AddComponent<GlitterManager>().prefabGlitter = template;
    }

    // A goal on its side of the pitch: the goal mouth behind the line, and the net behind it.
    static Goal MakeGoal(GoalPosition position)
    {
        // side is -1 for the left goal and +1 for the right, mirroring every x coordinate below.
        float side = position == GoalPosition.Left ? -1 : 1;
        var goal = new GameObject("Goal" + position);
        // The goal mouth's box is centred one unit past the goal line and at half its 2.44 height,
        // so it spans x from kGoalLineX to kGoalLineX + 2 and y from 0 to 2.44.
        goal.transform.position = new Vector3(side * (Game.kGoalLineX + 1), 1.22f, 0);
        BoxCollider mouth = goal.AddComponent<BoxCollider>();
        mouth.isTrigger = true;
        // The mouth is 0.67 narrower in z than the net's 2 * kPostZ.
        mouth.size = new Vector3(2, 2.44f, 2 * Game.kPostZ - 0.67f);
        var net = new GameObject("Net" + position);
        // The net's box, 1 deep and centred 2.5 past the line, spans kGoalLineX + 2 to kGoalLineX
        // + 3, directly behind the mouth.
        net.transform.position = new Vector3(side * (Game.kGoalLineX + 2.5f), 1.22f, 0);
        BoxCollider back = net.AddComponent<BoxCollider>();
        back.isTrigger = true;
        back.size = new Vector3(1, 2.44f, 2 * Game.kPostZ);
        NetTrigger netTrigger = net.AddComponent<NetTrigger>();
        netTrigger.position = position;
        Goal g = goal.AddComponent<Goal>();
        g.position = position;
        // The goal and its single net trigger carry the same GoalPosition.
        g.netTriggers = new[] { netTrigger };
        return g;
    }

    static void BindStadium()
    {
        HUD hud = Object.FindObjectOfType<HUD>();
        Game game = Object.FindObjectOfType<Game>();
        CameraMove camera = game.mainCamera.GetComponent<CameraMove>();
        // Each camera limit is detached from its parent, so later moves of that parent leave it in
        // place, and then set 6 units beyond its goal line, at x = -(kGoalLineX + 6) and x =
        // kGoalLineX + 6.
        camera.maxLeft.transform.SetParent(null);
        camera.maxLeft.transform.position = new Vector3(-Game.kGoalLineX - 6, 0, 0);
        camera.maxRight.transform.SetParent(null);
        camera.maxRight.transform.position = new Vector3(Game.kGoalLineX + 6, 0, 0);
        foreach (Image logo in new[] { hud.LogoLeft, hud.LogoRight, hud.menuPause.imageTeamLogoLeft, hud.menuPause.imageTeamLogoRight })
        {
            logo.gameObject.AddComponent<GameEngineSpriteResource>();
        }
        hud.menuPause.labelStatsGoals = StatsLabels(hud.menuPause, "Goals");
        hud.menuPause.labelStatsBallPossession = StatsLabels(hud.menuPause, "BallPossession");
        hud.menuPause.labelStatsShotsOnGoal = StatsLabels(hud.menuPause, "ShotsOnGoal");
        hud.menuPause.labelStatsPasses = StatsLabels(hud.menuPause, "Passes");
        hud.menuPause.labelStatsPassesCompleted = StatsLabels(hud.menuPause, "PassesCompleted");
        hud.menuPause.labelStatsCorners = StatsLabels(hud.menuPause, "Corners");
        hud.menuPause.labelStatsPenalties = StatsLabels(hud.menuPause, "Penalties");
        // The penalty shootout's display, hidden until a shootout: six shots a side, a sprite for a goal and a miss.
        hud.hudPenaltiesResult1 = PenaltySlots(hud, 1);
        hud.hudPenaltiesResult2 = PenaltySlots(hud, 2);
        hud.resultGoal = Resources.Load<Sprite>("HUD/PenaltyGoal");
        hud.resultMiss = Resources.Load<Sprite>("HUD/PenaltyMiss");
        hud.hudPenalties.gameObject.SetActive(false);

        // Handlers are given by name as strings here and at the slider below, so the compiler does
        // not check them: renaming a handler method means changing its string too.
        Bind(hud.buttonPause, hud, "OnPauseClicked");
        Bind(hud.buttonRecord, hud, "OnRecordClicked");
        MenuPause pause = hud.menuPause;
        Bind(pause.buttonBack, pause, "OnBackToMenuClicked");
        Bind(pause.buttonResume, pause, "OnResumeClicked");
        Bind(pause.buttonHide, pause, "OnShowControlsClicked");
        Bind(pause.buttonSwap, pause, "OnButtonSwapClicked");
        // The back label moves under the back button, keeping its local layout.
        pause.labelBack.transform.SetParent(pause.buttonBack.transform, false);
        // The hide button gets an empty Text child named Label.
        new GameObject("Label", typeof(Text)).transform.SetParent(pause.buttonHide.transform, false);
        MenuRecord record = hud.menuRecord;
        Bind(record.buttonClose, record, "OnCloseClicked");
        Bind(record.buttonPlayPause, record, "Play");
        Bind(record.buttonPrev, record, "PlaybackPrev");
        Bind(record.buttonNext, record, "PlaybackNext");
        Bind(record.buttonRewind, record, "PlayRewind");
        Bind(record.buttonRecord, record, "Record");
        record.sliderPosition.onValueChanged.AddPersistentListener(record, "PlaybackSeek");
        foreach (Button button in new[] { record.buttonPlayPause, record.buttonPrev, record.buttonNext, record.buttonRewind, record.buttonRecord })
        {
            // Setting button.image makes the new Image the button's target graphic, the one its
            // colour transitions act on.
            button.image = button.gameObject.AddComponent<Image>();
        }
        MenuSummary summary = game.menuSummary;
        Bind(summary.buttonRestart, summary, "OnRestartClicked");
        Bind(summary.buttonBack, summary, "OnBackToMenuClicked");
        var multiplayer = Object.FindObjectOfType<MenuSummaryMultiplayer>();
        Bind(multiplayer.buttonBack, multiplayer, "OnBackToMenuClicked");
        Bind(hud.prefabDialog.panelButtonLeft, hud.prefabDialog, "OnLeftButtonClicked");
    }

    static Image[] PenaltySlots(HUD hud, int team)
    {
        // Six slots per team, each an Image child of hudPenalties named by team and index, for
        // example hudPenaltiesResult2_0 for team 2's first shot.
        var slots = new Image[6];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = MakeChild<Image>(hud.hudPenalties, "hudPenaltiesResult" + team + "_" + i);
        }
        return slots;
    }

    // The two teams' figures of one statistic, left and right.
    static Text[] StatsLabels(MenuPause pause, string name)
    {
        var labels = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            // Index 0 is the left label and 1 the right; for "Goals" the objects are
            // labelStatsGoalsLeft and labelStatsGoalsRight.
            labels[i] = new GameObject("labelStats" + name + (i == 0 ? "Left" : "Right"), typeof(Text)).GetComponent<Text>();
            labels[i].transform.SetParent(pause.transform, false);
        }
        return labels;
    }
}
