// Stand-in for Unity's simple engine enums (UnityEngine.CoreModule, Physics, TextRendering): KeyCode, Space,
// ForceMode, TextAnchor, TextureFormat, DepthTextureMode, ShadowProjection, ShadowQuality, ShadowResolution,
// ScreenOrientation. Values match Unity's.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only a few of Unity's KeyCode members are defined here, each with Unity's value; other Unity
    /// key names do not exist in this stub.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323,
    }

    public enum Space
    {
        World = 0,
        Self = 1,
    }

    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        LowerCenter = 7,
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
    }

    public enum ShadowProjection
    {
        CloseFit = 0,
        StableFit = 1,
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3,
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        Landscape = 3,
    }
}
