using UnityEngine;

/// <summary>
/// Empty behaviour with no effect at runtime.
/// </summary>
public class ReloadLevel : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}//EOC
