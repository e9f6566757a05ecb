// Stand-in for the Facebook SDK for Unity's settings asset (Facebook.Unity.Settings.FacebookSettings):
// src only holds a reference to it.
using UnityEngine;

namespace Facebook.Unity.Settings
{
    public class FacebookSettings : ScriptableObject
    {
    }
}
