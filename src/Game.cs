//-----------------------------------------------------------------------------

using UnityEngine;

//-----------------------------------------------------------------------------

/// <summary>
/// The match: 22 players (stick[]: 0-10 the left team, Team1, with its goalkeeper at 0; 11-21 the
/// right team, Team2, with its goalkeeper at 11), the ball, the clock and the rules. The user's team
/// follows the joypad, every other player its KI. Team1 plays towards +x. What happens goes into
/// GameProfile.matchResults; at the end the summary opens.
/// </summary>
public class Game : MonoBehaviour
{
    //-------------------------------------------------------------------------

    public enum Team
    {
        NotSet,
        Team1 = 1,
        Team2 = 2
    }

    public enum OutState
    {
        kOutState_Inactive,
        kOutState_Kickoff,
        kOutState_Goal,
        kOutState_ThrowIn,
        kOutState_GoalKick,
        kOutState_Corner,
        kOutState_FreeKick,
        kOutState_Penalty,
        kOutState_End
    }

    public enum Role
    {
        Field,
        Goal
    }

    //-------------------------------------------------------------------------

    public const float kGoalLineX   = 54;
    public const float kSideLineZ   = 30;
    public const float kPostZ       = 3.72f;
    const float kPenaltyAreaX       = 37.5f;
    const float kPenaltyAreaZ       = 20;
    const float kRunSpeed           = 7;
    const float kDribbleSpeed       = 6;
    const float kReach              = 1.0f;
    const float kRestartDelay       = 1.5f;

    // Real seconds that the 90 minutes last, by GameProfile.gameSettingMatchTime.
    static readonly float[] kMatchSeconds = { 120, 240, 480 };

    // Where each player of Team1 stands in a 4-4-2; Team2 stands mirrored.
    static readonly Vector2[] kFormation = {
        new Vector2(-52, 0),
        new Vector2(-38, -18), new Vector2(-38, -6), new Vector2(-38, 6), new Vector2(-38, 18),
        new Vector2(-20, -18), new Vector2(-20, -6), new Vector2(-20, 6), new Vector2(-20, 18),
        new Vector2(-6, -7), new Vector2(-6, 7)
    };

    //-------------------------------------------------------------------------

    public static float deltaTime;
    public static float deltaTimeFactor;
    public static bool  playbackModeActive;

    public Ball         ball;
    public Stick[]      stick;
    public HUD          hud;
    public Joypad       joypad;
    public Tutorial     tutorial;
    public Recorder     recorder;
    public Camera       mainCamera;
    public Goal[]       goals;
    public MenuSummary  menuSummary;

    [HideInInspector] public bool isTutor;
    [HideInInspector] public bool isOnline;
    [HideInInspector] public int  calculatedDifficultyLevel;

    // The clock counts 3600 a match minute; timeTable holds the minute each period ends at and
    // timeAdd the added minutes of the running period.
    [HideInInspector] public float   time;
    [HideInInspector] public float   timeAdd;
    [HideInInspector] public float[] timeTable = { 45, 90, 105, 120 };
    [HideInInspector] public int     period;
    [HideInInspector] public bool    overtime;
    // 0 while the match runs, 1 after the final whistle, 2 once the summary shows.
    [HideInInspector] public int     endMatch;

    [HideInInspector] public int     out_;
    [HideInInspector] public float   timer;

    // Indexes into stick[], -1 for none: who holds the ball, who held it last, who runs to
    // receive it, who shot last.
    [HideInInspector] public int     hasBall  = -1;
    [HideInInspector] public int     hadBall  = -1;
    [HideInInspector] public int     getBall  = -1;
    [HideInInspector] public int     lastShot = -1;

    // A foul gives the team `foul` a free kick at foulPos, taken by foulStick.
    [HideInInspector] public int     foul;
    [HideInInspector] public int     foulStick;
    [HideInInspector] public Vector3 foulPos;
    [HideInInspector] public float   goalieDelay;

    Team    userTeam;
    CameraMove cameraMove;
    int     controlled = -1;
    int     passFrom   = -1;
    int     kicker     = -1;
    float   kickTimer;
    float   decisionTimer;
    float   switchTimer;
    float   possessionTimer;
    Team    restartTeam;
    Team    kickoffTeam;
    Vector3 restartPos;

    // The penalty shootout after a drawn overtime: the team to shoot, shots and goals by team, and
    // its winner.
    bool    shootout;
    Team    penaltyTeam;
    int[]   penaltyShots = new int[3];
    int[]   penaltyGoals = new int[3];
    Team    shootoutWinner;
    // The pass in flight is a cross: its receiver (getBall) heads it at the goal.
    bool    cross;
    // The second user of a two-player match on one device: his team, the player he controls, and
    // the joypad that reads the second player's input.
    Team    userTeam2;
    int     controlled2 = -1;
    float   switchTimer2;
    Joypad  joypad2;

