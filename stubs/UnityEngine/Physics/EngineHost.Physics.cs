// The engine stand-in's own control of physics: the project's layer collision matrix, which the host sets.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// Whether colliders on the two layers touch (the project's collision matrix; all do by default).
        public static void SetLayerCollision(int a, int b, bool collide) { Physics.ignored[a, b] = Physics.ignored[b, a] = !collide; }
    }
}
