using UnityEngine;

public class SaveTransformOnStart : MonoBehaviour
{
	public Vector3 position;
	public Vector3 rotation;

	// Use this for initialization
	void Start ()
	{
		// Captured in Start, so any movement made during Awake is already included.
		position 	= transform.position;
		rotation 	= transform.rotation.eulerAngles;
	}
}//EOC