    Vector3 ballSaved;
    Vector3 ballVelocitySaved;
    Vector3[] sticksSaved;

    //-------------------------------------------------------------------------

    void Start()
    {
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
        profile.matchResults = new MatchResults();
        profile.startedLevelScene = true;

        isTutor = profile.selectedGameModeDefinition.gameMode == GameMode.Tutorial;
        calculatedDifficultyLevel = isTutor ? 0 : profile.gameSettingDifficultyLevel;
        userTeam = (profile.demo || profile.players == 0) ? Team.NotSet : profile.playersTeam[0];
        if (profile.selectedNumberOfPlayers == 2) {
            userTeam2 = profile.playersTeam[1];
            joypad2 = joypad.gameObject.AddComponent<Joypad>();
            joypad2.playerId = 1;
        }
        // A knockout match of a season needs a winner: a draw goes into overtime.
        overtime = profile.selectedDivisionDefinition != null && GameEngineSingleton<SeasonManager>.Instance.isKOPhase(profile.selectedDivisionDefinition, profile.selectedTeam1);

        for (int i = 0; i < stick.Length; i++) {
            TeamDefinition team = i < 11 ? profile.selectedTeam1 : profile.selectedTeam2;
            PlayerDefinition player = team.players[i % 11];
            stick[i].Setup(i, i < 11 ? Team.Team1 : Team.Team2, i % 11 == 0 ? Role.Goal : Role.Field, player.playerName);
            profile.matchResults.playerResult[i].playerDefinition = player;
            profile.matchResults.playerResult[i].characterDefinition = player.characterDefinition;
        }

        foreach (Goal goal in goals) {
            goal.Reset();
        }
        // A league match is played with the league's ball.
        if (profile.selectedDivisionDefinition != null && profile.selectedDivisionDefinition.ballTexture != null) {
            ball.SetTexture(profile.selectedDivisionDefinition.ballTexture);
        }

        tutorial.gameObject.SetActive(isTutor);
        hud.InitInfo();
        hud.UpdateGameControlBlocking();
        joypad.UpdateControls();
        cameraMove = mainCamera.GetComponent<CameraMove>();
        cameraMove.Follow(ball.gameObject, 0, 0, 15, -30);
        GameEngineInput.onControllerDisconnected += OnControllerDisconnected;

        Kickoff(Team.Team1);
    }

    //-------------------------------------------------------------------------

    public void RemoveDelegates()
    {
        GameEngineInput.onControllerDisconnected -= OnControllerDisconnected;
    }

    void OnControllerDisconnected()
    {
        hud.OnPauseClicked();
    }

    //-------------------------------------------------------------------------

    public static void PlayRecordableAudioClip(AudioClip clip, Vector3 position, float volume)
    {
        if (playbackModeActive) return;

        GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot(clip, false, volume);
        Global.global.game.recorder.RecordAudioClip(clip, volume);
    }

    public float RandomRange(float min, float max)
    {
        return Random.Range(min, max);
    }

    public Stick HasBall()
    {
        return hasBall == -1 ? null : stick[hasBall];
    }

    public float distToBall(int stickIndex)
    {
        return Flat(stick[stickIndex].pos3d - ball.transform.position).magnitude;
    }

