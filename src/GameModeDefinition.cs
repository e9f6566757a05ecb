/*
 * Lists the kinds of match and gives each mode definition one.
 */
using UnityEngine;

public enum GameMode
{
    Tutorial,
    League,
    Season,
    Worldcup,
    QuickGame
}

[System.Serializable]
public class GameModeDefinition : ItemDefinition
{
    public GameMode gameMode;
}
