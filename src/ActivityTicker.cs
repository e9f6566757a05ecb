using UnityEngine;

public static class ActivityTicker
{
	public static bool isInitialized = false;

	// Called each time the main menu opens; sets up once.
	public static void InializeActivityTicker()
	{
		if (isInitialized)
			return;
		isInitialized = true;
		Debug.Log("ActivityTicker: initialized");
	}
}
