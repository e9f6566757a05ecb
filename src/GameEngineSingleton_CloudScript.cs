/*
 * Declares an empty cloud script result and an error subtype adding nothing to
 * GameEnginePlayerAccountError.
 */
using UnityEngine;
using System.Runtime.Serialization.Json;
using System.Reflection.Emit;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.SceneManagement;

public class GameEnginePlayerAccountErrorExecuteCloudScript : GameEnginePlayerAccountError
{

}

public class GameEnginePlayerAccountExecuteCloudScriptResult
{

}
