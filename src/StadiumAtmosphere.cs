/*
 * Pairs an audio clip with a serialized priority that defaults to 100.
 */
using System;
using UnityEngine;

[Serializable]
public class StadiumAtmosphere
{
    public AudioClip clip;
    public int priority = 100;
}
