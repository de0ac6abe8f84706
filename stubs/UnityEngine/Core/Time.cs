// Stand-in for UnityEngine.Time: simulated time that the host's frame loop advances.
namespace UnityEngine
{
    public static partial class Time
    {
        static float scale = 1f;
        internal static float fixedAccumulator;
        internal static bool inFixedStep;
        internal static float levelLoadTime;
        static float frameDelta, unscaledFrameDelta;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Simulated here, so it stands still between frames, while Unity reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedTime { get; internal set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get { return unscaledFrameDelta; } }
        /// <summary>
        /// Unlike Unity, this does no smoothing and is just the scaled frame delta.
        /// </summary>
        public static float smoothDeltaTime { get { return frameDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledFrameDelta = dt;
            frameDelta = Mathf.Min(dt, maximumDeltaTime) * scale;
            unscaledTime += dt;
            time += frameDelta;
            fixedAccumulator += frameDelta;
        }

        internal static void Reset()
        {
            time = unscaledTime = fixedTime = fixedAccumulator = levelLoadTime = 0f;
            frameCount = 0;
            scale = 1f;
        }
    }
}