    static Vector3 Flat(Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    static Team Other(Team team)
    {
        return team == Team.Team1 ? Team.Team2 : Team.Team1;
    }

    // The x of the goal that the team attacks.
    static float AttackedGoalX(Team team)
    {
        return team == Team.Team1 ? kGoalLineX : -kGoalLineX;
    }

    // The penalty spot in front of the goal that the team attacks.
    static Vector3 PenaltySpot(Team team)
    {
        return new Vector3(team == Team.Team1 ? kGoalLineX - 11 : 11 - kGoalLineX, 0, 0);
    }

    //-------------------------------------------------------------------------

    void Update()
    {
        deltaTime = Time.deltaTime;
        deltaTimeFactor = deltaTime * 60;

        if (playbackModeActive || deltaTime <= 0) return;

        joypad.ReadInput();
        if (joypad2 != null) {
            joypad2.ReadInput();
        }
        timer += deltaTime;
        goalieDelay -= deltaTime;
        kickTimer -= deltaTime;

        if (endMatch != 0) {
            // Two seconds after the final whistle the summary opens, once.
            if (timer >= 2 && endMatch == 1) {
                endMatch = 2;
                ShowSummary();
            }
            return;
        }
        if (shootout) {
            UpdateShootout();
            return;
        }

        UpdateClock();
        if (endMatch != 0) return;

        if (foul != 0 && out_ == (int)OutState.kOutState_Inactive) {
            Foul();
        }

        if (out_ != (int)OutState.kOutState_Inactive) {
            UpdateOut();
        } else {
            CheckBall();
            UpdatePossession();
        }

        if (out_ == (int)OutState.kOutState_Inactive) {
            UpdatePlayers();
        }
        foreach (Stick s in stick) {
            s.Step(deltaTime);
        }
        HoldBall();

        Stick left = controlled >= 0 ? stick[controlled] : null;
        Stick right = controlled2 >= 0 ? stick[controlled2] : null;
        hud.ShowPlayerInfo(left, right);
    }

    void LateUpdate()
    {
        if (playbackModeActive) return;

        cameraMove.LateUpdateCamera();
    }

    //-------------------------------------------------------------------------
    // Clock and periods

    void UpdateClock()
    {
        time += deltaTime * 90 * 3600 / kMatchSeconds[Mathf.Clamp(GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime, 0, kMatchSeconds.Length - 1)];

        if (time < timeTable[period] * 3600) return;

        if (timeAdd == 0) {
            // Regular time is over: one to three minutes are added.
            timeAdd = Random.Range(1, 4);
        } else if (time >= (timeTable[period] + timeAdd) * 3600) {
            EndPeriod();
        }
    }

    void EndPeriod()
    {
        MatchResults results = GameEngineSingleton<GameProfile>.Instance.matchResults;
        bool draw = results.score[1] == results.score[2];

        timeAdd = 0;
        if (period == 3 && draw) {
            StartShootout();
            return;
        }
        if (period == 0 || period == 2 || (period == 1 && overtime && draw)) {
            time = timeTable[period] * 3600;
            period++;
            Kickoff(period % 2 == 1 ? Team.Team2 : Team.Team1);
        } else {
            EndMatch();
        }
    }

    void EndMatch()
    {
        endMatch = 1;
        timer = 0;
        out_ = (int)OutState.kOutState_End;
        ReleaseBall();
        ball.SetAcceleration(0, 0, 0);
        if (isTutor) {
            tutorial.Complete();
        }

        // A season match goes into its division with its score.
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
        if (profile.selectedDivisionDefinition != null) {
            int score1 = profile.matchResults.score[1];
            int score2 = profile.matchResults.score[2];
            Team won = score1 > score2 ? Team.Team1 : (score2 > score1 ? Team.Team2 : Team.NotSet);
            if (won == Team.NotSet) {
                won = shootoutWinner;
            }
            SeasonManager seasons = GameEngineSingleton<SeasonManager>.Instance;
            seasons.simuRound(profile.selectedDivisionDefinition, profile.selectedTeam1, profile.selectedTeam2, won, score1, score2);
            seasons.SaveDivision(profile.selectedDivisionDefinition);
        }
    }

    void ShowSummary()
    {
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
        int score1 = profile.matchResults.score[1];
        int score2 = profile.matchResults.score[2];
        // A drawn match is decided by its shootout.
        score1 += penaltyGoals[1];
        score2 += penaltyGoals[2];

        if (score1 == score2) {
            menuSummary.labelWinner.text = "DRAW";
        } else {
            TeamDefinition winner = score1 > score2 ? profile.selectedTeam1 : profile.selectedTeam2;
            menuSummary.labelWinner.text = winner.nameTeam.ToUpper() + " WINS";
        }
        Global.global.menuManager.ShowMenu(menuSummary);
    }

    //-------------------------------------------------------------------------
    // Penalty shootout: the sides take turns from the penalty spot, Team1 first, five each and then
    // one each, until one side is ahead after as many shots as the other.

    void StartShootout()
    {
        shootout = true;
        out_ = (int)OutState.kOutState_Inactive;
        hud.ShowPenaltyScore(true);
        NextPenalty();
    }

    // The team's field players shoot in turn; the other side's goalkeeper stands on his line.
    void NextPenalty()
    {
        penaltyTeam = penaltyShots[1] > penaltyShots[2] ? Team.Team2 : Team.Team1;
        ReleaseBall();
        foreach (Goal goal in goals) {
            goal.Reset();
        }
        for (int i = 0; i < stick.Length; i++) {
            stick[i].Place(HomePosition(i, 0, false));
        }
        Vector3 spot = PenaltySpot(penaltyTeam);
        int taker = Keeper(penaltyTeam) + 10 - penaltyShots[(int)penaltyTeam] % 10;
        stick[taker].Place(spot - new Vector3(Mathf.Sign(spot.x) * 0.7f, 0, 0));
        stick[Keeper(Other(penaltyTeam))].Place(new Vector3(AttackedGoalX(penaltyTeam) - Mathf.Sign(spot.x), 0, 0));
        ball.Reset(spot.x, 0.335f, 0);
        TakeBall(taker);
        timer = 0;
    }

    // The user shoots with his aim and Button2 as in play, the computer after a moment; the
    // goalkeeper dives and may catch the ball. The shot is decided after it has had its time.
    void UpdateShootout()
    {
        Stick shooter = HasBall();
        if (shooter != null && shooter.role == Role.Field) {
            bool user = shooter.team == userTeam;
            if (user ? joypad.button2Down : timer > 1) {
                Shoot(hasBall, user ? joypad.direction.y : RandomRange(-1, 1));
                timer = 0;
            }
        } else if (timer > 2.5f) {
            PenaltyTaken();
        } else if (shooter == null) {
            UpdatePossession();
        }
        foreach (Stick s in stick) {
            s.Step(deltaTime);
        }
        HoldBall();
    }

    void PenaltyTaken()
    {
        int team = (int)penaltyTeam;
        bool scored = false;
        foreach (Goal goal in goals) {
            scored |= !goal.colliderInside.gameObject.activeSelf;
        }
        hud.SetPenaltyResult(team, scored, penaltyShots[team]++);
        if (scored) {
            penaltyGoals[team]++;
        }

        if (penaltyShots[1] == penaltyShots[2] && penaltyShots[1] >= 5 && penaltyGoals[1] != penaltyGoals[2]) {
            shootout = false;
            shootoutWinner = penaltyGoals[1] > penaltyGoals[2] ? Team.Team1 : Team.Team2;
            EndMatch();
        } else {
            NextPenalty();
        }
    }

    //-------------------------------------------------------------------------
    // The ball: goals, out of play, possession

    void CheckBall()
    {
        Vector3 p = ball.transform.position;

        foreach (Goal goal in goals) {
            // The goal swaps its inside collider off once the ball has entered it.
            if (!goal.colliderInside.gameObject.activeSelf) {
                Scored(goal.position == GoalPosition.Left ? Team.Team2 : Team.Team1);
                return;
            }
        }

        if (Mathf.Abs(p.z) > kSideLineZ) {
            StartOut(OutState.kOutState_ThrowIn, Other(LastTeam()), new Vector3(p.x, 0, Mathf.Sign(p.z) * (kSideLineZ - 0.5f)));
        } else if (Mathf.Abs(p.x) > kGoalLineX) {
            // Behind the goal line: a corner if the defending team played it there, else a goal kick.
            Team defending = p.x > 0 ? Team.Team2 : Team.Team1;
            if (LastTeam() == defending) {
                GameEngineSingleton<GameProfile>.Instance.matchResults.corners[(int)Other(defending)]++;
                StartOut(OutState.kOutState_Corner, Other(defending), new Vector3(Mathf.Sign(p.x) * (kGoalLineX - 0.5f), 0, Mathf.Sign(p.z) * (kSideLineZ - 0.5f)));
            } else {
                StartOut(OutState.kOutState_GoalKick, defending, new Vector3(Mathf.Sign(p.x) * (kGoalLineX - 6), 0, 0));
            }
        }
    }

    Team LastTeam()
    {
        int last = hasBall != -1 ? hasBall : hadBall;
        return last == -1 ? Team.NotSet : stick[last].team;
    }

    void Scored(Team team)
    {
        MatchResults results = GameEngineSingleton<GameProfile>.Instance.matchResults;
        results.score[(int)team]++;
        // The scorer is the last player of the scoring team that kicked; an own goal counts for
        // nobody.
        if (hadBall != -1 && stick[hadBall].team == team) {
            results.playerResult[hadBall].score++;
        }
        // Carried over the line, the goal is its scorer's shot on goal too.
        if (hasBall != -1 && stick[hasBall].team == team) {
            results.shotsOnGoal[(int)team]++;
        }
        ReleaseBall();
        out_ = (int)OutState.kOutState_Goal;
        timer = 0;
        kickoffTeam = Other(team);
    }

    void StartOut(OutState state, Team team, Vector3 position)
    {
        ReleaseBall();
        out_ = (int)state;
        timer = 0;
        restartTeam = team;
        restartPos = position;
    }

    void UpdateOut()
    {
        if (timer < (out_ == (int)OutState.kOutState_Goal ? 3 : kRestartDelay)) return;

        switch ((OutState)out_) {
            case OutState.kOutState_Goal:
                foreach (Goal goal in goals) {
                    goal.Reset();
                }
                Kickoff(kickoffTeam);
                break;
            case OutState.kOutState_Kickoff:
                out_ = (int)OutState.kOutState_Inactive;
                break;
            default:
                Restart();
                break;
        }
    }

    // The player of the team nearest to the restart spot takes the ball there; a goal kick is the
    // goalkeeper's.
    void Restart()
    {
        int taker = out_ == (int)OutState.kOutState_GoalKick ? Keeper(restartTeam) : Nearest(restartTeam, restartPos, true);
        if (out_ == (int)OutState.kOutState_FreeKick && foulStick >= 0 && stick[foulStick].team == restartTeam) {
            taker = foulStick;
        }
        bool edge = out_ == (int)OutState.kOutState_ThrowIn || out_ == (int)OutState.kOutState_Corner;
        stick[taker].Place(restartPos, edge ? Vector3.zero : (Vector3?)null);
        ball.Reset(restartPos.x, 0.335f, restartPos.z);
        TakeBall(taker);
        out_ = (int)OutState.kOutState_Inactive;
    }

    void Kickoff(Team team)
    {
        ReleaseBall();
        hadBall = -1;
        for (int i = 0; i < stick.Length; i++) {
            stick[i].Place(HomePosition(i, 0, false));
        }
        int taker = team == Team.Team1 ? 10 : 21;
        stick[taker].Place(new Vector3(team == Team.Team1 ? -0.7f : 0.7f, 0, 0));
        ball.Reset(0, 0.335f, 0);
        TakeBall(taker);
        out_ = (int)OutState.kOutState_Kickoff;
        timer = 0;
    }

    void Foul()
    {
        MatchResults results = GameEngineSingleton<GameProfile>.Instance.matchResults;
        Team team = (Team)foul;
        foul = 0;
        // A foul inside the penalty area of the fouling team is a penalty.
        bool penalty = Mathf.Abs(foulPos.x) > kPenaltyAreaX && Mathf.Abs(foulPos.z) < kPenaltyAreaZ
                       && Mathf.Sign(foulPos.x) == Mathf.Sign(AttackedGoalX(team));
        if (penalty) {
            results.penalties[(int)team]++;
            StartOut(OutState.kOutState_Penalty, team, new Vector3(AttackedGoalX(team) - Mathf.Sign(AttackedGoalX(team)) * 11, 0, 0));
            stick[Keeper(Other(team))].Place(new Vector3(AttackedGoalX(team) - Mathf.Sign(AttackedGoalX(team)), 0, 0));
        } else {
            StartOut(OutState.kOutState_FreeKick, team, new Vector3(foulPos.x, 0, foulPos.z));
        }
    }

    void UpdatePossession()
    {
        if (hasBall != -1) {
            possessionTimer += deltaTime;
            // Possession is counted in seconds held.
            if (possessionTimer >= 1) {
                possessionTimer -= 1;
                GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[(int)stick[hasBall].team]++;
            }
            return;
        }

        Vector3 p = ball.transform.position;
        if (HeadBall(p)) return;
        int best = -1;
        float bestDistance = float.MaxValue;
        for (int i = 0; i < stick.Length; i++) {
            Stick s = stick[i];
            if (!s.active || s.IsDown() || (i == kicker && kickTimer > 0)) continue;
            // A fast ball is stopped only by the player it was passed to, or the goalkeeper.
            if (new Vector2(ball.accX, ball.accZ).magnitude > 12 && i != getBall && s.role != Role.Goal) continue;
            // The goalkeeper reaches higher and further, with his hands.
            float reach = s.role == Role.Goal ? kReach * 1.2f : kReach;
            if (p.y > (s.role == Role.Goal ? 2.6f : 1.2f)) continue;
            float d = distToBall(i);
            if (d < reach && d < bestDistance) {
                best = i;
                bestDistance = d;
            }
        }
        if (best != -1) {
            TakeBall(best);
        }
    }

    void TakeBall(int index)
    {
        MatchResults results = GameEngineSingleton<GameProfile>.Instance.matchResults;
        if (passFrom != -1 && stick[passFrom].team == stick[index].team && passFrom != index) {
            results.passesCompleted[(int)stick[index].team]++;
        }
        passFrom = -1;
        hasBall = index;
        hadBall = index;
        getBall = -1;
        stick[index].holdingBall = stick[index].role == Role.Goal;
        ball.accX = 0;
        ball.accZ = 0;
        decisionTimer = stick[index].role == Role.Goal ? 1 : 0.5f;
        if (stick[index].team == userTeam && stick[index].role == Role.Field) {
            controlled = index;
        }
        if (stick[index].team == userTeam2 && stick[index].role == Role.Field) {
            controlled2 = index;
        }
    }

    void ReleaseBall()
    {
        if (hasBall != -1) {
            stick[hasBall].holdingBall = false;
            kicker = hasBall;
            kickTimer = 0.3f;
        }
        hasBall = -1;
        ball.fixedPos = Vector3.zero;
        ball.fixedHeight = 0;
    }

    // The ball stays at the feet of its holder, or in the goalkeeper's hands.
    void HoldBall()
    {
        if (hasBall == -1) return;

        Stick s = stick[hasBall];
        Vector3 front = s.pos3d + (s.transform.rotation * Vector3.forward) * 0.7f;
        ball.fixedHeight = s.holdingBall ? 1 : 0;
        ball.fixedPos = new Vector3(front.x, ball.fixedHeight, front.z);
    }

    //-------------------------------------------------------------------------
    // Kicks

    void Pass(int from, int to)
    {
        Vector3 target = stick[to].pos3d + (stick[to].transform.rotation * Vector3.forward) * 2;
        float distance = Flat(target - stick[from].pos3d).magnitude;
        stick[from].doKick(false, false);
        ReleaseBall();
        cross = OnWing(stick[from]);
        if (cross) {
            // A cross goes high into the penalty area, for the receiver to head.
            target = PenaltySpot(stick[from].team);
            ball.PassTo(target.x, target.z, 0.3f, true);
        } else if (distance > 30) {
            // A far team-mate gets a lofted pass; it carries about 37 units a power.
            ball.PassHigh(target.x, target.z, distance / 37);
        } else {
            ball.PassTo(target.x, target.z, Mathf.Clamp(distance / 40, 0.3f, 0.55f));
        }
        GameEngineSingleton<GameProfile>.Instance.matchResults.passes[(int)stick[from].team]++;
        passFrom = from;
        getBall = to;
        if (stick[from].team == userTeam) {
            tutorial.OnPassed();
        }
    }

    void Shoot(int from, float aim)
    {
        Stick shooter = stick[from];
        Stick keeper = stick[Keeper(Other(shooter.team))];
        float goalX = AttackedGoalX(shooter.team);
        // Aimed at the corner away from the goalkeeper, moved by the joypad's aim.
        float z = Mathf.Clamp((keeper.pos3d.z > 0 ? -3.2f : 3.2f) + aim * 3, -kPostZ + 0.3f, kPostZ - 0.3f);
        float distance = Flat(new Vector3(goalX, 0, z) - shooter.pos3d).magnitude;

        shooter.doKick(false, true);
        ReleaseBall();
        ball.ShotTo(goalX, z, Mathf.Clamp(0.5f + distance / 80, 0.5f, 0.8f) * shooter.Boost(c => c.attributeShoot));
        lastShot = from;
        hadBall = from;
        GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[(int)shooter.team]++;
        // The goalkeeper dives to where the shot crosses his line, as far as he gets: further on a
        // harder level, and by some luck.
        float flight = Mathf.Abs(goalX - ball.x) / Mathf.Max(1, Mathf.Abs(ball.accX));
        float dive = 0.8f + 0.6f * calculatedDifficultyLevel + RandomRange(0, 0.8f);
        float crossZ = ball.z + ball.accZ * flight;
        keeper.runTo = new Vector3(keeper.pos3d.x, 0, keeper.pos3d.z + Mathf.Clamp(crossZ - keeper.pos3d.z, -dive, dive));
        keeper.doGoalJump(flight);
        goalieDelay = flight + 0.5f;
        if (shooter.team == userTeam) {
            tutorial.OnShot();
        }
    }

    // A tackle at the holder's feet: it wins the ball, or ends in a foul.
    void Tackle(int index, bool slide)
    {
        Stick s = stick[index];
        Stick holder = HasBall();
        if (slide) {
            s.doFaint();
        }
        if (holder == null || holder.team == s.team || Flat(holder.pos3d - s.pos3d).magnitude > (slide ? 2.5f : 1.5f)) return;

        if (Random.value < (slide ? 0.6f : 0.4f)) {
            TakeBall(index);
            if (s.team == userTeam) {
                tutorial.OnTackled();
            }
        } else if (slide) {
            holder.doFaint();
            foul = (int)holder.team;
            foulStick = holder.KI;
            foulPos = ball.transform.position;
            timer = 0;
        }
    }

    // Beside the penalty area that the player's team attacks, as at a corner: a pass from there is
    // a cross.
    bool OnWing(Stick s)
    {
        return Mathf.Sign(s.pos3d.x) == Mathf.Sign(AttackedGoalX(s.team)) && Mathf.Abs(s.pos3d.x) > kPenaltyAreaX
               && Mathf.Abs(s.pos3d.z) > kPenaltyAreaZ;
    }

    // A cross reaching its receiver above his feet: he heads it at the goal. Aimed halfway there,
    // the header comes down under the bar at the goal.
    bool HeadBall(Vector3 p)
    {
        if (!cross || getBall == -1 || p.y < 1.2f || p.y > 2.6f || distToBall(getBall) > kReach * 1.5f) return false;

        Stick s = stick[getBall];
        Vector3 aim = Vector3.Lerp(Flat(p), new Vector3(AttackedGoalX(s.team), 0, RandomRange(-kPostZ, kPostZ) * 0.8f), 0.5f);
        s.doKick(true, false);
        ball.PassHeader(aim.x, aim.z, false);
        GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[(int)s.team]++;
        cross = false;
        hadBall = getBall;
        lastShot = getBall;
        getBall = -1;
        return true;
    }

    //-------------------------------------------------------------------------
    // Players

    void UpdatePlayers()
    {
        Vector3 p = ball.transform.position;
        Team holding = LastTeamHolding();

        switchTimer -= deltaTime;
        if (userTeam != Team.NotSet && (hasBall == -1 || stick[hasBall].team != userTeam) && (controlled == -1 || switchTimer <= 0)) {
            // Without the ball the user controls the field player nearest to it.
            controlled = Nearest(userTeam, p, false);
            switchTimer = 0.5f;
        }
        switchTimer2 -= deltaTime;
        if (userTeam2 != Team.NotSet && (hasBall == -1 || stick[hasBall].team != userTeam2) && (controlled2 == -1 || switchTimer2 <= 0)) {
            controlled2 = Nearest(userTeam2, p, false);
            switchTimer2 = 0.5f;
        }

        int chaser1 = Nearest(Team.Team1, getBall == -1 ? p : ball.preview[20], false);
        int chaser2 = Nearest(Team.Team2, getBall == -1 ? p : ball.preview[20], false);

        for (int i = 0; i < stick.Length; i++) {
            Stick s = stick[i];
            if (!s.active) continue;

            if (i == controlled || i == controlled2) {
                UserControl(i, i == controlled ? joypad : joypad2);
            } else if (s.role == Role.Goal) {
                KeeperKI(i);
            } else if (i == hasBall) {
                HolderKI(i);
            } else if (i == getBall || ((i == chaser1 || i == chaser2) && (hasBall == -1 || stick[hasBall].team != s.team))) {
                // Runs to the ball, or to where a pass to him will arrive.
                s.runTo = getBall == i ? ball.preview[20] : p;
                s.speed = kRunSpeed;
                if (hasBall != -1 && Flat(stick[hasBall].pos3d - s.pos3d).magnitude < kReach * 1.2f
                    && Random.value < deltaTime * TackleChance(s.team)) {
                    Tackle(i, false);
                }
            } else {
                s.runTo = HomePosition(i, p.x, holding == s.team);
                s.speed = kRunSpeed * 0.8f;
            }
        }
    }

    Team LastTeamHolding()
    {
        return hadBall == -1 ? Team.NotSet : stick[hadBall].team;
    }

    // Tackles a second by the computer: harder opponents win the ball back more often, and in
    // the tutorial they leave the user's player the ball.
    float TackleChance(Team team)
    {
        if (team == userTeam || team == userTeam2) return 0.5f;
        return isTutor ? 0 : 0.3f + 0.25f * calculatedDifficultyLevel;
    }

    // The player follows the given joypad, his user's.
    void UserControl(int index, Joypad joypad)
    {
        Stick s = stick[index];
        Vector3 direction = new Vector3(joypad.direction.x, 0, joypad.direction.y);
        bool sprinting = joypad.button3 && s.sprint > 0 && direction != Vector3.zero;

        s.runTo = s.pos3d + direction * 5;
        s.speed = (index == hasBall ? kDribbleSpeed : kRunSpeed) * (sprinting ? 1.4f : 1);
        s.sprint = Mathf.Clamp01(s.sprint + deltaTime * (sprinting ? -0.3f : 0.1f));
        if (direction != Vector3.zero) {
            tutorial.OnMoved(deltaTime);
        }

        if (index == hasBall) {
            if (joypad.button1Down) {
                int mate = PassTarget(index, direction == Vector3.zero ? new Vector3(AttackedGoalX(s.team), 0, 0) - s.pos3d : direction);
                if (mate != -1) {
                    Pass(index, mate);
                }
            } else if (joypad.button2Down) {
                Shoot(index, joypad.direction.y);
            }
        } else if (joypad.button1Down || joypad.button2Down) {
            Tackle(index, joypad.button2Down);
        }
    }

    void HolderKI(int index)
    {
        Stick s = stick[index];
        Vector3 goal = new Vector3(AttackedGoalX(s.team), 0, 0);
        // The goalkeeper keeps his place; a field player dribbles towards the goal.
        s.runTo = s.role == Role.Goal ? s.pos3d : goal;
        s.speed = kDribbleSpeed;

        decisionTimer -= deltaTime;
        if (decisionTimer > 0) return;
        decisionTimer = 0.5f;

        float toGoal = Flat(goal - s.pos3d).magnitude;
        int opponent = Nearest(Other(s.team), s.pos3d, true);
        bool pressed = opponent != -1 && Flat(stick[opponent].pos3d - s.pos3d).magnitude < 3;
        if (toGoal < 22 && s.role == Role.Field) {
            Shoot(index, 0);
        } else if (pressed || s.role == Role.Goal || OnWing(s)) {
            int mate = PassTarget(index, goal - s.pos3d);
            if (mate != -1) {
                Pass(index, mate);
            }
        }
    }

    void KeeperKI(int index)
    {
        Stick s = stick[index];
        if (index == hasBall) {
            HolderKI(index);
            return;
        }
        // Still in his dive.
        if (goalieDelay > 0) return;

        float goalX = -AttackedGoalX(s.team);
        Vector3 p = ball.transform.position;
        s.runTo = new Vector3(goalX - Mathf.Sign(goalX) * 1.5f, 0, Mathf.Clamp(p.z * 0.3f, -kPostZ + 0.5f, kPostZ - 0.5f));
        s.speed = 4;
    }

    // The free team-mate most in the given direction, not too near.
    int PassTarget(int from, Vector3 direction)
    {
        Stick s = stick[from];
        int best = -1;
        float bestValue = float.MinValue;
        for (int i = 0; i < stick.Length; i++) {
            Stick mate = stick[i];
            if (i == from || !mate.active || mate.team != s.team || mate.role == Role.Goal) continue;
            Vector3 to = Flat(mate.pos3d - s.pos3d);
            if (to.magnitude < 4) continue;
            float value = Vector3.Dot(to.normalized, direction.normalized) * 30 - to.magnitude * 0.5f;
            if (value > bestValue) {
                bestValue = value;
                best = i;
            }
        }
        return best;
    }

    int Nearest(Team team, Vector3 position, bool withKeeper)
    {
        int best = -1;
        float bestDistance = float.MaxValue;
        for (int i = 0; i < stick.Length; i++) {
            Stick s = stick[i];
            if (s.team != team || !s.active || (!withKeeper && s.role == Role.Goal)) continue;
            float d = Flat(s.pos3d - position).magnitude;
            if (d < bestDistance) {
                bestDistance = d;
                best = i;
            }
        }
        return best;
    }

    int Keeper(Team team)
    {
        return team == Team.Team1 ? 0 : 11;
    }

    // The formation place, moved with the ball and up the pitch while the team has it.
    Vector3 HomePosition(int index, float ballX, bool attacking)
    {
        Vector2 place = kFormation[index % 11];
        float side = index < 11 ? 1 : -1;
        float x = place.x * side + (index % 11 == 0 ? 0 : ballX * 0.4f + (attacking ? 8 * side : 0));
        return new Vector3(Mathf.Clamp(x, -kGoalLineX + 2, kGoalLineX - 2), 0, place.y);
    }

    //-------------------------------------------------------------------------
    // Playback of the recording

    public void OnPlayback(bool active)
    {
        if (active) {
            // The match stands still while the recording plays; it goes on from here afterwards.
            ballSaved = ball.transform.position;
            ballVelocitySaved = ball.GetComponent<Rigidbody>().velocity;
            sticksSaved = new Vector3[stick.Length];
            for (int i = 0; i < stick.Length; i++) {
                sticksSaved[i] = stick[i].transform.position;
            }
            ball.OnPlayback(true);
            playbackModeActive = true;
        } else {
            playbackModeActive = false;
            ball.OnPlayback(false);
            ball.transform.position = ballSaved;
            ball.GetComponent<Rigidbody>().velocity = ballVelocitySaved;
            for (int i = 0; i < stick.Length; i++) {
                stick[i].transform.position = sticksSaved[i];
            }
        }
    }

    //-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
}

//-----------------------------------------------------------------------------
