using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Sign-in with the platform's game service (Game Center, Google Play Games). This device has no
/// such service: nobody is signed in and a sign-in fails on the next frame.
/// </summary>
public class GameEngineGameCenter : GameEngineSingleton<GameEngineGameCenter>
{
	public bool IsAuthenticated()
	{
		return false;
	}

	public void Authenticate(Action onSuccess, Action<string> onError)
	{
		StartCoroutine(AuthenticateFailed(onError));
	}

	IEnumerator AuthenticateFailed(Action<string> onError)
	{
		yield return null;
		onError("No game service account is signed in on this device");
	}
}
