using UnityEngine;

/// <summary>
/// Animated player model; the dress material goes on its mesh renderer.
/// </summary>
public class GameEngineAnimatedCharacter : MonoBehaviour
{
    public SkinnedMeshRenderer meshRenderer;
}
