using UnityEngine;

public class GameEngineBannerCanvas : MonoBehaviour {
	public float updateTime;
	// Update is called once per frame
	void Update () {
		updateTime -= Time.deltaTime;
		if (updateTime < 0) {
			updateTime = 0.1f;
			// Every 0.1 s the canvas is moved to the last sibling, which keeps it drawn above
			// siblings added later.
			transform.SetAsLastSibling();
		}
	}
}
