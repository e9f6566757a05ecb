/*
 * Declares empty result types for account operations; they carry no fields.
 */
using UnityEngine;
using System.Runtime.Serialization.Json;
using System.Reflection.Emit;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.SceneManagement;

#region Results

public class GameEnginePlayerAccountAddZendatorIDResult
{

}

public class GameEnginePlayerAccountLogOutResult
{

}

public class GameEnginePlayerAccountSendRecoveryMailResult
{

}

#endregion
