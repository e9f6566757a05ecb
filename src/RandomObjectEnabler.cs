/*
 * On Awake, deactivates every listed object, then activates a random number of them between
 * minAmount and maxAmount inclusive, each drawn from a shrinking copy of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomObjectEnabler : MonoBehaviour
{
	public GameObject[] gameObjects;
	public int 			minAmount;
	public int 			maxAmount;
	
	void Awake()
	{
		List<GameObject> tGameObjectsTmp 		= new List<GameObject>(gameObjects);
		// The int overload of Range excludes its upper bound, so the +1 makes maxAmount reachable;
		// e.g. min 2, max 4 yields 2, 3 or 4.
		int 			 tRandomNumberOfObjects = UnityEngine.Random.Range(minAmount, maxAmount + 1);
		
		foreach (GameObject tGameObject in gameObjects)
		{
			tGameObject.SetActive(false);
		}

		while (tRandomNumberOfObjects > 0)
		{
			// Stops early when the drawn count exceeds the number of objects.
			if (tGameObjectsTmp.Count == 0)
			{
				break;
			}

			GameObject tGameObjectAtRandom = tGameObjectsTmp[UnityEngine.Random.Range(0, tGameObjectsTmp.Count)];
			
			tGameObjectsTmp.Remove(tGameObjectAtRandom);

			tGameObjectAtRandom.SetActive(true);
			tRandomNumberOfObjects--;
		}
	}
}//EOC
