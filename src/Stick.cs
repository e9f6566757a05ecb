using UnityEngine;

/// <summary>
/// One player figure on the pitch. The match (Game) tells it where to run (runTo) and how fast; it
/// turns and runs there unless it lies on the ground after a slide or a foul, or kicks, or dives for
/// the ball.
/// </summary>
public class Stick : MonoBehaviour
{
    [HideInInspector] public int       KI;
    [HideInInspector] public Game.Team team;
    [HideInInspector] public Game.Role role;
    [HideInInspector] public string    playerName;
    [HideInInspector] public bool      active = true;
    [HideInInspector] public bool      holdingBall;
    [HideInInspector] public Vector3   pos3d;
    [HideInInspector] public Vector3   runTo;
    [HideInInspector] public float     speed;
    // Sprint power left, 0 to 1.
    [HideInInspector] public float     sprint = 1;

    float downTimer;
    float jumpTimer;
    float kickTimer;

    public void Setup(int index, Game.Team team, Game.Role role, string playerName)
    {
        KI = index;
        this.team = team;
        this.role = role;
        this.playerName = playerName;
    }

    // Puts the player on the spot at once, facing the point, or the other team's goal.
    public void Place(Vector3 position, Vector3? lookAt = null)
    {
        Vector3 goal = new Vector3(team == Game.Team.Team1 ? Game.kGoalLineX : -Game.kGoalLineX, 0, 0);
        transform.position = position;
        transform.rotation = Quaternion.LookRotation((lookAt ?? goal) - position);
        pos3d = position;
        runTo = position;
        downTimer = 0;
        jumpTimer = 0;
    }

    public void Step(float deltaTime)
    {
        downTimer -= deltaTime;
        kickTimer -= deltaTime;
        // A player on the ground, or in the middle of a kick, keeps his place.
        if (downTimer <= 0 && kickTimer <= 0 && active) {
            Vector3 to = new Vector3(runTo.x, 0, runTo.z) - new Vector3(pos3d.x, 0, pos3d.z);
            float step = speed * Boost(c => c.attributeSpeed) * deltaTime;
            if (jumpTimer > 0) {
                // A dive covers the rest of its way in the time it has left.
                step = to.magnitude * Mathf.Min(1, deltaTime / jumpTimer);
                jumpTimer -= deltaTime;
            }
            if (to.magnitude > 0.05f) {
                transform.position = pos3d + (to.magnitude > step ? to.normalized * step : to);
                transform.rotation = Quaternion.LookRotation(to);
            }
        }
        pos3d = transform.position;
    }

    // The character he plays (a deployed one, or the team's own) runs and shoots harder than the
    // team's own player by a tenth a point of Speed or Shoot over his.
    public float Boost(System.Func<CharacterDefinition, GameEngineItemAttribute> attribute)
    {
        PlayerResult player = GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[KI];
        return 1 + 0.1f * (attribute(player.characterDefinition).value - attribute(player.playerDefinition.defaultCharacterDefinition).value);
    }

    public bool IsDown()
    {
        return downTimer > 0;
    }

    public void doKick(bool header, bool shot)
    {
        kickTimer = shot ? 0.4f : 0.25f;
    }

    public void doFaint()
    {
        downTimer = 1.2f;
    }

    public void doGoalJump(float duration)
    {
        jumpTimer = duration;
    }

    // A goalkeeper watches closely while the ball is in his half.
    public bool IsConcentrated()
    {
        Vector3 ball = Global.global.game.ball.transform.position;
        return role == Game.Role.Goal && Mathf.Sign(ball.x) == Mathf.Sign(pos3d.x);
    }
}
