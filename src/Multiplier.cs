using UnityEngine;

public class Multiplier : MonoBehaviour 
{
	public int 	multiplier;
	public int	index;

	public bool	collectedSelf		= false;
	public bool	collectedOpponent	= false;
	
	public bool	showSelf;

	/// <summary>
	/// Each pickup starts uncollected and shown from the self side.
	/// </summary>
	void Start() 
	{
		// At the start player and opponent have not collected it yet
		collectedSelf		= false;
		collectedOpponent	= false;

		// Assume that this is self, when not decided at start
		showSelf			= true;

		UpdateState();
	}
	
	public void UpdateState()
	{
		// Update if multiplier has been collected by self or opponent
		if (showSelf)
		{
			// Visibility follows the viewed side. Only the self copy can be touched, and only
			// until self collects it.
			gameObject.SetActive(! collectedSelf);
		}
		else
		{
			gameObject.SetActive(! collectedOpponent);
		}

		// Make only the one for self pickable
		GetComponent<SphereCollider>().enabled	= showSelf && ! collectedSelf;
	}

	// Return the multiplier when you get it
	public int Collected(bool self)
	{
		// Repeated calls return the multiplier again; no collected check is made.
		if (self)
		{
			collectedSelf = true;
		}
		else
		{
			collectedOpponent = true;
		}

		// Update visibility
		UpdateState();

		// Return value
		return multiplier;
	}
}
