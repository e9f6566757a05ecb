// Stand-in for namespaces that src only imports with `using` and takes no type from: DG.Tweening (DOTween),
// UnityEngine.Assertions and UnityEngine.SocialPlatforms (Unity core). Each holds one empty placeholder so the
// namespace exists.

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

namespace UnityEngine.SocialPlatforms
{
    internal static class NamespacePlaceholder
    {
    }
}
