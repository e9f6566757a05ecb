using UnityEngine;
using UnityEngine.UI;

public class GameEnginePanelSpinner : MonoBehaviour {

	public Text labelText;
	public Image image;

	// Update is called once per frame
	void Update () {
		// Turns a full 360 degrees clockwise per second, independent of frame rate.
		image.transform.Rotate (new Vector3 (0, 0, -360 * Time.deltaTime));
	}
}
