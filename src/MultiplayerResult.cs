/*
 * Builds the record of one finished multiplayer match for display. The constructor stores both
 * scores in GameEngineValueSecure wrappers and decides win and draw from the end reason. It then
 * fills the local and opponent identity fields from the network players when they are given, and
 * otherwise from the signed-in account and placeholder values. InitCommon has an empty body.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerResult
{

    public string name;
    public string oppponenName;
    public string opponentCountry;
    public string oponnentPlayerID;
    public int rank;
    public int opponentRank;
    public string country;
    public GameEngineValueSecure score;
    public GameEngineValueSecure opponentScore;
    public bool win;
    public bool draw;
    public Sprite profileImage;
    public Sprite opponentProfileImage;
    public string opponentAvatarURL;
    public bool resultHandled;
    public bool refundableDisconnect;
    public Reason reason;

    public bool xpLoss; //default false special for concede

	public enum Reason
	{
		MatchEnd,
		Simulate,           // simulation for UI testing purpose
		GiveUpLocal,
		GiveUpOpponent,
		PreWinLocal,
		PreWinOpponent,
		TimeOverLocal,
		TimeOverOpponent,
        ShootOut,
	}

	/// <summary>
	/// Either player may be null. That is expected only for Simulate; any other reason still builds
	/// a result but logs an error.
	/// </summary>
	public MultiplayerResult( Reason reason_, NetworkPlayer localPlayer, NetworkPlayer opponentPlayer, int scoreLocal, int scoreOpponent, bool looseXp = false )
	{

        score = new GameEngineValueSecure();
        opponentScore = new GameEngineValueSecure();


		reason = reason_;

        profileImage =  GameEngineSingleton<PlayerAccount>.Instance.userProfile.userProfilePicture;
        // The opponent picture starts as the account's default picture and is replaced only when
        // an opponent player is supplied.
        opponentProfileImage = GameEngineSingleton<PlayerAccount>.Instance.userDefaultProfilePicture;

		score.Value = scoreLocal;
		opponentScore.Value = scoreOpponent;

        xpLoss = looseXp;

		// Forfeits, pre-wins and time-outs fix the outcome whatever the score. ShootOut, and
		// through default MatchEnd and Simulate, compare scores instead: 2–2 gives draw true and
		// win false, and 3–1 gives win true.
		switch(reason)
		{
			case Reason.ShootOut:
                draw = ( score.Value == opponentScore.Value );
                win = !draw && score.Value > opponentScore.Value;
				break;

			case Reason.PreWinLocal:
				win = true;
				draw = false;
				break;
			case Reason.PreWinOpponent:
				win = false;
				draw = false;
				break;
			case Reason.GiveUpOpponent:
				win = true;
				draw = false;
				break;
			case Reason.GiveUpLocal:
				win = false;
				draw = false;
				break;
			case Reason.TimeOverLocal:
				win = false;
				draw = false;
				break;
			case Reason.TimeOverOpponent:
				win = true;
				draw = false;
				break;
			default:
                draw = ( score.Value == opponentScore.Value );
                win = !draw && score.Value > opponentScore.Value;
				break;
		}

        // Without a local player, name, rank and country come from the signed-in account.
        if( localPlayer != null )
        {
            name = localPlayer.name;
            rank = localPlayer.rank;
            country = localPlayer.location;
        }
        else
        {
            name = GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName;
            // Rank is looked up from the account's xp through the profile's rank definition.
            rank = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp).rank;
            country =  GameEngineSingleton<PlayerAccount>.Instance.userProfile.userCountryCode;

            if( reason_ != Reason.Simulate )
            {
                Debug.LogError("MultiplayerResult with no local player and no simulation!");
            }
        }


        if (opponentPlayer != null )
        {
             oppponenName = opponentPlayer.name;
             opponentRank = opponentPlayer.rank;
             opponentProfileImage = opponentPlayer.spriteProfilePicture;
             opponentAvatarURL = opponentPlayer.avatarURL;
             opponentCountry = opponentPlayer.location;
             oponnentPlayerID = opponentPlayer.playFabId;
        }
        else
        {
             oppponenName = "Other player";
             // The integer overload of Random.Range excludes the upper bound, so the placeholder
             // rank falls between 1 and 149.
             opponentRank = UnityEngine.Random.Range(1, 150);
             // In this branch opponentAvatarURL and oponnentPlayerID stay null, and the opponent
             // picture keeps the default set earlier.
             opponentCountry = null;

            if( reason_ != Reason.Simulate )
            {
                Debug.LogError("MultiplayerResult with no opponent player and no simulation!");
            }
        }
	}

	public void InitCommon()
	{
	}
}
