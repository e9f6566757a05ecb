using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial match (Game.tutorial): it tells the player the next control to try, for attack
/// while his team has the ball and for defence while the other has it, and when the match is over it
/// accounts for the tutorial's reward.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public Text labelText;

    bool  attack = true;
    float moved;
    bool  passed;
    bool  shot;
    bool  tackled;

    void Start()
    {
        Show();
    }

    public void SetMode(bool attack)
    {
        this.attack = attack;
        Show();
    }

    public void OnMoved(float seconds)
    {
        moved += seconds;
        Show();
    }

    public void OnPassed()
    {
        passed = true;
        Show();
    }

    public void OnShot()
    {
        shot = true;
        Show();
    }

    public void OnTackled()
    {
        tackled = true;
        Show();
    }

    void Show()
    {
        if (moved < 1) {
            labelText.text = "MOVE YOUR PLAYER";
        } else if (!attack) {
            labelText.text = tackled ? "WIN THE BALL BACK" : "DEFEND OR SLIDE TO WIN THE BALL";
        } else if (!passed) {
            labelText.text = "PASS TO A TEAM MATE";
        } else if (!shot) {
            labelText.text = "SHOOT AT THE GOAL";
        } else {
            labelText.text = "SCORE A GOAL!";
        }
    }

    public void Complete()
    {
        GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.TutorialPlayed, null);
    }
}
