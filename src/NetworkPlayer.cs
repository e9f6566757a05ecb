/*
 * Per-player multiplayer state: flags for turn, readiness, finish, tee and tie outcomes, a rank, a
 * secure score, and profile details.
 */
using UnityEngine;

public class NetworkPlayer : GameEngineNetworkPlayer
{
    // Multiplayer
    public bool 			hasTurn;
    public bool 			isReady;
    public bool				isOpponent;
    public bool				hasFinished;
    public bool				instantiated;
    public bool				revenge;

    public Stick			stick;

    public bool				leftGame;

    public bool				paidFee;

    /// <summary>
    /// Starts at 1 until changed.
    /// </summary>
    public int				rank				= 1;

    public bool				skippedIntro;
    public bool				timeOver;

    // Tee
    public bool				teeSet;

    public bool				preWin;
    public bool				playedTie;
    public int				shootoutDistance;

    public GameEngineValueSecure score;

    // Extra
    public Sprite spriteProfilePicture;			// The profile photo
    public string avatarURL;					// The url for the profile photo
    public int boardIndex;						// The client's game board index
    public string				location;

    /// <summary>
    /// Creates the score here, so every new instance has one before any field is set.
    /// </summary>
    public NetworkPlayer()
    {
        score = new GameEngineValueSecure();
    }
}
