// Stands in for Unity's Time: game time advanced by EngineHost.FrameTime each frame (no wall clock).
namespace UnityEngine
{
    public class Time
    {
        internal static double s_Time;    // kept in double so that many small steps add up exactly enough
        internal static float s_DeltaTime;
        internal static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }

        public static float deltaTime { get { return s_DeltaTime; } }

        public static float smoothDeltaTime { get { return s_DeltaTime; } }

        public static float unscaledTime { get { return (float)s_Time; } }

        public static float unscaledDeltaTime { get { return s_DeltaTime; } }
    }
}
