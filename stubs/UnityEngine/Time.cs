// Part of the plain stand-in for the Unity engine: Time, simulated by the host's frames (starts at 0).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_FixedTime;
        internal static bool s_InFixed;
        static float s_Delta;
        static float s_Smooth;
        static int s_Frame;

        // Inside FixedUpdate and the contact messages it is the fixed step, as in Unity.
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
        public static float unscaledDeltaTime => s_Delta;
        public static float unscaledTime => (float)s_Time;
        public static float realtimeSinceStartup => (float)s_Time;
        public static float smoothDeltaTime => s_Smooth;
        public static int frameCount => s_Frame;

        internal static void Advance(float dt)
        {
            s_Delta = dt;
            s_Smooth = s_Frame == 0 ? dt : s_Smooth + (dt - s_Smooth) * 0.2f;
            s_Time += dt;
            s_Frame++;
        }

        internal static void Reset()
        {
            s_Time = s_FixedTime = 0;
            s_Delta = s_Smooth = 0;
            s_Frame = 0;
            s_InFixed = false;
        }
    }
}
