// Stand-in for the UI extensions package's namespace: GameOptionsUI imports it and uses none of its types,
// and a namespace exists only with a type in it.
namespace UnityEngine.UI.Extensions
{
    static class NamespaceAnchor { }
}
