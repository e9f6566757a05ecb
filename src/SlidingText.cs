/*
 * Scrolls a ScrollRect horizontally every frame and wraps back to the start near the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlidingText : MonoBehaviour {

    ScrollRect scrollRect;
    public float speed = 5;


    void Awake () {
        scrollRect = this.GetComponent<ScrollRect>();
    }
	

	void Update () {
        // Larger speed means slower scrolling: at 5, a full pass takes about 5 seconds.
        scrollRect.horizontalNormalizedPosition += Time.deltaTime / speed;

        if (scrollRect.horizontalNormalizedPosition >= 0.999f) {
            scrollRect.horizontalNormalizedPosition = 0;
        }
    }



}
