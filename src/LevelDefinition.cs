/*
 * Asset data for one playable level: scene to load, display logo and order, free-ride rank lock,
 * entry fee and wind range.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LevelDefinition : ScriptableObject
{
	public string	levelName;
	public string	sceneName;    
	public Sprite	logo;
	public int		sortNo;
    public int lockRankFreeRide;
    public bool isFreeRideLevel;
    public int      fee;    //Level fee shown in store

    public float windLow;
    public float windHigh;

    [NonSerialized]
    public bool disabled;
}
