// Stand-in for the namespaces that src imports without using their types: UnityEngine.SceneManagement,
// UnityEngine.Networking and UnityEngine.Experimental.PlayerLoop. A using directive needs a type in each.
namespace UnityEngine.SceneManagement
{
    internal static class NamespaceKeeper { }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceKeeper { }
}

namespace UnityEngine.Experimental.PlayerLoop
{
    internal static class NamespaceKeeper { }
}
