/*
 * Makes the object flicker by jumping, at short random intervals measured in unscaled time (so it
 * keeps running when timeScale is zero), to a random offset from its start position inside the
 * leftTop–bottomRight box.
 */
using UnityEngine;

public class FlashLights : MonoBehaviour {

    private Vector3 startPosition;
    private float timer = 0;
    public Vector3 leftTop;
    public Vector3 bottomRight;

    void Start () {
       startPosition = transform.position;
    }
	void Update () {
        timer += Time.unscaledDeltaTime;
        if (timer < 0.05f) return;
        // Restarting the timer at 0 to 0.02 s means the next jump waits roughly 0.03 to 0.05 s; y
        // and z share one diagonal point, while x is picked on its own.
        timer = Random.value * 0.02f;
        Vector3 diagonalPoint = Vector3.Lerp(leftTop, bottomRight, Random.value);
        transform.position = startPosition + new Vector3(Mathf.Lerp(leftTop.x, bottomRight.x, Random.value), diagonalPoint.y, diagonalPoint.z);   
	}
}
