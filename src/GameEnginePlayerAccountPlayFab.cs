using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// PlayFab side of the account that engine code reaches without knowing the game's account class:
/// the local profile and PlayStream player events.
/// </summary>
public class GameEnginePlayerAccountPlayFab : GameEngineSingleton<GameEnginePlayerAccountPlayFab>
{
	public GameEnginePlayerAccountProfile userProfile
	{
		get
		{
			return GameEngineSingleton<PlayerAccount>.Instance.userProfile;
		}
	}

	/// <summary>
	/// Written only while logged in; a failure is logged and otherwise ignored.
	/// </summary>
	public void WritePlayerEvent(string eventName, Dictionary<string, object> body)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			return;
		}

		PlayFabClientAPI.WritePlayerEvent(new WriteClientPlayerEventRequest { EventName = eventName, Body = body }, result => { }, error =>
		{
			Debug.LogWarning("GameEnginePlayerAccountPlayFab: event " + eventName + " not written: " + error.GenerateErrorReport());
		});
	}
}
