/*
 * Holds the outcome of a login: a flag for a newly created account and an optional error, which
 * the PlayFabError constructor converts through the PlayerAccount singleton's FormatError.
 */
using UnityEngine;
using System.Runtime.Serialization.Json;
using System.Reflection.Emit;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.SceneManagement;

#region Results

public class GameEnginePlayerAccountLoginResult
{
  public bool newPlayerAccount;
  public GameEnginePlayerAccountError error;
  public GameEnginePlayerAccountLoginResult(PlayFabError error_)
	{
    error = GameEngineSingleton<PlayerAccount>.Instance.FormatError(error_);
	}
  public GameEnginePlayerAccountLoginResult()
	{

  }
  public bool IsInvalidVersion()
  {
    // Returns true only when both error layers exist and the PlayFab code is VersionNotFound; a
    // result built without an error always returns false.
    if (this.error != null && this.error.playFabError != null && error.playFabError.Error == PlayFabErrorCode.VersionNotFound)
    {
      return true;
    }
    return false;
  }
}

#endregion
