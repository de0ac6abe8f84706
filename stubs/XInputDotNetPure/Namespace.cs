// Stands in for XInputDotNetPure, the XInput gamepad wrapper. The game's files only import the
// namespace (FootstepClipSet.cs) and call none of its types (no GamePad or PlayerIndex use), so the
// namespace alone is declared, through one internal marker class: a namespace exists for the
// compiler only when a type is declared in it.
namespace XInputDotNetPure
{
    internal static class NamespaceMarker { }
}
