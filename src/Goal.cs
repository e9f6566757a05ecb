//-----------------------------------------------------------------------------

using UnityEngine;

//-----------------------------------------------------------------------------

public class Goal : MonoBehaviour
{
    //-------------------------------------------------------------------------

    public NetTrigger[]   netTriggers;
    /// <summary>
    /// Copied into every net trigger on `Reset`, so all triggers of one goal report the same side.
    /// </summary>
    public GoalPosition   position;
    public MeshCollider   colliderInside;
    public MeshCollider   colliderOutside;

    //-------------------------------------------------------------------------

    public void Reset()
    {
        // Resets each trigger and hands it this goal's position before the colliders are restored.
        foreach (var netTrigger in netTriggers) {
            netTrigger.Reset();
            netTrigger.position = position;
        }

        // Ready state: the inside collider is on and the outside one off. `OnTriggerEnter` swaps
        // them when the ball enters.
        colliderInside.gameObject.SetActive(true);
        colliderOutside.gameObject.SetActive(false);
    }

    //-------------------------------------------------------------------------

    void OnTriggerEnter(Collider other)
    {
        // Only objects tagged "Ball" count; any other collider entering the trigger is ignored.
        if (other.gameObject.CompareTag("Ball")) {

            // The colliders stay swapped until `Reset` runs again, and every net trigger is told
            // the ball is in.
            colliderInside.gameObject.SetActive(false);
            colliderOutside.gameObject.SetActive(true);

            foreach (var netTrigger in netTriggers) {
                netTrigger.BallInGoal();
            }
        }
    }

    //-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
}
