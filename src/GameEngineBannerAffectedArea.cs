using UnityEngine;

public class GameEngineBannerAffectedArea : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// This hook is empty.
	/// </summary>
	public void OnDestroy() {
	}
}
