using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;

public class GameEnginePlayerAccountUpdateAccountDataResult {
	
}

/// <summary>
/// Carries a display message plus the PlayFab error it came from.
/// </summary>
public class GameEnginePlayerAccountError {
	public string errorMessage;
	public PlayFabError playFabError;
}
