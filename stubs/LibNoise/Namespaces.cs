// Stands in for the LibNoise coherent-noise library. The game's files only import its namespaces
// (TerrainManager.cs: `using LibNoise; using LibNoise.Generator;`) and call none of its types, so
// the namespaces are all that is declared. A namespace exists for the compiler only when a type is
// declared in it, hence one internal marker class each; nothing outside this assembly sees them.
namespace LibNoise
{
    internal static class NamespaceMarker { }
}

namespace LibNoise.Generator
{
    internal static class NamespaceMarker { }
}
