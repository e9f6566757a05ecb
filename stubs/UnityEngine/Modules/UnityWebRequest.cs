// Stand-in for Unity's UnityEngine.Networking namespace: src only imports it with `using` and takes no type
// from it, so it holds one empty placeholder so the namespace exists.
namespace UnityEngine.Networking
{
    internal static class NamespacePlaceholder
    {
    }
}
