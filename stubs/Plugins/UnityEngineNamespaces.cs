// Stand-in for the Unity namespaces UnityEngine.UI and UnityEngine.Advertisements: the scripts import them
// but use nothing from them. A namespace exists for `using` only if it holds a type, hence the placeholders.
namespace UnityEngine.UI
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Advertisements
{
    internal static class NamespaceMarker
    {
    }
}
