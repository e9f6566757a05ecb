// Stand-in for namespaces that src only imports with `using` and takes no type from: DG.Tweening (DOTween),
// UnityEngine.Assertions, UnityEngine.Serialization and UnityEngine.SocialPlatforms (Unity core) and
// PlayFab.EconomyModels (PlayFab SDK). Each holds one empty placeholder so the namespace exists.

namespace DG.Tweening
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace PlayFab.EconomyModels
{
    internal static class NamespacePlaceholder
    {
    }
}
