/*
 * On entering the state machine, writes a pose index into the named integer parameter: 8 while the
 * stick holds the ball, 9 for a concentrated goal role, otherwise a random index.
 */
using UnityEngine;

public class IdleStateMachineBehaviour : StateMachineBehaviour {

    public string parameterName;

    public int[] states;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Stick stick = animator.GetComponent<Stick>();
        if(stick != null && stick.holdingBall)
        {
            animator.SetInteger(parameterName, 8);
        }
        else if (stick != null && stick.role == Game.Role.Goal && stick.IsConcentrated())
        {
            animator.SetInteger(parameterName, 9);
        }
        else
        {
            // Picks 0 to states.Length − 1; only the array length is used.
            animator.SetInteger(parameterName, UnityEngine.Random.Range(0, states.Length));
        }
    }
}
